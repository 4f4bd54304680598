using System.Collections.Generic;

namespace Origin.Data 
{
    /// <summary>
    /// 仓库
    /// </summary>
    /// <typeparam name="T">类型</typeparam>
    public interface IRepository<T>
    {

        /// <summary>
        /// 上下文
        /// </summary>
        IDbContext Context {
            // The database context that every operation of this repository runs on.
            get;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="model">数据模型</param>
        /// <param name="tableName">表名</param>
        /// <returns>数据模型</returns>
         T Get(object model, string tableName = null);

        /// <summary>
        /// 检查数据存在
        /// </summary>
        /// <param name="model">数据模型</param>
        /// <param name="tableName">表名</param>
        /// <returns>检查结果</returns>
         bool Contains(object model, string tableName = null);

        /// <summary>
        /// 新增数据
        /// </summary>
        /// <param name="model">数据模型</param>
        /// <param name="tableName">表名</param>
         void Insert(T model, string tableName = null);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="model">数据模型</param>
        /// <param name="tableName">表名</param>
        /// <returns>影响行数</returns>
         int Update(object model, string tableName = null);

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="model">数据模型</param>
        /// <param name="tableName">表名</param>
        /// <returns>影响行数</returns>
         int Delete(object model, string tableName = null);

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="queryModel">查询数据模型</param>
        /// <param name="orderBy">排序字段</param>
        /// <param name="orderType">排序类型</param>
        /// <param name="display">显示字段</param>
        /// <param name="top">显示条数</param>
        /// <param name="tableName">表名</param>
        /// <returns>检索结果</returns>
         IEnumerable<T> Query(object queryModel, string orderBy = null, OrderType orderType = OrderType.Asc, string display = "*", int? top = null, string tableName = null);

        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pageModel">分页模型</param>
        /// <param name="orderBy">排序字段</param>
        /// <param name="orderType">排序类型</param>
        /// <param name="display">显示字段</param>
        /// <param name="top">显示条数</param>
        /// <param name="tableName">表名</param>
        /// <returns>检索结果</returns>
         IDbPage<T> Paging(IDbPage pageModel, string orderBy, OrderType orderType = OrderType.Asc, string display = "*", int? top = null, string tableName = null);

    }

}
