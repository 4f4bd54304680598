/*
 * Row of the Seal table: one seal type string, keyed by SealId.
 */
using Origin.Data;

namespace SqliteData.Model
{
    /// <summary>
    /// 印章类型
    /// </summary>
    [Table("Seal")]
    public class SealModel
    {
        [Column(Primary = true)]
        public string SealId { get; set; }

        public string SealType { get; set; }
    }
}
