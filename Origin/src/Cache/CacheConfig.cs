namespace Origin.Cache
{
    /// <summary>
    /// 缓存配置
    /// </summary>
    public class CacheConfig
    {
        /// <summary>
        /// 缓存清理间隔时间
        /// </summary>
        public int CleaningInterval { get; set; }

        /// <summary>
        /// 缓存来源
        /// </summary>
        public CacheProviderConfig[] Providers { get; set; }
    }
}
