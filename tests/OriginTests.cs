/*
 * Checks the Origin utility classes one area at a time: hashing, encryption and compression
 * providers, ObjectId, mapping, validation, the Reversing registry, configuration files, helpers,
 * command handling, the cache base class and HttpHelper. Reversing registrations and
 * StampHandler.Steps are static state, so those tests depend on the names and clearing they use.
 * The command test runs in its own AppDomain through ExeFolder.Run. ShortReadStream is shared by
 * the stream tests so that every read returns fewer bytes than asked for.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web;
using Origin.Cache;
using Origin.Command;
using Origin.Config;
using Origin.Cryptography;
using Origin.Mapper;
using Origin.Threading;
using Origin.Validate;
using Xunit;

namespace Tests
{
    public class OriginTests
    {
        [Fact]
        public void HashProvidersGiveKnownDigests()
        {
            // Each entry holds the Type name, the expected uppercase-hex digest of "abc", and the
            // expected digest of the bytes 1, 2, 3.
            var cases = new Dictionary<HashProviderBase, string[]>
            {
                { new MD5HashProvider(), new[] { "MD5", "900150983CD24FB0D6963F7D28E17F72", "5289DF737DF57326FCDD22597AFB1FAC" } },
                { new SHA1HashProvider(), new[] { "SHA1", "A9993E364706816ABA3E25717850C26C9CD0D89D", "7037807198C22A7D2B0807371D763779A84FDFCF" } },
                { new SHA256HashProvider(), new[] { "SHA256", "BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", "039058C6F2C0CB492C533B0A4D14EF77CC0F78ABCCCED5287D84A1A2011CFB81" } },
                { new SHA384HashProvider(), new[] { "SHA384", "CB00753F45A35E8BB5A03D699AC65007272C32AB0EDED1631A8B605A43FF5BED8086072BA1E7CC2358BAECA134C825A7", "86229DC6D2FFBEAC7380744154AA700291C064352A0DBDC77B9ED3F2C8E1DAC4DC325867D39DDFF1D2629B7A393D47F6" } },
                { new SHA512HashProvider(), new[] { "SHA512", "DDAF35A193617ABACC417349AE20413112E6FA4E89A97EA20A9EEEE64B55D39A2192992A274FC1A836BA3C23A3FEEBBD454D4423643CE80E2A9AC94FA54CA49F", "27864CC5219A951A7A6E52B8C8DDDF6981D098DA1658D96258C870B2C88DFBCB51841AEA172A28BAFA6A79731165584677066045C959ED0F9929688D04DEFC29" } },
            };
            foreach (var item in cases)
            {
                Assert.Equal(item.Value[0], item.Key.Type);
                Assert.Equal(item.Value[1], item.Key.GetHashString("abc"));
                Assert.Equal(item.Value[2], item.Key.GetHashString(new byte[] { 1, 2, 3 }));
                // The salted overload must differ from the unsalted digest.
                Assert.NotEqual(item.Value[1], item.Key.GetHashString("abc", "salt"));
            }
        }

        // A stream whose Read returns at most 100 bytes at a time, as a network stream may.
        class ShortReadStream : MemoryStream
        {
            public ShortReadStream(byte[] data) : base(data) { }
            /// <summary>
            /// Capping each Read at 100 bytes makes any caller that expects one Read to fill its
            /// buffer lose data, so the tests show that callers loop.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count) { return base.Read(buffer, offset, Math.Min(count, 100)); }
        }

        [Fact]
        public void SymmetricProvidersRoundTripAndRefuseAWrongPassword()
        {
            // 5000 CJK characters plus ASCII span many cipher blocks and give multi-byte UTF-8.
            string text = new string('印', 5000) + "seal";
            foreach (SymmetricProviderBase provider in new SymmetricProviderBase[] { new AESSymmetricProvider("k"), new DESSymmetricProvider("k"), new RC2SymmetricProvider("k"), new TripleDESSymmetricProvider("k") })
            {
                string secret = provider.Encrypt(text, "right");
                Assert.NotEqual(text, secret);
                Assert.Equal(text, provider.Decrypt(secret, "right"));
                string wrong;
                // A wrong password may throw CryptographicException or return other text; either
                // passes, but getting the original text back fails.
                try { wrong = provider.Decrypt(secret, "wrong"); }
                catch (System.Security.Cryptography.CryptographicException) { wrong = null; }
                Assert.NotEqual(text, wrong);
                using (var encrypted = new MemoryStream())
                using (var decrypted = new MemoryStream())
                {
                    provider.Encrypt(new ShortReadStream(System.Text.Encoding.UTF8.GetBytes(text)), encrypted, "right");
                    // The stream overload must produce the same bytes as the string overload's
                    // Base64 result, so the output is repeatable for the same text and password.
                    Assert.Equal(secret, Convert.ToBase64String(encrypted.ToArray()));
                    provider.Decrypt(new ShortReadStream(encrypted.ToArray()), decrypted, "right");
                    Assert.Equal(text, System.Text.Encoding.UTF8.GetString(decrypted.ToArray()));
                }
            }
        }

        [Fact]
        public void CompressProvidersRoundTrip()
        {
            // 600 copies of one byte followed by every byte value once.
            byte[] data = Enumerable.Repeat((byte)7, 600).Concat(Enumerable.Range(0, 256).Select(i => (byte)i)).ToArray();
            foreach (CompressProviderBase provider in new CompressProviderBase[] { new GZIPCompressProvider(), new DyadicCompressProvider() })
            {
                byte[] packed = provider.Compress(data);
                Assert.Equal(data, provider.Decompress(packed));
            }
            // DyadicCompressProvider must pack 600 equal bytes into fewer than 10 bytes.
            Assert.True(new DyadicCompressProvider().Compress(Enumerable.Repeat((byte)7, 600).ToArray()).Length < 10);
        }

        [Fact]
        public void ObjectIdsAreUniqueAndParseBack()
        {
            var ids = Enumerable.Range(0, 2000).Select(i => ObjectId.NewId()).ToList();
            // 2000 ids generated in a burst must all have distinct strings.
            Assert.Equal(ids.Count, ids.Select(id => id.ToString()).Distinct().Count());
            ObjectId parsed = ObjectId.Parse(ids[5].ToString());
            Assert.Equal(ids[5], parsed);
            Assert.Equal(ids[5].Number, parsed.Number);
        }

        public class SealRow
        {
            public int SealId { get; set; }
            public string SealType { get; set; }
        }

        public enum SealKind { Official, Contract }

        public class KindRow
        {
            public SealKind Kind { get; set; }
            public IEnumerable<string> Tags { get; set; }
        }

        [Fact]
        public void MappingFillsObjectsFromTablesRowsDictionariesAndClasses()
        {
            var mapping = new Mapping();
            var table = new DataTable();
            // SealId is a long column but an int property, so Map converts the type.
            table.Columns.Add("SealId", typeof(long));
            table.Columns.Add("SealType", typeof(string));
            table.Rows.Add(1L, "公章");
            table.Rows.Add(2L, "合同章");

            SealRow[] rows = mapping.Map<SealRow[]>(table);
            Assert.Equal(new[] { "公章", "合同章" }, rows.Select(r => r.SealType));
            Assert.Equal(2, mapping.Map<SealRow>(table.Rows[1]).SealId);
            Assert.Equal("财务章", mapping.Map<SealRow>(new Dictionary<string, object> { { "SealId", 3 }, { "SealType", "财务章" } }).SealType);
            // Mapping from another object builds a new instance holding the copied values.
            SealRow copy = mapping.Map<SealRow>(rows[0]);
            Assert.NotSame(rows[0], copy);
            Assert.Equal(1, copy.SealId);

            var kinds = new DataTable();
            kinds.Columns.Add("Kind", typeof(long));
            kinds.Columns.Add("Tags", typeof(object));
            kinds.Rows.Add(1L, DBNull.Value);
            KindRow kind = mapping.Map<KindRow>(kinds.Rows[0]);
            // The long 1 maps to the enum member with value 1, Contract, since Official is 0;
            // DBNull gives null for the collection.
            Assert.Equal(SealKind.Contract, kind.Kind);
            Assert.Null(kind.Tags);
        }

        public class NamedModel
        {
            [MaxLength(4)]
            public string Name { get; set; }
        }

        [Fact]
        public void ValidationRefusesAValueOverMaxLength()
        {
            var validation = new Validation();
            validation.Validate(new NamedModel { Name = "1234" });
            var error = Assert.Throws<ValidationException>(() => validation.Validate(new NamedModel { Name = "12345" }));
            // The message joins the property name and the limit.
            Assert.Equal("Name长度不应超过4。", error.Message);
        }

        public interface ISealService { string Name { get; } }

        public class SealService : ISealService
        {
            public SealService() { }
            public SealService(string name) { Name = name; }
            public string Name { get; private set; }
        }

        [Fact]
        public void ReversingCreatesRegisteredTypesAndOneSingleton()
        {
            // Registrations sit in Reversing's static state under a name; true gives one shared
            // instance and false a new instance on each Create.
            Reversing.Register<ISealService, SealService>("plain", false);
            Reversing.Register<ISealService, SealService>("single", true);
            Assert.IsType<SealService>(Reversing.Create<ISealService>("plain"));
            Assert.NotSame(Reversing.Create<ISealService>("plain"), Reversing.Create<ISealService>("plain"));
            Assert.Same(Reversing.Create<ISealService>("single"), Reversing.Create<ISealService>("single"));
            // With an argument array, the constructor that takes a string is used.
            Assert.Equal("印章", Reversing.Create<ISealService>("plain", new object[] { "印章" }).Name);
            Assert.Throws<ArgumentNullException>(() => Reversing.SetConfig(null));
        }

        [Fact]
        public void ConfigureReadsValuesAndSectionsFromOriginConfigFiles()
        {
            // Read returns the raw XML of each config file found, and one of them must hold this
            // Title.
            Assert.Contains(new ConfigReader().Read(), xml => xml.Contains("<Title>印章使用登记</Title>"));
            var configure = new Configure();
            Assert.Equal("印章使用登记", configure.GetValue("Title"));
            // The "Origin." prefix is optional, and both spellings reach the same value.
            Assert.Equal("印章使用登记", configure.GetValue("Origin.Title"));
            Assert.Null(configure.GetSection("Missing"));
            CacheConfig cache = configure.GetConfig<CacheConfig>("Cache");
            Assert.Equal(60, cache.CleaningInterval);
            Assert.Equal("Seal", cache.Providers.Single().Name);
            Assert.Equal(30, cache.Providers.Single().ExpirationSeconds);
            // Both spellings return the same section object.
            Assert.Same(cache, configure.GetConfig<CacheConfig>("Origin.Cache"));
            Assert.Equal("原标题", configure.GetValue("OriginalTitle"));
            // A dotted path reads one value inside a section, converted to the requested type.
            Assert.Equal(60, configure.GetConfig<int>("Cache.CleaningInterval"));
            Assert.Equal("60", configure.GetConfig<string>("Cache.CleaningInterval"));
        }

        [Fact]
        public void HelpersKeepBase64TextAndDropEmptyValues()
        {
            // H64 gives Base64 text that converts back to the same bytes.
            string text = BinaryHelper.ToString(System.Text.Encoding.UTF8.GetBytes("hello"), HexType.H64);
            Assert.Equal("hello", System.Text.Encoding.UTF8.GetString(BinaryHelper.GetBytes(text, HexType.H64)));
            // With true, members whose value is an empty string are left out.
            Assert.Equal(new[] { "Name" }, ObjectHelper.AsDictionary(new { Name = "合同", Memo = "" }, true).Keys);
            byte[] data = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();
            // (byte)i wraps past 255; GetBytes must collect all 1000 bytes although each Read
            // gives only 100.
            Assert.Equal(data, BinaryHelper.GetBytes(new ShortReadStream(data)));
        }

        /// <summary>
        /// The attribute's text reaches the handler as context.CommandCaption.
        /// </summary>
        [Command("盖章")]
        public class StampCommand : ICommand
        {
            public string CommandId { get { return "stamp-1"; } }
            public bool Fail { get; set; }
        }

        public class StampHandler : ICommandHandler<StampCommand>
        {
            /// <summary>
            /// Static so the test can read the order of calls after Commanding.Send; it is cleared
            /// before each send.
            /// </summary>
            public static readonly List<string> Steps = new List<string>();
            public void Initialize(ICommandContext<StampCommand> context) { Steps.Add("Initialize:" + context.CommandCaption); }
            public void OnValidation(ICommandContext<StampCommand> context) { Steps.Add("OnValidation"); }
            public ICommandResult Handle(StampCommand command)
            {
                Steps.Add("Handle");
                if (command.Fail) throw new InvalidOperationException("印章不存在");
                return new CommandResult { Success = true, Message = "done" };
            }
            public void OnComplate(ICommandContext<StampCommand> context) { Steps.Add("OnComplate"); }
            public void OnException(ICommandContext<StampCommand> context) { Steps.Add("OnException:" + context.Exception.Message); }
            public void Dispose() { }
        }

        // In its own AppDomain: CommandService scans every loaded assembly, and the WPF program that the tests also
        // load cannot be scanned under Mono.
        [Fact]
        public void CommandingRunsTheHandlerStepsAndReportsAFailure()
        {
            ExeFolder.Run(() =>
            {
                StampHandler.Steps.Clear();
                ICommandResult result = Commanding.Send(new StampCommand());
                Assert.True(result.Success);
                Assert.Equal(new[] { "Initialize:盖章", "OnValidation", "Handle", "OnComplate" }, StampHandler.Steps);

                StampHandler.Steps.Clear();
                result = Commanding.Send(new StampCommand { Fail = true });
                Assert.False(result.Success);
                Assert.Equal("印章不存在", result.Message);
                // A throw in Handle becomes a failed result carrying the exception's message;
                // OnException runs after Handle, and OnComplate still runs last.
                Assert.Equal(new[] { "Initialize:盖章", "OnValidation", "Handle", "OnException:印章不存在", "OnComplate" }, StampHandler.Steps);
            });
        }

        class UpperCache : CacheProviderBase
        {
            public int Loads;
            public UpperCache(CacheProviderConfig config) : base(config) { }
            public override void Initialize() { }
            public override void Reload() { }
            /// <summary>
            /// Counts each load and returns the key in upper case, so every miss shows in Loads.
            /// </summary>
            protected override object GetFromStorage(string key) { Loads++; return key.ToUpper(); }
        }

        [Fact]
        public void CacheHitsMissesExpiresAndCounts()
        {
            var cache = new UpperCache(new CacheProviderConfig { Name = "seal", ExpirationSeconds = 1 });
            Assert.Equal("AB", cache.Get<string>("ab"));
            // "AB" after "ab" causes no second load, so the two keys share one entry.
            Assert.Equal("AB", cache.Get<string>("AB"));
            Assert.Equal(1, cache.Loads);
            // Sleeping past the one-second expiration makes the next Get load again.
            Thread.Sleep(1100);
            cache.Get("ab");
            Assert.Equal(2, cache.Loads);
            CacheStatistics statistics = cache.GetStatistics();
            Assert.Equal("seal", statistics.Name);
            // Three requests and one hit: the first Get and the expired Get were misses. Count 1
            // confirms the single shared entry, and Provider is the subclass name.
            Assert.Equal(3, statistics.RequestCount);
            Assert.Equal(1, statistics.HitCount);
            Assert.Equal(1, statistics.Count);
            Assert.Equal("UpperCache", statistics.Provider);
        }

        public class Attachment
        {
            public string Name { get; set; }
            public byte[] Data { get; set; }
        }

        [Fact]
        public void SerializeHelperRoundTripsXmlAndJson()
        {
            var item = new Attachment { Name = "合同", Data = new byte[] { 1, 2, 3 } };
            Attachment xml = SerializeHelper.XmlDesrialize<Attachment>(SerializeHelper.XmlSerialize(item));
            Assert.Equal(item.Data, xml.Data);
            string json = SerializeHelper.JsonSerialize(item);
            Attachment back = SerializeHelper.JsonDesrialize<Attachment>(json);
            Assert.Equal("合同", back.Name);
            Assert.Equal(item.Data, back.Data);
            // With byte[] in the type list, an empty object for Data gives null.
            Assert.Null(SerializeHelper.JsonDesrialize<Attachment>("{\"Name\":\"合同\",\"Data\":{}}", new[] { typeof(byte[]) }).Data);
        }

        [Fact]
        public void HttpHelperPostsAnObjectAsFormData()
        {
            // Binding to port 0 makes the OS pick a free port, which is released again for
            // HttpListener to use.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefix = string.Format("http://127.0.0.1:{0}/", port);
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                string body = null, contentType = null;
                // The server thread handles exactly one request, records its content type and
                // body, and replies with UTF-8 text.
                var server = new Thread(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    contentType = context.Request.ContentType;
                    using (var reader = new StreamReader(context.Request.InputStream))
                        body = reader.ReadToEnd();
                    byte[] answer = System.Text.Encoding.UTF8.GetBytes("已收到");
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                });
                server.Start();
                string response = HttpHelper.Post(prefix + "Service/Api.aspx", new { Action = "Check", Name = "印章 & 章" });
                // The wait is capped at five seconds, so a request that never arrives cannot block
                // the test run.
                server.Join(5000);
                Assert.Equal("已收到", response);
                Assert.Equal("application/x-www-form-urlencoded", contentType);
                var form = HttpUtility.ParseQueryString(body);
                Assert.Equal("Check", form["Action"]);
                // The & inside the value survives, so posted values are URL-encoded.
                Assert.Equal("印章 & 章", form["Name"]);
            }
            // A string passes through unchanged.
            Assert.Equal("{\"Action\":\"Check\"}", HttpHelper.GetDataString("{\"Action\":\"Check\"}", true));
            // Action comes first although Name was added first, and the value is UTF-8
            // percent-encoded in lowercase hex.
            Assert.Equal("Action=Check&Name=%e5%8d%b0", HttpHelper.GetDataString(new System.Collections.Specialized.NameValueCollection { { "Name", "印" }, { "Action", "Check" } }, true));
        }
    }
}
