using System;

namespace Origin.Mapper 
{

    /// <summary>
    /// 映射器
    /// </summary>
    public interface IMapper
    {

        /// <summary>
        /// 被映射类型
        /// </summary>
        Type FromType {
            // The type that values are mapped from.
            get;
        }

        /// <summary>
        /// 映射值类型
        /// </summary>
        Type ToType {
            // The type that values are mapped to.
            get;
        }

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
