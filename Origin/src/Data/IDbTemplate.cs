using System;

namespace Origin.Data
{
    /// <summary>
    /// 数据库模板
    /// </summary>
    public interface IDbTemplate
    {

        /// <summary>
        /// 类型名称
        /// </summary>
        string Name {
            // The name of the type.
            get;
        }

        /// <summary>
        /// 数据表名称
        /// </summary>
        string TableName {
            // The default table name used when no table name is passed in.
            get;
        }

        /// <summary>
        /// 类型
        /// </summary>
        Type Type {
            // The model type this template describes.
            get;
        }

        /// <summary>
        /// 属性标记
        /// </summary>
        Attribute[] Attributes {
            // The attributes declared on the model type.
            get;
        }

        /// <summary>
        /// 获取列集合
        /// </summary>
        /// <returns>数据库列集合</returns>
        IDbColumn[] GetColumns();

        /// <summary>
        /// 获取列
        /// </summary>
        /// <param name="name">列名称</param>
        /// <returns>数据库列实例</returns>
        IDbColumn GetColumn(string name);

    }

}
