using System;

namespace Origin.Cache
{
    /// <summary>
    /// 缓存统计信息
    /// </summary>
    public class CacheStatistics
    {
        /// <summary>
        /// 缓存名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 请求命中总次数
        /// </summary>
        public int HitCount { get; set; }

        /// <summary>
        /// 缓存请求总次数
        /// </summary>
        public int RequestCount { get; set; }

        /// <summary>
        /// 缓存项数量
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 缓存提供程序
        /// </summary>
        public string Provider { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}
