namespace Origin.Config {

    /// <summary>
    /// 配置读取器
    /// </summary>
    public interface IConfigReader {

        /// <summary>
        /// 读取配置
        /// </summary>
        /// <returns>配置路径数组</returns>
        string[] Read();

    }

}
