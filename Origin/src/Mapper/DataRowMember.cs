/*
 * Represents one DataTable column as a mappable member, taking its name and CLR type from the
 * column. Reads and writes look the column up by name in the table of the row they are given, not
 * through the stored DataColumn. So a member built from one table works on any row whose table has
 * a column with that name. A missing column reads as null and is skipped on write.
 */
using System;
using System.Data;
using System.Linq;

namespace Origin.Mapper
{
    /// <summary>
    /// DataRow成员实体类
    /// </summary>
    public class DataRowMember : MemberBase
    {
        /// <summary>
        /// 初始化DataRow成员实体类的新实例
        /// </summary>
        /// <param name="column">列</param>
        public DataRowMember(DataColumn column)
        {
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }

            // The column is kept for reference, but GetValue and SetValue use only Name.
            this.Column = column;
            this.Name = column.ColumnName;
            this.Type = column.DataType;
        }

        /// <summary>
        /// 获取或设置列
        /// </summary>
        public DataColumn Column
        {
            get;
            set;
        }

        /// <summary>
        /// 从指定的对象获取当前成员的值
        /// </summary>
        /// <param name="from">对象</param>
        /// <returns>值</returns>
        public override object GetValue(object from)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }

            DataRow row = from as DataRow;
            if (row == null)
            {
                throw new ArgumentException("无法将参数from转换为System.Data.DataRow。", "from");
            }

            if (row.Table.Columns.Contains(this.Name))
            {
                // A database null comes back as DBNull.Value, not null, so callers can tell it
                // apart from a missing column.
                return row[this.Name];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 设置指定的对象的成员的值
        /// </summary>
        /// <param name="to">对象</param>
        /// <param name="value">值</param>
        public override void SetValue(object to, object value)
        {
            if (to == null)
            {
                throw new ArgumentNullException("to");
            }

            DataRow row = to as DataRow;
            if (row == null)
            {
                throw new ArgumentException("无法将参数to转换为System.Data.DataRow。");
            }

            if (row.Table.Columns.Contains(this.Name))
            {
                // The value goes through the DataRow indexer, which may throw if the value cannot
                // be stored in the column's DataType.
                row[this.Name] = value;
            }
        }
    }
}
