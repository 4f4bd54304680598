/*
 * Base for property validators: a subclass implements Validate, and SetMember stores the member
 * being validated in Member, which stays null until it is called.
 */
using System;

namespace Origin.Validate
{
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class ValidationAttribute : Attribute
    {
        public abstract void Validate(object value);

        protected IValidationMember Member { get; set; }

        /// <summary>
        /// 设置成员。
        /// </summary>
        public virtual void SetMember(IValidationMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            this.Member = member;
        }
    }
}
