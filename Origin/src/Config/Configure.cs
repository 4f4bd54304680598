/*
 * Merges the XML strings returned by an IConfigReader under one in-memory "Origin" root, turning
 * attributes into child elements on the way in, and answers dot-separated path lookups against
 * that tree. GetSection walks the path and caches found elements in Sections, while GetConfig
 * converts a found element to a requested type through Convent and caches the object in Configs.
 * The constructor sets every field and then calls Load, and Reload swaps in a fresh root and
 * clears both caches under the write lock before loading again. All cache access goes through the
 * Synchro lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Origin.Threading;

namespace Origin.Config
{
    /// <summary>
    /// 表示基于 Xml 文件的配制类。
    /// </summary>
    public class Configure : IConfigure
    {
        /// <summary>
        /// 获取配置信息读取器。
        /// </summary>
        public IConfigReader Reader
        {
            get;
            protected set;
        }
        /// <summary>
        /// 获取配置或许内容。
        /// </summary>
        protected XDocument Document
        {
            get;
            set;
        }
        /// <summary>
        /// 获取配置信息编码。
        /// </summary>
        protected Encoding Encoding
        {
            get;
            set;
        }
        /// <summary>
        /// 获取当前实例同步控制器。
        /// </summary>
        protected ReaderWriterLockSafe Synchro
        {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置缓存的配置信息。
        /// </summary>
        protected IDictionary<string, object> Configs
        {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置缓存的配制节点。
        /// </summary>
        protected IDictionary<string, XElement> Sections
        {
            get;
            set;
        }
        /// <summary>
        /// 初始化 Configure 类的新实例。
        /// </summary>
        public Configure()
            : this(new ConfigReader())
        { }
        /// <summary>
        /// 使用指定的配置信息读取器初始化 Configure 类的新实例。
        /// </summary>
        /// <param name="reader">实现了 IConfigReader 接口的 配置信息读取器。</param>
        public Configure(IConfigReader reader)
        {
            #region 参数检查

            // A null reader is rejected before any field is assigned.
            if (reader == null) { throw new ArgumentNullException("reader"); }

            #endregion
            // Both caches compare keys ignoring case, so "Db.Conn" and "db.conn" share one entry.
            Configs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            Sections = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
            Encoding = Encoding.UTF8;
            Document = new XDocument(new XElement("Origin"));
            Synchro = new ReaderWriterLockSafe();
            Reader = reader;
            // Load runs last because it reads Reader and appends to Document, which are both
            // assigned above.
            Load();
        }
        /// <summary>
        /// 加载配置信息。
        /// </summary>
        protected virtual void Load()
        {
            //从配置信息读取器读取配置信息，并验证其是否存在。
            string[] xmls = Reader.Read();
            // A null or empty result from Read leaves the document with only its empty Origin
            // root.
            if (xmls != null && xmls.Length > 0)
            {
                XElement root;
                foreach (string line in xmls)
                {
                    // Each string must be a complete XML document, because Parse throws on
                    // malformed text, and a string whose root is not named Origin is skipped.
                    root = XDocument.Parse(line).Element("Origin");
                    if (root == null) { continue; }
                    //格式化配置信息文件内容，将“键、值”属性转换为节点。
                    XmlFormat(root);
                    //将配置信息中的各个节点添加到当前配置信息中，并验证节点
                    //是否已存在。
                    foreach (XElement element in root.Elements())
                    {
                        // Top-level section names must be unique across all sources, and a repeat
                        // throws, leaving sections appended before it in place; from the
                        // constructor the exception escapes construction.
                        if (Document.Root.Element(element.Name) != null) { throw new InvalidOperationException(String.Format("当前配置信息中已包含{0}节点，无法继续添加该节点。", element.Name)); }
                        Document.Root.Add(element);
                    }
                }
            }
        }       
        /// <summary>
        /// 重新加载配置信息。
        /// </summary>
        public virtual void Reload()
        {
            // The write lock is held for the whole rebuild, so GetSection cannot see a cleared
            // cache paired with a half-loaded document.
            Synchro.EnterWriteLock();
            try
            {
                Document = new XDocument(new XElement("Origin"));
                Configs.Clear();
                Sections.Clear();
                // If Load throws here, the caches stay empty and the document keeps whatever
                // sections were appended before the failure.
                Load();
            }
            finally
            {
                Synchro.ExitWriteLock();
            }
        }
        /// <summary>
        /// 确定该配置节点是否存在于当前配置信息中。
        /// </summary>
        /// <param name="name">配置节点名称。</param>
        /// <returns>如果该节点存在于当前配置信息中，则为 true；否则为 false。</returns>
        public virtual bool Contains(string name)
        {
            // Because this goes through GetSection, a successful check also caches the element,
            // and an empty name throws.
            return GetSection(name) != null;
        }
        /// <summary>
        /// 获取根据指定的配置节点名称检索出的配置信息项的值。
        /// </summary>
        /// <param name="name">配置节点名称。</param>
        /// <returns>配置节点值。如果该节点不存在，则返回 null。</returns>
        public virtual string GetValue(string name)
        {
            XElement section = GetSection(name);
            if (section == null) { return null; }
            // For a section with children, Value concatenates the text of all descendants.
            return section.Value;
        }
        /// <summary>
        /// 获取根据指定的配置节点名称检索出的配置节点。
        /// </summary>
        /// <param name="name">配置节点名称，节点层次关系之间使用“.”进行分隔</param>
        /// <returns>指定名称的配置节点。如果该节点不存在，则返回 null。</returns>
        public virtual XElement GetSection(string name)
        {
            #region 参数检查
            
            // An empty or whitespace-only name throws ArgumentNullException, not
            // ArgumentException.
            if (String.IsNullOrWhiteSpace(name)) { throw new ArgumentNullException("name"); }

            #endregion
            //判断要获取的配置节点是否已被搜索过且已缓存该配置节点。
            Synchro.EnterUpgradeableReadLock();
            try
            {
                //根据配置节点名称检索该配置节点，名称中的“.”表示检索的层次关系。
                XElement element = Document.Root;
                // A leading root name is stripped so both path forms share one cache key:
                // "Origin.Db.Conn" loses its six characters to give ".Db.Conn" and then "Db.Conn".
                // A bare "Origin" becomes "", splits into no parts, and returns the root itself.
                if (name.Equals(Document.Root.Name.ToString(), StringComparison.OrdinalIgnoreCase) || name.StartsWith(Document.Root.Name + ".", StringComparison.OrdinalIgnoreCase))
                {
                    name = name.Remove(0, Document.Root.Name.ToString().Length).TrimStart('.').TrimEnd('.');
                }
                // Only one thread can hold the upgradeable lock at a time, so this check and the
                // later cache write cannot interleave with another lookup.
                if (Sections.ContainsKey(name)) { return Sections[name]; }
                // RemoveEmptyEntries makes "Db..Conn" walk the same path as "Db.Conn", though the
                // result is cached under the key as written.
                var names = name.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < names.Length; i++)
                {
                    // Element returns the first child with exactly this name, so duplicate names
                    // below the top level resolve to the first one.
                    element = element.Element(names[i]);
                    if (element == null) { break; }
                }
                // Misses are not cached, so every lookup of an absent name walks the tree again.
                if (element == null) { return null; }
                //将配置节点信息缓存到该配置类中。
                Synchro.EnterWriteLock();
                // Taking the write lock is allowed here because this thread already holds the
                // upgradeable lock.
                try { Sections[name] = element; }
                finally { Synchro.ExitWriteLock(); }
                return element;
            }
            finally
            {
                Synchro.ExitUpgradeableReadLock();
            }
        }
        /// <summary>
        /// 获取由指定的配置名称检索的配置节点，并将其转换为指定类型的强类型对象。
        /// </summary>
        /// <param name="name">配置节点名称。</param>
        /// <param name="type">配置信息项的转换类型，必须能从 XElement 类强制转换得到。</param>
        /// <returns>指定类型的强类型对象。如果该节点不存在，则返回 null。</returns>
        public virtual object GetConfig(string name, Type type)
        {
            #region 参数检查

            if (type == null) { throw new ArgumentNullException("type"); }
            if (String.IsNullOrWhiteSpace(name)) { throw new ArgumentNullException("name"); }

            #endregion
            // The same root-prefix stripping as in GetSection keeps Configs keys aligned with
            // Sections keys.
            if (name.Equals(Document.Root.Name.ToString(), StringComparison.OrdinalIgnoreCase) || name.StartsWith(Document.Root.Name + ".", StringComparison.OrdinalIgnoreCase))
            {
                name = name.Remove(0, Document.Root.Name.ToString().Length).TrimStart('.').TrimEnd('.');
            }
            //如果此配置类中已包含该配置信息且其类型相符，则返回该信息。
            Synchro.EnterReadLock();
            // A cached object is reused only if it is an instance of the requested type. For
            // example, "Port" read as int and then as string converts again and replaces the
            // entry, and a cached null never matches.
            try { if (Configs.ContainsKey(name) && type.IsInstanceOfType(Configs[name])) { return Configs[name]; } }
            finally { Synchro.ExitReadLock(); }
            //从配制文档中获取指定名称的配制节点。如果该节点不存在，
            //则返回 null。
            XElement element = GetSection(name);
            // A missing section yields null without caching anything.
            if (element == null) { return element; }
            //将指定节点转换为强类型的对象。
            object obj = Convent(type, element);
            //缓存配制节点转换得到的对象。
            Synchro.EnterWriteLock();
            // Another caller may have cached this name between the read and write locks, so it is
            // removed first to keep Add from throwing on a duplicate key.
            try { Configs.Remove(name); Configs.Add(name, obj); }
            finally { Synchro.ExitWriteLock(); }
            return obj;
        }
        /// <summary>
        /// 获取由指定的配置名称检索的配置节点，并将其转换为指定类型的强类型对象。
        /// </summary>
        /// <typeparam name="T">配置信息项的转换类型，必须能从 XElement 类强制转换得到。</typeparam>
        /// <param name="name">配置节点名称。</param>
        /// <returns>指定类型的强类型对象。如果该节点不存在，则返回 null。</returns>
        public virtual T GetConfig<T>(string name)
        {
            // When T is a value type and the section is missing, unboxing the null result throws.
            return (T)GetConfig(name, typeof(T));
        }
       
        #region 内部方法

        /// <summary>
        /// 格式化配置节点，将节点的属性转换为子节点。
        /// </summary>
        /// <param name="element">待格式化的配置节点。</param>
        protected virtual void XmlFormat(XElement element)
        {
            // Children are formatted before the element's own attributes are converted, so the
            // elements added here are never revisited.
            if (element == null) { throw new ArgumentNullException("element"); }
            if (element.Elements().Count() > 0)
            {
                foreach (XElement child in element.Elements())
                {
                    XmlFormat(child);
                }
            }
            foreach (XAttribute attribute in element.Attributes())
            {
                // For example, <Db Conn="x" SectionType="t"/> becomes <Db><Conn>x</Conn></Db>.
                // SectionType and SectionProvider get no child element but are still removed
                // below, and attributes on the Origin root become top-level sections.
                if (attribute.Name != "SectionType" && attribute.Name != "SectionProvider")
                {
                    element.Add(new XElement(attribute.Name, attribute.Value));
                }
            }
            element.RemoveAttributes();
        }
        /// <summary>
        /// 将配置节点信息转换为强类型对象。
        /// </summary>
        /// <param name="type">转换对象的类型，该类型必须存在。</param>
        /// <param name="element">待转换的配置节点。</param>
        protected virtual object Convent(Type type, XElement element)
        {
            #region 参数检查
            
            if (type == null) { throw new ArgumentNullException("type"); }
            if (element == null) { throw new ArgumentNullException("element"); }

            #endregion
            //针对数组类型进行特殊处理，将配制节点下的各子级节点构造成 Xml 数组形式，
            //根据构造的形式进行反序列化。
            if (type.IsArray)
            {
                Type xmlEleType = type.GetElementType();
                // The array wrapper is named from the element type's Name, so Server[] wraps each
                // child element in <ArrayOfServer>; children keep their own names.
                StringBuilder xmlBuilder = new StringBuilder(String.Format("<ArrayOf{0}>\r\n", xmlEleType.Name));
                foreach (XElement child in element.Elements())
                {
                    xmlBuilder.AppendFormat("  {0}\r\n", child.ToString());
                }
                xmlBuilder.AppendFormat(String.Format("</ArrayOf{0}>\r\n", xmlEleType.Name));
                // The built text and the instance Encoding are handed to
                // SerializeHelper.XmlDesrialize together with the array type.
                return SerializeHelper.XmlDesrialize(xmlBuilder.ToString(), type, Encoding);
            }
            //针对简单类型的对象，根其下的值进行数据类型转换后得到其类型的实例。
            if (TypeHelper.IsSimpleType(type)) { return TypeHelper.SimpleConvent(element.Value, type); }
            //如果是枚举类型，则将配置节点下的值解析为指定的枚举类型实例。
            if (type.IsEnum) { return Enum.Parse(type, element.Value); }
            //针对除数组、简单类型、枚举类型等的形为其它类型的对象，将配置
            //文件中的配置节点构造成警该类型进行 Xml 序列化后的形式，进而进行反序列化
            //得到该类型的实例。 
            StringBuilder builder = new StringBuilder(String.Format("<{0}>\r\n", type.Name));
            // Only child elements are copied into the wrapper named after type.Name, so text
            // placed directly inside the section is dropped; attributes already became children in
            // XmlFormat.
            foreach (XElement child in element.Elements())
            {
                builder.AppendFormat("  {0}\r\n", child.ToString());
            }
            builder.AppendFormat(String.Format("</{0}>\r\n", type.Name));
            return SerializeHelper.XmlDesrialize(builder.ToString(), type, Encoding);
        }

        #endregion
    }
}
