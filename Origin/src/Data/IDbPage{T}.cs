using System.Collections.Generic;

namespace Origin.Data
{
    /// <summary>
    /// 数据分页接口
    /// </summary>
    /// <typeparam name="T">返回的数据模型</typeparam>
    public interface IDbPage<T>
    {

        /// <summary>
        /// 页大小
        /// </summary>
        int PageSize {
            // These values are read-only copies of the request, alongside the computed totals.
            get;
        }

        /// <summary>
        /// 当前页数
        /// </summary>
        int CurrentIndex {
            // The page that was actually returned.
            get;
        }

        /// <summary>
        /// 总页数
        /// </summary>
        int TotalPage {
            // The total page count. For example, 25 records with a page size of 10 give 3 pages.
            get;
        }

        /// <summary>
        /// 总记录数
        /// </summary>
        int TotalRecord {
            // The number of matching rows across all pages.
            get;
        }

        /// <summary>
        /// 当前分页记录集
        /// </summary>
        IEnumerable<T> Records {
            // Only the rows on the current page.
            get;
        }

    }

}
