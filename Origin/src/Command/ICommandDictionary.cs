using System.Collections.Generic;
using Origin.Command;

namespace Origin.Command {
    /// <summary>
    /// 命令字典
    /// </summary>
    public interface ICommandDictionary : IEnumerable<KeyValuePair<string, object>>
    {

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="key">数据键</param>
        /// <param name="value">数据值</param>
        void Add(string key, object value);

        /// <summary>
        /// 检查是否包含
        /// </summary>
        /// <param name="key">数据键</param>
        /// <returns>检查结果</returns>
        bool Contains(string key);

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="key">数据键</param>
        void Remove(string key);

        /// <summary>
        /// 获取数据值
        /// </summary>
        /// <param name="key">数据键</param>
        /// <returns>数据值</returns>
        object GetValue(string key);

        /// <summary>
        /// 索引
        /// </summary>
        /// <param name="key">数据键</param>
        object this[string key] {
            // The indexer can both read and write a value by key.
            get;
            set;
        }

        /// <summary>
        /// 清除
        /// </summary>
        void Clear();

        /// <summary>
        /// 项的数量
        /// </summary>
        int Count {
            // The number of data entries.
            get;
        }

        /// <summary>
        /// 数据值的集合
        /// </summary>
        ICollection<object> Values {
            // The values only, without their keys.
            get;
        }

        /// <summary>
        /// 数据键的集合
        /// </summary>
        ICollection<string> Keys {
            // The keys only, without their values.
            get;
        }

    }

}
