/*
 * Wraps one property or field together with the ValidationAttribute instances declared on it.
 * Validate reads that member's value from a model and runs each attribute on it. Caption starts
 * out equal to the member name.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Origin.Validate
{
    /// <summary>
    /// 验证成员，按成员上的验证标记验证其值
    /// </summary>
    public class ValidationMember : IValidationMember
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="member">属性或字段</param>
        public ValidationMember(MemberInfo member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }
            this.Name = member.Name;
            this.Caption = member.Name;
            // Any member that is not a PropertyInfo is cast to FieldInfo, so any other kind of
            // member throws InvalidCastException here.
            this.Type = member is PropertyInfo ? ((PropertyInfo)member).PropertyType : ((FieldInfo)member).FieldType;
            this.Member = member;
            this.Attributes = member.GetCustomAttributes(false).OfType<ValidationAttribute>().ToArray();
        }

        public string Name { get; protected set; }

        public string Caption { get; protected set; }

        public Type Type { get; protected set; }

        public MemberInfo Member { get; protected set; }

        /// <summary>
        /// 成员上的验证标记
        /// </summary>
        protected ValidationAttribute[] Attributes { get; set; }

        public void Validate(object model)
        {
            object value = Member is PropertyInfo ? ((PropertyInfo)Member).GetValue(model, null) : ((FieldInfo)Member).GetValue(model);
            foreach (ValidationAttribute attribute in Attributes)
            {
                // Each attribute is given this member just before it validates, so it can refer to
                // the member's name or caption. If one attribute throws, the rest do not run.
                attribute.SetMember(this);
                attribute.Validate(value);
            }
        }
    }
}
