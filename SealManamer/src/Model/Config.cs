/*
 * Holds the application settings and stores them as Config.xml in the application's base directory
 * through XmlSerializer. ReadConfig writes the constructor defaults on first run, otherwise
 * deserializes the file, and falls back to unsaved defaults when anything throws. WriteConfig
 * replaces the whole file from the current property values, so callers read, change some
 * properties, then write back to keep the rest.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SealManamer.Model
{
    public class Config
    {
        /// <summary>
        /// XmlSerializer runs this constructor before it fills properties, so any element missing
        /// from Config.xml keeps the default set here; for example, a file without PageLine still
        /// yields "10".
        /// </summary>
        public Config()
        {

            PageLine = "10";
            DBLinkType = "0";
            DBIP = "";
            DBUser = "";
            DBPwd = "";

            LoginType = "2";
            ClientSettingsProviderServiceUri = "";
            IsPassWordLogin = true; //密码管家
            SoftdogPassword = "";

            //和图章请求接口
            SealUrlAddress = "https://seal-service.example";
        }

        /// <summary>
        /// 每页数据条数
        /// </summary>
        public string PageLine { get; set; }

        /// <summary>
        /// 数据库连接方式
        /// </summary>
        public string DBLinkType { get; set; }

        /// <summary>
        /// 数据库ip
        /// </summary>
        public string DBIP { get; set; }

        /// <summary>
        /// 数据库用户名
        /// </summary>
        public string DBUser { get; set; }

        /// <summary>
        /// 数据库密码
        /// </summary>
        public string DBPwd { get; set; }

        /// <summary>
        /// 登录类型
        /// </summary>
        public string LoginType { get; set; }

        /// <summary>
        /// ClientSettingsProviderService.ServiceUri
        /// </summary>
        public string ClientSettingsProviderServiceUri { get; set; }

        /// <summary>
        /// 密码管家登录
        /// </summary>
        public bool IsPassWordLogin { get; set; }

        public string SealUrlAddress { get; set; }

        /// <summary>
        /// 密码管家通信密码
        /// </summary>
        public string SoftdogPassword { get; set; }

        public static Config ReadConfig()
        {
            try
            {
                var path = AppDomain.CurrentDomain.BaseDirectory + "Config.xml";
                // On first run the defaults are saved so the file exists for the next read; if
                // that write throws, the catch below still returns defaults.
                if (!File.Exists(path))
                {
                    var newConfig = new Config();
                    newConfig.WriteConfig();
                    return newConfig;
                }
                else
                {
                    var xmlSer = new XmlSerializer(typeof(Config));
                    using (var sr = new StreamReader(path))
                    {
                        var x = xmlSer.Deserialize(sr) as Config;
                        sr.Close();
                        return x;
                    }
                }
            }
            catch (Exception)
            {

            }
            // Reached only after an exception, such as malformed XML or an unreadable file; the
            // error is dropped and these defaults are not saved.
            return new Config();
        }

        public void WriteConfig()
        {
            var path = AppDomain.CurrentDomain.BaseDirectory + "Config.xml";

            if (File.Exists(path))
            {
                File.Delete(path);
            }
            File.Create(path).Close();

            var xmlSer = new XmlSerializer(typeof(Config));

            using (XmlTextWriter xtw = new XmlTextWriter(path, Encoding.UTF8))
            {
                xtw.Formatting = Formatting.Indented;
                XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace stops the serializer from adding
                // xsi and xsd declarations to the root element.
                namespaces.Add(string.Empty, string.Empty);
                xmlSer.Serialize(xtw, this, namespaces);

                xtw.Close();
            }

        }


        
    }
}
