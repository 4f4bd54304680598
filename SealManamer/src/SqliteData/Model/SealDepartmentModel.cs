/*
 * Row of SealDepartment whose only column, the department name, is also its key.
 */
using Origin.Data;

namespace SqliteData.Model
{
    /// <summary>
    /// 用章部门
    /// </summary>
    [Table("SealDepartment")]
    public class SealDepartmentModel
    {
        [Column(Primary = true)]
        public string DepartmentName { get; set; }
    }
}
