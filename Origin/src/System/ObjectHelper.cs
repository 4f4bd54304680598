/*
 * Turns an object's public instance properties and fields into case-insensitive, name-keyed
 * dictionaries, keeping either the raw values or their ToString text. It also makes deep copies by
 * a binary serialize and deserialize round trip through SerializeHelper. The one-argument
 * overloads pass removeEmpty false, so every member is kept. Both dictionary builders read
 * properties before fields, so a field whose name equals a property's, ignoring case, replaces it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace System
{
    /// <summary>
    /// 对象辅助操作类。
    /// </summary>
    public static class ObjectHelper
    {
        /// <summary>
        /// 获取属性与字段名称作为键的字典。
        /// </summary>
        /// <param name="item">对象</param>
        /// <returns>属性与字段名称作为键的字段</returns>
        public static IDictionary<string, object> AsDictionary(object item)
        {
            return AsDictionary(item, false);
        }
        /// <summary>
        /// 获取属性与字段名称作为键的字典。
        /// </summary>
        /// <param name="item">对象</param>
        /// <param name="removeEmpty">是否去掉空值（null 或 empty）</param>
        /// <returns>属性与字段名称作为键的字段</returns>
        public static IDictionary<string, object> AsDictionary(object item, bool removeEmpty)
        {
            // OrdinalIgnoreCase keys mean a lookup such as dictionary["name"] finds a member
            // declared as Name.
            Dictionary<string, object> dictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            if (item != null)
            {
                PropertyInfo[] properties = item.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
                object value = null;
                foreach (PropertyInfo property in properties)
                {
                    // Every public getter is run, and any exception it throws ends the whole call.
                    value = property.GetValue(item, null);
                    // With removeEmpty, a member is dropped when it is null or its ToString is
                    // empty or whitespace: an int 0 is kept because '0' is not empty, while a
                    // string of spaces is dropped.
                    if (removeEmpty && (value == null || string.IsNullOrWhiteSpace(value.ToString())))
                    {
                        continue;
                    }
                    // Remove then Add makes the later member win when two names match, ignoring
                    // case.
                    if (dictionary.ContainsKey(property.Name))
                    {
                        dictionary.Remove(property.Name);
                    }
                    // Values are stored as they are, so reference-type values are the same
                    // instances the source object holds.
                    dictionary.Add(property.Name, value);
                }

                FieldInfo[] fields = item.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
                foreach (FieldInfo field in fields)
                {
                    value = field.GetValue(item);
                    if (removeEmpty && (value == null || string.IsNullOrWhiteSpace(value.ToString())))
                    {
                        continue;
                    }
                    if (dictionary.ContainsKey(field.Name))
                    {
                        dictionary.Remove(field.Name);
                    }
                    dictionary.Add(field.Name, value);
                }
            }


            return dictionary;
        }
        /// <summary>
        /// 获取属性与字段名称作为键的字典。
        /// </summary>
        /// <param name="item">对象</param>
        /// <returns>属性与字段名称作为键的字段</returns>
        public static IDictionary<string, string> AsStringDictionary(object item)
        {
            return AsStringDictionary(item, false);
        }
        /// <summary>
        /// 获取属性与字段名称作为键的字典。
        /// </summary>
        /// <param name="item">对象</param>
        /// <param name="removeEmpty">是否去掉空值（null 或 empty）</param>
        /// <returns>属性与字段名称作为键的字段</returns>
        public static IDictionary<string, string> AsStringDictionary(object item, bool removeEmpty)
        {
            // Walks the members the same way as AsDictionary, but stores each value as its
            // ToString text, with null kept as null when removeEmpty is false.
            Dictionary<string, string> dictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            if (item != null)
            {
                PropertyInfo[] properties = item.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
                object value = null;
                foreach (PropertyInfo property in properties)
                {
                    value = property.GetValue(item, null);
                    if (removeEmpty && (value == null || string.IsNullOrWhiteSpace(value.ToString())))
                    {
                        continue;
                    }
                    if (dictionary.ContainsKey(property.Name))
                    {
                        dictionary.Remove(property.Name);
                    }
                    // The text comes from each type's own ToString, which for numbers and dates
                    // follows the current culture.
                    dictionary.Add(property.Name, value == null ? null : value.ToString());
                }

                FieldInfo[] fields = item.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
                foreach (FieldInfo field in fields)
                {
                    value = field.GetValue(item);
                    if (removeEmpty && (value == null || string.IsNullOrWhiteSpace(value.ToString())))
                    {
                        continue;
                    }
                    if (dictionary.ContainsKey(field.Name))
                    {
                        dictionary.Remove(field.Name);
                    }
                    dictionary.Add(field.Name, value == null ? null : value.ToString());
                }
            }


            return dictionary;
        }
        /// <summary>
        /// 基于二进制序列化技术实现有效的深度复制。
        /// </summary>
        /// <param name="input">要复制的原始实例</param>
        /// <returns>被复制的新对象</returns>
        public static object Copy(object input)
        {
            // A null input throws here instead of being copied as null.
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            // The runtime type of input is passed along with the serialized bytes to rebuild the
            // copy.
            return SerializeHelper.BinaryDesrialize(SerializeHelper.BinarySerialize(input), input.GetType());
        }
        /// <summary>
        /// 基于二进制序列化技术实现有效的深度复制。
        /// </summary>
        /// <typeparam name="T">要复制实例的类型</typeparam>
        /// <param name="input">要复制的原始实例</param>
        /// <returns>被复制的新对象</returns>
        public static T Copy<T>(object input)
        {
            // The cast throws InvalidCastException when the copy is not a T, and a null input
            // fails in Copy with ArgumentNullException.
            return (T)Copy(input);
        }
    }
}
