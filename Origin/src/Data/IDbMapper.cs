using System;

namespace Origin.Data
{

    /// <summary>
    /// 数据库映射器
    /// </summary>
    public interface IDbMapper
    {

        /// <summary>
        /// 映射
        /// </summary>
        /// <param name="from">被映射</param>
        /// <param name="to">值映射</param>
        /// <returns>映射结果</returns>
        object Map(object from, object to);

        /// <summary>
        /// 映射
        /// </summary>
        /// <param name="from">被映射</param>
        /// <param name="toType">值映射类型</param>
        /// <returns>映射结果</returns>
        object Map(object from, Type toType);

    }

}
