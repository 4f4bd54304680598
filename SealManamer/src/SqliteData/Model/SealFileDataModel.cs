/*
 * Row of SealFileData holding a file's bytes, keyed by FileId as SealFile rows are.
 */
using Origin.Data;

namespace SqliteData.Model
{
    /// <summary>
    /// 文件内容
    /// </summary>
    [Table("SealFileData")]
    public class SealFileDataModel
    {
        [Column(Primary = true)]
        public string FileId { get; set; }

        public byte[] FileData { get; set; }
    }
}
