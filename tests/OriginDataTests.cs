/*
 * Runs the data-access classes against a SQLite file created in a temp folder for each test.
 * NoteRow maps to the SealNote table, NoteQuery turns its set properties into WHERE conditions and
 * paging values, and NoteRepository makes the same calls through a repository. xUnit builds a new
 * OriginDataTests for each test, so every test starts with an empty table, and Dispose deletes it
 * afterwards.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using Origin.Data;
using Xunit;

namespace Tests
{
    [Table("SealNote")]
    public class NoteRow
    {
        [Column(Primary = true, Length = 32)]
        public string NoteId { get; set; }
        public string SealType { get; set; }
        public string SignReason { get; set; }
        public int SignNumber { get; set; }
        public DateTime SignTime { get; set; }
    }

    public class NoteQuery : DbPage
    {
        [Query(QueryType.Equal)]
        public string SealType { get; set; }

        /// <summary>
        /// FullLike matches anywhere in the text, so "合同" matches "采购合同" and "销售合同".
        /// </summary>
        [Query(QueryType.FullLike)]
        public string SignReason { get; set; }

        /// <summary>
        /// Both range properties point at SignTime through Column. From is inclusive and To is
        /// exclusive, and a null property adds no condition, so an empty NoteQuery returns every
        /// row.
        /// </summary>
        [Column("SignTime"), Query(QueryType.GreaterOrEqual)]
        public DateTime? From { get; set; }

        [Column("SignTime"), Query(QueryType.Less)]
        public DateTime? To { get; set; }
    }

    public class NoteRepository : RepositoryBase<NoteRow>
    {
        public NoteRepository(IDbContext context) : base(context) { }
    }

    public class OriginDataTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        readonly DbContextFacotry factory;
        readonly IDbContext context;

        public OriginDataTests()
        {
            Directory.CreateDirectory(folder);
            // The provider is named by type, and the context is registered as "Default", which
            // Create() without a name returns.
            factory = new DbContextFacotry(new[] { new DbConfig { Name = "Default", Provider = "Origin.Data.SqlliteContext", ConnectionString = "Data Source=" + Path.Combine(folder, "seal.db") } });
            context = factory.Create();
            // The table is created with raw SQL before any test touches it.
            context.ExecuteNonQuery("Create Table SealNote (NoteId varchar(32) primary key, SealType varchar(50), SignReason varchar(200), SignNumber int, SignTime datetime)");
        }

        public void Dispose()
        {
            // The context is disposed before the folder is deleted, because the database file
            // lives in that folder.
            context.Dispose();
            Directory.Delete(folder, true);
        }

        void Add(string id, string type, string reason, int day)
        {
            // SignNumber doubles as the day, and each row is timed at 9:00 on that day, so for
            // these ids NoteId, day and SignTime all sort the same way.
            context.Insert(new NoteRow { NoteId = id, SealType = type, SignReason = reason, SignNumber = day, SignTime = new DateTime(2026, 12, day, 9, 0, 0) });
        }

        [Fact]
        public void ContextsComeFromTheFactoryAndRepository()
        {
            Assert.IsType<SqlliteContext>(context);
            Repository.SetContext(factory);
            // Repository.Create("Default") returns the very context the factory already made, so
            // the factory keeps one context per name; an unknown name throws.
            Assert.Same(context, Repository.Create("Default"));
            Assert.Throws<InvalidOperationException>(() => factory.Create("Other"));
        }

        [Fact]
        public void ModelsAreInsertedReadUpdatedAndDeleted()
        {
            Add("n1", "公章", "合同", 1);
            NoteRow row = context.Get<NoteRow>(new { NoteId = "n1" });
            Assert.Equal("公章", row.SealType);
            Assert.Equal(new DateTime(2026, 12, 1, 9, 0, 0), row.SignTime);
            Assert.True(context.Contains<NoteRow>(new { NoteId = "n1" }));
            row.SealType = "合同章";
            // Update returns the number of rows changed, here one.
            Assert.Equal(1, context.Update<NoteRow>(row));
            Assert.Equal("合同章", context.Get<NoteRow>(new { NoteId = "n1" }).SealType);
            Assert.Equal(1, context.Delete<NoteRow>(new { NoteId = "n1" }));
            Assert.False(context.Contains<NoteRow>(new { NoteId = "n1" }));
            // Get on a missing key gives null rather than throwing.
            Assert.Null(context.Get<NoteRow>(new { NoteId = "n1" }));
        }

        [Fact]
        public void QueriesApplyEqualLikeAndRangeConditions()
        {
            Add("n1", "公章", "采购合同", 1);
            Add("n2", "公章", "请假", 2);
            Add("n3", "财务章", "付款合同", 3);
            Add("n4", "公章", "销售合同", 4);
            // n2 fails the reason filter and n3 fails the type filter, leaving n1 and n4.
            Assert.Equal(new[] { "n1", "n4" }, context.Query<NoteRow>(new NoteQuery { SealType = "公章", SignReason = "合同" }, "NoteId").Select(r => r.NoteId));
            // Day 2 is kept and day 4 dropped, leaving n2 and n3, listed by NoteId descending.
            Assert.Equal(new[] { "n3", "n2" }, context.Query<NoteRow>(new NoteQuery { From = new DateTime(2026, 12, 2), To = new DateTime(2026, 12, 4) }, "NoteId", OrderType.Desc).Select(r => r.NoteId));
            Assert.Equal(4, context.Query<NoteRow>(new NoteQuery()).Count());
        }

        [Fact]
        public void PagingGivesOnePageWithTotals()
        {
            // Odd days are 公章 (n1, n3, n5) and even days are 财务章.
            for (int day = 1; day <= 5; day++) Add("n" + day, day % 2 == 0 ? "财务章" : "公章", "", day);
            // CurrentIndex starts at 1: page 2 of size 2 holds rows 3 and 4, and 5 rows make 3
            // pages.
            IDbPage<NoteRow> page = context.Paging<NoteRow>(new NoteQuery { PageSize = 2, CurrentIndex = 2 }, "NoteId");
            Assert.Equal(new[] { "n3", "n4" }, page.Records.Select(r => r.NoteId));
            Assert.Equal(5, page.TotalRecord);
            Assert.Equal(3, page.TotalPage);
            Assert.Equal(2, page.CurrentIndex);
            // Only n1, n3 and n5 match; by SignTime descending the first page is n5, n3, and 3
            // rows make 2 pages.
            page = context.Paging<NoteRow>(new NoteQuery { PageSize = 2, CurrentIndex = 1, SealType = "公章" }, "SignTime", OrderType.Desc);
            Assert.Equal(new[] { "n5", "n3" }, page.Records.Select(r => r.NoteId));
            Assert.Equal(3, page.TotalRecord);
            Assert.Equal(2, page.TotalPage);
            // top keeps only the first 3 ordered rows (n1 to n3) before paging, so page 2 holds
            // just n3, TotalRecord is 3 rather than 5, and page 3 is empty.
            page = context.Paging<NoteRow>(new NoteQuery { PageSize = 2, CurrentIndex = 2 }, "NoteId", top: 3);
            Assert.Equal(new[] { "n3" }, page.Records.Select(r => r.NoteId));
            Assert.Equal(3, page.TotalRecord);
            Assert.Empty(context.Paging<NoteRow>(new NoteQuery { PageSize = 2, CurrentIndex = 3 }, "NoteId", top: 3).Records);
        }

        [Fact]
        public void RawCommandsTakeParametersAndDoNotKeepThem()
        {
            // Names are given without @ and written in SQL as @Id; the third argument is a size.
            DbParameter id = context.CreateParameter("Id", DbType.String, 32, "n9");
            DbParameter type = context.CreateParameter("Type", DbType.String, 50, "公章");
            Assert.Equal(1, context.ExecuteNonQuery("Insert Into SealNote (NoteId, SealType, SignNumber) Values (@Id, @Type, 3)", new[] { id, type }));
            // A statement without parameters does not get the previous statement's @Id.
            foreach (Action withoutParameters in new Action[] { () => context.ExecuteScalar("Select Count(*) From SealNote Where NoteId = @Id"), () => context.ExecuteNonQuery("Delete From SealNote Where NoteId = @Id"), () => context.ExecuteDataRow("Select * From SealNote Where NoteId = @Id"), () => context.ExecuteDataTable("Select * From SealNote Where NoteId = @Id") })
            {
                // The parameterised statement is run anew each round; the next statement, sent
                // without parameters, must still fail, and this is checked for each of the four
                // Execute methods.
                Assert.Equal(3, context.ExecuteScalar("Select SignNumber From SealNote Where NoteId = @Id", new[] { context.CreateParameter("Id", DbType.String, 32, "n9") }));
                Assert.ThrowsAny<DbException>(withoutParameters);
            }
            // The generic ExecuteScalar converts the result to int, and a Max over no rows (SQL
            // NULL) comes back as 0.
            Assert.Equal(1, context.ExecuteScalar<int>("Select Count(*) From SealNote", (object)null));
            Assert.Equal(0, context.ExecuteScalar<int>("Select Max(SignNumber) From SealNote Where NoteId = 'none'", (object)null));
            using (DbDataReader reader = context.ExecuteReader("Select SealType From SealNote Where SignNumber = @Number", CommandBehavior.Default, new[] { context.CreateParameter("Number", DbType.Int32, 0, 3) }))
            {
                Assert.True(reader.Read());
                Assert.Equal("公章", reader.GetString(0));
            }
        }

        [Fact]
        public void TransactionsCommitOrRollBack()
        {
            context.Begin();
            Add("n1", "公章", "", 1);
            context.Commit();
            context.Begin();
            Add("n2", "公章", "", 2);
            // Inside an open transaction the context sees its own uncommitted row; the untyped
            // ExecuteScalar gives SQLite's count as a long.
            Assert.Equal(2L, context.ExecuteScalar("Select Count(*) From SealNote"));
            context.Rollback();
            // A null query returns all rows.
            Assert.Equal(new[] { "n1" }, context.Query<NoteRow>(null).Select(r => r.NoteId));
            context.Begin();
            Add("n3", "公章", "", 3);
            context.Commit();
            Assert.Equal(new[] { "n1", "n3" }, context.Query<NoteRow>(null).Select(r => r.NoteId));
        }

        [Fact]
        public void RepositoryBaseWorksOnAContext()
        {
            // Repository.Create<T> builds the repository on the given context; Paging with default
            // page values returns the one row.
            NoteRepository repository = Repository.Create<NoteRepository>(context);
            repository.Insert(new NoteRow { NoteId = "n1", SealType = "公章", SignTime = DateTime.Today });
            Assert.True(repository.Contains(new { NoteId = "n1" }));
            Assert.Equal("公章", repository.Get(new { NoteId = "n1" }).SealType);
            Assert.Single(repository.Paging(new NoteQuery { SealType = "公章" }, "NoteId").Records);
        }
    }
}
