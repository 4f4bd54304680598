/*
 * Matches pairs whose source implements IDictionary<string,string> or IDictionary<string,object>
 * and whose target is any concrete type that IsIgnoreType allows, and builds a DictionaryMapper
 * for them. Unlike the other factories, IsIgnoreType here allows generic and enumerable types,
 * because a dictionary source is both. Create checks IsMatch again and throws for any pair it does
 * not support.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Origin.Mapper
{
    /// <summary>
    /// Dictionary模型映射工厂类
    /// </summary>
    public class DictionaryMapperFactory : IMapperFactory
    {
        /// <summary>
        /// 初始化Dictionary模型映射工厂类的新实例
        /// </summary>
        public DictionaryMapperFactory()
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

            // The source must be concrete, so an interface type passed as fromType is rejected.
            if (this.IsIgnoreType(fromType))
            {
                return false;
            }

            // The target does not have to be a dictionary: a class such as Person passes, and so
            // does another Dictionary<string,object>.
            if (this.IsIgnoreType(toType))
            {
                return false;
            }

            // Example: Dictionary<string,object> passes the second test, while
            // Dictionary<string,int> passes neither and returns false.
            if (typeof(IDictionary<string, string>).IsAssignableFrom(fromType) ||
                typeof(IDictionary<string, object>).IsAssignableFrom(fromType))
            {
                return true;
            }

            return false;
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
                throw new InvalidOperationException(string.Format("当前模型映射提供程序{0}无法将类型{1}映射至类型{2}。", typeof(DictionaryMapperFactory).Name, fromType.FullName, toType.FullName));
            }

            return new DictionaryMapper(fromType, toType);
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

            // Simple types are rejected; which types count as simple is decided by TypeHelper.
            if (TypeHelper.IsSimpleType(type))
            {
                return true;
            }

            // DataTable is rejected here, unlike DataRow, which this method does not test.
            if (typeof(DataTable).IsAssignableFrom(type))
            {
                return true;
            }

            return false;
        }
    }
}
