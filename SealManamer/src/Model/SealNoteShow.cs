/*
 * Plain data holder of ten string properties with no behaviour; SignNumber and SignTime are kept
 * as strings exactly as assigned.
 */
namespace SealManamer.Model
{
    public class SealNoteShow
    {
        public string noteId { get; set; }

        public string SealType { get; set; }

        public string SealDepartment { get; set; }

        public string SealApprover { get; set; }

        public string SignNumber { get; set; }

        public string SealOperator { get; set; }

        public string SealApplyer { get; set; }

        public string SignTime { get; set; }

        public string Operator { get; set; }

        public string SignReason { get; set; }
    }
}
