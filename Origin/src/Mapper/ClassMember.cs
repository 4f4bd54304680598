/*
 * Wraps one public instance property or field of a type so that mappers can read and write it on
 * any instance through reflection. The constructor resolves the name with GetMember, which prefers
 * a property over a field. It then records the resolved member, its name and its declared type.
 * GetValue and SetValue check whether the member is a PropertyInfo and otherwise treat it as a
 * FieldInfo.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Origin.Mapper
{
    /// <summary>
    /// 类成员实体类
    /// </summary>
    public class ClassMember : MemberBase
    {
        /// <summary>
        /// 初始化类成员实体类的新实例
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="declaringType">声明类型</param>
        public ClassMember(string name, Type declaringType)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // GetMember also rejects a blank name and a null declaringType with
            // ArgumentNullException, so an empty name never reaches reflection.
            var member = this.GetMember(name, declaringType);
            if (member == null)
            {
                // A name that is missing, static or non-public throws here, so a bad name shows up
                // when the member is built rather than during a map.
                throw new InvalidOperationException(string.Format("在类型{0}中找不到名称为{1}的成员。", declaringType.FullName, name));
            }

            this.Member = member;
            this.Name = member.Name;
            // GetType reads this.Member rather than its argument, so Member must be assigned
            // before this line; swapping the two lines would make GetType fail.
            this.Type = this.GetType(member);
        }

        /// <summary>
        /// 获取或设置成员
        /// </summary>
        public MemberInfo Member
        {
            get;
            set;
        }

        /// <summary>
        /// 从指定的对象获取当前成员的值
        /// </summary>
        /// <param name="from">对象</param>
        /// <returns>值</returns>
        public override object GetValue(object from)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }

            // GetMember only returns a PropertyInfo or a FieldInfo, so the else branch is the
            // field case.
            if (this.Member is PropertyInfo)
            {
                return (this.Member as PropertyInfo).GetValue(from, null);
            }
            else
            {
                return (this.Member as FieldInfo).GetValue(from);
            }
        }

        /// <summary>
        /// 设置指定的对象的成员的值
        /// </summary>
        /// <param name="to">对象</param>
        /// <param name="value">值</param>
        public override void SetValue(object to, object value)
        {
            if (to == null)
            {
                throw new ArgumentNullException("to");
            }

            // No conversion is done here, so value must already suit the member's Type before it
            // is written.
            if (this.Member is PropertyInfo)
            {
                (this.Member as PropertyInfo).SetValue(to, value, null);
            }
            else
            {
                (this.Member as FieldInfo).SetValue(to, value);
            }
        }

        /// <summary>
        /// 在指定的声明类型中获取指定名称的成员
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="declaringType">声明类型</param>
        /// <returns>成员</returns>
        protected virtual MemberInfo GetMember(string name, Type declaringType)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }

            if (declaringType == null)
            {
                throw new ArgumentNullException("declaringType");
            }

            // A public instance property wins over a public field with the same name. Static and
            // non-public members are never found, and the name match is case-sensitive.
            MemberInfo member = declaringType.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (member == null)
            {
                member = declaringType.GetField(name, BindingFlags.Instance | BindingFlags.Public);
            }

            return member;
        }

        /// <summary>
        /// 获取指定的成员的类型
        /// </summary>
        /// <param name="member">成员</param>
        /// <returns>类型</returns>
        protected virtual Type GetType(MemberInfo member)
        {
            if (member == null)
            {
                throw new ArgumentException("member");
            }

            // Chooses PropertyType or FieldType depending on which kind of member was resolved.
            if (this.Member is PropertyInfo)
            {
                return (this.Member as PropertyInfo).PropertyType;
            }
            else
            {
                return (this.Member as FieldInfo).FieldType;
            }
        }
    }
}
