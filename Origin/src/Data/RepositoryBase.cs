using System;
using System.Collections.Generic;
using System.Linq;

namespace Origin.Data
{
    /// <summary>
    /// 基础泛型数据仓储。
    /// </summary>
    /// <typeparam name="T">数据实体类型。</typeparam>
    public class RepositoryBase<T> : IRepository<T>
    {
        /// <summary>
        /// 初始化类。
        /// </summary>
        /// <param name="context">数据库上下文。</param>
        /// <exception cref="System.ArgumentNullException">
        /// 参数<paramref name="context"/>为空引用。
        /// </exception>
        public RepositoryBase(IDbContext context)
        {
            // Every operation below dereferences Context, so it must be non-null from construction
            // on.
            if (context == null)
                throw new ArgumentNullException("context");
            this.Context = context;
        }

        /// <summary>
        /// 获取或设置数据库上下文。
        /// </summary>
        public IDbContext Context
        {
            get;
            protected set;
        }

        /// <summary>
        /// 获取满足条件的第一个对象。
        /// </summary>
        /// <param name="model">查询条件。</param>
        /// <param name="tableName">指定的表名。</param>
        /// <returns>满足条件的实体。</returns>
        /// <exception cref="System.ArgumentNullException">参数<paramref name="model"/>为空引用。</exception>
        public virtual T Get(object model, string tableName = null)
        {
            // Only the condition object is checked. A null tableName is passed through to the
            // context.
            if (model == null)
                throw new ArgumentNullException("model");
            return this.Context.Get<T>(model, tableName);
        }

        /// <summary>
        /// 获取记录是否存在。
        /// </summary>
        /// <param name="model">查询条件。</param>
        /// <param name="tableName">指定的表名。</param>
        /// <returns>若记录存在则为true；否则为false。</returns>
        /// <exception cref="System.ArgumentNullException">参数<paramref name="model"/>为空引用。</exception>
        public virtual bool Contains(object model, string tableName = null)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            return this.Context.Contains<T>(model, tableName);
        }

        /// <summary>
        /// 插入数据。
        /// </summary>
        /// <param name="model">插入的数据提供程序。</param>
        /// <param name="tableName">插入的表名。</param>
        /// <exception cref="System.ArgumentNullException">参数<paramref name="model"/>为空引用。</exception>
        public virtual void Insert(T model, string tableName = null)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            this.Context.Insert<T>(model, tableName);
        }

        /// <summary>
        /// 更新数据。
        /// </summary>
        /// <param name="model">用于更新的数据提供程序。</param>
        /// <param name="tableName">更新的表名。</param>
        /// <returns>受影响的记录数量。</returns>
        /// <exception cref="System.ArgumentNullException">参数<paramref name="model"/>为空引用。</exception>
        public virtual int Update(object model, string tableName = null)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            return this.Context.Update<T>(model, tableName);
        }

        /// <summary>
        /// 删除数据。
        /// </summary>
        /// <param name="model">删除的数据提供程序。</param>
        /// <param name="tableName">删除的表名。</param>
        /// <returns>受影响的记录数量。</returns>
        /// <exception cref="System.ArgumentNullException">参数<paramref name="model"/>为空引用。</exception>
        public virtual int Delete(object model, string tableName = null)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            return this.Context.Delete<T>(model, tableName);
        }

        /// <summary>
        /// 获取满足查询条件的结果集。
        /// </summary>
        /// <param name="queryModel">用于生成查询条件的数据提供程序。</param>
        /// <param name="orderBy">用于排序的字段。</param>
        /// <param name="orderType">排序类型。</param>
        /// <param name="display">用逗号分隔拼接的返回字段或用*返回所有字段。</param>
        /// <param name="top">返回记录的数量。</param>
        /// <param name="tableName">查询的表名。</param>
        /// <returns><typeparamref name="T"/>的IEnumerable{T}可枚举集合。</returns>
        /// <exception cref="System.ArgumentNullException">参数<paramref name="queryModel"/>为空引用。</exception>
        public virtual IEnumerable<T> Query(object queryModel, string orderBy = null, OrderType orderType = OrderType.Asc, string display = "*", int? top = null, string tableName = null)
        {
            if (queryModel == null)
                throw new ArgumentNullException("queryModel");
            // Only queryModel is validated. orderBy may be null here, unlike Paging.
            return this.Context.Query<T>(queryModel, orderBy, orderType, display, top, tableName);
        }

        /// <summary>
        /// 获取指定分页条件的分页集合。
        /// </summary>
        /// <param name="pageModel">用于生成查询条件的数据提供程序。</param>
        /// <param name="orderBy">用于排序的字段。</param>
        /// <param name="orderType">排序类型。</param>
        /// <param name="display">用逗号分隔拼接的返回字段或用*返回所有字段。</param>
        /// <param name="top">返回记录的数量。</param>
        /// <param name="tableName">查询的表名。</param>
        /// <returns>泛型<typeparamref name="T"/>的数据库分页实例。</returns>
        /// <exception cref="System.ArgumentNullException">
        /// 参数<paramref name="pageModel"/>为空引用，或<paramref name="orderBy"/>为空引用或者为一个仅包含空白符的字符串。
        /// </exception>
        public virtual IDbPage<T> Paging(IDbPage pageModel, string orderBy, OrderType orderType = OrderType.Asc, string display = "*", int? top = null, string tableName = null)
        {
            if (pageModel == null)
                throw new ArgumentNullException("pageModel");
            // Paging requires an order column, since page boundaries depend on a stable sort. A
            // whitespace-only value counts as missing.
            if (string.IsNullOrWhiteSpace(orderBy))
                throw new ArgumentNullException("orderBy");
            return this.Context.Paging<T>(pageModel, orderBy, orderType, display, top, tableName);
        }
    }
}
