/*
 * Wraps a case-insensitive string-to-object dictionary as the data bag of a command context. Add
 * and the indexer setter overwrite existing keys, and GetValue and the indexer getter return null
 * for a missing key. Each keyed method rejects null, empty or whitespace keys with
 * ArgumentNullException.
 */
using System;
using System.Collections.Generic;

namespace Origin.Command
{
    /// <summary>
    /// 命令上下文数据字典
    /// </summary>
    public class CommandDictionary : ICommandDictionary
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CommandDictionary()
        {
            // Keys compare OrdinalIgnoreCase, so "Order" and "order" address the same slot.
            Dictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 数据集合
        /// </summary>
        protected IDictionary<string, object> Dictionary { get; set; }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        public virtual void Add(string key, object value)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            // Removing first makes Add an overwrite; Dictionary.Add alone would throw on a
            // duplicate key.
            if (Dictionary.ContainsKey(key))
            {
                Dictionary.Remove(key);
            }

            Dictionary.Add(key, value);
        }

        /// <summary>
        /// 包含Key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual bool Contains(string key)
        {
            // Blank keys are rejected even for lookups, so Contains("") throws instead of
            // returning false.
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            return Dictionary.ContainsKey(key);
        }

        /// <summary>
        /// 移除Key
        /// </summary>
        /// <param name="key"></param>
        public virtual void Remove(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            // Removing a key that is not present does nothing; IDictionary.Remove returns false
            // without throwing.
            Dictionary.Remove(key);
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns></returns>
        public virtual object GetValue(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            // A missing key gives null, the same as a stored null value. Contains is the way to
            // tell the two apart.
            if (Dictionary.ContainsKey(key))
            {
                return Dictionary[key];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 数据索引
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual object this[string key]
        {
            get { return GetValue(key); }
            // The setter goes through Add, so assigning to an existing key replaces its value.
            set { Add(key, value); }
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        public virtual void Clear()
        {
            Dictionary.Clear();
        }

        /// <summary>
        /// 数据个数
        /// </summary>
        public virtual int Count
        {
            get { return Dictionary.Count; }
        }

        /// <summary>
        /// 数据集合
        /// </summary>
        public virtual ICollection<object> Values
        {
            // Values and Keys expose the underlying dictionary's collections, not copies, so they
            // reflect later changes.
            get { return Dictionary.Values; }
        }

        /// <summary>
        /// Key集合
        /// </summary>
        public virtual ICollection<string> Keys
        {
            get { return Dictionary.Keys; }
        }

        /// <summary>
        /// 获取数据集枚举
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return Dictionary.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Dictionary.GetEnumerator();
        }
    }
}
