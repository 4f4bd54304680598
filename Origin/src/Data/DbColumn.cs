/*
 * Maps one property to column metadata. The name is always the property's own name, while the
 * primary-key flag and length come from its ColumnAttribute when present. GetValue reads that
 * property from a model by reflection.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Origin.Data
{
    /// <summary>
    /// 数据库列，名称即属性名称，主键与长度取自 ColumnAttribute
    /// </summary>
    public class DbColumn : IDbColumn
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="property">映射为数据列的属性</param>
        public DbColumn(PropertyInfo property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }
            // ColumnName on the attribute is not used here. Without the attribute, the column is
            // non-primary with length 0.
            ColumnAttribute attribute = (ColumnAttribute)property.GetCustomAttributes(false).FirstOrDefault(key => typeof(ColumnAttribute).IsAssignableFrom(key.GetType()));
            this.Name = property.Name;
            this.Primary = attribute != null && attribute.Primary;
            this.Length = attribute == null ? 0 : attribute.Length;
            this.Member = property;
            this.Type = property.PropertyType;
        }

        public string Name { get; protected set; }

        public bool Primary { get; protected set; }

        public int Length { get; protected set; }

        public MemberInfo Member { get; protected set; }

        public Type Type { get; protected set; }

        public object GetValue(object model)
        {
            // This cast holds because the constructor stores only a PropertyInfo in Member.
            return ((PropertyInfo)this.Member).GetValue(model, null);
        }
    }
}
