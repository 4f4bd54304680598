using System;
using System.Linq;
using Origin.Data;

namespace Origin.Mapper
{
    /// <summary>
    /// 数据映射
    /// </summary>
    public interface IMapping
    {

        /// <summary>
        /// 映射
        /// </summary>
        /// <param name="from">数据库模型</param>
        /// <param name="to">返回结果</param>
        object Map(object from, object to);

        /// <summary>
        /// 映射
        /// </summary>
        /// <param name="from">数据库模型</param>
        /// <param name="toType">返回类型</param>
        /// <returns>数据模型</returns>
        object Map(object from, Type toType);

        /// <summary>
        /// 映射
        /// </summary>
        /// <typeparam name="T">返回类型</typeparam>
        /// <param name="from">数据库模型</param>
        /// <param name="to">返回结果</param>
        /// <returns>数据模型</returns>
        T Map<T>(object from, T to);

        /// <summary>
        /// 映射
        /// </summary>
        /// <typeparam name="T">返回类型</typeparam>
        /// <param name="from">数据库模型</param>
        /// <returns>数据模型</returns>
        T Map<T>(object from);

    }

}
