namespace Softdog
{
    /// <summary>
    /// 数据提供者基类
    /// </summary>
    /// <typeparam name="T">数据模型</typeparam>
    public abstract class DataProviderBase<T> where T : class
    {
        /// <summary>
        /// Subclasses call InitDataSource before GetData or SetData and call ReleaseDataSource
        /// afterwards; the base class enforces none of this.
        /// </summary>
        protected DataProviderBase()
        {
        }

        /// <summary>
        /// 初始化数据源
        /// </summary>
        /// <param name="inputs"></param>
        public abstract void InitDataSource(params object[] inputs);

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns></returns>
        public abstract T GetData();

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="model"></param>
        public abstract void SetData(T model);

        /// <summary>
        /// 释放数据源
        /// </summary>
        /// <param name="inputs"></param>
        public abstract void ReleaseDataSource(params object[] inputs);
    }
}
