/*
 * Drives the seal database layer through login, dictionaries, notes with files, paged and dated
 * queries and code templates, and checks that the key helper fails quietly when no key is
 * attached. Each test starts in an empty program folder, so the database and config are created
 * fresh and no test sees another test's rows.
 */
using System;
using System.IO;
using System.Linq;
using Origin.Cryptography;
using SealManamer.DBServer;
using SealManamer.Helper;
using SqliteData;
using SqliteData.Model;
using Xunit;

namespace Tests
{
    // Each test runs through ExeFolder.Run, with a new temp folder as the program's folder.
    public class SealDataTests
    {
        /// <summary>
        /// Hashes twice, hashing the first hash string again; registration and login must both use
        /// it so the stored and offered values match.
        /// </summary>
        static string Hash(string password)
        {
            SHA1HashProvider sha1 = new SHA1HashProvider();
            return sha1.GetHashString(sha1.GetHashString(password));
        }

        [Fact]
        public void RegisteredUserLogsInAndChangesPassword()
        {
            ExeFolder.Run(() =>
            {
                Assert.Null(DBServer_Login.GetLoginInfo());
                Assert.True(SealDataAccess.isInit);
                Assert.True(File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Seal.db"));
                Assert.True(File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Config.xml"));
                Assert.True(DBServer_Login.Regist(new SealUserModel { UserName = "示例单位", UserPwd = Hash("123"), UserRemark = "0" }));
                Assert.Equal("示例单位", DBServer_Login.GetLoginInfo().UserName);
                // Login is given no name, so the match rests on the password hash alone.
                Assert.True(DBServer_Login.Login(new SealUserModel { UserPwd = Hash("123") }));
                Assert.False(DBServer_Login.Login(new SealUserModel { UserPwd = Hash("124") }));
                Assert.True(DBServer_Login.Update(new SealUserModel { UserName = "示例单位", UserPwd = Hash("456") }));
                // After Update only the new hash logs in; the old one is refused.
                Assert.False(DBServer_Login.Login(new SealUserModel { UserPwd = Hash("123") }));
                Assert.True(DBServer_Login.Login(new SealUserModel { UserPwd = Hash("456") }));
            });
        }

        [Fact]
        public void DictionariesAddAndList()
        {
            ExeFolder.Run(() =>
            {
                // Persons are keyed: two under "1" and one under "2", so the reads below show
                // filtering by key.
                DBServer_Dictionary.AddSealType("公章");
                DBServer_Dictionary.AddSealType("合同章");
                DBServer_Dictionary.AddDepartment("办公室");
                DBServer_Dictionary.AddSealPerson("1", "张三");
                DBServer_Dictionary.AddSealPerson("2", "李四");
                DBServer_Dictionary.AddSealPerson("1", "王五");
                // Lists with more than one value are sorted first, since their return order is not
                // part of the check.
                Assert.Equal(new[] { "公章", "合同章" }, DBServer_Dictionary.GetSealType().OrderBy(s => s));
                Assert.Equal(new[] { "办公室" }, DBServer_Dictionary.GetDepartment());
                Assert.Equal(new[] { "张三", "王五" }, DBServer_Dictionary.GetSealPerson("1").OrderBy(s => s));
                Assert.Equal(new[] { "李四" }, DBServer_Dictionary.GetSealPerson("2"));
            });
        }

        /// <summary>
        /// File ids are the note id plus the index (n1 with two names gives n10 and n11); .jpg
        /// names get FileType 2 and others 1; each data blob is {index, 1, 2}.
        /// </summary>
        static SealNoteModel Note(string id, string type, int day, params string[] files)
        {
            return new SealNoteModel
            {
                NoteId = id, SealType = type, SealDepartment = "办公室", SignApplyer = "张三", SignApprover = "李四", SealOperator = "王五",
                SignNumber = day, SignTime = new DateTime(2026, 12, day, 10, 0, 0), SignReason = "合同" + day,
                Files = files.Select((name, i) => new SealFileModel { FileId = id + i, NoteId = id, FileName = name, FileSuffix = Path.GetExtension(name), FileType = name.EndsWith(".jpg") ? "2" : "1" }).ToArray(),
                FileDatas = files.Select((name, i) => new SealFileDataModel { FileId = id + i, FileData = new byte[] { (byte)i, 1, 2 } }).ToArray()
            };
        }

        [Fact]
        public void NotesAreSavedPagedExportedAndReadBack()
        {
            ExeFolder.Run(() =>
            {
                Assert.True(DBServer_Note.InsertNote(Note("n1", "公章", 1, "合同.docx", "盖章.jpg")));
                for (int day = 2; day <= 5; day++)
                {
                    Assert.True(DBServer_Note.InsertNote(Note("n" + day, day == 3 ? "合同章" : "公章", day)));
                }
                // Inserting an existing NoteId again returns false instead of throwing.
                Assert.False(DBServer_Note.InsertNote(Note("n1", "公章", 1)));

                // The type filter leaves n1, n2, n4 and n5, hence TotalCount 4 on every row;
                // newest first at two per page, page 1 is n5, n4 and page 2 is n2, n1, so
                // CurrentIndex counts from 1.
                SealNotePagingDataModel[] page = DBServer_Query.GetNoteList(new SealPagingModel { PageSize = 2, CurrentIndex = 2, SealType = "公章" });
                Assert.Equal(new[] { "n2", "n1" }, page.Select(n => n.NoteId));
                Assert.All(page, n => Assert.Equal(4, n.TotalCount));
                // Notes are signed at 10:00, so an end bound at midnight of day 4 drops n4 while
                // n2 stays; with no type filter n3 is kept.
                SealNotePagingDataModel[] export = DBServer_Query.GetExportList(new SealPagingModel { StartTime = new DateTime(2026, 12, 2), EndTime = new DateTime(2026, 12, 4) });
                Assert.Equal(new[] { "n3", "n2" }, export.Select(n => n.NoteId));

                SealNoteModel note = DBServer_Query.GetSealNoteModelByNoteId("n1");
                Assert.Equal("李四", note.SignApprover);
                Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), note.SignTime);
                // Ordering by FileType puts the .docx (1) first, so files[1] is n11, whose blob
                // was built as {1, 1, 2}.
                SealFileModel[] files = DBServer_Query.GetSealFileModelByNoteId("n1").OrderBy(f => f.FileType).ToArray();
                Assert.Equal(new[] { ".docx", ".jpg" }, files.Select(f => f.FileSuffix));
                Assert.Equal(new byte[] { 1, 1, 2 }, DBServer_Query.GetSealFileDataModelByNoteId(files[1].FileId).FileData);
            });
        }

        [Fact]
        public void CodeTemplatesInsertAndList()
        {
            ExeFolder.Run(() =>
            {
                Assert.True(DBServer_Note.InsertCodeTempModel(new CodeTempModel { TempId = "t1", TempName = "默认", TempContent = "{NoteId}" }));
                Assert.Equal("{NoteId}", DBServer_Note.GetCodeTempModels().Single().TempContent);
            });
        }

        [Fact]
        public void SoftdogHelperReportsNoKeyWithoutThrowing()
        {
            ExeFolder.Run(() =>
            {
                // With no key present each call reports failure through its return value rather
                // than throwing.
                Assert.False(SoftdogHelper.InitSoftDog());
                Assert.Null(SoftdogHelper.GetSoftDogData());
                Assert.False(SoftdogHelper.RegistSoftDog(new Softdog.SoftDogModel { CorpId = "000000000001", CorpName = "示例单位", FixedPassword = "1", VariablePassword = "1" }));
            });
        }
    }
}
