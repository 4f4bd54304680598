using System.Collections.Generic;
using Origin;
using Origin.Threading;

namespace Origin.Collection
{
    /// <summary>
    /// 容器
    /// </summary>
    /// <typeparam name="TKey">主键类型</typeparam>
    /// <typeparam name="TValue">值类型</typeparam>
    public interface IContainer<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {

        /// <summary>
        /// 同步对象
        /// </summary>
        ReaderWriterLockSafe Synchro {
            // The lock that guards this container.
            get;
        }

        /// <summary>
        /// 是否安全
        /// </summary>
        bool Safety {
            // Whether access to the container goes through Synchro.
            get;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="key">主键</param>
        /// <param name="value">值</param>
        void Add(TKey key, TValue value);

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="dictionary">字典</param>
        void Add(IDictionary<TKey, TValue> dictionary);

        /// <summary>
        /// 检查是否包含
        /// </summary>
        /// <param name="key">主键</param>
        /// <returns>判断结果</returns>
        bool Contains(TKey key);

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="key">主键</param>
        /// <returns>判断结果</returns>
        bool Remove(TKey key);

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="key">主键</param>
        /// <returns>检索结果</returns>
        TValue GetValue(TKey key);

        /// <summary>
        /// 索引
        /// </summary>
        /// <param name="key">主键</param>
        TValue this[TKey key] {
            // The indexer both reads and writes values, while Add(key, value) only adds them.
            get;
            set;
        }

        /// <summary>
        /// 清除
        /// </summary>
        void Clear();

        /// <summary>
        /// 数量
        /// </summary>
        int Count {
            // Count is a snapshot, so it can change as soon as the lock is released.
            get;
        }

        /// <summary>
        /// 值集
        /// </summary>
        ICollection<TValue> Values {
            get;
        }

        /// <summary>
        /// 主键集
        /// </summary>
        ICollection<TKey> Keys {
            get;
        }

        /// <summary>
        /// 编译为字典
        /// </summary>
        /// <returns>结果集</returns>
        IDictionary<TKey, TValue> AsDictionary();

    }

}
