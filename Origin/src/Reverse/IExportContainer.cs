using System;

namespace Origin.Reverse
{
    /// <summary>
    /// 导出容器
    /// </summary>
    public interface IExportContainer
    {

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="exports">导出描述集</param>
        void Add(params IExportDescriptor[] exports);

        /// <summary>
        /// 检索
        /// </summary>
        /// <param name="contractType">契约类型</param>
        /// <returns>导出描述</returns>
        IExportDescriptor[] GetValue(Type contractType);

        /// <summary>
        /// 检索
        /// </summary>
        /// <param name="contractName">契约名称</param>
        /// <param name="contractType">契约类型</param>
        /// <returns>导出描述</returns>
        IExportDescriptor GetValue(string contractName, Type contractType);

        /// <summary>
        /// 检查包含
        /// </summary>
        /// <param name="type">契约类型</param>
        /// <returns>检查结果</returns>
        bool Contains(Type type);

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="contractType">契约类型</param>
        void Remove(Type contractType);

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="contractName">契约名称</param>
        /// <param name="contractType">契约类型</param>
        void Remove(string contractName, Type contractType);

        /// <summary>
        /// 清除
        /// </summary>
        void Clear();

        /// <summary>
        /// 数量
        /// </summary>
        int Count {
            // The number of export descriptors held.
            get;
        }

    }

}
