/*
 * Hands out one DbTemplate per entity type and keeps it in a dictionary, so later requests for the
 * same type return the same instance. Create looks the type up first. It then checks that the type
 * itself carries a TableAttribute or a subclass of it. Only then does it build and store a new
 * template. All of this runs under the Synchro lock, so the lookup and the insert form one guarded
 * step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Origin.Threading;


namespace Origin.Data
{
    /// <summary>
    /// 为当前的类型提供DbTemplate创建支持。
    /// </summary>
    public class DbTemplateFactory : IDbTemplateFactory
    {
        /// <summary>
        /// 获取当前所有的DbTemplate实现
        /// </summary>
        protected IDictionary<Type, IDbTemplate> Templates { get; set; }
        /// <summary>
        /// 同步对象
        /// </summary>
        protected ReaderWriterLockSafe Synchro { get; set; }
        /// <summary>
        /// 初始化DbTemplateFactory
        /// </summary>
        public DbTemplateFactory()
        {
            this.Templates = new Dictionary<Type, IDbTemplate>();
            this.Synchro = new ReaderWriterLockSafe();
        }
        /// <summary>
        /// 创建数据库模板操作实例
        /// </summary>
        /// <param name="type">数据实体类型</param>
        /// <returns>数据库模板操作实例</returns>
        public virtual IDbTemplate Create(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            Synchro.EnterUpgradeableReadLock();
            try
            {
                if (this.Templates.ContainsKey(type))
                {
                    return this.Templates[type];
                }
                // GetCustomAttributes(false) ignores attributes inherited from base types, and a
                // type that fails this check is never cached, so every call for it throws again.
                if (type.GetCustomAttributes(false).FirstOrDefault(key => typeof(TableAttribute).IsAssignableFrom(key.GetType())) == null)
                {
                    throw new InvalidOperationException(string.Format("类型{0}找不到TableAttribute特性标记。", type.FullName));
                }
                // The write lock is held only around the insert, inside the upgradeable section
                // that already did the lookup.
                Synchro.EnterWriteLock();
                try
                {
                    DbTemplate template = new DbTemplate(type);
                    Templates.Add(type, template);
                    return template;
                }
                finally
                {
                    Synchro.ExitWriteLock();
                }
            }
            finally
            {
                Synchro.ExitUpgradeableReadLock();
            }
        }
    }
}
