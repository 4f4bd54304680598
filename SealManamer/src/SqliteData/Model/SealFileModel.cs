using Origin.Data;

namespace SqliteData.Model
{
    /// <summary>
    /// 用章记录附带的文件
    /// </summary>
    [Table("SealFile")]
    public class SealFileModel
    {
        [Column(Primary = true)]
        public string FileId { get; set; }

        public string NoteId { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// 带点的扩展名，如 ".docx"
        /// </summary>
        public string FileSuffix { get; set; }

        /// <summary>
        /// "1" 电子文档，"2" 电子图片
        /// </summary>
        public string FileType { get; set; }
    }
}
