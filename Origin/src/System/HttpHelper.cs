/*
 * Static helpers for outgoing HTTP calls through HttpWebRequest and for reading details of the
 * current ASP.NET request. Outgoing data from an object, dictionary or NameValueCollection goes
 * through GetDictionary into a sorted, case-insensitive key map, and GetDataString joins that map
 * into a query or form string. GetResponse appends that string to the URL, and PostResponse writes
 * it as the body. Header objects take the same GetDictionary path and are applied one by one
 * through SetHeader before the method, timeout and length are set. The Get and Post wrappers read
 * the whole response as text and dispose it, while GetResponse and PostResponse leave disposal to
 * the caller.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace System
{
    /// <summary>
    /// Http操作辅助类。
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// URL编码，适用于当前Url获取或POST操作。
        /// </summary>
        /// <param name="data">原始数据</param>
        /// <returns>编码后的数据</returns>
        public static string UrlEncode(string data)
        {
            // Null, empty and whitespace-only input is returned unchanged, so a value of a single
            // space is sent as a raw space rather than encoded.
            if (string.IsNullOrWhiteSpace(data))
            {
                return data;
            }
            // HttpUtility.UrlEncode writes a space as '+' and other unsafe characters as %xx of
            // their UTF-8 bytes, so 'a b&c' becomes 'a+b%26c'.
            return HttpUtility.UrlEncode(data);
        }
        /// <summary>
        /// 获取IP地址
        /// </summary>
        /// <returns>IP地址</returns>
        public static string GetHostAddress()
        {
            // Needs a live ASP.NET request: on a thread with no HttpContext it throws rather than
            // returning null.
            if (HttpContext.Current == null || HttpContext.Current.Request == null)
            {
                throw new InvalidOperationException("无法获取HttpContext.Current实例。");
            }
            // The X-Forwarded-For header is set by the client or by a proxy in front of the
            // server, and it is taken in preference to the socket peer address.
            string hostAddress = HttpContext.Current.Request.Headers.Get("X-Forwarded-For");
            if (string.IsNullOrWhiteSpace(hostAddress))
            {
                // Without the header, the address of the direct peer is used, which behind a proxy
                // is the proxy itself.
                hostAddress = HttpContext.Current.Request.UserHostAddress;
            }
            else
            {
                // The first address of the list is the client's. A port follows an IPv4 address
                // after its only colon.
                hostAddress = hostAddress.Split(',')[0].Trim();
                if (hostAddress.IndexOf(':') == hostAddress.LastIndexOf(':'))
                {
                    // With no colon both indexes are -1 and the split returns the whole string,
                    // while an IPv6 address has several colons and skips this step.
                    hostAddress = hostAddress.Split(new char[] { ':' })[0];
                }
            }
            // The IPv6 loopback, seen on local requests, is reported in its IPv4 form.
            if (hostAddress == "::1")
            {
                hostAddress = "127.0.0.1";
            }
            return hostAddress;
        }
        /// <summary>
        /// URL解码，适用于当前Url获取或POST操作。
        /// </summary>
        /// <param name="data">编码后的数据</param>
        /// <returns>原始数据</returns>
        public static string UrlDecode(string data)
        {
            // Mirrors UrlEncode: null or whitespace-only text is returned untouched, and
            // HttpUtility.UrlDecode turns '+' back into a space.
            if (string.IsNullOrWhiteSpace(data))
            {
                return data;
            }
            return HttpUtility.UrlDecode(data);
        }
        /// <summary>
        /// 基于有序列表返回数据字典。
        /// </summary>
        /// <param name="data">对象实例</param>
        /// <param name="encode">是否URL编码</param>
        /// <returns>数据字段。</returns>
        public static IDictionary<string, string> GetDictionary(object data, bool encode)
        {
            // Keys are sorted with an ordinal, case-insensitive comparer, so 'b' and 'B' are one
            // key and the output order does not depend on declaration order; for new { b = 1, A =
            // 2 } the order is A then b.
            SortedDictionary<string, string> query = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (data == null)
            {
                return query;
            }
            if (data is IDictionary<string, string>)
            {
                foreach (KeyValuePair<string, string> pair in (data as IDictionary<string, string>))
                {
                    // Remove then Add lets a later key overwrite an earlier one, and with this
                    // comparer two source keys that differ only in case collapse into one entry.
                    if (query.ContainsKey(pair.Key))
                    {
                        query.Remove(pair.Key);
                    }
                    // Null values are kept as entries with a null value rather than dropped, and
                    // GetDataString later writes them as 'key='.
                    if (pair.Value == null)
                    {
                        query.Add(pair.Key, null);
                    }
                    else
                    {
                        query.Add(pair.Key, encode ? UrlEncode(pair.Value) : pair.Value);
                    }
                }
                return query;
            }
            if (data is NameValueCollection)
            {
                NameValueCollection collection = (NameValueCollection)data;
                foreach (string key in collection.AllKeys)
                {
                    // The NameValueCollection indexer joins several values for one key with
                    // commas, and when encode is true that comma is then encoded as %2c.
                    query[key] = encode ? UrlEncode(collection[key]) : collection[key];
                }
                return query;
            }
            // Any other object is read by reflection over its public instance properties and
            // fields, and each value is turned into text through ToString.
            PropertyInfo[] properties = data.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            FieldInfo[] fields = data.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
            object value;
            foreach (PropertyInfo property in properties)
            {
                // An indexer cannot be read without its index.
                if (property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                // Each getter runs here, so a getter that throws makes the whole call throw.
                value = property.GetValue(data, null);
                if (query.ContainsKey(property.Name))
                {
                    query.Remove(property.Name);
                }
                if (value == null)
                {
                    query.Add(property.Name, null);
                }
                else
                {
                    query.Add(property.Name, encode ? UrlEncode(value.ToString()) : value.ToString());
                }
            }
            // Fields are handled after properties, so a field whose name matches a property,
            // ignoring case, replaces that property's value.
            foreach (FieldInfo field in fields)
            {
                value = field.GetValue(data);
                if (query.ContainsKey(field.Name))
                {
                    query.Remove(field.Name);
                }
                if (value == null)
                {
                    query.Add(field.Name, null);
                }
                else
                {
                    query.Add(field.Name, encode ? UrlEncode(value.ToString()) : value.ToString());
                }
            }
            return query;
        }
        /// <summary>
        /// 将对象实例转换为基于Http url规范的字符串。
        /// </summary>
        /// <param name="data">对象实例</param>
        /// <param name="encode">是否URL编码</param>
        /// <returns>基于Http url规范的字符串</returns>
        public static string GetDataString(object data, bool encode)
        {
            // A null input gives null, not an empty string, and GetResponse and PostResponse treat
            // the two the same way.
            if (data == null)
            {
                return null;
            }
            // A string is sent as it is, such as a ready query string or a JSON body.
            if (data is string)
            {
                return (string)data;
            }
            // Only values pass through UrlEncode; keys are written as they are.
            IDictionary<string, string> items = GetDictionary(data, encode);
            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in items)
            {
                // Each pair is written with a trailing '&', so { A = 1, b = "x y" } with encode
                // true builds 'A=1&b=x+y&' before the last character is cut.
                builder.AppendFormat("{0}={1}&", pair.Key, pair.Value);
            }
            if (builder.Length > 0)
            {
                // The final '&' is removed only when something was written, so an object with no
                // members maps to an empty string.
                builder.Remove(builder.Length - 1, 1);
            }
            return builder.ToString();
        }
        /// <summary>
        /// 如果头信息是HttpRequestHeader中的实例，会设置WebRequest有对应属性的值，否则会被加入到WebRequest的Headers中。
        /// </summary>
        /// <param name="request">Http请求实例。</param>
        /// <param name="name">头信息名称。</param>
        /// <param name="value">头信息值。</param>
        public static void SetHeader(HttpWebRequest request, string name, string value)
        {
            // Restricted headers such as Accept or Content-Type cannot go through request.Headers
            // and must be set through their typed properties, which is why each known name is
            // matched here, ignoring case.
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            // Any exception inside is swallowed, so a null name, an unparsable Content-Length or
            // Date, or a value the request rejects simply leaves that header unset.
            try
            {
                if (name.Equals("Accept", StringComparison.OrdinalIgnoreCase))
                {
                    request.Accept = value;
                }
                else if (name.Equals("Connection", StringComparison.OrdinalIgnoreCase))
                {
                    // Only Keep-Alive and Close are understood; any other Connection value is
                    // ignored.
                    if (value.Equals("Keep-Alive", StringComparison.OrdinalIgnoreCase))
                    {
                        request.KeepAlive = true;
                    }
                    else if (value.Equals("Close", StringComparison.OrdinalIgnoreCase))
                    {
                        request.KeepAlive = false;
                    }
                }
                else if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                {
                    // The header text must be a whole number: '42' sets ContentLength to 42. The
                    // GET and POST paths set ContentLength again afterwards.
                    request.ContentLength = long.Parse(value);
                }
                else if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    request.ContentType = value;
                }
                else if (name.Equals("Date", StringComparison.OrdinalIgnoreCase))
                {
                    // Date text is parsed with DateTime.Parse under the current culture, and text
                    // it cannot parse is dropped by the catch below.
                    request.Date = DateTime.Parse(value);
                }
                else if (name.Equals("Expect", StringComparison.OrdinalIgnoreCase))
                {
                    request.Expect = value;
                }
                else if (name.Equals("Host", StringComparison.OrdinalIgnoreCase))
                {
                    request.Host = value;
                }
                else if (name.Equals("If-Modified-Since", StringComparison.OrdinalIgnoreCase))
                {
                    request.IfModifiedSince = DateTime.Parse(value);
                }
                else if (name.Equals("Referer", StringComparison.OrdinalIgnoreCase))
                {
                    request.Referer = value;
                }
                else if (name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                {
                    request.TransferEncoding = value;
                }
                else if (name.Equals("User-Agent", StringComparison.OrdinalIgnoreCase))
                {
                    request.UserAgent = value;
                }
                else
                {
                    // Headers.Set replaces any earlier value of the same name instead of adding a
                    // second one.
                    request.Headers.Set(name, value);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// 请求HTTP服务器内容。
        /// </summary>
        /// <param name="url">请求地址。</param>
        /// <param name="query">查询字符串。</param>
        /// <param name="timeout">请求超时设置，单位秒，默认为10秒。</param>
        /// <param name="header">头信息</param>
        /// <param name="container">Cookie无服务器容器。</param>
        /// <returns>内容字符串。</returns>
        public static string Get(string url, object query = null, int timeout = 10, object header = null, CookieContainer container = null)
        {
            // The response, its stream and the reader are all disposed before returning. The body
            // is always decoded as UTF-8, whatever charset the server declares.
            using (HttpWebResponse response = GetResponse(url, query, timeout, header, container))
            {
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }
        /// <summary>
        /// 请求HTTP服务器内容。
        /// </summary>
        /// <param name="url">请求地址。</param>
        /// <param name="query">查询字符串。</param>
        /// <param name="encoding">编码</param>
        /// <param name="timeout">请求超时设置，单位秒，默认为10秒。</param>
        /// <param name="header">头信息</param>
        /// <param name="container">Cookie无服务器容器。</param>
        /// <returns>内容字符串。</returns>
        public static string Get(string url, Encoding encoding, object query = null, int timeout = 10, object header = null, CookieContainer container = null)
        {
            // The encoding is checked before the request is sent, because it is used only
            // afterwards, to read the reply.
            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }
            using (HttpWebResponse response = GetResponse(url, query, timeout, header, container))
            {
                using (Stream stream = response.GetResponseStream())
                {
                    // The given encoding decodes the response text, whatever charset the response
                    // itself names.
                    using (StreamReader reader = new StreamReader(stream, encoding))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }
        /// <summary>
        /// 请求HTTP服务器并发送数据。
        /// </summary>
        /// <param name="url">请求地址。</param>
        /// <param name="data">提交的但其。</param>
        /// <param name="timeout">请求超时设置，单位秒，默认为10秒。</param>
        /// <param name="header">头信息</param>
        /// <param name="container">Cookie无服务器容器。</param>
        /// <param name="contentType">Content Type,默认application/x-www-form-urlencoded</param>
        /// <returns>内容字符串。</returns>
        public static string Post(string url, object data, int timeout = 10, object header = null, CookieContainer container = null, string contentType = "application/x-www-form-urlencoded")
        {
            // UTF-8 serves both for the request body bytes and for decoding the response text.
            using (HttpWebResponse response = PostResponse(url, data, Encoding.UTF8, timeout, header, container, contentType))
            {
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }
        /// <summary>
        /// 请求HTTP服务器并发送数据。
        /// </summary>
        /// <param name="url">请求地址。</param>
        /// <param name="data">提交的但其。</param>
        /// <param name="encoding">编码</param>
        /// <param name="timeout">请求超时设置，单位秒，默认为10秒。</param>
        /// <param name="header">头信息</param>
        /// <param name="container">Cookie无服务器容器。</param>
        /// <param name="contentType">Content Type,默认application/x-www-form-urlencoded</param>
        /// <returns>内容字符串。</returns>
        public static string Post(string url, object data, Encoding encoding, int timeout = 10, object header = null, CookieContainer container = null, string contentType = "application/x-www-form-urlencoded")
        {
            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }
            // Here one caller-chosen encoding is used both to turn the body into bytes and to read
            // the reply.
            using (HttpWebResponse response = PostResponse(url, data, encoding, timeout, header, container, contentType))
            {
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(stream, encoding))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }
        /// <summary>
        /// 请求HTTP服务器内容。
        /// </summary>
        /// <param name="url">请求地址。</param>
        /// <param name="query">查询字符串。</param>
        /// <param name="timeout">请求超时设置，单位秒，默认为10秒。</param>
        /// <param name="header">头信息</param>
        /// <param name="container">Cookie无服务器容器。</param>
        /// <returns>响应。</returns>
        public static HttpWebResponse GetResponse(string url, object query = null, int timeout = 10, object header = null, CookieContainer container = null)
        {
            // A whitespace-only URL also fails here, with ArgumentNullException rather than a
            // parse error from WebRequest.Create.
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new ArgumentNullException("url");
            }
            // Query values from objects and dictionaries are always URL-encoded, while a query
            // passed as a string is appended verbatim, so it must already be encoded.
            string queryString = GetDataString(query, true);
            if (!string.IsNullOrWhiteSpace(queryString))
            {
                url = string.Format("{0}?{1}", url, queryString);
            }
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            // Headers are applied before Method, CookieContainer, Timeout and ContentLength, so
            // those later assignments win over any header of the same meaning.
            if (header != null)
            {
                // Header values are not URL-encoded, because GetDictionary is called with encode
                // false.
                foreach (KeyValuePair<string, string> item in GetDictionary(header, false))
                {
                    SetHeader(request, item.Key, item.Value);
                }
            }
            request.Method = "Get";
            request.CookieContainer = container;
            // Timeout is given in seconds, but HttpWebRequest.Timeout takes milliseconds, so the
            // default 10 becomes 10000.
            request.Timeout = timeout * 1000;
            request.ContentLength = 0;
            // GetResponse throws WebException for error statuses such as 404 or 500 and for
            // time-outs, so the code below runs only on a successful reply.
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            if (container != null && response.Cookies != null && response.Cookies.Count > 0)
            {
                // Cookies are stored under ResponseUri, which is the final address after any
                // redirects and not necessarily the requested one.
                container.Add(response.ResponseUri, response.Cookies);
            }
            // The caller owns the returned response and must dispose it to free the connection.
            return response;
        }
        /// <summary>
        /// 请求HTTP服务器并发送数据。
        /// </summary>
        /// <param name="url">请求地址。</param>
        /// <param name="data">提交的但其。</param>
        /// <param name="encoding">编码</param>
        /// <param name="timeout">请求超时设置，单位秒，默认为10秒。</param>
        /// <param name="header">头信息</param>
        /// <param name="container">Cookie无服务器容器。</param>
        /// <param name="contentType">Content Type,默认application/x-www-form-urlencoded</param>
        /// <returns>响应。</returns>
        public static HttpWebResponse PostResponse(string url, object data, Encoding encoding, int timeout = 10, object header = null, CookieContainer container = null, string contentType = "application/x-www-form-urlencoded")
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new ArgumentNullException("url");
            }
            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            if (header != null)
            {
                foreach (KeyValuePair<string, string> item in GetDictionary(header, false))
                {
                    SetHeader(request, item.Key, item.Value);
                }
            }
            request.Method = "Post";
            request.CookieContainer = container;
            request.Timeout = timeout * 1000;
            // ContentType is assigned after the headers, so it overrides any Content-Type passed
            // in the header object.
            request.ContentType = contentType;
            // Objects and dictionaries become an encoded 'k=v&k2=v2' form body, so any other
            // content type needs the data passed as a ready string.
            string postData = GetDataString(data, true);
            if (!string.IsNullOrWhiteSpace(postData))
            {
                // ContentLength counts bytes in the chosen encoding, not characters: the string
                // 'k=é' is 3 characters but 4 bytes in UTF-8.
                byte[] values = encoding.GetBytes(postData);
                // ContentLength has to be set before GetRequestStream is opened, and the stream is
                // closed before GetResponse is called.
                request.ContentLength = values.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(values, 0, values.Length);
                }
            }
            else
            {
                // A null, empty or whitespace-only body sends nothing and declares a zero length.
                request.ContentLength = 0;
            }
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            // Cookies and ownership of the response follow the same rules as in GetResponse.
            if (container != null && response.Cookies != null && response.Cookies.Count > 0)
            {
                container.Add(response.ResponseUri, response.Cookies);
            }
            return response;
        }

        /// <summary>
        /// 获取操作系统。
        /// </summary>
        /// <returns>操作系统标记。</returns>
        public static string GetSystemName()
        {
            // Without a current request or a User-Agent, the result is 'Unknown'.
            if (HttpContext.Current == null || HttpContext.Current.Request == null || HttpContext.Current.Request.UserAgent == null)
            {
                return "Unknown";
            }
            // Checks run in a fixed order and the first match wins; because of the '> 1' test,
            // only a match at index 2 or later counts.
            if (HttpContext.Current.Request.UserAgent.IndexOf("NT 10", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Windows 10";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("NT 6.3", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Windows 8.1";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("NT 6.2", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Windows 8";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("NT 6.1", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Windows 7";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("NT 6.0", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Windows Server 2008(Vista)";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("NT 5.2", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Windows Server 2003";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("NT 5.1", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Windows XP";
            }
            // 'NT 5' is a prefix of 'NT 5.1' and 'NT 5.2', so it has to come after them to avoid
            // catching those versions.
            if (HttpContext.Current.Request.UserAgent.IndexOf("NT 5", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Windows Server 2000";
            }
            // iPad and iPhone agents also carry 'Mac OS X', so they are tested before the plain
            // 'Mac' check.
            if (HttpContext.Current.Request.UserAgent.IndexOf("iPad", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "iPad";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("iPhone", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "iPhone";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("Mac", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Mac";
            }
            // Android agents also contain 'Linux', so Android is tested first.
            if (HttpContext.Current.Request.UserAgent.IndexOf("Android", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Android";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("Linux", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Linux";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("Unix", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Unix";
            }
            return "Unknown";
        }
        /// <summary>
        /// 获取操作系统类型。
        /// </summary>
        /// <returns>操作系统类型标记。</returns>
        public static string GetSystemType()
        {
            if (HttpContext.Current == null || HttpContext.Current.Request == null || HttpContext.Current.Request.UserAgent == null)
            {
                return "Unknown";
            }
            // Uses the same first-match order as GetSystemName but groups by family, so any
            // 'Windows NT' agent gives 'Windows'.
            if (HttpContext.Current.Request.UserAgent.IndexOf("Windows NT", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Windows";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("Windows Phone", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Windows Phone";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("iPad", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "iPad";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("iPhone", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "iPhone";
            }
            // As in GetSystemName, iPad and iPhone are ruled out before 'Mac', and Android before
            // 'Linux'.
            if (HttpContext.Current.Request.UserAgent.IndexOf("Mac", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Mac";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("Android", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Android";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("Linux", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Linux";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("Unix", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Unix";
            }
            return "Unknown";
        }
        /// <summary>
        /// 获取浏览器类型。
        /// </summary>
        /// <returns>浏览器类型标记。</returns>
        public static string GetBrowserType()
        {
            if (HttpContext.Current == null || HttpContext.Current.Request == null || HttpContext.Current.Request.UserAgent == null)
            {
                return "Unknown";
            }
            // 'MSIE' is checked first; Edge agents also carry 'Chrome' and 'Safari', so Edge must
            // be tested before those.
            if (HttpContext.Current.Request.UserAgent.IndexOf("MSIE", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "IE ";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("Edge", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Edge";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("Chrome", StringComparison.OrdinalIgnoreCase) > 1 && HttpContext.Current.Request.UserAgent.IndexOf("Safari", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "360";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("Chrome", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Chrome";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("Firefox", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Firefox";
            }
            // This is reached only when no 'Chrome' was found, since Chrome-based agents also
            // contain 'Safari'.
            if (HttpContext.Current.Request.UserAgent.IndexOf("Safari", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Safari";
            }
            if (HttpContext.Current.Request.UserAgent.IndexOf("Proxy", StringComparison.OrdinalIgnoreCase) > 1)
            {
                return "Proxy";
            }
            return "Unknown";
        }
        /// <summary>
        /// 获取浏览器名称。
        /// </summary>
        /// <returns>浏览器名称标记。</returns>
        public static string GetBrowserName()
        {
            if (HttpContext.Current == null || HttpContext.Current.Request == null || HttpContext.Current.Request.UserAgent == null || HttpContext.Current.Request.Browser == null)
            {
                return "Unknown";
            }
            // The name comes from the substring match in GetBrowserType, while the number comes
            // from ASP.NET browser detection in Request.Browser, so the two are worked out
            // independently.
            string name = GetBrowserType();
            if (name == "Unknown")
            {
                return name;
            }
            string version = HttpContext.Current.Request.Browser.Version;
            float vers = 0.0f;
            if (!string.IsNullOrWhiteSpace(version))
            {
                // Parsing uses the invariant culture, so '11.0' always reads as 11. A version such
                // as '58.0.3029' fails to parse and leaves vers at 0.
                float.TryParse(version, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out vers);
            }
            // F1 keeps one decimal, so 11 prints as '11.0' and 9.56 as '9.6'.
            return string.Format("{0} {1}", name, vers.ToString("F1"));
        }

        /// <summary>
        /// 获取Get/Post信息字符串。
        /// </summary>
        /// <param name="input">get/post键值对。</param>
        /// <returns>get/post信息字符串。</returns>
        public static string GetNameValueString(System.Collections.Specialized.NameValueCollection input)
        {
            // Null or an empty collection gives null rather than an empty string.
            if (input == null || input.Count == 0)
            {
                return null;
            }
            StringBuilder builder = new StringBuilder();
            foreach (string postKey in input.Keys)
            {
                // Keys whose value is null, empty or whitespace are left out, and nothing is
                // URL-encoded, so { a = "1", b = "", c = "2" } yields 'a=1&c=2'.
                if (!string.IsNullOrWhiteSpace(input.Get(postKey)))
                {
                    // The inner string.Format already inserts the text, and AppendFormat then uses
                    // its result as a format string; doubling the braces first makes that second
                    // pass print them as single braces instead of throwing FormatException.
                    builder.AppendFormat(string.Format("&{0}={1}", postKey.Replace("{", "{{").Replace("}", "}}"), input.Get(postKey).Replace("{", "{{").Replace("}", "}}")));
                }
            }
            if (builder.Length > 0)
            {
                // Every pair starts with '&', so the first character is dropped once anything was
                // written.
                builder.Remove(0, 1);
            }
            return builder.ToString();
        }
        /// <summary>
        /// 获取Cookie信息串。
        /// </summary>
        /// <param name="input">Cookie信息。</param>
        /// <returns>Cookie信息串。</returns>
        public static string GetCookieString(System.Web.HttpCookieCollection input)
        {
            // Works like GetNameValueString but reads each cookie's Value, skipping cookies whose
            // value is null, empty or whitespace; null or empty input gives null.
            if (input == null || input.Count == 0)
            {
                return null;
            }
            StringBuilder builder = new StringBuilder();
            foreach (string cookKey in input.Keys)
            {
                if (!string.IsNullOrWhiteSpace(input.Get(cookKey).Value))
                {
                    // Braces are doubled for the same reason as in GetNameValueString, since the
                    // formatted text is passed to AppendFormat as its format.
                    builder.AppendFormat(string.Format("&{0}={1}", cookKey.Replace("{", "{{").Replace("}", "}}"), input.Get(cookKey).Value.Replace("{", "{{").Replace("}", "}}")));
                }
            }
            if (builder.Length > 0)
            {
                builder.Remove(0, 1);
            }
            return builder.ToString();
        }
    }
}
