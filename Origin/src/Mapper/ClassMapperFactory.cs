/*
 * Decides whether two types can be mapped member by member as plain classes and, if they can,
 * builds a ClassMapper for them. IsMatch runs IsIgnoreType on both sides. Create calls IsMatch
 * first, so it never builds a mapper for a pair that IsMatch rejects. Both methods are virtual, so
 * a subclass can widen or narrow what counts as a plain class.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Origin.Mapper
{
    /// <summary>
    /// ClassMapper工厂类
    /// </summary>
    public class ClassMapperFactory : IMapperFactory
    {
        /// <summary>
        /// 初始化ClassMapper工厂类的新实例
        /// </summary>
        public ClassMapperFactory()
        {
        }

        /// <summary>
        /// 检测指定的原始类型和目标类型是否与当前模型映射提供程序匹配
        /// </summary>
        /// <param name="fromType">原始类型</param>
        /// <param name="toType">目标类型</param>
        /// <returns>成功则返回true，否则返回false</returns>
        public virtual bool IsMatch(Type fromType, Type toType)
        {
            if (fromType == null)
            {
                throw new ArgumentNullException("fromType");
            }

            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }

            // Both sides must pass, and one rejected side is enough to return false.
            if (this.IsIgnoreType(fromType) || this.IsIgnoreType(toType))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 基于指定的原始类型和目标类型创建模型映射提供程序
        /// </summary>
        /// <param name="fromType">原始类型</param>
        /// <param name="toType">目标类型</param>
        /// <returns>模型映射提供程序</returns>
        public virtual IMapper Create(Type fromType, Type toType)
        {
            if (!this.IsMatch(fromType, toType))
            {
                // A pair that does not match ends in this exception rather than a null mapper; a
                // null type has already thrown ArgumentNullException inside IsMatch.
                throw new InvalidOperationException(string.Format("当前模型映射提供程序{0}无法将类型{1}映射至类型{2}。", typeof(ClassMapperFactory).Name, fromType.FullName, toType.FullName));
            }

            return new ClassMapper(fromType, toType);
        }

        /// <summary>
        /// 获取一个值，用于指示指定类型是否为忽略的类型
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>是否为忽略的类型</returns>
        protected virtual bool IsIgnoreType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Types that are neither classes nor value types, such as interfaces, are rejected
            // here.
            if (type.IsClass == false && type.IsValueType == false) // 非引用类型和非简单类型
            {
                return true;
            }

            if (type.IsInterface || type.IsAbstract)
            {
                return true;
            }

            // Any generic type is rejected, whether it is a generic collection or a generic class.
            if (type.IsGenericType)
            {
                return true;
            }

            if (TypeHelper.IsSimpleType(type))
            {
                return true;
            }

            // This check means arrays, collections and strings are never mapped as plain classes.
            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
            {
                return true;
            }

            // DataTable and DataRow, and types derived from them, are excluded here; the DataTable
            // and DataRow factories handle those sources.
            if (typeof(DataTable).IsAssignableFrom(type))
            {
                return true;
            }

            if (typeof(DataRow).IsAssignableFrom(type))
            {
                return true;
            }

            return false;
        }
    }
}
