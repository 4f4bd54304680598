namespace Origin.Data
{

    /// <summary>
    /// 数据库上下文工厂
    /// </summary>
    public interface IDbContextFacotry
    {

        /// <summary>
        /// 创建
        /// </summary>
        /// <returns>数据库上下文</returns>
        IDbContext Create();

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="name">配置名称</param>
        /// <returns>数据库上下文</returns>
        IDbContext Create(string name);

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="config">数据库配置</param>
        /// <returns>数据库上下文</returns>
        IDbContext Create(DbConfig config);

    }

}
