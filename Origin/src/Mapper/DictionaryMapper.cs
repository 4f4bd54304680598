/*
 * Fills an instance of any target type from a string-keyed dictionary whose values are strings or
 * objects. Only the target's member table is built in the constructor. The source table is rebuilt
 * from the keys of each dictionary passed to Map, because the keys differ from one instance to the
 * next. Map(object, Type), inherited from ClassMapper, creates the target and reaches the override
 * here through the virtual Map(object, object).
 */
using System;
using System.Collections.Generic;

namespace Origin.Mapper
{
    /// <summary>
    /// 表示将字典转换为实例的映射提供程序。
    /// </summary>
    public class DictionaryMapper : ClassMapper
    {
        /// <summary>
        /// 初始化 DictionaryMapper 类的新实例。
        /// </summary>
        protected DictionaryMapper() { }

        /// <summary>
        /// 初始化 DictionaryMapper 类的新实例。
        /// </summary>
        /// <param name="fromType">原始类型。该类型应当继承于IDictionary{String,Object}。</param>
        /// <param name="toType">目标类型。该类型可以是任意类型。</param>
        public DictionaryMapper(Type fromType, Type toType)
        {
            if (fromType == null)
            {
                throw new ArgumentNullException("fromType");
            }
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            if (!typeof(IDictionary<string, string>).IsAssignableFrom(fromType) &&
                !typeof(IDictionary<string, object>).IsAssignableFrom(fromType))
            {
                throw new InvalidProgramException(string.Format("无法将原始类型{0}转换为类型为System.Collections.Generic.IDictionary<string,string>或System.Collections.Generic.IDictionary<string,object>的泛型字典。", fromType.FullName));
            }
            // This constructor chains to the protected parameterless ClassMapper constructor, so
            // Source is never set, and FromType and ToType are assigned here instead.
            FromType = fromType;
            ToType = toType;
            // The base qualifier matters: without it, C# overload resolution would prefer the
            // GetMembers(object) overload declared in this class, which reads a dictionary instead
            // of a type's members.
            Destination = base.GetMembers(toType);
        }

        /// <summary>
        /// 从指定的字典中获取成员及其值。
        /// </summary>
        /// <param name="from">字典对象。</param>
        /// <returns>指定字典对象中的所有成员。</returns>
        protected IDictionary<string, IMember> GetMembers(object from)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            IDictionary<string, IMember> dic = new Dictionary<string, IMember>(StringComparer.OrdinalIgnoreCase);
            // The string branch is tested first, so a type that implements both dictionary
            // interfaces is read as IDictionary<string, string>.
            if (typeof(IDictionary<string, string>).IsAssignableFrom(FromType))
            {
                IDictionary<string, string> strDic = from as IDictionary<string, string>;
                foreach (var item in strDic)
                {
                    // Null, empty or blank strings are skipped, so the matching target member
                    // keeps the value it already had instead of being converted from empty text.
                    if (string.IsNullOrWhiteSpace(item.Value))
                    {
                        continue;
                    }
                    if (dic.ContainsKey(item.Key))
                    {
                        dic.Remove(item.Key);
                    }
                    dic.Add(item.Key, new DictionaryMember(item.Key, typeof(string)));
                }
            }
            else if (typeof(IDictionary<string, object>).IsAssignableFrom(FromType))
            {
                if (typeof(IDictionary<string, object>).IsAssignableFrom(FromType))
                {
                    IDictionary<string, object> objDic = from as IDictionary<string, object>;
                    foreach (var item in objDic)
                    {
                        if (item.Value == null)
                        {
                            continue;
                        }
                        if (dic.ContainsKey(item.Key))
                        {
                            dic.Remove(item.Key);
                        }
                        // An object dictionary carries no declared value type, so the stored
                        // value's runtime type is used; null values were skipped above, so GetType
                        // is never called on null.
                        dic.Add(item.Key, new DictionaryMember(item.Key, item.Value.GetType()));
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// 使用当前对象映射提供程序执行映射操作。
        /// </summary>
        /// <param name="from">原始对象。必须是字典的子类。字典应当继承于IDictionary{String,Object}。</param>
        /// <param name="to">目标实体类型。该类型应和<see cref="MapperBase.ToType"/>保持一致。</param>
        /// <returns>映射后的目标对象，该对象为<paramref name="to"/>。</returns>
        public override object Map(object from, object to)
        {
            if (from == null)
            {
                throw new ArgumentNullException("from");
            }
            if (to == null)
            {
                throw new ArgumentNullException("to");
            }
            // Both checks compare exact runtime types, so FromType must be the concrete dictionary
            // class, such as Dictionary<string, object>; no runtime object equals an interface
            // type.
            if (from.GetType() != FromType)
            {
                throw new InvalidOperationException(string.Format("需要转换的原始类型{0}与当前模型映射提供程序原始类型不符。", from.GetType().FullName, FromType.FullName));
            }
            if (to.GetType() != ToType)
            {
                throw new InvalidOperationException(string.Format("需要转换的目标类型{0}与当前模型映射提供程序目标类型不符。", to.GetType().FullName, ToType.FullName));
            }
            IDictionary<string, IMember> source = GetMembers(from);
            return Map(from, to, source, Destination);
        }
    }
}
