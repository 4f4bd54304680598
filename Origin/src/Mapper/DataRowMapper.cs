/*
 * Maps a DataRow onto an instance of one fixed target type, column by column. The constructor
 * resolves the target members once and keeps them in Destination. The source members are rebuilt
 * from the row's table on every Map call, because each row can come from a table with different
 * columns. Both member sets are then passed to the inherited four-argument Map, which does the
 * copying.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Origin.Mapper
{
    /// <summary>
    /// DataRow模型映射提供程序
    /// </summary>
    public class DataRowMapper : ClassMapper
    {
        /// <summary>
        /// 初始化DataRow模型映射提供程序的新实例
        /// </summary>
        protected DataRowMapper()
        {
        }

        /// <summary>
        /// 初始化DataRow模型映射提供程序的新实例
        /// </summary>
        /// <param name="toType">目标模型类型</param>
        public DataRowMapper(Type toType)
        {
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }

            this.FromType = typeof(DataRow);
            this.ToType = toType;
            // Destination is built once per mapper from the target type alone.
            this.Destination = this.GetMembers(toType);
        }

        /// <summary>
        /// 获取指定行的成员列表
        /// </summary>
        /// <param name="row">行</param>
        /// <returns>成员列表</returns>
        protected IDictionary<string, IMember> GetMembers(DataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            // Keys ignore case, so if two columns differ only in case, the later one replaces the
            // earlier one.
            IDictionary<string, IMember> members = new Dictionary<string, IMember>(StringComparer.OrdinalIgnoreCase);
            foreach (DataColumn column in row.Table.Columns)
            {
                if (members.ContainsKey(column.ColumnName))
                {
                    members.Remove(column.ColumnName);
                }

                members.Add(column.ColumnName, new DataRowMember(column));
            }

            return members;
        }

        /// <summary>
        /// 将原始模型转换为目标模型
        /// </summary>
        /// <param name="from">需要转换的原始模型</param>
        /// <param name="to">需要转换的目标模型</param>
        /// <returns>目标模型</returns>
        public override object Map(object from, object to)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }

            if (to == null)
            {
                throw new ArgumentNullException("to");
            }

            // Both checks require the exact type, so a row or a target of a derived type is
            // rejected.
            if (from.GetType() != this.FromType)
            {
                throw new InvalidOperationException(string.Format("需要转换的原始类型{0}与当前模型映射提供程序原始类型不符。", from.GetType().FullName, this.FromType.FullName));
            }

            if (to.GetType() != this.ToType)
            {
                throw new InvalidOperationException(string.Format("需要转换的目标类型{0}与当前模型映射提供程序目标类型不符。", to.GetType().FullName, this.ToType.FullName));
            }

            // Because the source members are rebuilt on every call, one mapper can serve rows from
            // any table.
            IDictionary<string, IMember> source = this.GetMembers(from as DataRow);
            return this.Map(from, to, source, this.Destination);
        }
    }
}
