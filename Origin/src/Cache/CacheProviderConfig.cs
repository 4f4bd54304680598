namespace Origin.Cache
{
    /// <summary>
    /// 缓存来源配置
    /// </summary>
    public class CacheProviderConfig
    {
        /// <summary>
        /// 缓存名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 过期秒数，小于或等于 0 时永不过期
        /// </summary>
        public int ExpirationSeconds { get; set; }
    }
}
