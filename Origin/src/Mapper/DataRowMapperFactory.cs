/*
 * Accepts only pairs whose source is exactly DataRow and whose target is a plain concrete class or
 * struct, and builds a DataRowMapper for the target type alone. IsMatch checks the source first
 * and then runs the target through IsIgnoreType, which applies the same rules as the class
 * factory. Create checks IsMatch again, so an unsupported pair ends in an exception rather than a
 * null mapper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Origin.Mapper
{
    /// <summary>
    /// DataRowMapperFactory
    /// </summary>
    public class DataRowMapperFactory : IMapperFactory
    {
        /// <summary>
        /// 初始化DataRowMapperFactory的新实例
        /// </summary>
        public DataRowMapperFactory()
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

            // This is an exact comparison, so a class derived from DataRow, such as a typed
            // dataset row, does not match.
            if (fromType != typeof(DataRow))
            {
                return false;
            }

            // Only the target is tested here; the source is already known to be DataRow, which
            // IsIgnoreType would reject anyway.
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
                throw new InvalidOperationException(string.Format("当前模型映射提供程序{0}无法将类型{1}映射至类型{2}。", typeof(ClassMapperFactory).Name, fromType.FullName, toType.FullName));
            }

            // fromType is not passed on, because this mapper always takes DataRow as its source.
            return new DataRowMapper(toType);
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

            // Interfaces and other types that are neither classes nor value types are rejected.
            if (type.IsClass == false && type.IsValueType == false) // 非引用类型和非简单类型
            {
                return true;
            }

            if (type.IsInterface || type.IsAbstract)
            {
                return true;
            }

            // Generic targets cannot receive a single row, and the IEnumerable check below also
            // rejects arrays, collections and strings.
            if (type.IsGenericType)
            {
                return true;
            }

            if (TypeHelper.IsSimpleType(type))
            {
                return true;
            }

            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
            {
                return true;
            }

            // A row cannot be mapped into a DataTable or into another DataRow.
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
