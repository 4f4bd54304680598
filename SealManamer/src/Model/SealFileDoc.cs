/*
 * Plain data holder for one document record; every field, CreateTime included, is a string with no
 * parsing or validation.
 */
namespace SealManamer.Model
{
    public class SealFileDoc
    {
        public string FileName { get; set; }

        public string FileNameWithOutPath { get; set; }

        public string Suffix { get; set; }

        public string FileId { get; set; }

        public string FileType { get; set; }

        public string CreateTime { get; set; }

        public string Operator { get; set; }

        public string OperatorPreview { get; set; }
    }
}
