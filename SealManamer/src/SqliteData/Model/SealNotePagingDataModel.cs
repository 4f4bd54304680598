using Origin.Data;

namespace SqliteData.Model
{
    /// <summary>
    /// 查询列表中的一行用章记录
    /// </summary>
    [Table("SealNote")]
    public class SealNotePagingDataModel : SealNoteModel
    {
        /// <summary>
        /// 符合条件的记录总数
        /// </summary>
        [IgnoreColumn]
        public int TotalCount { get; set; }
    }
}
