/*
 * Creates repository instances by reflection. Create first checks through IsRepository that the
 * requested type implements a closed IRepository<> interface, then constructs the type with the
 * given context as its single constructor argument.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Origin.Data
{
    /// <summary>
    /// 基础仓储工厂。
    /// </summary>
    public class RepositoryFactory : IRepositoryFactory
    {
        /// <summary>
        /// 创建一个泛型数据仓储实例。
        /// </summary>
        /// <typeparam name="T">数据仓储类型。</typeparam>
        /// <param name="context">数据库上下文。</param>
        /// <returns>生成的数据仓储实例，该确保参数<paramref name="context"/>不为空引用。</returns>
        /// <exception cref="System.ArgumentNullException">
        /// 参数<paramref name="context"/>为空引用。
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// 类型不支持作为数据仓储。
        /// </exception>
        public virtual T Create<T>(IDbContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            // Any type implementing IRepository<X> for some X passes this check, for example
            // RepositoryBase<User>. Other types throw InvalidOperationException before any
            // construction is attempted.
            if (!this.IsRepository(typeof(T)))
                throw new InvalidOperationException(
                    string.Format("类型{0}未继承自IRepository基础接口。", typeof(T).FullName));
            // The type needs a public constructor that accepts the context as its only argument,
            // as RepositoryBase<T> has.
            T value = (T)Activator.CreateInstance(typeof(T), context);
            return value;
        }

        /// <summary>
        /// 确定类型是否可作为数据库仓储。
        /// </summary>
        /// <param name="type">要确定的类型。</param>
        /// <returns>若类型支持作为数据仓储则为true；否则为false。</returns>
        /// <exception cref="System.ArgumentNullException">
        /// 参数<paramref name="type"/>为空引用。
        /// </exception>
        protected virtual bool IsRepository(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            Type[] interfaces = type.GetInterfaces();
            // Counts the interfaces that are constructed from IRepository<> and treats the type as
            // a repository when there is at least one.
            if (interfaces.Count(key =>
                key.IsGenericType && key.GetGenericTypeDefinition() == typeof(IRepository<>)
                && key.GetGenericArguments().Length == 1) == 0)
                return false;
            return true;
        }
    }
}
