using System;

namespace Origin.Mapper 
{

    /// <summary>
    /// 映射器工厂
    /// </summary>
    public interface IMapperFactory
    {

        /// <summary>
        /// 检查映射工厂
        /// </summary>
        /// <param name="fromType">被映射类型</param>
        /// <param name="toType">值映射类型</param>
        /// <returns>检查结果</returns>
         bool IsMatch(Type fromType, Type toType);

        /// <summary>
        /// 创建映射器
        /// </summary>
        /// <param name="fromType">被映射类型</param>
        /// <param name="toType">值映射类型</param>
        /// <returns>映射器实例</returns>
         IMapper Create(Type fromType, Type toType);

    }

}
