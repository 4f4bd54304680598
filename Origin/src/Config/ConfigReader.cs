using System;
using System.IO;
using System.Linq;

namespace Origin.Config
{
    /// <summary>
    /// 配置读取器，读取应用程序目录中的 .config 文件；根节点不是 Origin 的由 Configure 跳过
    /// </summary>
    public class ConfigReader : IConfigReader
    {
        /// <summary>
        /// 读取配置
        /// </summary>
        /// <returns>配置文件内容数组</returns>
        public string[] Read()
        {
            return Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.config")
                .OrderBy(key => key, StringComparer.OrdinalIgnoreCase)
                .Select(File.ReadAllText)
                .ToArray();
        }
    }
}
