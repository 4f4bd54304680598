using System;
using System.Reflection;

namespace Origin.Reverse
{
    /// <summary>
    /// 反转提供器
    /// </summary>
    public interface IReverseProvider
    {

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="configs">导出配置</param>
        void Register(params ExportConfig[] configs);
        
        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="assemblies">程序集</param>
        void Register(params Assembly[] assemblies);

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="contractName">契约名称</param>
        /// <param name="contractType">契约类型</param>
        /// <param name="type">类型</param>
        /// <param name="singleton">单例</param>
        void Register(string contractName, Type contractType, Type type, bool singleton);

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="contractName">契约名称</param>
        /// <param name="contractType">契约类型</param>
        /// <param name="instance">实例</param>
        void Register(string contractName, Type contractType, object instance);

        /// <summary>
        /// 取消注册
        /// </summary>
        /// <param name="contractName">契约名称</param>
        /// <param name="contractType">契约类型</param>
        void Unregister(string contractName, Type contractType);

        /// <summary>
        /// 取消注册
        /// </summary>
        void Unregister(Type contractType);

        /// <summary>
        /// 检查包含
        /// </summary>
        /// <param name="contractType">契约类型</param>
        /// <returns>判断结果</returns>
        bool Contains(Type contractType);

        /// <summary>
        /// 检查包含
        /// </summary>
        /// <param name="contractName">契约名称</param>
        /// <param name="contractType">契约类型</param>
        /// <returns>判断结果</returns>
        bool Contains(string contractName, Type contractType);

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="contractName">契约名称</param>
        /// <param name="contractType">契约类型</param>
        /// <param name="parameters">参数集</param>
        /// <returns>创建结果</returns>
        object Create(string contractName, Type contractType, object[] parameters);

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="contractType">契约类型</param>
        /// <param name="parameters">参数集</param>
        /// <returns>创建结果集</returns>
        object[] CreateMany(Type contractType, object[] parameters);

        /// <summary>
        /// 检查包含
        /// </summary>
        /// <typeparam name="TContract">契约类型</typeparam>
        /// <returns>判断结果</returns>
        bool Contains<TContract>();

        /// <summary>
        /// 检查包含
        /// </summary>
        /// <typeparam name="TContract">契约类型</typeparam>
        /// <param name="contractName">契约名称</param>
        /// <returns>判断结果</returns>
        bool Contains<TContract>(string contractName);

        /// <summary>
        /// 创建
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="contractName">契约名称</param>
        /// <param name="parameters">参数</param>
        /// <returns>创建结果</returns>
        T Create<T>(string contractName, object[] parameters);

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="contractName">契约名称</param>
        /// <param name="contractType">契约类型</param>
        /// <returns>创建结果</returns>
        object Create(string contractName, Type contractType);

        /// <summary>
        /// 创建
        /// </summary>
        /// <typeparam name="T">契约类型</typeparam>
        /// <param name="contractName">契约名称</param>
        /// <returns>创建结果</returns>
        T Create<T>(string contractName);

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="contractType">契约类型</param>
        /// <param name="parameters">参数</param>
        /// <returns>创建结果</returns>
        object Create(Type contractType, object[] parameters);

        /// <summary>
        /// 创建
        /// </summary>
        /// <typeparam name="T">契约类型</typeparam>
        /// <param name="parameters">参数</param>
        /// <returns>创建结果</returns>
        T Create<T>(object[] parameters);

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="contractType">契约类型</param>
        /// <returns>创建结果</returns>
        object Create(Type contractType);

        /// <summary>
        /// 创建
        /// </summary>
        /// <typeparam name="T">契约类型</typeparam>
        /// <returns>创建结果</returns>
        T Create<T>();

        /// <summary>
        /// 创建
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="parameters">参数</param>
        /// <returns>创建结果</returns>
        T[] CreateMany<T>(object[] parameters);

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="contractType">契约类型</param>
        /// <returns>创建结果</returns>
        object[] CreateMany(Type contractType);

        /// <summary>
        /// 创建
        /// </summary>
        /// <typeparam name="T">契约类型</typeparam>
        /// <returns>创建结果</returns>
        T[] CreateMany<T>();

    }

}
