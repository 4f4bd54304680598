namespace Origin.Data
{

    /// <summary>
    /// 数据库页
    /// </summary>
    public interface IDbPage
    {

        /// <summary>
        /// 页大小
        /// </summary>
        int PageSize {
            // The number of rows shown on each page.
            get;
            set;
        }

        /// <summary>
        /// 当前页数
        /// </summary>
        int CurrentIndex {
            // The page to fetch.
            get;
            set;
        }

    }

}
