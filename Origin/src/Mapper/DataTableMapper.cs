/*
 * Maps a DataTable onto either a one-dimensional array or a generic collection with a single
 * element type. The constructor works out the element type and its destination members through
 * GetMembers. It also looks up, once, the reflected SetValue or Add method used to store each
 * element. Map(object, Type) creates an empty target and passes it to Map(object, object). That
 * method builds one element per row, fills it with the base class's row-level Map and stores it
 * with the cached method. Source members are read from the first row only and reused for every
 * later row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Origin.Mapper;

namespace Origin.Mapper
{
    /// <summary>
    /// 映射器的基本实现，实现了IMapperProvider结构。
    /// </summary>
    public class DataTableMapper : DataRowMapper
    {
        #region Fields
        /// <summary>
        /// Backing fields for the protected properties below; in this class only the constructor
        /// assigns them.
        /// </summary>
        private Type elementType;
        private MethodInfo method;
        private bool isArray;
        private bool isCollection;
        #endregion

        #region Constructors

        /// <summary>
        /// 初始化一个映射器的新实例。
        /// </summary>
        /// <param name="toType">指定的映射目标类型。</param>
        /// <exception cref="System.ArgumentException">无法创建映射类型为接口或抽象类的映射类型实例。</exception>
        public DataTableMapper(Type toType)
        {

            if (toType == null)
                throw new ArgumentNullException("toType");
            FromType = typeof(DataTable);
            ToType = toType;
            if (toType.IsInterface || toType.IsAbstract)
                throw new ArgumentException(string.Format("无法创建映射类型为接口或抽象类的{0}映射类型实例。",
                    toType.FullName), "toType");
            // Arrays are tested before generic types; GetElementType turns, for example, Foo[]
            // into Foo.
            if (typeof(Array).IsAssignableFrom(toType))
            {
                Type elementType = toType.GetElementType();
                Destination = GetMembers(elementType);
                ElementType = elementType;
                IsArray = true;
                // This picks the single-index overload of Array.SetValue, so row i is written to
                // array index i.
                Method = ToType.GetMethod("SetValue", new[] { typeof(object), typeof(int) });
            }
            else if (toType.IsGenericType)
            {
                Type[] genericType = toType.GetGenericArguments();
                // For example, List<Foo> passes, while Dictionary<K,V> has two arguments and is
                // rejected.
                if (genericType.Length != 1)
                    throw new ArgumentException(string.Format("映射目标类型{0}应仅包含一个泛型类型。",
                         toType.FullName), "toType");

                // For List<Foo> this builds ICollection<Foo>, and the target must implement it
                // before Add is looked up.
                Type targetType = typeof(ICollection<>).MakeGenericType(new[] { genericType[0] });
                if (!targetType.IsAssignableFrom(toType))
                    throw new ArgumentException(string.Format("无法将类型{0}转换为泛型类型System.Collections.Generic.ICollection<T>。",
                      toType.FullName), "toType");
                Destination = GetMembers(genericType[0]);
                ElementType = genericType[0];
                IsCollection = true;
                // Add is found by name only and is later invoked with one element per row.
                Method = ToType.GetMethod("Add");
            }
            else
            {
                // Plain classes and other non-array, non-generic types end up here, after FromType
                // and ToType have already been assigned.
                throw new InvalidOperationException(string.Format("无法将类型System.Data.DataTable转换至类型{0}。",
                     toType.FullName));
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// 获取或设置当前集合的隐射元素的类型。
        /// </summary>
        protected Type ElementType
        {
            get { return elementType; }
            set { elementType = value; }
        }

        /// <summary>
        /// 获取或设置方法成员。
        /// </summary>
        protected MethodInfo Method
        {
            get { return method; }
            set { method = value; }
        }

        /// <summary>
        /// 获取或设置当前映射的目标是否为数组。
        /// </summary>
        protected bool IsArray
        {
            get { return isArray; }
            set { isArray = value; }
        }

        /// <summary>
        /// 获取或设置当前映射的目标是否为泛型集合。
        /// </summary>
        protected bool IsCollection
        {
            get { return isCollection; }
            set { isCollection = value; }
        }

        #endregion

        #region ModelMapper Members

        /// <summary>
        /// 将原始模型映射至目标模型中。
        /// </summary>
        /// <param name="from">原始模型。</param>
        /// <param name="to">目标模型。</param>
        /// <returns>映射后的目标模型。</returns>
        public override object Map(object from, object to)
        {
            if (from == null)
                throw new ArgumentNullException("from");
            if (to == null)
                throw new ArgumentNullException("to");

            // The match is exact, so a subclass of DataTable or of ToType is rejected.
            if (from.GetType() != FromType)
                throw new InvalidOperationException(string.Format("需要转换的原始类型{0}与当前模型映射提供程序原始类型不符。",
                    from.GetType().FullName, FromType.FullName));
            if (to.GetType() != ToType)
                throw new InvalidOperationException(string.Format("需要转换的目标类型{0}与当前模型映射提供程序目标类型不符。",
                    to.GetType().FullName, ToType.FullName));
            // Filled lazily from the first row; an empty table leaves it null, stores nothing and
            // returns to unchanged.
            IDictionary<string, IMember> origins = null;
            DataTable fromTable = from as DataTable;
            // Elements are appended in row order and the collection is not cleared first, so any
            // existing items remain.
            if (IsCollection)
                foreach (DataRow row in fromTable.Rows)
                {
                    if (origins == null)
                        origins = GetMembers(row);
                    // The element type needs a public parameterless constructor.
                    var element = Activator.CreateInstance(ElementType);
                    // The object returned by the row-level Map, not the original instance, is what
                    // gets stored.
                    element = Map(row, element, origins, Destination);
                    Method.Invoke(to, new object[] { element });
                }
            else if (IsArray)
                for (int i = 0; i < fromTable.Rows.Count; i++)
                {
                    if (origins == null)
                        origins = GetMembers(fromTable.Rows[i]);
                    var element = Activator.CreateInstance(ElementType);
                    element = Map(fromTable.Rows[i], element, origins, Destination);
                    // The array passed in must hold at least Rows.Count items, or the reflected
                    // SetValue call fails.
                    Method.Invoke(to, new object[] { element, i });
                }
            return to;
        }

        /// <summary>
        /// 将原始模型映射至目标模型中。
        /// </summary>
        /// <param name="from">原始模型。</param>
        /// <param name="toType">预期得到的目标类型。</param>
        /// <returns></returns>
        public override object Map(object from, Type toType)
        {
            if (from == null)
                throw new ArgumentNullException("from");
            if (toType == null)
                throw new ArgumentNullException("toType");
            if (from.GetType() != FromType)
                throw new ArgumentException(string.Format("需要转换的原始类型{0}与当前模型映射提供程序支持的类型{1}不符。",
                    from.GetType().FullName, FromType.FullName));
            if (toType != ToType)
                throw new ArgumentException(string.Format("需要转换的目标类型{0}与当前模型映射提供程序支持的类型{1}不符。",
                    toType.FullName, ToType.FullName));

            DataTable fromTable = from as DataTable;
            object target = null;
            // The array is sized to the row count, so 3 rows give a length-3 array with every slot
            // filled; collections use their parameterless constructor.
            if (IsArray)
                target = Activator.CreateInstance(toType, new object[] { fromTable.Rows.Count });
            else
                if (IsCollection)
                    target = Activator.CreateInstance(toType);
                else
                    throw new InvalidOperationException(string.Format("无法将类型System.Data.DataTable转换至类型{0}。",
                        toType.FullName.ToString()));
            // Delegates to Map(object, object), which checks the types again and fills the new
            // target.
            return Map(from, target);
        }

        #endregion

    }
}
