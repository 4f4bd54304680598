/*
 * Keeps an in-memory, case-insensitive, string-keyed cache of values loaded on demand. Get returns
 * an unexpired entry under the read lock; otherwise it loads the value through the subclass's
 * GetFromStorage outside any lock and stores it with a new expiration under the write lock. Hit
 * and request counters use Interlocked because many threads can hold the read lock at once.
 * Subclasses supply Initialize, Reload and GetFromStorage. Refresh evicts expired entries, Update
 * forces a reload of one key, and Query lets a caller read the live entries while the read lock is
 * held.
 */
using Origin.Threading;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Origin.Cache
{
    /// <summary>
    /// 缓存提供程序
    /// </summary>
    public abstract class CacheProviderBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="config">配置</param>
        public CacheProviderBase(CacheProviderConfig config)
        {
            // The null check comes before any state is set, so a null config never reaches
            // Initialize.
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            // OrdinalIgnoreCase makes "User" and "user" the same entry for Add, Get, Update and
            // Refresh.
            Dictionary = new Dictionary<string, CacheItem>(StringComparer.OrdinalIgnoreCase);
            Config = config;
            CreateTime = DateTime.Now;
            Synchro = new ReaderWriterLockSafe();
            // Initialize is abstract and runs from the base constructor. It runs after Dictionary,
            // Config and Synchro are assigned, but before the body of any subclass constructor.
            Initialize();
        }

        /// <summary>
        /// 缓存字典
        /// </summary>
        protected IDictionary<string, CacheItem> Dictionary { get; set; }

        /// <summary>
        /// 同步对象
        /// </summary>
        protected ReaderWriterLockSafe Synchro { get; set; }

        /// <summary>
        /// 请求命中总次数
        /// </summary>
        private int hitCount;

        /// <summary>
        /// 缓存请求总次数
        /// </summary>
        private int requestCount;

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 获取统计信息
        /// </summary>        
        public CacheStatistics GetStatistics()
        {
            // The write lock shuts out the readers in Get while the snapshot is taken. The two
            // counters and Count are therefore read at one consistent moment, since the increments
            // only happen under the read lock.
            Synchro.EnterWriteLock();

            try
            {
                return new CacheStatistics
                {
                    Name = Config.Name,
                    HitCount = hitCount,
                    RequestCount = requestCount,
                    Count = Dictionary.Count,
                    Provider = this.GetType().Name,
                    CreateTime = CreateTime
                };
            }
            finally
            {
                Synchro.ExitWriteLock();
            }
        }

        /// <summary>
        /// 缓存配置
        /// </summary>
        protected CacheProviderConfig Config { get; set; }

        /// <summary>
        /// 缓存初始化
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// 重载缓存
        /// </summary>
        public abstract void Reload();

        /// <summary>
        /// 数据设置
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        protected virtual void Add(string key, object value)
        {
            // Add does not take Synchro itself, unlike Get, Update and Refresh.
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            // Removing first turns a duplicate key into an overwrite; Dictionary.Add would throw
            // on a key that already exists.
            if (Dictionary.ContainsKey(key))
            {
                Dictionary.Remove(key);
            }

            // With ExpirationSeconds of 60, an item stored at 10:00:00 expires at 10:01:00. With 0
            // or a negative value it gets DateTime.MaxValue and never expires.
            Dictionary.Add(key, new CacheItem
                {
                    Key = key,
                    Value = value,
                    ExpirationTime = Config.ExpirationSeconds > 0
                            ? DateTime.Now.AddSeconds(Config.ExpirationSeconds)
                            : DateTime.MaxValue
                });
        }

        /// <summary>
        /// 从数据存储设备获取数据
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns></returns>
        protected abstract object GetFromStorage(string key);

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns></returns>
        public virtual object Get(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            Synchro.EnterReadLock();

            try
            {
                // Every call is counted as a request, including misses. The hit ratio is hitCount
                // divided by requestCount.
                Interlocked.Increment(ref requestCount);

                // An entry is a hit only while its ExpirationTime is strictly later than now. An
                // expired entry that Refresh has not yet removed is reloaded here.
                if (Dictionary.ContainsKey(key) && Dictionary[key].ExpirationTime > DateTime.Now)
                {
                    Interlocked.Increment(ref hitCount);
                    return Dictionary[key].Value;
                }
            }
            finally
            {
                Synchro.ExitReadLock();
            }

            // The load runs with no lock held, so other readers are not blocked. Several threads
            // that miss on the same key can each call GetFromStorage. A null result is cached like
            // any other value.
            object value = GetFromStorage(key);

            CacheItem item = new CacheItem
            {
                Key = key,
                Value = value,
                ExpirationTime = Config.ExpirationSeconds > 0
                        ? DateTime.Now.AddSeconds(Config.ExpirationSeconds)
                        : DateTime.MaxValue
            };

            Synchro.EnterWriteLock();

            try
            {
                // The remove-then-add replaces any entry another thread stored for this key while
                // the load was running, so the last writer's item stays.
                if (Dictionary.ContainsKey(key))
                {
                    Dictionary.Remove(key);
                }

                Dictionary.Add(key, item);

                return value;
            }
            finally
            {
                Synchro.ExitWriteLock();
            }
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns></returns>
        public virtual T Get<T>(string key)
        {
            // A null value gives default(T), for example 0 for int. A non-null value of another
            // type makes the cast throw InvalidCastException.
            object value = Get(key);

            if (value != null)
            {
                return (T)value;
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// 更新缓存
        /// </summary>
        /// <param name="key">Key</param>        
        public virtual void Update(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            // Only the removal is done under the write lock. The lock is released before Get,
            // because Get takes the locks itself.
            Synchro.EnterWriteLock();

            try
            {
                if (Dictionary.ContainsKey(key))
                {
                    Dictionary.Remove(key);
                }
            }
            finally
            {
                Synchro.ExitWriteLock();
            }

            // The key is now missing, so this Get always goes to GetFromStorage. It counts as one
            // request without a hit.
            Get(key);
        }

        /// <summary>
        /// 查询操作
        /// <remarks>请勿缓存计算的结果,由于当前对象实例为只读操作,不能做到线程安全地调用Add方法重新缓存.</remarks>
        /// </summary>
        /// <param name="queryFunction">查询函数</param>
        /// <returns></returns>
        public virtual object[] Query(Func<ICollection<CacheItem>, object[]> queryFunction)
        {
            if (queryFunction == null)
            {
                throw new ArgumentNullException("queryFunction");
            }

            // The query function receives the live Values collection, so it must finish
            // enumerating before it returns. The lock is released once it returns.
            Synchro.EnterReadLock();

            try
            {
                return queryFunction(Dictionary.Values);
            }
            finally
            {
                Synchro.ExitReadLock();
            }
        }

        /// <summary>
        /// 查询操作
        /// <remarks>请勿缓存计算的结果,由于当前对象实例为只读操作,不能做到线程安全地调用Add方法重新缓存.</remarks>
        /// </summary>
        /// <param name="queryFunction">查询函数</param>
        /// <returns></returns>
        public virtual T[] Query<T>(Func<ICollection<CacheItem>, T[]> queryFunction)
        {
            if (queryFunction == null)
            {
                throw new ArgumentNullException("queryFunction");
            }

            Synchro.EnterReadLock();

            try
            {
                return queryFunction(Dictionary.Values);
            }
            finally
            {
                Synchro.ExitReadLock();
            }
        }

        /// <summary>
        /// 清理缓存
        /// </summary>
        public virtual void Refresh()
        {
            // Refresh works in two phases. Expired keys are collected under the read lock, then
            // removed under the write lock, because removing entries while enumerating the
            // dictionary would break the enumerator.
            List<string> removeKeys = new List<string>();

            Synchro.EnterReadLock();

            try
            {
                foreach (KeyValuePair<string, CacheItem> kvp in Dictionary)
                {
                    // The comparison is strict, so an item whose ExpirationTime equals now is kept
                    // here, although Get already treats it as expired.
                    if (kvp.Value.ExpirationTime < DateTime.Now)
                    {
                        removeKeys.Add(kvp.Key);
                    }
                }
            }
            finally
            {
                Synchro.ExitReadLock();
            }

            // The write lock is taken only when at least one expired key was found.
            if (removeKeys.Count > 0)
            {
                Synchro.EnterWriteLock();

                try
                {
                    foreach (string key in removeKeys)
                    {
                        Dictionary.Remove(key);
                    }
                }
                finally
                {
                    Synchro.ExitWriteLock();
                }
            }
        }
    }
}
