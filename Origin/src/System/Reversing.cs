/*
 * Exposes a process-wide static front for an inversion-of-control provider and a configuration
 * reader. Each is created lazily on first access, and each can be replaced through a setter. The
 * first read of Reverse builds a ReverseProvider. If the configuration contains a "Reverse"
 * section, it registers the export entries found under "Reverse.Exports". It then registers the
 * configuration object itself as the IConfigure contract. Every Register, Unregister, Contains,
 * Create and CreateMany overload forwards to whatever provider Reverse returns, so calling
 * SetReverse before first use skips that configuration-driven setup.
 */
using Origin.Config;
using Origin.Reverse;
using System.Reflection;
namespace System
{
    /// <summary>
    /// 表示控制反转入口类。
    /// </summary>
    public static class Reversing
    {
        /// <summary>
        /// Stays null until the first read of Reverse or a call to SetReverse; after that the
        /// getter returns the same object on every read.
        /// </summary>
        private static IReverseProvider reverse;

        /// <summary>
        /// 获取当前应用程序域中注册的控制反转提供程序。
        /// </summary>
        public static IReverseProvider Reverse
        {
            // One thread at a time, so no thread gets the provider before its registrations are made.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                // Only the first read builds and seeds a provider; later reads return the stored
                // one, including one placed there by SetReverse.
                if (reverse == null)
                {
                    // The field is assigned before the registrations below run. Because the lock
                    // is re-entrant, a read of Reverse on the same thread during seeding returns
                    // this provider instead of building a second one.
                    reverse = new ReverseProvider();
                    // Reading Config here creates the default Configure if none was set, which is
                    // why the config field used on the next line is already non-null.
                    if (Config.Contains("Reverse"))
                    {
                        // A missing or empty array leaves the provider without configured exports,
                        // and only the IConfigure registration below is made.
                        ExportConfig[] items = config.GetConfig<ExportConfig[]>("Reverse.Exports");
                        if (items != null && items.Length > 0)
                        {
                            reverse.Register(items);
                        }
                    }
                    // Registered last, under IConfigure's full name, so resolving IConfigure
                    // through the provider yields the object Config returns at this moment. A
                    // later SetConfig does not change this registration.
                    reverse.Register(typeof(IConfigure).FullName, typeof(IConfigure), Config);
                }
                return reverse;
            }
        }

        /// <summary>
        /// Filled lazily by Config or set by SetConfig; the Reverse getter reads it through Config
        /// while seeding.
        /// </summary>
        static IConfigure config;

        /// <summary>
        /// 获取当前应用程序域中注册的配置文件读取提供程序。
        /// </summary>
        public static IConfigure Config
        {
            get
            {
                // With no prior SetConfig call, the first read creates a default Configure, and
                // every later read returns that same object.
                if (config == null)
                {
                    config = new Configure();
                }
                return config;
            }
        }

        #region Reverse

        /// <summary>
        /// 设置当前应用程序域中使用的控制反转提供程序。
        /// </summary>
        /// <param name="provider">用于替换当前控制反转提供程序的对象。</param>
        public static void SetReverse(IReverseProvider provider)
        {
            // Null is rejected because a null field would make the next read of Reverse build and
            // seed a default provider in place of the caller's.
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            // Replaces the provider outright. Registrations made on the previous provider stay
            // with that object and are no longer reachable through Reverse. If this runs before
            // the first read of Reverse, the configuration-driven seeding never happens.
            reverse = provider;
        }

        #endregion

        #region Config

        /// <summary>
        /// 设置当前应用程序域中使用的配置文件读取提供程序。默认提供程序为项目中的默认配置文件读取实现。
        /// </summary>
        /// <param name="configure">用于替换当前配置文件读取提供程序的对象。</param>
        public static void SetConfig(IConfigure configure)
        {
            if (configure == null)
            {
                throw new ArgumentNullException("configure");
            }
            // Only later reads of Config see the new object. An IConfigure registration already
            // made while building Reverse keeps pointing at the earlier one.
            config = configure;
        }

        #endregion

        #region Register
        /// <summary>
        /// 注册指定的程序集。
        /// </summary>
        /// <param name="assemblies">待注册的程序集。</param>
        public static void Register(Assembly[] assemblies)
        {
            // Reading Reverse here can trigger the one-time build and seeding before the
            // assemblies are handed over.
            Reverse.Register(assemblies);
        }

        /// <summary>
        /// 使用指定的契约类型和具体类型向当前应用程序域注册非单例类型的模型。
        /// </summary>
        /// <param name="contractType">契约类型。</param>
        /// <param name="type">具体类型。</param>
        public static void Register(Type contractType, Type type)
        {
            // Checked here because FullName is read before the provider is called; the concrete
            // type is passed on unchecked.
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }
            // The default contract name is the type's full name. For example,
            // typeof(System.IDisposable) registers under "System.IDisposable", the same name
            // Create(Type) and Create(Type, object[]) pass. The false flag marks it as
            // non-singleton.
            Reverse.Register(contractType.FullName, contractType, type, false);
        }

        /// <summary>
        /// 使用指定的契约类型和具体类型向当前应用程序域注册非单例类型的模型。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        /// <typeparam name="TType">具体类型。</typeparam>
        public static void Register<TContract, TType>()
        {
            // typeof never yields null, so this generic form needs no argument check before
            // reading FullName.
            Reverse.Register(typeof(TContract).FullName, typeof(TContract), typeof(TType), false);
        }

        /// <summary>
        /// 使用指定的契约类型和具体类型向当前应用程序域注册单例类型的模型。
        /// </summary>
        /// <param name="contractType">契约类型。</param>
        /// <param name="type">具体类型。</param>
        /// <param name="singleton">获取一个布尔值，该值指示是否为单例。</param>
        public static void Register(Type contractType, Type type, bool singleton)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }
            // Same naming rule as the two-argument overload, with the caller's singleton flag
            // passed through as given.
            Reverse.Register(contractType.FullName, contractType, type, singleton);
        }

        /// <summary>
        /// 使用指定的契约类型和具体类型向当前应用程序域注册单例类型的模型。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        /// <typeparam name="TType">具体类型。</typeparam>
        /// <param name="singleton">获取一个布尔值，该值指示是否为单例。</param>
        public static void Register<TContract, TType>(bool singleton)
        {
            // Generic counterpart of the overload above; the contract name is again the contract
            // type's full name.
            Reverse.Register(typeof(TContract).FullName, typeof(TContract), typeof(TType), singleton);
        }

        /// <summary>
        /// 使用指定的契约名称、契约类型和具体类型向当前应用程序域注册单例类型的模型。
        /// </summary>
        /// <param name="contractName">契约名称。</param>
        /// <param name="contractType">契约类型。</param>
        /// <param name="type">具体类型。</param>
        /// <param name="singleton">获取一个布尔值，该值指示是否为单例。</param>
        public static void Register(string contractName, Type contractType, Type type, bool singleton)
        {
            // Name and both types reach the provider unchecked, so any handling of null values
            // here is left to the provider.
            Reverse.Register(contractName, contractType, type, singleton);
        }

        /// <summary>
        /// 使用指定的契约名称、契约类型和具体类型向当前应用程序域注册单例类型的模型。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        /// <typeparam name="TType">具体类型。</typeparam>
        /// <param name="contractName">契约名称。</param>
        /// <param name="singleton">获取一个布尔值，该值指示是否为单例。</param>
        public static void Register<TContract, TType>(string contractName, bool singleton)
        {
            Reverse.Register(contractName, typeof(TContract), typeof(TType), singleton);
        }

        /// <summary>
        /// 使用指定的契约类型和对象实例向当前应用程序域注册单例类型的模型。
        /// </summary>
        /// <param name="contractType">契约类型。</param>
        /// <param name="instance">具体实例。</param>
        public static void Register(Type contractType, object instance)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }
            // Only the contract type is checked; the instance reaches the provider as given,
            // whereas the generic overload below rejects a null instance.
            Reverse.Register(contractType.FullName, contractType, instance);
        }

        /// <summary>
        /// 使用指定的契约类型和对象实例向当前应用程序域注册单例类型的模型。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        /// <param name="instance">具体实例。</param>
        public static void Register<TContract>(object instance)
        {
            // The contract type comes from typeof and cannot be null, so only the instance needs
            // checking.
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            // Registers the given object under the contract type's full name, the same default
            // name the type-only registrations use.
            Reverse.Register(typeof(TContract).FullName, typeof(TContract), instance);
        }

        /// <summary>
        /// 使用指定的契约名称、契约类型和具体实例向当前应用程序域注册单例类型的模型。
        /// </summary>
        /// <param name="contractName">契约名称。</param>
        /// <param name="contractType">契约类型。</param>
        /// <param name="instance">具体实例。</param>
        public static void Register(string contractName, Type contractType, object instance)
        {
            // No argument checks are made; the explicit name lets several instances share one
            // contract type under different names.
            Reverse.Register(contractName, contractType, instance);
        }

        /// <summary>
        /// 使用指定的契约名称、契约类型和具体实例向当前应用程序域注册单例类型的模型。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        /// <param name="contractName">契约名称。</param>
        /// <param name="instance">具体实例。</param>
        public static void Register<TContract>(string contractName, object instance)
        {
            Reverse.Register(contractName, typeof(TContract), instance);
        }
        #endregion

        #region Unregister

        /// <summary>
        /// 使用指定的契约名称和契约类型从当前应用程序域取消特定契约类型的注册。
        /// </summary>
        /// <param name="contractName">契约名称。</param>
        /// <param name="contractType">契约类型。</param>
        public static void Unregister(string contractName, Type contractType)
        {
            // To undo a registration made without an explicit name, pass contractType.FullName,
            // since that is the name those overloads used.
            Reverse.Unregister(contractName, contractType);
        }

        /// <summary>
        /// 使用指定的契约名称和契约类型从当前应用程序域取消特定契约类型的注册。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        /// <param name="contractName">契约名称。</param>
        public static void Unregister<TContract>(string contractName)
        {
            Reverse.Unregister(contractName, typeof(TContract));
        }

        /// <summary>
        /// 使用契约类型从当前应用程序域取消特定契约类型的注册。
        /// </summary>
        /// <param name="contractType">契约类型。</param>
        public static void Unregister(Type contractType)
        {
            // Only the type is passed; the provider decides which of that type's registrations are
            // removed.
            Reverse.Unregister(contractType);
        }

        /// <summary>
        /// 使用契约类型从当前应用程序域取消特定契约类型的注册。
        /// </summary>
        /// <typeparam name="TContract">契约类型。</typeparam>
        public static void Unregister<TContract>()
        {
            Reverse.Unregister(typeof(TContract));
        }

        #endregion

        #region Contains

        /// <summary>
        /// 获取一个值，指示当前容器中是否包含特定类型的默认契约的实现实例。
        /// </summary>
        /// <param name="contractType">要检查的契约类型。</param>
        /// <returns>如果当前容器中包含特定类型的默认契约的实现实例，则为 true；否则为 false</returns>
        public static bool Contains(Type contractType)
        {
            // Only the type is passed, so the provider decides which name counts as the default
            // when answering.
            return Reverse.Contains(contractType);
        }

        /// <summary>
        /// 获取一个值，指示当前容器中是否包含特定类型的默认契约的实现实例。
        /// </summary>
        /// <typeparam name="TContract">要检查的契约类型。</typeparam>
        /// <returns>如果当前容器中包含特定类型的默认契约的实现实例，则为 true；否则为 false</returns>
        public static bool Contains<TContract>()
        {
            return Reverse.Contains(typeof(TContract));
        }

        /// <summary>
        /// 获取一个值，指示当前容器中是否包含特定类型的契约的实现实例。
        /// </summary>
        /// <param name="contractName">契约名称。</param>
        /// <param name="contractType">要检查的契约类型。</param>
        /// <returns>如果当前容器中包含特定类型的契约的实现实例，则为 true；否则为 false</returns>
        public static bool Contains(string contractName, Type contractType)
        {
            // Use the name given at registration; for type-only registrations that is the contract
            // type's full name.
            return Reverse.Contains(contractName, contractType);
        }

        /// <summary>
        /// 获取一个值，指示当前容器中是否包含特定类型的契约的实现实例。
        /// </summary>
        /// <typeparam name="TContract">要检查的契约类型。</typeparam>
        /// <param name="contractName">契约名称。</param>
        /// <returns>如果当前容器中包含特定类型的契约的实现实例，则为 true；否则为 false</returns>
        public static bool Contains<TContract>(string contractName)
        {
            return Reverse.Contains(contractName, typeof(TContract));
        }
        #endregion

        #region Create

        /// <summary>
        /// 使用指定的契约名称、契约类型及其参数来获取特定类型的具体实例。
        /// </summary>
        /// <param name="contractName">要创建类型的契约名称。</param>
        /// <param name="contractType">要创建类型的契约类型。</param>
        /// <param name="parameters">要创建类型实例时的构造参数数组。</param>
        /// <returns>指定类型的契约的具体实例。</returns>
        public static object Create(string contractName, Type contractType, object[] parameters)
        {
            // The parameters array is handed to the provider as constructor arguments; the
            // overloads without it pass null instead.
            return Reverse.Create(contractName, contractType, parameters);
        }

        /// <summary>
        /// 使用指定的契约类型、契约名称及其参数来获取特定类型的具体实例。
        /// </summary>
        /// <typeparam name="T">要创建类型的契约类型。</typeparam>
        /// <param name="contractName">要创建类型的契约名称。</param>
        /// <param name="parameters">要创建类型实例时的构造参数数组。</param>
        /// <returns>指定类型的契约的具体实例。</returns>
        public static T Create<T>(string contractName, object[] parameters)
        {
            // The cast throws InvalidCastException if the provider's object is not a T. It throws
            // NullReferenceException if the provider returns null for a value-type T.
            return (T)Reverse.Create(contractName, typeof(T), parameters);
        }

        /// <summary>
        /// 使用指定的契约名称及其参数来获取特定类型的具体实例。
        /// </summary>
        /// <param name="contractName">要创建类型的契约名称。</param>
        /// <param name="contractType">要创建类型的契约类型。</param>
        /// <returns>指定类型的契约的具体实例。</returns>
        public static object Create(string contractName, Type contractType)
        {
            // Passing null here means no constructor arguments are supplied.
            return Reverse.Create(contractName, contractType, null);
        }

        /// <summary>
        /// 使用指定的契约类型、契约名称及其参数来获取特定类型的具体实例。
        /// </summary>
        /// <typeparam name="T">要创建类型的契约类型。</typeparam>
        /// <param name="contractName">要创建类型的契约名称。</param>
        /// <returns>指定类型的契约的具体实例。</returns>
        public static T Create<T>(string contractName)
        {
            // Uses the provider's generic Create, so the result comes back typed without the
            // explicit cast used by Create<T>(string, object[]).
            return Reverse.Create<T>(contractName);
        }

        /// <summary>
        /// 使用指定的契约类型及其参数来获取默认名称契约的具体实例。
        /// </summary>
        /// <param name="contractType">要创建类型的默认名称契约的契约类型。</param>
        /// <param name="parameters">要创建类型实例时的构造参数数组。</param>
        /// <returns>指定类型的默认名称契约的具体实例。</returns>
        public static object Create(Type contractType, object[] parameters)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }
            // The full name serves as the contract name, matching the name the type-only Register
            // overloads store under.
            return Reverse.Create(contractType.FullName, contractType, parameters);
        }

        /// <summary>
        /// 使用指定的契约类型及其参数来获取默认名称契约的具体实例。
        /// </summary>
        /// <typeparam name="T">要创建类型的契约类型。</typeparam>
        /// <param name="parameters">要创建类型实例时的构造参数数组。</param>
        /// <returns>指定类型的默认名称契约的具体实例。</returns>
        public static T Create<T>(object[] parameters)
        {
            // Delegates to the provider's generic overload, which chooses the default contract
            // name itself rather than receiving FullName from here.
            return Reverse.Create<T>(parameters);
        }

        /// <summary>
        /// 使用指定的契约类型来获取默认名称契约的具体实例。
        /// </summary>
        /// <param name="contractType">要创建类型的默认名称契约的契约类型。</param>
        /// <returns>指定类型的默认名称契约的具体实例。</returns>
        public static object Create(Type contractType)
        {
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }
            // The same full-name lookup as the overload above, but with null for the constructor
            // arguments.
            return Reverse.Create(contractType.FullName, contractType, null);
        }

        /// <summary>
        /// 使用指定的契约类型来获取默认名称契约的具体实例。
        /// </summary>
        /// <typeparam name="T">要创建类型的契约类型。</typeparam>
        /// <returns>指定类型的默认名称契约的具体实例。</returns>
        public static T Create<T>()
        {
            // Like Create<T>(object[]), this relies on the provider's generic overload for the
            // default name and for the typed result.
            return Reverse.Create<T>();
        }

        /// <summary>
        /// 使用指定的契约类型和其参数获取特定类型的所有命名契约的具体实例。
        /// </summary>
        /// <param name="contractType">要创建类型的契约类型。</param>
        /// <param name="parameters">要创建类型实例时的构造参数数组。</param>
        /// <returns>指定类型的所有命名契约的具体实例。</returns>
        public static object[] CreateMany(Type contractType, object[] parameters)
        {
            // Unlike Create, no contract name is taken; the result covers the named registrations
            // the provider holds for the type.
            return Reverse.CreateMany(contractType, parameters);
        }

        /// <summary>
        /// 使用指定的契约类型和其参数获取特定类型的所有命名契约的具体实例。
        /// </summary>
        /// <typeparam name="T">要创建类型的契约类型。</typeparam>
        /// <param name="parameters">要创建类型实例时的构造参数数组。</param>
        /// <returns>指定类型的所有命名契约的具体实例。</returns>
        public static T[] CreateMany<T>(object[] parameters)
        {
            // Typed variant of the call above; the provider builds the T[] itself, so no cast
            // happens here.
            return Reverse.CreateMany<T>(parameters);
        }

        /// <summary>
        /// 使用指定的契约类型获取特定类型的所有命名契约的具体实例。
        /// </summary>
        /// <param name="contractType">要创建类型的契约类型。</param>
        /// <returns>指定类型的所有命名契约的具体实例。</returns>
        public static object[] CreateMany(Type contractType)
        {
            // Same as the overload above, without constructor arguments.
            return Reverse.CreateMany(contractType);
        }

        /// <summary>
        /// 使用指定的契约类型获取特定类型的所有命名契约的具体实例。
        /// </summary>
        /// <typeparam name="T">要创建类型的契约类型。</typeparam>
        /// <returns>指定类型的所有命名契约的具体实例。</returns>
        public static T[] CreateMany<T>()
        {
            // Generic counterpart returning T[] directly from the provider.
            return Reverse.CreateMany<T>();
        }
        #endregion
    }
}
