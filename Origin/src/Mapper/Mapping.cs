/*
 * Maps one object onto another, or onto a target type, by choosing a mapper for the runtime source
 * type and the target type. Create looks the pair up in a cache keyed by both full type names. On
 * a miss, it asks each factory in order, uses the first one whose IsMatch accepts the pair, caches
 * the new mapper and returns it. The default constructor orders the factories as DataTable,
 * DataRow, dictionary and then plain class, so those sources are tried before the class factory.
 * Every cache access goes through Synchro.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Origin.Threading;

namespace Origin.Mapper
{
    /// <summary>
    /// 模型映射提供程序
    /// </summary>
    public class Mapping : IMapping
    {
        /// <summary>
        /// 初始化模型映射提供程序的新实例
        /// </summary>
        public Mapping()
            : this(new DataTableMapperFactory(), new DataRowMapperFactory(), new DictionaryMapperFactory(), new ClassMapperFactory())
        {
        }

        /// <summary>
        /// 初始化模型映射提供程序的新实例
        /// </summary>
        /// <param name="factories">模型映射工厂</param>
        public Mapping(params IMapperFactory[] factories)
        {
            if (factories == null)
            {
                throw new ArgumentNullException("factories");
            }

            // Each instance has its own lock, factory list and cache, so mappers are never shared
            // between instances.
            this.Synchro = new ReaderWriterLockSafe();
            // The order of this array is the lookup order, and an empty array makes every Create
            // call throw.
            this.Factories = factories;
            this.Mappers = new Dictionary<string, IMapper>();
        }

        /// <summary>
        /// 获取或设置同步对象
        /// </summary>
        protected ReaderWriterLockSafe Synchro
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置模型映射工厂
        /// </summary>
        protected IMapperFactory[] Factories
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置模型映射提供程序
        /// </summary>
        protected IDictionary<string, IMapper> Mappers
        {
            get;
            set;
        }

        /// <summary>
        /// 基于指定的原始类型和目标类型创建模型映射提供程序
        /// </summary>
        /// <param name="fromType">原始类型</param>
        /// <param name="toType">目标类型</param>
        /// <returns>模型映射提供程序</returns>
        protected virtual IMapper Create(Type fromType, Type toType)
        {
            if (fromType == null)
            {
                throw new ArgumentNullException("fromType");
            }

            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }

            // Example: mapping a DataRow to Demo.Person gives the key
            // "[System.Data.DataRow,Demo.Person]".
            string key = string.Format("[{0},{1}]", fromType.FullName, toType.FullName);
            // The cache check, the factory search and the insert all happen inside this lock, and
            // the write lock is taken only around Add.
            this.Synchro.EnterUpgradeableReadLock();
            try
            {
                if (this.Mappers.ContainsKey(key))
                {
                    return this.Mappers[key];
                }

                IMapper mapper = null;
                foreach (IMapperFactory factory in this.Factories)
                {
                    // Only the first matching factory is used; later factories are never asked,
                    // even if they would also match.
                    if (factory.IsMatch(fromType, toType))
                    {
                        // If a factory throws, nothing is cached and the finally block below still
                        // releases the lock.
                        mapper = factory.Create(fromType, toType);

                        this.Synchro.EnterWriteLock();
                        try
                        {
                            this.Mappers.Add(key, mapper);
                        }
                        finally
                        {
                            this.Synchro.ExitWriteLock();
                        }

                        break;
                    }
                }

                if (mapper != null)
                {
                    return mapper;
                }

                // Because no factory matched, nothing is cached, and the next call with this pair
                // searches the factories again.
                throw new InvalidOperationException(string.Format("无法将类型{0}映射至目标类型{1}，找不到支持该映射的模型映射工厂。", fromType.FullName, toType.FullName));
            }
            finally
            {
                this.Synchro.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// 将原始模型转换为目标模型
        /// </summary>
        /// <param name="from">需要转换的原始模型</param>
        /// <param name="to">需要转换的目标模型</param>
        /// <returns>目标模型</returns>
        public virtual object Map(object from, object to)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }

            if (to == null)
            {
                throw new ArgumentNullException("to");
            }

            // The runtime types of both objects select the mapper, so a Person passed as object is
            // still mapped as a Person.
            return this.Create(from.GetType(), to.GetType()).Map(from, to);
        }

        /// <summary>
        /// 将原始模型转换为目标类型
        /// </summary>
        /// <param name="from">需要转换的原始模型</param>
        /// <param name="toType">需要转换的目标类型</param>
        /// <returns>目标模型</returns>
        public virtual object Map(object from, Type toType)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }

            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }

            // Only the source type comes from an object here; the target is given as a type, and
            // the mapper's Map(object, Type) overload produces the result.
            return this.Create(from.GetType(), toType).Map(from, toType);
        }

        /// <summary>
        /// 将原始模型转换为目标模型
        /// </summary>
        /// <typeparam name="T">目标模型类型</typeparam>
        /// <param name="from">需要转换的原始模型</param>
        /// <param name="to">需要转换的目标模型</param>
        /// <returns>目标模型</returns>
        public virtual T Map<T>(object from, T to)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }

            if (to == null)
            {
                throw new ArgumentNullException("to");
            }

            // The key uses to.GetType() rather than T, so a derived instance passed as a base T is
            // mapped as its derived type, and the result is cast back to T.
            return (T)this.Create(from.GetType(), to.GetType()).Map(from, to);
        }

        /// <summary>
        /// 将原始模型转换为目标模型
        /// </summary>
        /// <typeparam name="T">目标模型类型</typeparam>
        /// <param name="from">需要转换的原始模型</param>
        /// <returns>目标模型</returns>
        public virtual T Map<T>(object from)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }

            Type type = typeof(T);
            // T selects the target type directly, so it must be a type that some factory accepts,
            // for example List<Person> for a DataTable source.
            return (T)this.Create(from.GetType(), type).Map(from, type);
        }
    }
}
