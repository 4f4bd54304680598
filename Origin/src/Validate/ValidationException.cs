using System;

namespace Origin.Validate
{

    /// <summary>
    /// 验证异常
    /// </summary>
    public class ValidationException : SystemException
    {

        /// <summary>
        /// 初始化验证异常
        /// </summary>
        public ValidationException() {
        }

        /// <summary>
        /// 初始化验证异常
        /// </summary>
        /// <param name="message">消息</param>
        public ValidationException(string message)
            : base(message) {
        }

    }

}
