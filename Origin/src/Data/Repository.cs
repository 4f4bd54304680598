using System;

namespace Origin.Data
{
    /// <summary>
    /// 表示仓储。
    /// </summary>
    public static class Repository
    {
        private static IDbContextFacotry context;
        private static IRepositoryFactory repository;

        /// <summary>
        /// 获取当前数据上下文工厂。
        /// </summary>
        public static IDbContextFacotry ContextFacotry
        {
            get
            {
                // The default factory is created lazily on first access. The unsynchronized check
                // means concurrent first calls may each build a factory, and configuration is read
                // again each time.
                if (context == null)
                    context = new DbContextFacotry();
                return context;
            }
        }

        /// <summary>
        /// 获取当前仓储工厂。
        /// </summary>
        public static IRepositoryFactory RepositoryFactory
        {
            get
            {
                if (repository == null)
                    repository = new RepositoryFactory();
                return repository;
            }
        }

        /// <summary>
        /// 设置数据上下文工厂。
        /// </summary>
        /// <param name="factory">数据上下文工厂。</param>
        public static void SetContext(IDbContextFacotry factory)
        {
            // Null is not rejected here. Passing null makes the next access rebuild the default
            // factory.
            context = factory;
        }

        /// <summary>
        /// 设置仓储工厂。
        /// </summary>
        /// <param name="factory">仓储工厂。</param>
        public static void SetRepository(IRepositoryFactory factory)
        {
            // A null value likewise resets to the default RepositoryFactory on the next access.
            repository = factory;
        }

        /// <summary>
        /// 采用“Default”作为默认的配置名称创建一个数据上下文实例。
        /// </summary>
        /// <returns>创建的数据上下文实例。</returns>
        public static IDbContext Create()
        {
            return ContextFacotry.Create();
        }

        /// <summary>
        /// 使用指定的名称创建一个数据上下文实例。
        /// </summary>
        /// <param name="name">配置名称。</param>
        /// <returns>创建的数据上下文实例。</returns>
        /// <exception cref="System.ArgumentNullException">
        /// 参数<paramref name="name"/>为空引用或者为一个仅包含空白符的字符串。
        /// </exception>
        public static IDbContext Create(string name)
        {
            return ContextFacotry.Create(name);
        }

        /// <summary>
        /// 使用指定的配置信息创建一个数据上下文实例。
        /// </summary>
        /// <param name="config">数据库配置信息。</param>
        /// <returns>创建的数据上下文实例。</returns>
        /// <exception cref="System.ArgumentNullException">参数<paramref name="config"/>为空引用。</exception>
        public static IDbContext Create(DbConfig config)
        {
            return ContextFacotry.Create(config);
        }

        /// <summary>
        /// 使用指定的数据库上下文创建一个泛型数据仓储实例。
        /// </summary>
        /// <typeparam name="T">数据仓储类型。</typeparam>
        /// <param name="context">数据库上下文。</param>
        /// <returns>生成的数据仓储实例，该确保参数<paramref name="context"/>不为空引用。</returns>
        public static T Create<T>(IDbContext context) where T : class
        {
            // Unlike RepositoryFactory.Create, this overload requires T to be a class.
            return RepositoryFactory.Create<T>(context);
        }
    }
}
