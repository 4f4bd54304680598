using Origin;

namespace Origin.Validate
{
    /// <summary>
    /// 验证器
    /// </summary>
    public interface IValidation
    {

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="model">模型</param>
        void Validate(object model);

    }

}
