/*
 * Holds one page of query results together with its paging totals. The constructor validates the
 * numeric values once, and the protected setters leave later changes to derived types only.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Origin.Data
{
    /// <summary>
    /// 泛型数据库分页。
    /// </summary>
    /// <typeparam name="T">数据实体类型。</typeparam>
    public class DbPage<T> : IDbPage<T>
    {
        /// <summary>
        /// 初始化类。
        /// </summary>
        /// <param name="pageSize">分页大小。</param>
        /// <param name="currentIndex">当前索引。</param>
        /// <param name="totalPage">分页总数。</param>
        /// <param name="totalRecord">记录总数。</param>
        /// <param name="records">集合。</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// 参数<paramref name="pageSize"/>或<paramref name="currentIndex"/>小于或等于零，或<paramref name="totalPage"/>或<paramref name="totalRecord"/>小于零。
        /// </exception>
        public DbPage(int pageSize, int currentIndex, int totalPage, int totalRecord, IEnumerable<T> records)
        {
            // Page size must be at least 1, and page indexes start at 1, so a currentIndex of 0 is
            // rejected.
            if (pageSize <= 0)
                throw new System.ArgumentOutOfRangeException("pageSize");
            if (currentIndex <= 0)
                throw new System.ArgumentOutOfRangeException("currentIndex");
            // Zero totals are accepted so that an empty result, such as 0 records on 0 pages, can
            // still be represented.
            if (totalPage < 0)
                throw new System.ArgumentOutOfRangeException("totalPage");
            if (totalRecord < 0)
                throw new System.ArgumentOutOfRangeException("totalRecord");
            this.PageSize = pageSize;
            this.CurrentIndex = currentIndex;
            this.TotalPage = totalPage;
            this.TotalRecord = totalRecord;
            // Records is not checked, so a null sequence is stored as given.
            this.Records = records;
        }

        /// <summary>
        /// 获取或设置每页的记录数量。
        /// </summary>
        public int PageSize
        {
            get;
            // The protected setters let subclasses adjust the values without going through the
            // constructor's range checks.
            protected set;
        }

        /// <summary>
        /// 获取或设置当前页码。
        /// </summary>
        public int CurrentIndex
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取或设置页码总数量。
        /// </summary>
        public int TotalPage
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取或设置记录总数量。
        /// </summary>
        public int TotalRecord
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取或设置当前页的记录。
        /// </summary>
        public IEnumerable<T> Records
        {
            get;
            protected set;
        }
    }
}
