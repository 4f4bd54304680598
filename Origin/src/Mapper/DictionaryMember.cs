/*
 * Represents one key of a string-keyed dictionary as a mappable member with a given name and value
 * type. GetValue and SetValue accept either IDictionary<string,string> or
 * IDictionary<string,object>, testing the string form first, and throw InvalidProgramException for
 * any other object. A missing key reads as null, and a write replaces any existing entry for the
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Origin.Mapper
{
    /// <summary>
    /// 字典类成员实体类
    /// </summary>
    public class DictionaryMember : MemberBase
    {
        /// <summary>
        /// 初始化字典类成员实体类的新实例
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="type">类型</param>
        public DictionaryMember(string name, Type type)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            this.Name = name;
            // Type is only recorded and is not checked against stored values; a string dictionary
            // yields strings whatever Type says.
            this.Type = type;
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

            // An object that implements both dictionary interfaces is always treated as
            // IDictionary<string,string>.
            if (from is IDictionary<string, string>)
            {
                IDictionary<string, string> dictionary = from as IDictionary<string, string>;
                // Keys are matched by the dictionary's own comparer, so a dictionary built with
                // OrdinalIgnoreCase finds "name" for a member named "Name".
                if (dictionary.ContainsKey(this.Name))
                {
                    return dictionary[this.Name];
                }
                else
                {
                    // A missing key and a key stored with a null value both return null, so
                    // callers cannot tell them apart.
                    return null;
                }
            }
            else if (from is IDictionary<string, object>)
            {
                IDictionary<string, object> dictionary = from as IDictionary<string, object>;
                if (dictionary.ContainsKey(this.Name))
                {
                    return dictionary[this.Name];
                }
                else
                {
                    return null;
                }
            }
            else
            {
                throw new InvalidProgramException(string.Format("无法将类型{0}转换为类型为System.Collections.Generic.IDictionary<string,string>或System.Collections.Generic.IDictionary<string,object>的泛型字典。", from.GetType().FullName));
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

            if (to is IDictionary<string, string>)
            {
                IDictionary<string, string> dictionary = to as IDictionary<string, string>;
                if (dictionary.ContainsKey(this.Name))
                {
                    // Removing first and then calling Add overwrites the entry instead of throwing
                    // on a duplicate key.
                    dictionary.Remove(this.Name);
                }

                // Values are stored as text: the integer 42 becomes "42", and null stays null
                // rather than becoming an empty string.
                dictionary.Add(this.Name, value == null ? null : value.ToString());
                return;
            }
            else if (to is IDictionary<string, object>)
            {
                IDictionary<string, object> dictionary = to as IDictionary<string, object>;
                if (dictionary.ContainsKey(this.Name))
                {
                    dictionary.Remove(this.Name);
                }

                // The object form stores the value as it is, with no conversion.
                dictionary.Add(this.Name, value);
                return;
            }
            else
            {
                throw new InvalidProgramException(string.Format("无法将类型{0}转换为类型为System.Collections.Generic.IDictionary<string,string>或System.Collections.Generic.IDictionary<string,object>的泛型字典。", to.GetType().FullName));
            }
        }
    }
}
