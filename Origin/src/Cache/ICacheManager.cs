namespace Origin.Cache {

    /// <summary>
    /// 高速缓冲管理器
    /// </summary>
    public interface ICacheManager {

        /// <summary>
        /// 获取高速缓冲
        /// </summary>
        /// <param name="name">高速缓冲名称</param>
        /// <returns>高速缓冲实例</returns>
        CacheProviderBase GetCache(string name);

        /// <summary>
        /// 获取所有的高速缓冲
        /// </summary>
        /// <returns>高速缓冲实例集合</returns>
        CacheProviderBase[] GetCaches();

    }

}
