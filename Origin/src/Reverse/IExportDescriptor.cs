using System;
using System.Reflection;

namespace Origin.Reverse
{
    /// <summary>
    /// 导出描述
    /// </summary>
    public interface IExportDescriptor
    {

        /// <summary>
        /// 类型
        /// </summary>
        Type Type {
            // The type that gets created.
            get;
        }

        /// <summary>
        /// 契约类型
        /// </summary>
        Type ContractType {
            // The type that the export is looked up by.
            get;
        }

        /// <summary>
        /// 契约名称
        /// </summary>
        string ContractName {
            // The name that tells apart several exports of the same contract type.
            get;
        }

        /// <summary>
        /// 单例
        /// </summary>
        bool Singleton {
            // When true, the same instance is handed out each time.
            get;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        ConstructorInfo[] Constructors {
            // The constructors that Invoke may choose from.
            get;
        }

        /// <summary>
        /// 值
        /// </summary>
        object Value {
            // The instance that was registered directly, if any.
            get;
        }

        /// <summary>
        /// 激活
        /// </summary>
        /// <param name="input">输入参数</param>
        /// <returns>激活对象</returns>
        object Invoke(object[] input);

    }

}
