using System;

namespace Origin.Data
{
    /// <summary>
    /// 查询条件标记
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class QueryAttribute : Attribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="type">查询类型</param>
        public QueryAttribute(QueryType type)
        {
            this.Type = type;
        }

        /// <summary>
        /// 查询类型
        /// </summary>
        public QueryType Type { get; set; }
    }
}
