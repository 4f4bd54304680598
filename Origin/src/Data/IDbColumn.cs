using System;
using System.Reflection;

namespace Origin.Data
{
    /// <summary>
    /// 数据库列
    /// </summary>
    public interface IDbColumn
    {

        /// <summary>
        /// 名称
        /// </summary>
        string Name {
            // The column name used in SQL.
            get;
        }

        /// <summary>
        /// 主键
        /// </summary>
        bool Primary {
            // Primary key columns can be used to identify a row.
            get;
        }

        /// <summary>
        /// 长度
        /// </summary>
        int Length {
            // The declared length of the column.
            get;
        }

        /// <summary>
        /// 成员
        /// </summary>
        MemberInfo Member {
            // The model member that maps to this column.
            get;
        }

        /// <summary>
        /// 类型
        /// </summary>
        Type Type {
            // The column's data type.
            get;
        }

        /// <summary>
        /// 获取值
        /// </summary>
        object GetValue(object model);

    }

}
