/*
 * Row of the CodeTemp table, keyed by TempId, with a name and content stored as columns.
 */
using Origin.Data;

namespace SqliteData.Model
{
    /// <summary>
    /// 二维码模板
    /// </summary>
    [Table("CodeTemp")]
    public class CodeTempModel
    {
        [Column(Primary = true)]
        public string TempId { get; set; }

        public string TempName { get; set; }

        public string TempContent { get; set; }
    }
}
