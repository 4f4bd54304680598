/*
 * Copies values between instances of two fixed types by matching their public instance properties
 * and fields by name, ignoring case. The constructor reads the member tables of both types once
 * and keeps them in Source and Destination. Each Map call passes those tables to the shared loop
 * in MapperBase, which looks up every source member in the destination table, converts its value
 * and writes it. Map with a target type first checks both runtime types against FromType and
 * ToType and creates the target. It then goes through the virtual Map(object, object), so a
 * subclass that overrides that method also receives these calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Reflection;

namespace Origin.Mapper
{
    /// <summary>
    /// 表示类映射提供程序。
    /// 该类实现了 <see cref="IMapper"/> 接口的方法。
    /// 类型之间的映射通过两个类型的相同名称的公共属性实现。
    /// </summary>
    public class ClassMapper : MapperBase
    {
        /// <summary>
        /// 初始化 ClassMapper类 的新实例。
        /// </summary>
        protected ClassMapper() { }

        /// <summary>
        /// 初始化 ClassMapper类 的新实例。
        /// </summary>
        /// <param name="fromType">原始类型。</param>
        /// <param name="toType">目标类型。</param>
        public ClassMapper(Type fromType, Type toType)
        {
            if (fromType == null)
            {
                throw new ArgumentNullException("fromType");
            }
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            // FromType and ToType are set here so the exact-type checks in Map(object, Type) and
            // ToString have values; the protected parameterless constructor leaves them for a
            // subclass to set.
            FromType = fromType;
            ToType = toType;
            // Both tables are built once here and reused by every Map(object, object) call, so the
            // members of the two types are read by reflection only once per mapper.
            Source = GetMembers(fromType);
            Destination = GetMembers(toType);
        }

        /// <summary>
        /// 从中获取数据的源对象。
        /// </summary>
        protected IDictionary<string, IMember> Source { get; set; }

        /// <summary>
        /// 映射的目标对象。
        /// </summary>
        protected IDictionary<string, IMember> Destination { get; set; }

        /// <summary>
        /// 获取指定类型的所有成员。
        /// </summary>
        /// <param name="type">待获取成员的类型。</param>
        /// <returns>指定类型的所有成员。</returns>
        protected virtual IDictionary<string, IMember> GetMembers(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // Keys compare ignoring case, so a source member called Name matches a destination
            // member called NAME; the ContainsKey and indexer lookups in MapperBase.Map rely on
            // this comparer.
            Dictionary<string, IMember> dic = new Dictionary<string, IMember>(StringComparer.OrdinalIgnoreCase);
            PropertyInfo[] propInfos = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            List<MemberInfo> ls = new List<MemberInfo>();
            ls.AddRange(propInfos);
            ls.AddRange(fieldInfos);
            foreach (MemberInfo member in ls)
            {
                // An indexer cannot be read without its index, so it is not a mapped member.
                if (member is PropertyInfo && ((PropertyInfo)member).GetIndexParameters().Length > 0)
                {
                    continue;
                }
                // Fields are added after properties, so when a field and a property differ only by
                // case, the field replaces the property and the later member wins.
                if (dic.ContainsKey(member.Name))
                {
                    dic.Remove(member.Name);
                }
                dic.Add(member.Name, new ClassMember(member.Name, type));
            }
            return dic;
        }

        /// <summary>
        /// 使用当前对象映射提供程序执行映射操作。
        /// </summary>
        /// <param name="from">原始对象。</param>
        /// <param name="to">目标实体类型。该类型应和<see cref="MapperBase.ToType"/>保持一致。</param>
        /// <returns>映射后的目标对象，该对象为<paramref name="to"/>。</returns>
        public override object Map(object from, object to)
        {
            return Map(from, to, Source, Destination);
        }

        /// <summary>
        /// 使用当前对象映射提供程序执行映射操作。
        /// </summary>
        /// <param name="from">原始对象。</param>
        /// <param name="toType">目标实体类型。该类型应和<see cref="MapperBase.ToType"/>保持一致。</param>
        /// <returns>映射后的目标对象。</returns>
        public override object Map(object from, Type toType)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            // The check is on the exact runtime type, so an instance of a class derived from
            // FromType is rejected as well.
            if (from.GetType() != FromType)
            {
                throw new InvalidOperationException(string.Format("需要转换的原始类型{0}与当前模型映射提供程序原始类型不符。", from.GetType().FullName, FromType.FullName));
            }
            if (toType != ToType)
            {
                throw new InvalidOperationException(string.Format("需要转换的目标类型{0}与当前模型映射提供程序目标类型不符。", toType.FullName, ToType.FullName));
            }
            // Activator.CreateInstance needs a public parameterless constructor on toType; without
            // one it throws before any member is copied.
            object target = Activator.CreateInstance(toType);
            return Map(from, target);
        }
    }
}
