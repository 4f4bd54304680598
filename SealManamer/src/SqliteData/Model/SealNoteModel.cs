/*
 * Row of SealNote describing one use of a seal. The two IgnoreColumn arrays are not mapped to
 * columns; they carry the note's file rows and file bytes so that AddSealNote can insert them
 * together.
 */
using System;
using Origin.Data;

namespace SqliteData.Model
{
    /// <summary>
    /// 用章记录
    /// </summary>
    [Table("SealNote")]
    public class SealNoteModel
    {
        [Column(Primary = true)]
        public string NoteId { get; set; }

        public string SealType { get; set; }

        public string SealDepartment { get; set; }

        public string SignApplyer { get; set; }

        public string SignApprover { get; set; }

        public string SealOperator { get; set; }

        public int SignNumber { get; set; }

        /// <summary>
        /// SignTime is the column the paging model filters on and the column results are sorted by.
        /// </summary>
        public DateTime SignTime { get; set; }

        public string SignReason { get; set; }

        /// <summary>
        /// 附带的文档与图片
        /// </summary>
        [IgnoreColumn]
        public SealFileModel[] Files { get; set; }

        /// <summary>
        /// 附带文件的内容
        /// </summary>
        [IgnoreColumn]
        public SealFileDataModel[] FileDatas { get; set; }
    }
}
