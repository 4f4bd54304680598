/*
 * Reads and writes the seal registry through an Origin.Data context built from the app config. The
 * constructor picks SQL Server when DBLinkType is "1" and decrypts the stored password into the
 * connection string. Otherwise it uses Seal.db in the program folder; if that file is missing, it
 * creates it from the embedded schema script and sets isInit. Every method opens its own context
 * and disposes it before returning. AddUser and AddSealNote group their writes in one transaction.
 */
using System;
using System.IO;
using System.Linq;
using Origin.Cryptography;
using Origin.Data;
using SealManamer.Model;
using SqliteData.Model;

namespace SqliteData
{
    /// <summary>
    /// 印章登记数据访问：本地 SQLite 文件或一体化 SQL Server 数据库
    /// </summary>
    public class SealDataAccess
    {
        /// <summary>
        /// 本次运行新建了本地数据库时为 true，注册后置为 false
        /// </summary>
        public static bool isInit;

        /// <summary>
        /// Shared by every Create call; it is the only entry, named "Default".
        /// </summary>
        private readonly DbConfig config;

        public SealDataAccess()
        {
            Config c = Config.ReadConfig();
            config = new DbConfig { Name = "Default" };
            // Any value other than "1" selects the local SQLite file.
            if (c.DBLinkType.Equals("1"))
            {
                config.Provider = "Origin.Data.SqlServerContext";
                config.ConnectionString = string.Format("Data Source={0};User ID={1};Password={2}", c.DBIP, c.DBUser, new AESSymmetricProvider().Decrypt(c.DBPwd));
                // Returning here skips the file check, so isInit stays false in SQL Server mode.
                return;
            }
            string path = AppDomain.CurrentDomain.BaseDirectory + "Seal.db";
            config.Provider = "Origin.Data.SqlliteContext";
            config.ConnectionString = "Data Source=" + path;
            // The schema script runs only when the file is missing, so an existing database is not
            // touched here.
            if (!File.Exists(path))
            {
                using (StreamReader reader = new StreamReader(typeof(SealDataAccess).Assembly.GetManifestResourceStream("SqliteData.Schema.sql")))
                using (IDbContext context = Create())
                {
                    context.ExecuteNonQuery(reader.ReadToEnd());
                }
                // isInit is static, so it stays true for every later instance during this run.
                isInit = true;
            }
        }

        private IDbContext Create()
        {
            // A new factory is built on each call, given the single config, and asked for that
            // config by name.
            return new DbContextFacotry(new[] { config }).Create(config.Name);
        }

        private T[] All<T>()
        {
            using (IDbContext context = Create())
            {
                // ToArray runs inside the using block, so all rows are read before the context is
                // disposed.
                return context.Query<T>(null).ToArray();
            }
        }

        private void Insert<T>(T model)
        {
            using (IDbContext context = Create())
            {
                context.Insert(model);
            }
        }

        public SealUserModel GetUser()
        {
            // Only the first row is used; the result is null when the table is empty.
            return All<SealUserModel>().FirstOrDefault();
        }

        /// <summary>
        /// 保存唯一的注册用户，已有的用户被替换
        /// </summary>
        public void AddUser(SealUserModel user)
        {
            using (IDbContext context = Create())
            {
                // The delete and the insert are committed together; Commit runs only after both
                // succeed.
                context.Begin();
                context.ExecuteNonQuery("Delete From SealUser");
                context.Insert(user);
                context.Commit();
            }
        }

        public SealModel[] GetSeal()
        {
            return All<SealModel>();
        }

        public void AddSeal(SealModel seal)
        {
            Insert(seal);
        }

        public SealDepartmentModel[] GetDepartment()
        {
            return All<SealDepartmentModel>();
        }

        public void AddDepartment(SealDepartmentModel department)
        {
            Insert(department);
        }

        public SealPersonModel[] GetPerson()
        {
            return All<SealPersonModel>();
        }

        public void AddPerson(SealPersonModel person)
        {
            Insert(person);
        }

        /// <summary>
        /// 在一个事务中保存用章记录及其文件
        /// </summary>
        public void AddSealNote(SealNoteModel note)
        {
            using (IDbContext context = Create())
            {
                context.Begin();
                context.Insert(note);
                // Files and FileDatas must both be non-null, though either may be empty. A null
                // array throws before Commit.
                foreach (SealFileModel file in note.Files)
                {
                    context.Insert(file);
                }
                foreach (SealFileDataModel data in note.FileDatas)
                {
                    context.Insert(data);
                }
                context.Commit();
            }
        }

        public CodeTempModel[] GetCodeTemp()
        {
            return All<CodeTempModel>();
        }

        public void AddCodeTemp(CodeTempModel model)
        {
            Insert(model);
        }

        /// <summary>
        /// 按条件查询一页用章记录，新记录在前
        /// </summary>
        public SealNotePagingDataModel[] SealNotePaging(SealPagingModel model)
        {
            using (IDbContext context = Create())
            {
                // Sorted newest first. The page's TotalRecord is copied onto each row, since the
                // returned array has no other place for the overall count.
                IDbPage<SealNotePagingDataModel> page = context.Paging<SealNotePagingDataModel>(model, "SignTime", OrderType.Desc);
                SealNotePagingDataModel[] rows = page.Records.ToArray();
                foreach (SealNotePagingDataModel row in rows)
                {
                    // An empty page yields an empty array, so callers read the total from the
                    // first row and use 0 when there is none.
                    row.TotalCount = page.TotalRecord;
                }
                return rows;
            }
        }

        /// <summary>
        /// 按条件查询全部用章记录，用于导出
        /// </summary>
        public SealNotePagingDataModel[] GetSealRecords(SealPagingModel model)
        {
            using (IDbContext context = Create())
            {
                // Uses Query instead of Paging. TotalCount is then simply the length of the
                // returned array.
                SealNotePagingDataModel[] rows = context.Query<SealNotePagingDataModel>(model, "SignTime", OrderType.Desc).ToArray();
                foreach (SealNotePagingDataModel row in rows)
                {
                    row.TotalCount = rows.Length;
                }
                return rows;
            }
        }

        public SealNoteModel GetSealNote(string noteId)
        {
            using (IDbContext context = Create())
            {
                // A key lookup through an anonymous object whose property name matches the column.
                return context.Get<SealNoteModel>(new { NoteId = noteId });
            }
        }

        public SealFileModel[] GetSealFile(string noteId)
        {
            using (IDbContext context = Create())
            {
                return context.ExecuteDataTable<SealFileModel>("Select * From SealFile Where NoteId = @NoteId", new { NoteId = noteId }).ToArray();
            }
        }

        public SealFileDataModel GetFile(string fileId)
        {
            using (IDbContext context = Create())
            {
                return context.Get<SealFileDataModel>(new { FileId = fileId });
            }
        }
    }
}
