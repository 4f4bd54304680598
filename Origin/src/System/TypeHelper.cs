/*
 * Tests for and performs value conversion through the TypeConverter registered for a type.
 * IsSimpleType reports whether a type can be parsed from a string. SimpleConvent first asks the
 * input's converter to produce the target type, then asks the target's converter to accept the
 * input, and throws NotSupportedException when neither can.
 */
using System.ComponentModel;

namespace System
{
    /// <summary>
    /// 表示类型帮助类。
    /// </summary>
    public static class TypeHelper
    {
        /// <summary>
        /// 获取一个布尔值，指示指定类型是否为一个由字符串构成的类型。
        /// </summary>
        /// <param name="type">类型。</param>
        /// <returns>一个布尔值，指示指定类型是否为一个由字符串构成的类型。</returns>
        public static bool IsSimpleType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            TypeConverter convert = TypeDescriptor.GetConverter(type);
            // For example, int, DateTime and enum types return true, while a class with only the
            // base TypeConverter returns false because that converter does not accept string.
            if (convert != null && convert.CanConvertFrom(typeof(string)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 将指定类型的实例转换为目标类型的实例。
        /// </summary>
        /// <typeparam name="T">目标类型。</typeparam>
        /// <param name="input">待转换的实例。</param>
        /// <returns>转换成功后的目标类型的实例。</returns>
        public static T SimpleConvent<T>(object input)
        {
            return (T)SimpleConvent(input, typeof(T));
        }

        /// <summary>
        /// 将指定类型的实例转换为目标类型的实例。
        /// </summary>
        /// <param name="input">待转换的实例。</param>
        /// <param name="objective">目标类型。</param>
        /// <returns>转换成功后的目标类型的值。</returns>
        public static object SimpleConvent(object input, Type objective)
        {
            if (objective == null)
            {
                throw new ArgumentNullException("objective");
            }
            // Unlike MapperBase.Convent, a null input throws here, and there is no enum or
            // Convert.ChangeType fallback after the two converters.
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            TypeConverter convert = TypeDescriptor.GetConverter(input.GetType());
            if (convert != null && convert.CanConvertTo(objective))
            {
                return convert.ConvertTo(input, objective);
            }
            convert = TypeDescriptor.GetConverter(objective);
            if (convert != null && convert.CanConvertFrom(input.GetType()))
            {
                return convert.ConvertFrom(input);
            }
            throw new NotSupportedException(string.Format("无法将类型{0}转换至类型{1}。", input.GetType().FullName, objective.FullName));
        }
    }
}
