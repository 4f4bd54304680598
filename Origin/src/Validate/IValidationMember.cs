using System;
using System.Reflection;
using Origin;

namespace Origin.Validate
{
    /// <summary>
    /// 验证器成员
    /// </summary>
    public interface IValidationMember
    {

        /// <summary>
        /// 名称
        /// </summary>
        string Name {
            // The member name.
            get;
        }

        /// <summary>
        /// 标题
        /// </summary>
        string Caption {
            // The display name used in validation messages.
            get;
        }

        /// <summary>
        /// 类型
        /// </summary>
        Type Type {
            // The type of the member's value.
            get;
        }

        /// <summary>
        /// 成员
        /// </summary>
        MemberInfo Member {
            // The property or field that gets validated.
            get;
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="model">模型</param>
        void Validate(object model);

    }

}
