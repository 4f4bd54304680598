namespace Origin.Data
{

    /// <summary>
    /// 仓库工厂
    /// </summary>
    public interface IRepositoryFactory
    {

        /// <summary>
        /// 创建仓库
        /// </summary>
        /// <typeparam name="T">仓库类型</typeparam>
        /// <param name="context">上下文</param>
        /// <returns>仓库实例</returns>
        T Create<T>(IDbContext context);

    }

}
