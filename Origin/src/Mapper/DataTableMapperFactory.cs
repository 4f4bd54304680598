/*
 * Decides whether a DataTable can be mapped to a target type and builds a DataTableMapper for that
 * target. Only a source of exactly type DataTable matches. The target must be a collection of
 * rows: an array, or a concrete generic type with one type argument that implements ICollection of
 * that argument. The element type must itself be a plain concrete class or struct, judged by
 * IsIgnoreElementType with the same rules the class factory uses for whole types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Origin.Mapper
{
    /// <summary>
    /// DataTableMapper工厂类
    /// </summary>
    public class DataTableMapperFactory : IMapperFactory
    {
        /// <summary>
        /// 初始化DataTable工厂模型映射提供程序的新实例
        /// </summary>
        public DataTableMapperFactory()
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

            // This is an exact comparison, so a class derived from DataTable does not match.
            if (fromType != typeof(DataTable))
            {
                return false;
            }

            if (this.IsIgnoreType(toType))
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
            if (fromType == null)
            {
                throw new ArgumentNullException("fromType");
            }

            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }

            if (!this.IsMatch(fromType, toType))
            {
                throw new InvalidOperationException(string.Format("当前模型映射提供程序{0}无法将类型{1}映射至类型{2}。", typeof(DataTableMapperFactory).Name, fromType.FullName, toType.FullName));
            }

            return new DataTableMapper(toType);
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

            if (type.IsClass == false && type.IsValueType == false) // 非引用类型和非简单类型
            {
                return true;
            }

            if (type.IsInterface || type.IsAbstract)
            {
                return true;
            }

            // An array is judged by its element type: Person[] passes when Person is a plain
            // class, while string[] is rejected because string is enumerable.
            if (typeof(Array).IsAssignableFrom(type))
            {
                return this.IsIgnoreElementType(type.GetElementType());
            }

            if (type.IsGenericType)
            {
                Type[] genericTypes = type.GetGenericArguments();

                // Dictionary<K,V> and other types with more than one type argument are rejected
                // here.
                if (genericTypes.Length != 1) // 泛型数量不为1
                {
                    return true;
                }

                if (this.IsIgnoreElementType(genericTypes[0]))
                {
                    return true;
                }

                // Example: for List<Person>, genericTypes[0] is Person and ICollection<Person> is
                // assignable from List<Person>, so it passes; IEnumerable<Person> was already
                // rejected above as an interface.
                Type targetType = typeof(ICollection<>).MakeGenericType(genericTypes[0]);
                if (targetType.IsAssignableFrom(type) == false)
                {
                    return true;
                }

                return false;
            }

            // Targets that are neither arrays nor generic, including plain classes, never match
            // this factory.
            return true;
        }

        /// <summary>
        /// 获取一个值，用于指示指定元素类型是否为忽略的类型
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>是否为忽略的类型</returns>
        protected virtual bool IsIgnoreElementType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (type.IsClass == false && type.IsValueType == false) // 非引用类型和非简单类型
            {
                return true;
            }

            if (type.IsInterface || type.IsAbstract)
            {
                return true;
            }

            // Generic element types are rejected, so List<List<Person>> fails at this point.
            if (type.IsGenericType)
            {
                return true;
            }

            if (TypeHelper.IsSimpleType(type))
            {
                return true;
            }

            // Enumerable element types are rejected, so each row maps to a single object and never
            // to a nested collection.
            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
            {
                return true;
            }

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
