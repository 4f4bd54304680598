using System;
using System.Collections.Generic;
using Origin;
using Origin.Threading;

namespace Origin.Collection
{

    /// <summary>
    /// 哈希容器
    /// </summary>
    /// <typeparam name="T">值类型</typeparam>
    public interface IHashContainer<T> : IEnumerable<KeyValuePair<string, IHashContainer<T>>>, IDisposable
    {

        /// <summary>
        /// 主键
        /// </summary>
        string Key {
            // The key of this node inside its parent container.
            get;
        }

        /// <summary>
        /// 值
        /// </summary>
        T Value {
            // A node can hold a value and child nodes at the same time.
            get;
            set;
        }

        /// <summary>
        /// 主键集
        /// </summary>
        string[] keys {
            // This lower-case member is separate from Keys below, and it returns an array.
            get;
        }

        /// <summary>
        /// 深度
        /// </summary>
        int Depth {
            // The distance of this node from the root node.
            get;
        }

        /// <summary>
        /// 是否根容器
        /// </summary>
        bool IsRoot {
            // A root node has no parent, and Root refers back to itself.
            get;
        }

        /// <summary>
        /// 是否底部容器
        /// </summary>
        bool IsBottom {
            // A bottom node has no child nodes.
            get;
        }

        /// <summary>
        /// 根容器
        /// </summary>
        IHashContainer<T> Root {
            // The top of the tree that this node belongs to.
            get;
        }

        /// <summary>
        /// 父容器
        /// </summary>
        IHashContainer<T> Parent {
            // The node that directly contains this one.
            get;
        }

        /// <summary>
        /// 同步对象
        /// </summary>
        ReaderWriterLockSafe Synchro {
            // The lock that guards this node's children.
            get;
        }

        /// <summary>
        /// 是否安全
        /// </summary>
        bool Safe {
            // Whether access to this node goes through Synchro.
            get;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="key">项主键</param>
        /// <param name="value">项容器</param>
        void Add(string key, IHashContainer<T> value);

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="key">项主键</param>
        /// <param name="value">项值</param>
        void Add(string key, T value);

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="keys">主键集</param>
        /// <param name="value">项值</param>
        void Add(string[] keys, T value);

        /// <summary>
        /// 获取项值
        /// </summary>
        /// <param name="key">项主键</param>
        /// <returns>检索结果</returns>
        T GetValue(string key);

        /// <summary>
        /// 索引
        /// </summary>
        /// <param name="keys">主键集</param>
        T this[params string[] keys] {
            // The keys form a path from this node down through its descendants, one key for each
            // level.
            get;
            set;
        }

        /// <summary>
        /// 获取项值
        /// </summary>
        /// <param name="keys">主键集</param>
        /// <returns>检索结果</returns>
        T GetValue(params string[] keys);

        /// <summary>
        /// 获取项值集
        /// </summary>
        /// <param name="keys">主键集</param>
        /// <returns>检索结果</returns>
        ICollection<T> GetValues(params string[] keys);

        /// <summary>
        /// 获取项节点
        /// </summary>
        /// <param name="key">项主键</param>
        /// <returns>检索结果</returns>
        IHashContainer<T> GetNode(string key);

        /// <summary>
        /// 获取项容器
        /// </summary>
        /// <param name="keys">主键集</param>
        /// <returns>检索结果</returns>
        IHashContainer<T> GetNode(params string[] keys);

        /// <summary>
        /// 检查是否包含
        /// </summary>
        /// <param name="key">项主键</param>
        /// <returns>检索结果</returns>
        bool Contains(string key);

        /// <summary>
        /// 检查是否包含
        /// </summary>
        /// <param name="keys">主键集</param>
        /// <returns>检索结果</returns>
        bool Contains(params string[] keys);

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="key">项主键</param>
        /// <returns>检索结果</returns>
        bool Remove(string key);

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="keys">主键集</param>
        /// <returns>检索结果</returns>
        bool Remove(params string[] keys);

        /// <summary>
        /// 项主键集
        /// </summary>
        ICollection<string> Keys {
            // The keys of the direct children only.
            get;
        }

        /// <summary>
        /// 项值集
        /// </summary>
        ICollection<T> Values {
            // The values of the direct children only.
            get;
        }

        /// <summary>
        /// 项容器集
        /// </summary>
        ICollection<IHashContainer<T>> Nodes {
            // The child nodes themselves, as opposed to their values.
            get;
        }

        /// <summary>
        /// 清除
        /// </summary>
        void Clear();

        /// <summary>
        /// 数量
        /// </summary>
        int Count {
            // The number of direct children.
            get;
        }

        /// <summary>
        /// 编译为字典
        /// </summary>
        /// <returns>结果集</returns>
        IDictionary<string, IHashContainer<T>> AsDictionary();

    }

}
