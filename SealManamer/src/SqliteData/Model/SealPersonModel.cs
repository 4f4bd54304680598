/*
 * Row of SealPerson keyed by PersonId, with a name and a type stored as plain string columns.
 */
using Origin.Data;

namespace SqliteData.Model
{
    /// <summary>
    /// 申请人、批准人、经办人
    /// </summary>
    [Table("SealPerson")]
    public class SealPersonModel
    {
        [Column(Primary = true)]
        public string PersonId { get; set; }

        public string PersonName { get; set; }

        public string PersonType { get; set; }
    }
}
