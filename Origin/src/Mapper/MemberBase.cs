using System;

namespace Origin.Mapper
{
    /// <summary>
    /// 提供映射成员的基类实现。
    /// </summary>
    public abstract class MemberBase : IMember
    {
        #region IMember 成员

        /// <summary>
        /// 获取或设置当前映射成员的名字。
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置当前映射的主体类型。
        /// </summary>
        public Type Type
        {
            get;
            set;
        }

        /// <summary>
        /// 从宿主对象中获取指定成员的值。
        /// </summary>
        /// <param name="from">宿主对象。</param>
        /// <returns>指定成员的值。</returns>
        public abstract object GetValue(object from);

        /// <summary>
        /// 为目标宿主成员设置一个值。
        /// </summary>
        /// <param name="to">目标宿主对象。</param>
        /// <param name="value">指定成员的值。</param>
        public abstract void SetValue(object to, object value);

        /// <summary>
        /// 返回映射成员的字符串形式。
        /// </summary>
        /// <returns>字符串形式。</returns>
        public override string ToString()
        {
            // Output has the form [Name,Type.Name,runtime subclass name]. Type must be set first,
            // or Type.Name throws NullReferenceException; a null Name prints as empty.
            return string.Format("[{0},{1},{2}]", Name, Type.Name, this.GetType().Name);
        }

        #endregion

    }
}
