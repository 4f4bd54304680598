/*
 * Builds database contexts from named connection configurations. Every constructor goes through
 * SetMapper, SetTemplate and then Initialize, which normalizes each DbConfig and indexes it, along
 * with its listener instances, by name, ignoring case. Create() and Create(string) resolve a name
 * to a DbConfig and pass it to Create(DbConfig). That method instantiates the provider type by
 * reflection and hands it the shared mapper, template factory and listeners. Contexts are cached
 * in the remoting call context under the key "DbContext", so repeated requests for the same name
 * within that call context return the same instance.
 */
using Origin.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Origin.Data
{
    /// <summary>
    /// 数据库上下文创建工厂。
    /// </summary>
    public class DbContextFacotry : IDbContextFacotry
    {
        /// <summary>
        /// 初始化类<see cref="Origin.Data.DbContextFacotry"/>的新实例。
        /// </summary>
        public DbContextFacotry()
        {
            // Configuration is read only when a Data section exists. Otherwise the else branch
            // uses the default mapper and template factory with an empty configuration set, and
            // Create(string) then fails for any name.
            if (Reversing.Create<Config.IConfigure>().Contains("Data"))
            {
                Config.IConfigure config = Reversing.Create<Config.IConfigure>();
                // When Data.Mapper is present it names an IDbMapper implementation. Type.GetType
                // is called with throwOnError and ignoreCase both true, so an unknown name throws
                // instead of yielding null, and the type needs a public parameterless constructor
                // for Activator.CreateInstance.
                if (config.Contains("Data.Mapper"))
                    this.SetMapper(
                        (IDbMapper)Activator.CreateInstance(
                            Type.GetType(config.GetValue("Data.Mapper"), true, true)));
                else this.SetMapper(new DbMapper());
                // Resolves the IDbTemplateFactory named by Data.Template the same way as the
                // mapper.
                if (config.Contains("Data.Template"))
                    this.SetTemplate(
                        (IDbTemplateFactory)Activator.CreateInstance(
                            Type.GetType(config.GetValue("Data.Template"), true, true)));
                else this.SetTemplate(new DbTemplateFactory());
                // The Data section is bound to an array of DbConfig entries, one per named
                // connection.
                this.Initialize(config.GetConfig<DbConfig[]>("Data"));
            }
            else
            {
                this.SetMapper(new DbMapper());
                this.SetTemplate(new DbTemplateFactory());
                this.Initialize(new DbConfig[0]);
            }
        }

        /// <summary>
        /// 使用指定的数据库配置信息初始化类<see cref="Origin.Data.DbContextFacotry"/>的新实例。
        /// </summary>
        /// <param name="configs">配置信息。</param>
        public DbContextFacotry(DbConfig[] configs)
            : this(configs, new DbMapper(), new DbTemplateFactory())
        {
        }

        /// <summary>
        /// 使用指定的数据库配置、数据库实体映射工具和SQL语句模板工厂初始化类<see cref="Origin.Data.DbContextFacotry"/>的新实例。
        /// </summary>
        /// <param name="configs">配置信息。</param>
        /// <param name="mapper">数据库实体映射工具。</param>
        /// <param name="factory">SQL语句模板工厂。</param>
        /// <exception cref="System.ArgumentNullException">
        /// 参数<paramref name="configs"/>或<paramref name="mapper"/>或<paramref name="factory"/>为空引用。
        /// </exception>
        public DbContextFacotry(DbConfig[] configs, IDbMapper mapper, IDbTemplateFactory factory)
        {
            if (configs == null)
                throw new ArgumentNullException("configs");
            if (mapper == null)
                throw new ArgumentNullException("mapper");
            if (factory == null)
                throw new ArgumentNullException("factory");
            // Mapper and template are assigned before Initialize runs, so an override of
            // Initialize can already read them.
            this.SetMapper(mapper);
            this.SetTemplate(factory);
            this.Initialize(configs);
        }

        /// <summary>
        /// 初始化类。
        /// </summary>
        /// <param name="configs">配置信息。</param>
        protected virtual void Initialize(DbConfig[] configs)
        {
            // Both dictionaries are recreated on each call, so Initialize replaces any earlier
            // configuration rather than merging with it. Keys compare ignoring case, so Master and
            // master are the same entry.
            this.Configs = new Dictionary<string, DbConfig>(StringComparer.OrdinalIgnoreCase);
            this.Listeners = new Dictionary<string, IDbListener[]>(StringComparer.OrdinalIgnoreCase);
            if (configs != null)
            {
                foreach (DbConfig config in configs)
                {
                    // Normalizes the caller's DbConfig objects in place: a timeout of 0 or -5
                    // becomes 60, and a blank Name or Type becomes Master.
                    if (!(config.CommandTimeout > 0))
                        config.CommandTimeout = 60;
                    if (string.IsNullOrWhiteSpace(config.Name))
                        config.Name = "Master";
                    if (string.IsNullOrWhiteSpace(config.Type))
                        config.Type = "Master";
                    // A later config with a name already in use replaces the earlier one.
                    if (this.Configs.ContainsKey(config.Name))
                        this.Configs.Remove(config.Name);
                    this.Configs.Add(config.Name, config);
                    if (!string.IsNullOrWhiteSpace(config.Listeners))
                    {
                        // Listeners holds type names separated by '|'. For example, A|B|| yields
                        // two keys, A and B, because empty entries are dropped.
                        string[] keys = config.Listeners.Split(
                            new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        // Each type name is resolved case-insensitively with throwOnError and
                        // instantiated through its parameterless constructor, so a single
                        // unresolvable name makes Initialize throw.
                        IDbListener[] listeners = (from key in keys
                                                   select (IDbListener)Activator.CreateInstance(Type.GetType(key, true, true))).ToArray();
                        // The listener entry for a name is replaced only when this config produced
                        // at least one listener.
                        if (listeners.Length > 0)
                        {
                            if (this.Listeners.ContainsKey(config.Name))
                                this.Listeners.Remove(config.Name);
                            this.Listeners.Add(config.Name, listeners);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置数据库实体映射工具。
        /// </summary>
        /// <param name="mapper">数据实体映射工具。</param>
        /// <exception cref="System.ArgumentNullException">参数<paramref name="mapper"/>为空引用。</exception>
        protected virtual void SetMapper(IDbMapper mapper)
        {
            if (mapper == null)
                throw new ArgumentNullException("mapper");
            this.Mapper = mapper;
        }

        /// <summary>
        /// 设置SQL模板工厂。
        /// </summary>
        /// <param name="factory">SQL模板工厂。</param>
        /// <exception cref="System.ArgumentNullException">参数<paramref name="factory"/>为空引用。</exception>
        protected virtual void SetTemplate(IDbTemplateFactory factory)
        {
            if (factory == null)
                throw new ArgumentNullException("factory");
            this.Template = factory;
        }

        /// <summary>
        /// 获取或设置配置信息集。
        /// </summary>
        protected IDictionary<string, DbConfig> Configs { get; set; }

        /// <summary>
        /// 获取或设置数据库实体映射工具。
        /// </summary>
        protected IDbMapper Mapper { get; set; }

        /// <summary>
        /// 获取或设置SQL语句模板工厂。
        /// </summary>
        protected IDbTemplateFactory Template { get; set; }

        /// <summary>
        /// 获取或设置监听器。
        /// </summary>
        protected IDictionary<string, IDbListener[]> Listeners { get; set; }

        /// <summary>
        /// 采用“Default”作为默认的配置名称创建一个数据上下文实例。
        /// </summary>
        /// <returns>创建的数据上下文实例。</returns>
        public virtual IDbContext Create()
        {
            // Delegates to Create(string) with the fixed name Default, which throws
            // InvalidOperationException unless a config was registered under that name.
            return this.Create("Default");
        }

        /// <summary>
        /// 使用指定的名称创建一个数据上下文实例。
        /// </summary>
        /// <param name="name">配置名称。</param>
        /// <returns>创建的数据上下文实例。</returns>
        /// <exception cref="System.ArgumentNullException">
        /// 参数<paramref name="name"/>为空引用或者为一个仅包含空白符的字符串。
        /// </exception>
        public virtual IDbContext Create(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");
            // The lookup ignores case because Configs was built with OrdinalIgnoreCase.
            if (!this.Configs.ContainsKey(name))
                throw new InvalidOperationException(
                    string.Format("找不到名称为{0}的数据库连接配置信息。", name));
            DbConfig config = this.Configs[name];
            return this.Create(config);
        }

        /// <summary>
        /// 使用指定的配置信息创建一个数据上下文实例。
        /// </summary>
        /// <param name="config">数据库配置信息。</param>
        /// <returns>创建的数据上下文实例。</returns>
        /// <exception cref="System.ArgumentNullException">参数<paramref name="config"/>为空引用。</exception>
        public virtual IDbContext Create(DbConfig config)
        {
            if (config == null)
                throw new ArgumentNullException("config");
            // The cache dictionary for the call context is created on first use and stored back,
            // so later calls in the same call context find it.
            IDictionary<string, IDbContext> data = System.Runtime.Remoting.Messaging.CallContext.GetData("DbContext") as IDictionary<string, IDbContext>;
            if (data == null)
            {
                data = new Dictionary<string, IDbContext>(StringComparer.OrdinalIgnoreCase);
                System.Runtime.Remoting.Messaging.CallContext.SetData("DbContext", data);
            }
            // The cache key is the config name, so a different DbConfig object whose name is
            // already cached returns the existing context, and its own settings are not used.
            if (data.ContainsKey(config.Name))
                return data[config.Name];
            Type provider = Type.GetType(config.Provider);
            IDbListener[] listeners = null;
            if (this.Listeners.ContainsKey(config.Name))
                listeners = this.Listeners[config.Name];
            // The provider type must have a public constructor taking, in this order, name, type,
            // connection string, timeout, mapper, template factory and listener array. The
            // listener array is null when no listeners are registered for the name.
            IDbContext context = (IDbContext)Activator.CreateInstance(
                provider,
                new object[]
                {
                    config.Name, config.Type, config.ConnectionString, config.CommandTimeout,
                    this.Mapper, this.Template, listeners
                });
            data.Add(config.Name, context);
            return context;
        }
    }
}
