/*
 * Row of SealUser keyed by UserName. AddUser deletes every row before inserting, so at most one
 * user row is kept.
 */
using Origin.Data;

namespace SqliteData.Model
{
    /// <summary>
    /// 注册单位（唯一的登录用户）
    /// </summary>
    [Table("SealUser")]
    public class SealUserModel
    {
        [Column(Primary = true)]
        public string UserName { get; set; }

        public string UserPwd { get; set; }

        /// <summary>
        /// "1" 密码管家登录，"0" 密码登录
        /// </summary>
        public string UserRemark { get; set; }
    }
}
