/*
 * Holds the source and target types, the member-by-member copy loop that the mappers share, and
 * the value conversion applied to each member. Subclasses build two name-keyed member tables and
 * pass them to the protected Map. Map reads each source member, converts the value to the
 * destination member's type with Convent and writes it into the target. Convent tries these steps
 * in order: direct assignment, the source type's TypeConverter, the target type's TypeConverter,
 * enum creation and Convert.ChangeType.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
namespace Origin.Mapper
{
    /// <summary>
    /// 表示映射提供程序的默认抽象实现。
    /// 在其它情况下，开发人员应当使用此类型作为映射类型的基类。
    /// </summary>
    public abstract class MapperBase : IMapper
    {
        /// <summary>
        /// 获取或设置要映射的类型。
        /// </summary>
        public Type FromType { get; protected set; }

        /// <summary>
        /// 获取或设置要目标类型。
        /// </summary>
        public Type ToType { get; protected set; }

        /// <summary>
        /// 使用当前对象映射提供程序执行映射操作。
        /// </summary>
        /// <param name="from">原始对象。</param>
        /// <param name="to">目标实体类型。该类型应和<see cref="ToType"/>保持一致。</param>
        /// <returns>映射后的目标对象，该对象为<paramref name="to"/>。</returns>
        public abstract object Map(object from, object to);

        /// <summary>
        /// 使用当前对象映射提供程序执行映射操作。
        /// </summary>
        /// <param name="from">原始对象。</param>
        /// <param name="toType">目标实体类型。该类型应和<see cref="ToType"/>保持一致。</param>
        /// <returns>映射后的目标对象。</returns>
        public abstract object Map(object from, Type toType);

        /// <summary>
        /// 使用当前映射提供程序执行类型的转换操作。
        /// </summary>
        /// <param name="from">源对象。</param>
        /// <param name="to">目标对象。应当和 <see cref="ToType"/> 属性保持一致。</param>
        /// <param name="source">从中获取数据的源对象。</param>
        /// <param name="destination">映射的目标对象。</param>
        /// <returns>映射后的目标对象。</returns>
        protected virtual object Map(object from, object to, IDictionary<string, IMember> source, IDictionary<string, IMember> destination)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (to == null)
            {
                throw new ArgumentNullException("to");
            }
            object obj;
            // Only names found in both tables are copied, and destination members without a source
            // counterpart keep their values; if a conversion throws partway through, the members
            // already written stay written.
            foreach (IMember item in source.Values)
            {
                if (destination.ContainsKey(item.Name))
                {
                    obj = item.GetValue(from);
                    destination[item.Name].SetValue(to, Convent(obj, destination[item.Name].Type));
                }
            }
            // The target passed in is returned, so callers of Map(object, object) get back the
            // same object they supplied.
            return to;
        }

        /// <summary>
        /// 将原始对象映射为目标类型的示例。
        /// </summary>
        /// <param name="from">原对象。</param>
        /// <param name="toType">目标类型。</param>
        /// <returns>转换后的对象。</returns>
        protected virtual object Convent(object from, Type toType)
        {
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            // DBNull.Value is treated like null, so a database null becomes null for a reference
            // type and the default for a value type, for example 0 for int.
            if (from == null || from == DBNull.Value)
            {
                if (toType.IsClass || toType.IsInterface)
                {
                    return null;
                }
                else if (toType.IsValueType)
                {
                    return Activator.CreateInstance(toType);
                }
                throw new InvalidOperationException(string.Format("无法将null转换为{0}类型。", toType.FullName));
            }
            Type type = from.GetType();
            if (type == toType || toType.IsAssignableFrom(type))
            {
                return from;
            }
            // The source type's converter is asked first, then the target type's converter in the
            // other direction; for example, the string "42" going into an int member passes
            // through Int32Converter.ConvertFrom and gives 42.
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (converter != null && converter.CanConvertTo(toType))
            {
                return converter.ConvertTo(from, toType);
            }
            converter = TypeDescriptor.GetConverter(toType);
            if (converter != null && converter.CanConvertFrom(type))
            {
                return converter.ConvertFrom(from);
            }
            // The type converters above give no enum, decimal or Nullable from a number; such a
            // number is converted here.
            Type target = Nullable.GetUnderlyingType(toType) ?? toType;
            // Enum.ToObject accepts any integral value, so an int 2 mapped to an enum member gives
            // the value 2 even when no named constant has that value.
            if (target.IsEnum)
            {
                return Enum.ToObject(target, from);
            }
            if (from is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
            {
                return Convert.ChangeType(from, target);
            }
            throw new InvalidOperationException(string.Format("无法将类型{0}转换至类型{1}。", type.FullName, toType.FullName));
        }

        /// <summary>
        /// 返回当前对象映射提供程序的描述性字符串。
        /// </summary>
        /// <returns>当前对象映射提供程序的描述性字符串.</returns>
        public override string ToString()
        {
            return string.Format("[{0},{1}]", FromType.FullName, ToType.FullName);
        }
    }
}
