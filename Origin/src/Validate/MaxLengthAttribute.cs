/*
 * Rejects strings or byte arrays longer than a fixed limit by throwing ValidationException. The
 * limit is checked once in the constructor, and Validate compares each value's length against it.
 */
using System;

namespace Origin.Validate {

    /// <summary>
    /// 不要超出最大长度。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class MaxLengthAttribute : ValidationAttribute {
        /// <summary>
        /// 构造指定最大长度约束的特性。
        /// </summary>
        /// <param name="maxLength">约束的最大长度。</param>
        public MaxLengthAttribute(int maxLength)
            : this(maxLength, null) {
        }

        /// <summary>
        /// 构造指定最大长度约束的特性。
        /// </summary>
        /// <param name="maxLength">约束的最大长度。</param>
        /// <param name="message">提示消息。</param>
        public MaxLengthAttribute(int maxLength, string message) {
            // A negative limit is refused here, while zero is allowed and makes any non-empty
            // string or array fail.
            if (maxLength < 0) {
                throw new ArgumentOutOfRangeException("maxLength");
            }

            MaxLength = maxLength;
            Message = message;
        }

        /// <summary>
        /// 约束的最大长度。
        /// </summary>
        public int MaxLength { get; protected set; }

        /// <summary>
        /// 提示消息。
        /// </summary>
        public string Message { get; protected set; }

        /// <summary>
        /// 检查验证。
        /// </summary>
        /// <param name="value">数值。</param>
        public override void Validate(object value) {
            // Null counts as valid, so a missing value never triggers this check.
            if (value == null) {
                return;
            }

            // Values that are neither string nor byte[] keep length 0 and always pass.
            int length = 0;

            if (value is string) {
                length = value.ToString().Length;
            }

            if (value is byte[]) {
                length = ((byte[])value).Length;
            }

            // The comparison is strict: with MaxLength 5, "abcde" passes and "abcdef" (6) throws.
            // A blank or whitespace Message falls back to text built from the member caption and
            // the limit.
            if (length > MaxLength) {
                throw new ValidationException(string.IsNullOrWhiteSpace(Message) ? string.Format("{0}长度不应超过{1}。", Member.Caption, MaxLength) : Message);
            }
        }
    }
}
