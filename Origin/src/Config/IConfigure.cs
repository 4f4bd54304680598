using System;
using System.Web;
using System.Xml.Linq;

namespace Origin.Config {
    /// <summary>
    /// 配置器
    /// </summary>
    public interface IConfigure {

        /// <summary>
        /// 重载配置
        /// </summary>
        void Reload();

        /// <summary>
        /// 检查包含
        /// </summary>
        /// <param name="name">配置名称</param>
        /// <returns>测试结果</returns>
        bool Contains(string name);

        /// <summary>
        /// 获取节点
        /// </summary>
        /// <param name="name">配置名称</param>
        /// <returns>节点</returns>
        XElement GetSection(string name);

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="name">值名称</param>
        /// <returns>值</returns>
        string GetValue(string name);

        /// <summary>
        /// 获取配置
        /// </summary>
        /// <param name="name">配置名称</param>
        /// <param name="type">配置类型</param>
        /// <returns>配置实例</returns>
        object GetConfig(string name, Type type);

        /// <summary>
        /// 获取配置实例
        /// </summary>
        /// <typeparam name="T">配置类型</typeparam>
        /// <param name="name">配置名称</param>
        /// <returns>配置实例</returns>
        T GetConfig<T>(string name);

    }

}
