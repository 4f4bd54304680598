using System;

namespace Origin.Mapper
{
    /// <summary>
    /// 成员
    /// </summary>
    public interface IMember
    {

        /// <summary>
        /// 名称
        /// </summary>
        string Name {
            // The member name that is matched between the two sides of a mapping.
            get;
            set;
        }

        /// <summary>
        /// 类型
        /// </summary>
        Type Type {
            // The type of the member's value.
            get;
            set;
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="from">被映射值</param>
        /// <returns>返回值</returns>
        object GetValue(object from);

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="to">值映射类型</param>
        /// <param name="value">值</param>
        void SetValue(object to, object value);

    }

}
