/*
 * Registers concrete types or ready instances under a contract type and a name, then produces
 * objects for them on request. Each registration first builds and checks a descriptor through
 * GetExport, then stores it in an export container while holding the write lock; lookups and
 * creation hold the read lock instead. When no name is given, the contract type's full name is
 * used. The Create overloads without a name look up that same key, so an unnamed registration
 * pairs with an unnamed create. Producing the object is left to the descriptor's Invoke, which
 * receives the caller's parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Origin.Threading;

namespace Origin.Reverse
{
    public class ReverseProvider : IReverseProvider
    {
        public ReverseProvider()
        {
            this.Synchro = new ReaderWriterLockSafe();
            this.Exports = new ExportContainer();
        }

        /// <summary>
        /// Shared registry; every access below happens inside Synchro's read or write lock.
        /// </summary>
        protected IExportContainer Exports { get; set; }
        protected ReaderWriterLockSafe Synchro { get; set; }

        public virtual void Register(params ExportConfig[] configs)
        {
            // Only a null array is rejected; an empty one registers nothing.
            if (configs == null) throw new ArgumentNullException("configs");

            foreach (ExportConfig config in configs)
            {
                // Both type names are resolved with throwOnError and ignoreCase set, so an unknown
                // name throws instead of yielding null. Configs before the failing one stay
                // registered, since each goes through its own Register call.
                this.Register(config.ContractName,
                              Type.GetType(config.ContractType, true, true),
                              Type.GetType(config.Type, true, true),
                              config.Singleton);
            }
        }

        public virtual void Register(params Assembly[] assemblies)
        {
            if (assemblies == null) throw new ArgumentNullException("assemblies");
            this.Synchro.EnterWriteLock();
            try
            {
                foreach (Assembly assembly in assemblies)
                {
                    // GetTypes throws if some types in the assembly cannot be loaded; any
                    // assemblies processed before it keep their registrations.
                    Type[] types = assembly.GetTypes();
                    foreach (Type type in types)
                    {
                        // Only the type's own attributes are read (inherit is false), so a
                        // subclass of an exported class is skipped unless it carries the attribute
                        // itself.
                        if (type.GetCustomAttributes(false).Any(key => key is ExportAttribute))
                        {
                            ExportAttribute attr = (ExportAttribute)type.GetCustomAttributes(false).FirstOrDefault(key => key is ExportAttribute);
                            // A missing ContractType on the attribute reaches the null check in
                            // Register and throws there.
                            this.Register(attr.ContractName, attr.ContractType, type, attr.Singleton);
                        }
                    }
                }
            }
            finally
            {
                this.Synchro.ExitWriteLock();
            }
        }
        /// <summary>
        /// 注册导出类型。
        /// </summary>
        public virtual void Register(string contractName, Type contractType, Type type, bool singleton)
        {
            if (contractType == null) throw new ArgumentNullException("contractType");
            if (type == null) throw new ArgumentNullException("type");
            // For example, registering Foo for contract App.IFoo with no name stores it under
            // "App.IFoo", which Create<IFoo>() later looks up.
            if (String.IsNullOrWhiteSpace(contractName)) contractName = contractType.FullName;

            // The descriptor is built and checked before the lock is taken, so an invalid type
            // throws without ever holding the lock.
            IExportDescriptor desc = this.GetExport(contractName, contractType, type, singleton);

            this.Synchro.EnterWriteLock();
            try
            {
                // An existing entry with the same name and contract type is replaced.
                this.Exports.Add(desc);
            }
            finally
            {
                this.Synchro.ExitWriteLock();
            }
        }

        public virtual void Register(string contractName, Type contractType, object instance)
        {
            if (contractType == null) throw new ArgumentNullException("contractType");
            if (String.IsNullOrWhiteSpace(contractName)) contractName = contractType.FullName;
            if (instance == null) throw new ArgumentNullException("instance");

            // Unlike the type overload, the name is defaulted before the instance is checked, but
            // both checks still run before anything is stored.
            IExportDescriptor desc = this.GetExport(contractName, contractType, instance);

            this.Synchro.EnterWriteLock();
            try
            {
                this.Exports.Add(desc);
            }
            finally
            {
                this.Synchro.ExitWriteLock();
            }
        }

        public virtual void Unregister(string contractName, Type contractType)
        {
            if (String.IsNullOrWhiteSpace(contractName)) throw new ArgumentNullException("contractName");
            if (contractType == null) throw new ArgumentNullException("contractType");

            this.Synchro.EnterWriteLock();
            try
            {
                // Removing a pair that was never registered does nothing.
                this.Exports.Remove(contractName, contractType);
            }
            finally
            {
                this.Synchro.ExitWriteLock();
            }
        }

        public virtual void Unregister(Type contractType)
        {
            if (contractType == null) throw new ArgumentNullException("contractType");

            this.Synchro.EnterWriteLock();
            try
            {
                // Drops every name registered under this contract type at once.
                this.Exports.Remove(contractType);
            }
            finally
            {
                this.Synchro.ExitWriteLock();
            }
        }

        protected virtual IExportDescriptor GetExport(string contractName, Type contractType, Type type, bool singleton)
        {
            if (String.IsNullOrWhiteSpace(contractName)) throw new ArgumentNullException("contractName");
            if (contractType == null) throw new ArgumentNullException("contractType");
            if (type == null) throw new ArgumentNullException("type");

            // The contract must be the type itself or a base class or interface of it: Foo
            // implementing IFoo passes, while string for IFoo throws.
            if (contractType != type && !contractType.IsAssignableFrom(type))
            {
                throw new InvalidOperationException(String.Format("导出类型{0}并非继承自类型{1}。",
                                                                  type.FullName, contractType.FullName));
            }

            // Only concrete types can be registered this way; an interface or abstract class is
            // still allowed as the contract.
            if (type.IsInterface || type.IsAbstract)
            {
                throw new InvalidOperationException(String.Format("无法注册抽象类或接口{0}的导出关系。",
                                                                  type.FullName));
            }

            return new ExportDescriptor(contractName, contractType, type, singleton);
        }

        protected virtual IExportDescriptor GetExport(string contractName, Type contractType, object value)
        {
            if (String.IsNullOrWhiteSpace(contractName)) throw new ArgumentNullException("contractName");
            if (contractType == null) throw new ArgumentNullException("contractType");
            if (value == null) throw new ArgumentNullException("value");

            // The instance's runtime type is checked, so an object held in a broader variable is
            // accepted if its actual type fits the contract.
            if (!contractType.IsAssignableFrom(value.GetType()))
            {
                throw new InvalidOperationException(String.Format("导出类型{0}并非继承自类型{1}。",
                                                                  value.GetType().FullName, contractType.FullName));
            }

            return new ExportDescriptor(contractName, contractType, value);
        }

        public virtual bool Contains(Type contractType)
        {
            if (contractType == null) throw new ArgumentNullException("contractType");
            this.Synchro.EnterReadLock();
            try
            {
                // The container reports an unknown type as null, and its own methods never leave a
                // type with no names, so null here means nothing is registered.
                return this.Exports.GetValue(contractType) != null;
            }
            finally
            {
                this.Synchro.ExitReadLock();
            }
        }

        public virtual bool Contains(string contractName, Type contractType)
        {
            if (String.IsNullOrWhiteSpace(contractName)) throw new ArgumentNullException("contractName");
            if (contractType == null) throw new ArgumentNullException("contractType");

            this.Synchro.EnterReadLock();
            try
            {
                return this.Exports.GetValue(contractName, contractType) != null;
            }
            finally
            {
                this.Synchro.ExitReadLock();
            }
        }

        public virtual object Create(string contractName, Type contractType, object[] parameters)
        {
            if (String.IsNullOrWhiteSpace(contractName)) throw new ArgumentNullException("contractName");
            if (contractType == null) throw new ArgumentNullException("contractType");

            this.Synchro.EnterReadLock();
            try
            {
                // The name lookup ignores case, as the container's name tables do.
                IExportDescriptor desc = this.Exports.GetValue(contractName, contractType);
                if (desc == null)
                {
                    throw new InvalidOperationException(String.Format("找不到名称为{0}类型为{1}的导出描述符。",
                                                                      contractName, contractType.FullName));
                }
                // Invoke runs while the read lock is still held, so a register or unregister call
                // on another thread waits until the object is produced.
                return desc.Invoke(parameters);
            }
            finally
            {
                this.Synchro.ExitReadLock();
            }
        }

        public virtual object[] CreateMany(Type contractType, object[] parameters)
        {
            if (contractType == null) throw new ArgumentNullException("contractType");

            this.Synchro.EnterReadLock();
            try
            {
                IExportDescriptor[] descs = this.Exports.GetValue(contractType);
                // Having no descriptors throws rather than giving back an empty array.
                if (descs == null || descs.Length == 0)
                {
                    throw new InvalidOperationException(String.Format("找不到类型为{0}的导出描述符。",
                                                                      contractType.FullName));
                }

                List<object> values = new List<object>();
                foreach (IExportDescriptor desc in descs)
                {
                    // If any one Invoke throws, the whole call fails and none of the objects made
                    // so far are returned.
                    values.Add(desc.Invoke(parameters));
                }
                return values.ToArray();
            }
            finally
            {
                this.Synchro.ExitReadLock();
            }
        }

        public virtual bool Contains<TContract>()
        {
            return this.Contains(typeof(TContract));
        }

        public virtual bool Contains<TContract>(string contractName)
        {
            return this.Contains(contractName, typeof(TContract));
        }

        public virtual T Create<T>(string contractName, object[] parameters)
        {
            // The cast throws InvalidCastException if the produced object is not a T.
            return (T)this.Create(contractName, typeof(T), parameters);
        }

        public virtual object Create(string contractName, Type contractType)
        {
            // A null parameters array is passed on unchanged to the descriptor's Invoke.
            return this.Create(contractName, contractType, null);
        }

        public virtual T Create<T>(string contractName)
        {
            return (T)this.Create(contractName, typeof(T), null);
        }

        public virtual object Create(Type contractType, object[] parameters)
        {
            if (contractType == null) throw new ArgumentNullException("contractType");

            // Using the full name as the key matches only unnamed registrations, or those
            // explicitly named with that same full name.
            return this.Create(contractType.FullName, contractType, parameters);
        }

        public virtual T Create<T>(object[] parameters)
        {
            // Same key rule as above: typeof(T).FullName is both the name and the contract.
            return (T)this.Create(typeof(T).FullName, typeof(T), parameters);
        }

        public virtual object Create(Type contractType)
        {
            if (contractType == null) throw new ArgumentNullException("contractType");

            return this.Create(contractType.FullName, contractType, null);
        }

        public virtual T Create<T>()
        {
            return (T)this.Create(typeof(T).FullName, typeof(T), null);
        }

        public virtual T[] CreateMany<T>(object[] parameters)
        {
            // Throws from the untyped overload when nothing is registered for T, before any cast.
            object[] values = this.CreateMany(typeof(T), parameters);
            List<T> contracts = new List<T>();
            foreach (object value in values)
            {
                // Each object is cast one by one, so a single value that is not a T fails the
                // whole call.
                contracts.Add((T)value);
            }
            return contracts.ToArray();
        }

        public virtual object[] CreateMany(Type contractType)
        {
            return this.CreateMany(contractType, null);
        }

        public virtual T[] CreateMany<T>()
        {
            // Goes through the parameterless overload, so every descriptor's Invoke receives null
            // parameters.
            object[] values = this.CreateMany(typeof(T));
            List<T> contracts = new List<T>();
            foreach (object value in values)
            {
                contracts.Add((T)value);
            }
            return contracts.ToArray();
        }
    }
}
