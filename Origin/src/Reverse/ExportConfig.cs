using System;

namespace Origin.Reverse
{
    /// <summary>
    /// 泛型导出的格式配置.
    /// </summary>
    [Serializable()]
    public class ExportConfig
    {
        /// <summary>
        /// 获取或设置配置类型.
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 获取、设置泛型契约名称.
        /// </summary>
        public string ContractName { get; set; }
        /// <summary>
        /// 获取或设置泛型契约类型.
        /// </summary>
        public string ContractType { get; set; }
        /// <summary>
        /// 获取或设置是否单例.
        /// </summary>
        public bool Singleton { get; set; }
    }
    
}
