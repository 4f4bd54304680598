/*
 * Query conditions for SealNote, added on top of DbPage paging. Each property carries its
 * comparison. StartTime and EndTime both map to SignTime, forming the range from StartTime up to
 * but excluding EndTime.
 */
using System;
using Origin.Data;

namespace SqliteData.Model
{
    /// <summary>
    /// 用章记录查询条件与分页
    /// </summary>
    public class SealPagingModel : DbPage
    {
        [Query(QueryType.Equal)]
        public string SealType { get; set; }

        [Query(QueryType.Equal)]
        public string SealDepartment { get; set; }

        /// <summary>
        /// 用章时间不早于此时间
        /// </summary>
        [Column("SignTime"), Query(QueryType.GreaterOrEqual)]
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// 用章时间早于此时间
        /// </summary>
        [Column("SignTime"), Query(QueryType.Less)]
        public DateTime? EndTime { get; set; }
    }
}
