using System;

namespace Origin.Data
{
    /// <summary>
    /// 数据表标记
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class TableAttribute : Attribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tableName">数据表名称</param>
        public TableAttribute(string tableName)
        {
            this.TableName = tableName;
        }

        /// <summary>
        /// 数据表名称
        /// </summary>
        public string TableName { get; set; }
    }
}
