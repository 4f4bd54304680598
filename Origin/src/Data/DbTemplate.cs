/*
 * Builds O/R mapping metadata for one entity class by reflecting over it once in the constructor.
 * The class must carry a TableAttribute, whose table name is recorded along with the type's name
 * and its declared attributes. Each public instance property not marked IgnoreColumnAttribute
 * becomes a DbColumn, stored in a case-insensitive dictionary keyed by property name. GetColumns
 * and GetColumn only read that dictionary, so the metadata is fixed once construction finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Origin;
using Origin.Data;
using Origin.Threading;

namespace Origin.Data {
    /// <summary>
    /// 表示用于描述 O/R Mapping 框架中的实体类的数据表元数据。
    /// </summary>
    public class DbTemplate : IDbTemplate {
        private Origin.Threading.ReaderWriterLockSafe _Synchro;
        /// <summary>
        /// 获取同步器。
        /// </summary>
        protected Origin.Threading.ReaderWriterLockSafe Synchro {
            get { return this._Synchro; }
            set { this._Synchro = value; }
        }

        #region Fields - IDbTemplate 添加
        private string _Name;
        private string _TableName;
        private Type _Type;
        private Attribute[] _Attributes;
        #endregion

        #region Properties - IDbTemplate 实现
        /// <summary>
        /// 获取类型名。
        /// </summary>
        public string Name {
            get { return this._Name; }
            protected set { this._Name = value; }
        }
        /// <summary>
        /// 获取数据表名。
        /// </summary>
        public string TableName {
            get { return this._TableName; }
            protected set { this._TableName = value; }
        }
        /// <summary>
        /// 获取数据表类型。
        /// </summary>
        public Type Type {
            get { return this._Type; }
            protected set { this._Type = value; }
        }
        /// <summary>
        /// 获取类型声明前的特性。
        /// </summary>
        public Attribute[] Attributes {
            get { return this._Attributes; }
            protected set { this._Attributes = value; }
        }
        #endregion

        /// <summary>
        /// 初始化类。
        /// </summary>
        /// <param name="type">
        /// 要获取它的数据表元数据的类。
        /// </param>
        public DbTemplate(Type type) {
            if (type == null) {
                throw new ArgumentNullException("type");
            }
            // Only attributes declared directly on the type are searched, because inherit is
            // false. Any subclass of TableAttribute also matches, and the first match supplies the
            // table name.
            TableAttribute tableAttribute = (TableAttribute)type.GetCustomAttributes(false).FirstOrDefault(key => typeof(TableAttribute).IsAssignableFrom(key.GetType()));
            if (tableAttribute == null) {
                throw new InvalidOperationException(string.Format("类型{0}找不到TableAttribute特性标记。", type.FullName));
            }
            this.Name = type.Name;
            this.TableName = tableAttribute.TableName;
            this.Type = type;
            this.Columns = new Dictionary<string, DbColumn>(StringComparer.OrdinalIgnoreCase);
            // A new lock is created for each template and exposed to subclasses through the
            // protected Synchro property.
            this.Synchro = new Origin.Threading.ReaderWriterLockSafe();
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);

            foreach (PropertyInfo propertyInfo in properties) {
                if (propertyInfo.GetCustomAttributes(false).Any(key => typeof(IgnoreColumnAttribute).IsAssignableFrom(key.GetType()))) {
                    continue;
                }
                // Because the dictionary ignores case, properties such as Id and ID share one key.
                // Removing the old entry first lets the later property replace the earlier one
                // instead of Add throwing on the duplicate key.
                if (this.Columns.ContainsKey(propertyInfo.Name)) {
                    this.Columns.Remove(propertyInfo.Name);
                }
                this.Columns.Add(propertyInfo.Name, new DbColumn(propertyInfo));
            }
            // Unlike the TableAttribute lookup, this keeps every attribute declared on the type,
            // the TableAttribute included, and still leaves out inherited ones.
            this.Attributes = type.GetCustomAttributes(false).Select(key => (Attribute)key).ToArray();
        }

        #region Columns
        private IDictionary<string, DbColumn> _Columns;
        /// <summary>
        /// 获取字段集合，<see cref="IDictionary.Keys"/> 获取不区分大小写的字段名，<see cref="IDictionary.Values"/> 获取对应的数据表字段。
        /// </summary>
        protected IDictionary<string, DbColumn> Columns {
            get { return this._Columns; }
            set { this._Columns = value; }
        }
        #endregion


        #region Methods - IDbTemplate 实现
        /// <summary>
        /// 获取所有数据表字段。
        /// </summary>
        /// <returns>
        /// 返回所有数据表字段。
        /// </returns>
        public virtual IDbColumn[] GetColumns() {
            // A new array is built on each call, so replacing its entries does not touch the
            // stored dictionary; the order follows the dictionary's enumeration.
            return this.Columns.Values.ToArray();
        }
        /// <summary>
        /// 获取指定字段名的数据表字段。
        /// </summary>
        /// <param name="name">
        /// 要获取的字段名，不区分大小写。
        /// </param>
        /// <returns>
        /// 如果找到返回该<see cref="DbColumn"/>实例，否则返回 null 。
        /// </returns>
        public virtual IDbColumn GetColumn(string name) {
            // Null, empty and whitespace-only names all raise ArgumentNullException. Any other
            // name is matched ignoring case, so "username" finds a UserName property, and an
            // unknown name returns null rather than throwing.
            if (string.IsNullOrWhiteSpace(name)) {
                throw new ArgumentNullException("name");
            }
            if (this.Columns.ContainsKey(name)) {
                return this.Columns[name];
            }
            else {
                return null;
            }
        }
        #endregion
    }
}
