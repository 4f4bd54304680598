using System;
using System.Collections.Generic;

namespace Origin.Collection
{

    /// <summary>
    /// 只读容器
    /// </summary>
    /// <typeparam name="TKey">主键类型</typeparam>
    /// <typeparam name="TValue">值类型</typeparam>
    public interface IReadonlyContainer<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, IDisposable
    {

        /// <summary>
        /// 检查是否包含
        /// </summary>
        /// <param name="key">主键</param>
        /// <returns>判断结果</returns>
        bool Contains(TKey key);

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
            // The indexer is read-only; there is no setter in this interface.
            get;
        }

        /// <summary>
        /// 数量
        /// </summary>
        int Count {
            // The number of entries.
            get;
        }

        /// <summary>
        /// 值集
        /// </summary>
        ICollection<TValue> Values {
            // The values only, without their keys.
            get;
        }

        /// <summary>
        /// 主键集
        /// </summary>
        ICollection<TKey> Keys {
            // The keys only, without their values.
            get;
        }

        /// <summary>
        /// 编译为字典
        /// </summary>
        /// <returns>结果集</returns>
        IDictionary<TKey, TValue> AsDictionary();

    }

}
