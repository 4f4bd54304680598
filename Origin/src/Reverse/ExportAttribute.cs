/*
 * Marks a class as an export for a contract type, with an optional contract name and a flag for
 * single-instance use. Only one such attribute is allowed per class, and subclasses do not inherit
 * it. Every constructor leads to the three-argument one, which requires a contract type. The
 * shorter constructors pass a null name and, unless a value is given, set singleton to false.
 */
using System;

namespace Origin.Reverse
{
    /// <summary>
    /// 输出类标记
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ExportAttribute : Attribute
    {
        /// <summary>
        /// These fields back the three properties; the setters do no checking, so ContractType can
        /// be set to null after construction.
        /// </summary>
        private string _contractName;
        private Type _contractType;
        private bool _singleton;

        /// <summary>
        /// 初始化输出类标记的新实例
        /// </summary>
        /// <param name="contractType">协议类型</param>
        public ExportAttribute(Type contractType)
            : this(null, contractType, false)
        {
        }

        /// <summary>
        /// 初始化输出类标记的新实例
        /// </summary>
        /// <param name="contractType">协议类型</param>
        /// <param name="singleton">是否单通用</param>
        public ExportAttribute(Type contractType, bool singleton)
            : this(null, contractType, singleton)
        {
        }

        /// <summary>
        /// 初始化输出类标记的新实例
        /// </summary>
        /// <param name="contractName">协议名称</param>
        /// <param name="contractType">协议类型</param>
        /// <param name="singleton">是否是单服务</param>
        public ExportAttribute(string contractName, Type contractType, bool singleton)
        {
            // Only the contract type is required; contractName may be null.
            if (contractType == null)
            {
                throw new ArgumentNullException("contractType");
            }

            this.ContractName = contractName;
            this.ContractType = contractType;
            // Singleton is false unless a caller passes true or sets it afterwards.
            this.Singleton = singleton;
        }

        /// <summary>
        /// 获取或设置协议名称
        /// </summary>
        public string ContractName
        {
            get
            {
                return this._contractName;
            }

            set
            {
                this._contractName = value;
            }
        }

        /// <summary>
        /// 获取或设置协议类型
        /// </summary>
        public Type ContractType
        {
            get
            {
                return this._contractType;
            }

            set
            {
                this._contractType = value;
            }
        }

        /// <summary>
        /// 获取或设置是否是单服务
        /// </summary>
        public bool Singleton
        {
            get
            {
                return this._singleton;
            }

            set
            {
                this._singleton = value;
            }
        }
    }
}
