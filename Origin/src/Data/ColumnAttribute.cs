using System;

namespace Origin.Data
{
    /// <summary>
    /// 数据列标记
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class ColumnAttribute : Attribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ColumnAttribute()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="columnName">查询条件对应的列名称</param>
        public ColumnAttribute(string columnName)
        {
            this.ColumnName = columnName;
        }

        /// <summary>
        /// 列名称
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// 是否主键
        /// </summary>
        public bool Primary { get; set; }

        /// <summary>
        /// 长度
        /// </summary>
        public int Length { get; set; }
    }
}
