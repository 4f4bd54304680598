using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace System
{
    /// <summary>
    /// 表示可忽略某些类型数据的转换器。
    /// </summary>
    public class IgnoreTypesConverter : JavaScriptConverter
    {
        /// <summary>
        /// 初始化 IgnoreTypesConverter 类的新实例。
        /// </summary>
        /// <param name="types">
        /// 将要忽略的类型。
        /// 对于包含有环引用的键值对，必须忽略掉部分类型才能防止序列化时超出最大深度而引发异常。
        /// 这些将要被忽略的类型处理最终返回时都将被置为NULL。
        /// 忽略类型应当只为一般简单类型。
        /// </param>
        public IgnoreTypesConverter(Type[] types)
        {
            if (types == null)
            {
                throw new ArgumentNullException("types");
            }
            // The array reference is stored as given, so later changes to the caller's array
            // change what is ignored.
            IgnoreTypes = types;
        }

        /// <summary>
        /// 将要忽略的类型。
        /// </summary>
        public Type[] IgnoreTypes { get; protected set; }

        private static readonly IEnumerable<Type> supportedTypes = new Type[] { typeof(byte[]) };

        /// <summary>
        /// 将 JSON 字符串反序列化为类型的实例。
        /// </summary>
        /// <param name="dictionary">JSON字符串。</param>
        /// <param name="type">类型。</param>
        /// <param name="serializer">正在使用的序列化程序。</param>
        /// <returns>类型实例。</returns>
        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
        {
            // Instances of ignored types always deserialize as null.
            return null;
        }

        /// <summary>
        /// 将类型的实例转换为 JSON 字符串。
        /// </summary>
        /// <param name="obj"> 正在被序列化的类型的实例。</param>
        /// <param name="serializer">正在使用的序列化程序。</param>
        /// <returns>JSON字符串。</returns>
        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            // Returning null makes every instance of an ignored type serialize as null, which cuts
            // reference cycles that pass through these types.
            return null;
        }

        /// <summary>
        /// 获取此转换器支持的类型的集合。
        /// 转换器不支持的任何类型都采用默认序列化机制。
        /// </summary>
        /// <returns>类型的集合。</returns>
        public override IEnumerable<Type> SupportedTypes
        {
            get
            {
                // The serializer sends exactly the ignored types to this converter, and all other
                // types use default serialization.
                return IgnoreTypes;
            }
        }
    }
}
