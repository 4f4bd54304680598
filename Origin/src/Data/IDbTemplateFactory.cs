using System;

namespace Origin.Data
{

    /// <summary>
    /// 数据库模板工厂
    /// </summary>
    public interface IDbTemplateFactory
    {

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>数据库访问模板实例</returns>
        IDbTemplate Create(Type type);

    }

}
