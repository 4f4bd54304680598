/*
 * Converts objects to and from XML text, JSON text and byte arrays, using XmlSerializer,
 * JavaScriptSerializer and BinaryFormatter over in-memory streams. Each reading method expects
 * input produced by the matching writing method. The XML overloads without an encoding read the
 * text as UTF-8. The generic overloads call the Type-based method and cast its result to T. The
 * JSON methods can register an IgnoreTypesConverter so that values of the listed types go through
 * that converter instead of the default serialization.
 */
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Web.Script.Serialization;
using System.Xml.Serialization;

namespace System
{
    /// <summary>
    /// 提供各类序列化操作的帮助类。
    /// </summary>
    public class SerializeHelper
    {
        #region XmlSerialize

        /// <summary>
        /// 将指定对象转换为XML文本。
        /// </summary>
        /// <param name="input">待转换对象。</param>
        /// <returns>转换后的XML文本。</returns>
        public static string XmlSerialize(object input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            // The serializer is built from the runtime type of input, so a derived object is
            // written with its own members.
            XmlSerializer ser = new XmlSerializer(input.GetType());
            using (MemoryStream memory = new MemoryStream())
            {
                memory.Position = 0;
                ser.Serialize(memory, input);
                // Serialize leaves the position at the end of the written XML; rewinding lets the
                // reader return the whole text.
                memory.Position = 0;
                using (StreamReader reader = new StreamReader(memory))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// 将指定XML文本还原为目标类型。
        /// </summary>
        /// <param name="input">待还原的XML文本，必须是 <see cref="XmlSerialize"/>方法序列化的结果。</param>
        /// <param name="type">还原的目标类型。</param>
        /// <returns>还原后的对象。</returns>
        public static object XmlDesrialize(string input, Type type)
        {
            return XmlDesrialize(input, type, Encoding.UTF8);
        }

        /// <summary>
        /// 将指定XML文本还原为目标类型。
        /// </summary>
        /// <typeparam name="T">还原的目标类型。</typeparam>
        /// <param name="input">待还原的XML文本，必须是 <see cref="XmlSerialize"/>方法序列化的结果。指定XML文本还原为目标类型。</param>
        /// <returns>还原后的对象。</returns>
        public static T XmlDesrialize<T>(string input)
        {
            return XmlDesrialize<T>(input, Encoding.UTF8);
        }

        /// <summary>
        /// 将指定XML文本还原为目标类型。
        /// </summary>
        /// <typeparam name="T">还原的目标类型。</typeparam>
        /// <param name="input">待还原的XML文本，必须是 <see cref="XmlSerialize"/>方法序列化的结果。</param>
        /// <param name="encoding">XML文本的编码。</param>
        /// <returns>还原后的对象。</returns>
        public static T XmlDesrialize<T>(string input, Encoding encoding)
        {
            // The cast throws InvalidCastException when the deserialized object is not a T.
            return (T)XmlDesrialize(input, typeof(T), encoding);
        }

        /// <summary>
        /// 将指定XML文本还原为目标类型。
        /// </summary>
        /// <param name="input">待还原的XML文本，必须是 <see cref="XmlSerialize"/>方法序列化的结果。</param>
        /// <param name="type">还原的目标类型。</param>
        /// <param name="encoding">XML文本的编码。</param>
        /// <returns>还原后的对象。</returns>
        public static object XmlDesrialize(string input, Type type, Encoding encoding)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                throw new ArgumentNullException("input");
            }
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }
            XmlSerializer ser = new XmlSerializer(type);
            // The text is turned back into bytes with the given encoding so that XmlSerializer can
            // read it from a stream; by default those bytes are UTF-8.
            using (MemoryStream memory = new MemoryStream(encoding.GetBytes(input)))
            {
                memory.Position = 0;
                return ser.Deserialize(memory);
            }
        }

        #endregion

        #region JsonSerialize

        /// <summary>
        /// 将指定对象转换为JSON文本。
        /// </summary>
        /// <param name="input">待转换对象。</param>
        /// <param name="maxLength">
        /// JSON序列化为字符串的最大长度。默认为1024000位。
        /// 必须大于0。
        /// 此值序列化的大小的上限。此值不是可序列化对象图的深度。
        /// </param>
        /// <param name="ignoreTypes">将要忽略的类型。</param>
        /// <returns>转换后的JSON文本。</returns>
        public static string JsonSerialize(object input, int maxLength = 1024 * 1000, Type[] ignoreTypes = null)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            // MaxJsonLength caps the length of the produced text at 1,024,000 characters by
            // default here; a longer result makes Serialize throw InvalidOperationException, and
            // the setter rejects a value below 1.
            JavaScriptSerializer js = new JavaScriptSerializer() { MaxJsonLength = maxLength };
            // The converter is registered only for a non-empty list; its SupportedTypes are the
            // listed types, and its Serialize and Deserialize return null for values of those
            // types.
            if (ignoreTypes != null && ignoreTypes.Length > 0)
            {
                js.RegisterConverters(new JavaScriptConverter[] { new IgnoreTypesConverter(ignoreTypes) });
            }
            return js.Serialize(input);
        }

        /// <summary>
        /// 将指定JSON文本还原为目标类型。
        /// </summary>
        /// <typeparam name="T">还原的目标类型。</typeparam>
        /// <param name="input">待还原的JSON文本，必须是 <see cref="JsonSerialize"/>方法序列化的结果。</param>
        /// <param name="ignoreTypes">忽略的类型。如果<see cref="JsonSerialize"/>序列化时使用了忽略类型，则此值会被忽略。</param>
        /// <returns>还原后的对象。</returns>
        public static T JsonDesrialize<T>(string input, Type[] ignoreTypes = null)
        {
            return (T)JsonDesrialize(input, typeof(T), ignoreTypes);
        }

        /// <summary>
        /// 将指定JSON文本还原为目标类型。
        /// </summary>
        /// <param name="input">待还原的JSON文本，必须是 <see cref="JsonSerialize"/>方法序列化的结果。</param>
        /// <param name="type">还原的目标类型。</param>
        /// <param name="ignoreTypes">忽略的类型。如果<see cref="JsonSerialize"/>序列化时使用了忽略类型，则此值会被忽略。</param>
        /// <returns>还原后的对象。</returns>
        public static object JsonDesrialize(string input, Type type, Type[] ignoreTypes = null)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                throw new ArgumentNullException("input");
            }
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // No MaxJsonLength is set here, so the serializer's default limit applies to the input
            // text.
            JavaScriptSerializer js = new JavaScriptSerializer();
            if (ignoreTypes != null && ignoreTypes.Length > 0)
            {
                js.RegisterConverters(new JavaScriptConverter[] { new IgnoreTypesConverter(ignoreTypes) });
            }
            return js.Deserialize(input, type);
        }

        #endregion

        #region BinarySerialize

        /// <summary>
        /// 将指定对象转换为二进制数组。
        /// </summary>
        /// <param name="input">待转换对象。</param>
        /// <returns>转换后的二进制数组。</returns>
        public static byte[] BinarySerialize(object input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            using (MemoryStream memory = new MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter();
                memory.Position = 0;
                // BinaryFormatter requires every object in the graph to be marked serializable;
                // otherwise Serialize throws SerializationException.
                bf.Serialize(memory, input);
                // After Serialize the stream length equals the number of bytes written, so after
                // rewinding to 0 the array receives the whole payload.
                byte[] buffer = new byte[memory.Length];
                memory.Position = 0;
                memory.Read(buffer, 0, (int)memory.Length);
                return buffer;
            }
        }

        /// <summary>
        /// 将指定二进制数组还原为目标类型。
        /// </summary>
        /// <typeparam name="T">还原的目标类型。</typeparam>
        /// <param name="input">待还原的二进制数组，必须是 <see cref="BinarySerialize"/>方法序列化的结果。</param>
        /// <returns>还原后的对象。</returns>
        public static T BinaryDesrialize<T>(byte[] input)
        {
            // BinaryFormatter takes the object's type from the bytes, and the cast to T throws
            // InvalidCastException if that object is not a T.
            return (T)BinaryDesrialize(input, typeof(T));
        }

        /// <summary>
        /// 将指定二进制数组还原为目标类型。
        /// </summary>
        /// <param name="input">待还原的二进制数组，必须是 <see cref="BinarySerialize"/>方法序列化的结果。</param>
        /// <param name="type">还原的目标类型。</param>
        /// <returns>还原后的对象。</returns>
        public static object BinaryDesrialize(byte[] input, Type type)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            using (MemoryStream memory = new MemoryStream(input))
            {
                BinaryFormatter bf = new BinaryFormatter();
                memory.Position = 0;
                memory.Write(input, 0, input.Length);
                // Write leaves the position at the end of the data; rewinding to 0 lets
                // Deserialize start at the first byte instead of at the end.
                memory.Position = 0;
                return bf.Deserialize(memory);
            }
        }

        #endregion
    }
}
