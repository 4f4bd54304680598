using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Origin.Config
{
    /// <summary>
    /// 配置读取器，读取应用程序目录中根节点为 Origin 的 .config 文件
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
                .Where(key => XDocument.Parse(key).Root.Name == "Origin")
                .ToArray();
        }
    }
}
