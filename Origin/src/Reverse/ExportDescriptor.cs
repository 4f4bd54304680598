/*
 * Describes one export under a contract name and type, and produces its object on Invoke. A type
 * export builds a new instance on every call unless it is a singleton; then the first built
 * instance is cached under a lock and returned from then on. An instance export is always a
 * singleton and returns the given value. CreateInstance chooses a public constructor whose
 * parameters match the arguments in count and type.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Origin.Reverse
{
    /// <summary>
    /// 导出描述符
    /// </summary>
    public class ExportDescriptor : IExportDescriptor
    {
        private readonly object synchro = new object();

        /// <summary>
        /// 按类型导出，Invoke 时创建实例
        /// </summary>
        public ExportDescriptor(string contractName, Type contractType, Type type, bool singleton)
        {
            this.ContractName = contractName;
            this.ContractType = contractType;
            this.Type = type;
            this.Singleton = singleton;
            // GetConstructors returns only public instance constructors, so a type without one can
            // never be created here.
            this.Constructors = type.GetConstructors();
        }

        /// <summary>
        /// 按实例导出，Invoke 时返回该实例
        /// </summary>
        public ExportDescriptor(string contractName, Type contractType, object value)
            : this(contractName, contractType, value.GetType(), true)
        {
            // With Value already set, Invoke returns it and never calls CreateInstance.
            this.Value = value;
        }

        public Type Type { get; protected set; }

        public Type ContractType { get; protected set; }

        public string ContractName { get; protected set; }

        public bool Singleton { get; protected set; }

        public ConstructorInfo[] Constructors { get; protected set; }

        public object Value { get; protected set; }

        public object Invoke(object[] input)
        {
            if (!this.Singleton)
            {
                return this.CreateInstance(input);
            }
            lock (synchro)
            {
                // For a singleton, only the arguments of the first call shape the instance;
                // arguments passed on later calls are ignored.
                if (this.Value == null)
                {
                    this.Value = this.CreateInstance(input);
                }
                return this.Value;
            }
        }

        /// <summary>
        /// 使用与参数匹配的构造函数创建实例
        /// </summary>
        protected virtual object CreateInstance(object[] input)
        {
            input = input ?? new object[0];
            ConstructorInfo constructor = this.Constructors.FirstOrDefault(key =>
            {
                ParameterInfo[] parameters = key.GetParameters();
                // Example: input {"a", null} fits (string, object) but not (string, int), since
                // null fills only reference-type parameters. The first fitting constructor is
                // used.
                return parameters.Length == input.Length && parameters.Select((p, i) => input[i] == null
                    ? !p.ParameterType.IsValueType
                    : p.ParameterType.IsAssignableFrom(input[i].GetType())).All(match => match);
            });
            if (constructor == null)
            {
                throw new InvalidOperationException(string.Format("类型{0}中找不到与参数匹配的构造函数。", this.Type.FullName));
            }
            return constructor.Invoke(input);
        }
    }
}
