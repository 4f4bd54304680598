/*
 * Wraps one ADO.NET connection with a single cached command and data adapter, runs SQL text
 * through the Execute methods, drives explicit transactions and reports what ran to optional
 * listeners. Derived classes supply the provider factory, the parameter prefix and the model-based
 * and CRUD members. Each Execute call opens the connection if needed and loads its text and
 * parameters into the shared command. When listeners exist, it also appends a DbRecord to Package.
 * Outside Begin that package goes to the listeners right after the call; inside a transaction,
 * Commit or Rollback sends the whole batch. Dispose rolls back a pending transaction, releases the
 * command and adapter, and removes this instance from a call-context dictionary keyed by Name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.Remoting.Messaging;

namespace Origin.Data
{
    /// <summary>
    /// 封装创建事务上下文操作集合
    /// </summary>
    public abstract class DbContextBase : IDbContext
    {
        /// <summary>
        /// Set at the end of Dispose(bool); once true, later calls return at once, so an explicit
        /// Dispose followed by the finalizer does not release anything twice.
        /// </summary>
        protected bool Disposed = false;

        /// <summary>
        /// Backing field for the lazily built Command; one instance serves every Execute method, so
        /// each call overwrites the text and parameters the previous call left on it.
        /// </summary>
        private DbCommand command;
        private DbDataAdapter adapter;
        private DbConnection connection;
        /// <summary>
        /// Batch of DbRecord entries for the listeners; it is set only while listeners exist and a
        /// call or explicit transaction is in progress.
        /// </summary>
        private DbRecordTransaction package;
        private IDbTemplateFactory template;
        private IDbMapper mapper;
        /// <summary>
        /// A null or empty array turns recording off: each Package branch in this class first
        /// checks Listeners != null &amp;&amp; Length &gt; 0.
        /// </summary>
        private IDbListener[] listeners;
        private string name;
        private string type;

        /// <summary>
        /// 构造函数。
        /// 目的是允许其他类Override本对象的
        /// 一些属性或事件。
        /// </summary>
        protected DbContextBase()
        {

        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="type">类型</param>
        /// <param name="connectionString">连接字符串</param>
        /// <param name="commandTimeout">超时时间</param>
        /// <param name="mapper">对象转换</param>
        /// <param name="factory">模板工厂</param>
        /// <param name="listeners">监听器，为空、空数组代表不启用监听器</param>
        public DbContextBase(string name, string type, string connectionString, int commandTimeout, IDbMapper mapper, IDbTemplateFactory factory, IDbListener[] listeners)
        {
            // All arguments are checked before any state is touched, so a bad argument leaves no
            // half-built connection; listeners is the only argument allowed to be null.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }
            if (string.IsNullOrWhiteSpace(type))
            {
                throw new ArgumentNullException("type");
            }
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ArgumentNullException("connection");
            }
            if (mapper == null)
            {
                throw new ArgumentNullException("mapper");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            this.Name = name;
            this.Type = type;

            // DbProvider is abstract and is read here before any derived constructor body has run,
            // so an override must return its factory without relying on fields the derived
            // constructor sets.
            this.Connection = this.DbProvider.CreateConnection();
            this.Connection.ConnectionString = connectionString;
            // This must come after the connection is assigned: CommandTimeout writes through
            // Command, whose getter returns null while Connection is null. A value such as 30 is
            // stored on the shared command and applies to every later call.
            this.CommandTimeout = commandTimeout;

            this.Mapper = mapper;
            this.Template = factory;
            this.Listeners = listeners;
        }

        /// <summary>
        /// 数据库连接对象
        /// </summary>
        protected virtual DbConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        /// <summary>
        /// 命令
        /// </summary>
        protected virtual DbCommand Command
        {
            get
            {
                // Without a connection there is nothing to build a command from, and Transaction
                // and Parameters pass this null on as "no command".
                if (this.Connection == null)
                {
                    return null;
                }

                if (command == null)
                {
                    command = this.Connection.CreateCommand();
                    command.Connection = this.Connection;
                }

                return command;
            }
        }

        /// <summary>
        /// 数据适配器
        /// </summary>
        protected virtual DbDataAdapter Adapter
        {
            get
            {
                if (this.Connection == null)
                {
                    return null;
                }

                if (adapter == null)
                {
                    // The adapter is not bound to a command here; ExecuteDataRow and
                    // ExecuteDataTable point its SelectCommand at the shared Command just before
                    // each Fill.
                    adapter = this.DbProvider.CreateDataAdapter();
                }

                return adapter;
            }
        }

        /// <summary>
        /// 数据库事务对象
        /// </summary>
        protected virtual DbTransaction Transaction
        {
            get
            {
                // The transaction lives on the shared command rather than in a field. A non-null
                // value means Begin has run without a matching Commit or Rollback, and each
                // Execute method runs inside it because they all use this command.
                return this.Command == null ? null : this.Command.Transaction;
            }
            set
            {
                this.Command.Transaction = value;
            }
        }

        /// <summary>
        /// 语句参数
        /// </summary>
        protected virtual DbParameterCollection Parameters
        {
            get
            {
                // This is the shared command's own collection; each Execute method clears it
                // before adding its parameters, so none carry over between calls.
                return this.Command == null ? null : this.Command.Parameters;
            }
        }

        /// <summary>
        /// 数据库事务封装对象
        /// </summary>
        protected DbRecordTransaction Package
        {
            get { return package; }
            set { package = value; }
        }

        public IDbTemplateFactory Template
        {
            get { return template; }
            set { template = value; }
        }

        public IDbMapper Mapper
        {
            get { return mapper; }
            set { mapper = value; }
        }

        public IDbListener[] Listeners
        {
            get { return listeners; }
            set { listeners = value; }
        }

        /// <summary>
        /// Used as DbName on each recorded batch and as the key removed from the call-context
        /// dictionary in Dispose(bool).
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// The timeout is read from and written to the shared command, so it needs a connection to
        /// exist; the value persists across calls because the command is reused.
        /// </summary>
        public int CommandTimeout
        {
            get
            {
                return this.Command.CommandTimeout;
            }
            set
            {
                this.Command.CommandTimeout = value;
            }
        }

        public virtual void Open()
        {
            // Begin and every Execute method open the connection themselves, so calling Open first
            // is optional; an already open connection is left as is.
            if (Connection.State != ConnectionState.Open)
            {
                Connection.Open();
            }
        }

        public virtual void Close()
        {
            // Only the connection is closed; the cached command and adapter stay for reuse after a
            // later Open.
            if (Connection.State != ConnectionState.Closed)
            {
                Connection.Close();
            }
        }

        public virtual void Begin()
        {
            // Parameterless Begin uses ReadCommitted isolation.
            this.Begin(IsolationLevel.ReadCommitted);
        }

        public virtual void Begin(IsolationLevel level)
        {
            // Begin opens the connection itself, so a transaction can start on a fresh context
            // without calling Open.
            if (Connection.State != ConnectionState.Open)
            {
                Connection.Open();
            }

            // Only one transaction per context: a second Begin before Commit or Rollback throws
            // instead of replacing the pending one.
            if (Transaction != null)
            {
                throw new InvalidOperationException("当前事务尚未关闭，无法创建新事务。");
            }

            Transaction = Connection.BeginTransaction(level);

            // Marking the package ObviousTransaction makes the Execute methods append records
            // without notifying listeners; Commit or Rollback later sends the whole batch at once.
            if (Listeners != null && Listeners.Length > 0)
            {
                Package = new DbRecordTransaction() { DbName = Name, StartTime = DateTime.Now, ObviousTransaction = true, TransactionLevel = level };
            }
        }

        public virtual void Commit()
        {
            if (Connection.State != ConnectionState.Open)
            {
                Connection.Open();
            }

            // Commit without a prior Begin, or after Commit or Rollback has already cleared
            // Transaction, throws.
            if (Transaction == null)
            {
                throw new InvalidOperationException("没有需要提交的事务。");
            }

            try
            {
                Transaction.Commit();

                // 释放事务，防止Disposed或Destory时再次Rollback
                Transaction = null;

                if (Listeners != null && Listeners.Length > 0)
                {
                    Package.Success = true;
                    Package.EndTime = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                // If the commit fails, a rollback is attempted and any error from it is swallowed,
                // so the caller sees the original commit exception after the rethrow.
                try
                {
                    Transaction.Rollback();
                }
                catch
                {

                }
                // Transaction is cleared on both paths so a later Begin does not hit the
                // "transaction not closed" check.
                Transaction = null;

                if (Listeners != null && Listeners.Length > 0)
                {
                    Package.Success = false;
                    Package.Exception = ex;
                    Package.EndTime = DateTime.Now;
                }

                throw;
            }
            finally
            {
                // Runs after success and failure alike. Each listener's exception is swallowed so
                // one listener cannot stop the others or replace the commit outcome. Package is
                // then dropped so the next call outside a transaction starts a fresh batch.
                if (Listeners != null && Listeners.Length > 0)
                {
                    foreach (IDbListener listener in Listeners)
                    {
                        try
                        {
                            listener.Handle(this, Package);
                        }
                        catch
                        {
                            //unhandle
                        }
                    }
                    Package = null;
                }
            }
        }

        public virtual void Rollback()
        {
            // Rollback returns quietly when there is no open connection or no pending transaction,
            // so cleanup code can call it unconditionally.
            if (Connection == null || Connection.State != ConnectionState.Open)
            {
                return;
            }

            if (Transaction == null)
            {
                return;
            }

            try
            {
                Transaction.Rollback();
            }
            catch
            {
                //unhandle
            }
            finally
            {
                // Listeners receive the batch marked unsuccessful; unlike Commit, no Exception is
                // attached, because rollback errors are discarded above.
                Transaction = null;
                if (Listeners != null && Listeners.Length > 0)
                {
                    Package.Success = false;
                    Package.EndTime = DateTime.Now;
                    foreach (IDbListener listener in Listeners)
                    {
                        try
                        {
                            listener.Handle(this, Package);
                        }
                        catch
                        {
                            //unhandle
                        }
                    }
                    Package = null;
                }
            }
        }

        public virtual DbParameter CreateParameter(string name, DbType type, int size, object value)
        {
            // Shortcut for an input parameter.
            return this.CreateParameter(name, type, ParameterDirection.Input, size, value);
        }

        public virtual DbParameter CreateParameter(string name, DbType type, ParameterDirection direction, int size, object value)
        {
            // Fills the remaining settings with defaults: not nullable, an empty source column, no
            // null mapping and DataRowVersion.Default.
            return this.CreateParameter(name, type, direction, false, size, "", false, DataRowVersion.Default, value);
        }

        public virtual DbParameter CreateParameter(
            string name,
            DbType type,
            ParameterDirection direction,
            bool isNullable,
            int size,
            string sourceColumn,
            bool sourceColumnNullMapping,
            DataRowVersion version,
            object value)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("parameterName");
            }
            // A size of 0 is accepted; only negative sizes throw.
            if (size < 0)
            {
                throw new ArgumentOutOfRangeException("size");
            }

            DbParameter para = this.DbProvider.CreateParameter();
            para.DbType = type;
            para.Direction = direction;
            para.IsNullable = isNullable;
            // The provider's prefix is prepended, so callers pass the bare name; for example, a
            // prefix of "@" and a name of "Id" give "@Id".
            para.ParameterName = string.Format("{0}{1}", this.ParameterPrefix, name);
            para.Size = size;
            para.SourceColumn = sourceColumn;
            para.SourceColumnNullMapping = sourceColumnNullMapping;
            para.SourceVersion = version;
            // ADO.NET treats a null Value as not supplied, so null becomes DBNull.Value to send
            // SQL NULL.
            para.Value = value == null ? DBNull.Value : value;

            return para;
        }

        public virtual int ExecuteNonQuery(string command)
        {
            // The cast picks the DbParameter[] overload; a bare null would be ambiguous with the
            // abstract overload that takes an object model.
            return this.ExecuteNonQuery(command, (DbParameter[])null);
        }

        public virtual int ExecuteNonQuery(string command, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }

            if (Connection.State != ConnectionState.Open)
            {
                Connection.Open();
            }

            //创建数据库命令
            this.Command.CommandText = command;
            // Removes parameters the previous call left on the shared command before this call's
            // parameters are added.
            this.Parameters.Clear();
            if (parameters != null)
            {
                this.Parameters.AddRange(parameters);
            }

            if (Listeners != null && Listeners.Length > 0)
            {
                // No package means no explicit transaction is running, so a one-off batch with
                // ObviousTransaction false is created here and handed off in the finally below.
                if (Package == null)
                {
                    Package = new DbRecordTransaction() { DbName = Name, StartTime = DateTime.Now, ObviousTransaction = false };
                }

                // The record is added before execution, so a failed statement still appears in the
                // batch, with Success false.
                DbRecord record =
                    new DbRecord()
                    {
                        Type = "ExecuteNonQuery",
                        Command = command,
                        StartTime = DateTime.Now,
                        Parameters = parameters == null ?
                            null : parameters.Select(key => new DbRecordParameter(key)).ToArray()
                    };
                Package.Records.Add(record);

                try
                {
                    // The provider's affected-row count becomes UpdateCount; for example, an
                    // UPDATE touching 3 rows records 3.
                    int count = this.Command.ExecuteNonQuery();

                    record.UpdateCount = count;
                    record.QueryCount = 0;
                    record.Success = true;
                    record.EndTime = DateTime.Now;

                    Package.Success = true;
                    return count;
                }
                catch (Exception ex)
                {
                    record.Success = false;
                    record.EndTime = DateTime.Now;

                    // Inside an explicit transaction, Commit or Rollback later overwrites Success,
                    // but the Exception stored here remains on the package.
                    Package.Success = false;
                    Package.Exception = ex;
                    throw;
                }
                finally
                {
                    // The outer try/catch keeps a failure while setting EndTime or running the
                    // listener loop from masking the statement's own result or exception.
                    if (Package.ObviousTransaction == false) // 显式事务留给Commit方法处理
                    {
                        try
                        {
                            Package.EndTime = DateTime.Now;
                            foreach (IDbListener listener in Listeners)
                            {
                                try
                                {
                                    listener.Handle(this, Package);
                                }
                                catch
                                {
                                    //unhandle
                                }
                            }
                        }
                        catch
                        {
                            //unhandle
                        }
                        // Clearing Package means each batch outside a transaction holds exactly
                        // one record.
                        Package = null;
                    }
                }
            }
            else
            {
                // Without listeners, the statement runs with no recording at all.
                return this.Command.ExecuteNonQuery();
            }
        }

        public virtual object ExecuteScalar(string command)
        {
            return this.ExecuteScalar(command, (DbParameter[])null);
        }

        public virtual T ExecuteScalar<T>(string command)
        {
            return this.ExecuteScalar<T>(command, (DbParameter[])null);
        }

        public virtual object ExecuteScalar(string command, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }

            if (Connection.State != ConnectionState.Open)
            {
                Connection.Open();
            }

            //创建数据库命令
            this.Command.CommandText = command;
            this.Parameters.Clear();
            if (parameters != null)
            {
                this.Parameters.AddRange(parameters);
            }

            if (Listeners != null && Listeners.Length > 0)
            {
                if (Package == null)
                {
                    Package = new DbRecordTransaction() { DbName = Name, StartTime = DateTime.Now, ObviousTransaction = false };
                }

                DbRecord record =
                    new DbRecord()
                    {
                        Type = "ExecuteScalar",
                        Command = command,
                        StartTime = DateTime.Now,
                        Parameters = parameters == null ?
                            null : parameters.Select(key => new DbRecordParameter(key)).ToArray()
                    };
                Package.Records.Add(record);

                try
                {
                    object result = this.Command.ExecuteScalar();

                    record.UpdateCount = 0;
                    // The result counts as one row unless the provider returns null; a DBNull
                    // result is not null, so it still records 1.
                    record.QueryCount = result == null ? 0 : 1;
                    record.Success = true;
                    record.EndTime = DateTime.Now;

                    Package.Success = true;
                    return result;
                }
                catch (Exception ex)
                {
                    record.Success = false;
                    record.EndTime = DateTime.Now;

                    Package.Success = false;
                    Package.Exception = ex;
                    throw;
                }
                finally
                {
                    // As in ExecuteNonQuery, only one-off batches are sent here; records inside
                    // Begin wait for Commit or Rollback.
                    if (Package.ObviousTransaction == false) // 显式事务留给Commit方法处理
                    {
                        Package.EndTime = DateTime.Now;
                        foreach (IDbListener listener in Listeners)
                        {
                            try
                            {
                                listener.Handle(this, Package);
                            }
                            catch
                            {
                                //unhandle
                            }
                        }
                        Package = null;
                    }
                }
            }
            else
            {
                return this.Command.ExecuteScalar();
            }
        }

        public virtual T ExecuteScalar<T>(string command, DbParameter[] parameters)
        {
            // The result is converted to T, so a count boxed as long reads as int. A null or
            // DBNull result gives default(T).
            object value = this.ExecuteScalar(command, parameters);
            if (value == null || value is DBNull)
            {
                return default(T);
            }
            // For a nullable T, the underlying type is the conversion target. For example, with T
            // = int? a long 5 converts to int 5 and then unboxes into int?. A value that cannot
            // convert makes ChangeType throw.
            return (T)System.Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }

        public virtual DataRow ExecuteDataRow(string command)
        {
            return this.ExecuteDataRow(command, (DbParameter[])null);
        }

        public virtual DataRow ExecuteDataRow(string command, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }

            if (Connection.State != ConnectionState.Open)
            {
                Connection.Open();
            }

            //创建数据库命令
            this.Command.CommandText = command;
            this.Parameters.Clear();
            if (parameters != null)
            {
                this.Parameters.AddRange(parameters);
            }

            if (Listeners != null && Listeners.Length > 0)
            {
                if (Package == null)
                {
                    Package = new DbRecordTransaction() { DbName = Name, StartTime = DateTime.Now, ObviousTransaction = false };
                }

                DbRecord record =
                    new DbRecord()
                    {
                        Type = "ExecuteDataRow",
                        Command = command,
                        StartTime = DateTime.Now,
                        Parameters = parameters == null ?
                            null : parameters.Select(key => new DbRecordParameter(key)).ToArray()
                    };
                Package.Records.Add(record);

                try
                {
                    DataTable table = new DataTable();
                    // The shared command, already carrying the text, parameters and any
                    // transaction, becomes the adapter's select command. Fill leaves an already
                    // open connection open.
                    this.Adapter.SelectCommand = this.Command;
                    this.Adapter.Fill(table);

                    record.UpdateCount = 0;
                    // QueryCount is the full row count, not 1: three matching rows record 3 even
                    // though only the first is returned.
                    record.QueryCount = table.Rows.Count;
                    record.Success = true;
                    record.EndTime = DateTime.Now;

                    Package.Success = true;
                    // A query with no rows yields null rather than throwing; the returned row
                    // still belongs to the filled table.
                    return table.Rows.Count > 0 ? table.Rows [0] : null;
                }
                catch (Exception ex)
                {
                    record.Success = false;
                    record.EndTime = DateTime.Now;

                    Package.Success = false;
                    Package.Exception = ex;
                    throw;
                }
                finally
                {
                    if (Package.ObviousTransaction == false) // 显式事务留给Commit方法处理
                    {
                        Package.EndTime = DateTime.Now;
                        foreach (IDbListener listener in Listeners)
                        {
                            try
                            {
                                listener.Handle(this, Package);
                            }
                            catch
                            {
                                //unhandle
                            }
                        }
                        Package = null;
                    }
                }
            }
            else
            {
                DataTable table = new DataTable();
                this.Adapter.SelectCommand = this.Command;
                this.Adapter.Fill(table);
                return table.Rows.Count > 0 ? table.Rows [0] : null;
            }
        }

        public virtual DataTable ExecuteDataTable(string command)
        {
            return this.ExecuteDataTable(command, (DbParameter[])null);
        }

        public virtual DataTable ExecuteDataTable(string command, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }

            if (Connection.State != ConnectionState.Open)
            {
                Connection.Open();
            }

            //创建数据库命令
            this.Command.CommandText = command;
            this.Parameters.Clear();
            if (parameters != null)
            {
                this.Parameters.AddRange(parameters);
            }

            if (Listeners != null && Listeners.Length > 0)
            {
                if (Package == null)
                {
                    Package = new DbRecordTransaction() { DbName = Name, StartTime = DateTime.Now, ObviousTransaction = false };
                }

                DbRecord record =
                    new DbRecord()
                    {
                        Type = "ExecuteDataTable",
                        Command = command,
                        StartTime = DateTime.Now,
                        Parameters = parameters == null ?
                            null : parameters.Select(key => new DbRecordParameter(key)).ToArray()
                    };
                Package.Records.Add(record);

                try
                {
                    DataTable table = new DataTable();
                    this.Adapter.SelectCommand = this.Command;
                    this.Adapter.Fill(table);

                    record.UpdateCount = 0;
                    // Every filled row is counted, and the whole table is returned, including an
                    // empty table when nothing matched.
                    record.QueryCount = table.Rows.Count;
                    record.Success = true;
                    record.EndTime = DateTime.Now;

                    Package.Success = true;
                    return table;
                }
                catch (Exception ex)
                {
                    record.Success = false;
                    record.EndTime = DateTime.Now;

                    Package.Success = false;
                    Package.Exception = ex;
                    throw;
                }
                finally
                {
                    if (Package.ObviousTransaction == false) // 显式事务留给Commit方法处理
                    {
                        Package.EndTime = DateTime.Now;
                        foreach (IDbListener listener in Listeners)
                        {
                            try
                            {
                                listener.Handle(this, Package);
                            }
                            catch
                            {
                                //unhandle
                            }
                        }
                        Package = null;
                    }
                }
            }
            else
            {
                DataTable table = new DataTable();
                this.Adapter.SelectCommand = this.Command;
                this.Adapter.Fill(table);
                return table;
            }
        }

        public virtual DbDataReader ExecuteReader(string command, CommandBehavior behavior)
        {
            return this.ExecuteReader(command, behavior, (DbParameter[])null);
        }

        public virtual DbDataReader ExecuteReader(string command, CommandBehavior behavior, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }

            if (Connection.State != ConnectionState.Open)
            {
                Connection.Open();
            }

            //创建数据库命令
            this.Command.CommandText = command;
            this.Parameters.Clear();
            if (parameters != null)
            {
                this.Parameters.AddRange(parameters);
            }

            if (Listeners != null && Listeners.Length > 0)
            {
                if (Package == null)
                {
                    Package = new DbRecordTransaction() { DbName = Name, StartTime = DateTime.Now, ObviousTransaction = false };
                }

                DbRecord record =
                    new DbRecord()
                    {
                        Type = "ExecuteReader",
                        Command = command,
                        StartTime = DateTime.Now,
                        Parameters = parameters == null ?
                            null : parameters.Select(key => new DbRecordParameter(key)).ToArray()
                    };
                Package.Records.Add(record);

                try
                {
                    // The reader is returned open; with CommandBehavior.CloseConnection, closing
                    // it also closes this context's connection.
                    DbDataReader dr = this.Command.ExecuteReader(behavior);

                    record.UpdateCount = 0;
                    // Rows are read by the caller after this method returns, so no count is known
                    // yet, and 0 is recorded.
                    record.QueryCount = 0;
                    record.Success = true;
                    record.EndTime = DateTime.Now;

                    Package.Success = true;
                    return dr;
                }
                catch (Exception ex)
                {
                    record.Success = false;
                    record.EndTime = DateTime.Now;

                    Package.Success = false;
                    Package.Exception = ex;
                    throw;
                }
                finally
                {
                    // Listeners are notified when the reader is handed back, before any row is
                    // read, so EndTime marks execution rather than consumption.
                    if (Package.ObviousTransaction == false) // 显式事务留给Commit方法处理
                    {
                        Package.EndTime = DateTime.Now;
                        foreach (IDbListener listener in Listeners)
                        {
                            try
                            {
                                listener.Handle(this, Package);
                            }
                            catch
                            {
                                //unhandle
                            }
                        }
                        Package = null;
                    }
                }
            }
            else
            {
                return this.Command.ExecuteReader(behavior);
            }
        }

        public virtual void Dispose()
        { 
            // 必须为true
            Dispose(true);

            // 通知垃圾回收器不再调用终结器（析构的实现）
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Monitor是为了处理"打开连接" ，"事务中操作",
            // "关闭连接", "commit", "dispose"的顺序交叉的复杂并发情况。
            lock (this)
            {
                // Makes disposal idempotent; the lock also keeps concurrent Dispose calls from
                // releasing the same objects twice.
                if (Disposed)
                {
                    return;
                }

                // 在类的内部部清除相关资源
                if (this.Transaction != null)
                {
                    // 如果没有调用commit, rollback
                    // 之后会导致锁表！
                    try
                    {
                        // A rollback is attempted only on an open connection; Transaction is
                        // cleared only after a successful rollback.
                        if (this.Connection != null && this.Connection.State == ConnectionState.Open)
                        {
                            this.Transaction.Rollback();
                            this.Transaction = null;
                        }
                    }
                    catch
                    {
                        // 如果此时已经调用commit,这里会抛异常
                        // 但是我们这里可以捕获
                    }
                }

                // 释资源
                if (adapter != null)
                {
                    // The adapter and command are disposed on both the Dispose and finalizer
                    // paths; only the disposing path nulls the fields below.
                    adapter.Dispose();
                }

                if (command != null)
                {
                    command.Dispose();
                }

                if (Connection != null)
                {
                    Connection.Close();
                }

                // 清除全线程线缓存
                IDictionary<string, IDbContext> data =
                    CallContext.GetData("DbContext") as IDictionary<string, IDbContext>;
                // The call-context slot "DbContext" holds a dictionary from Name to context; this
                // context's entry is removed so the dictionary no longer holds the disposed
                // instance.
                if (data != null && data.ContainsKey(this.Name))
                {
                    data.Remove(this.Name);
                }

                // The fields are nulled only on explicit disposal; the finalizer path leaves them
                // as they are.
                if (disposing)
                {
                    adapter = null;
                    command = null;
                    Connection = null;
                    Package = null;
                }

                Disposed = true;
            }
        }

        // C#的析构函数会被自动转化为Finalize
        ~DbContextBase()
        {
            // Dispose() calls GC.SuppressFinalize, so this runs only when Dispose was never
            // called, and it passes false so the fields are not nulled.
            Dispose(false);
        }

        /// <summary>
        /// This factory creates the connection in the constructor, the adapter in Adapter and each
        /// parameter in CreateParameter.
        /// </summary>
        public abstract DbProviderFactory DbProvider { get; }

        /// <summary>
        /// Prepended to every parameter name in CreateParameter.
        /// </summary>
        public abstract string ParameterPrefix { get; }

        /// <summary>
        /// The overloads taking an object model instead of a DbParameter array have no
        /// implementation here; derived classes supply them, together with the typed mapping
        /// overloads.
        /// </summary>
        public abstract int ExecuteNonQuery(string command, object model);

        public abstract object ExecuteScalar(string command, object model);

        public abstract T ExecuteScalar<T>(string command, object model);

        public abstract T ExecuteDataRow<T>(string command);

        public abstract T ExecuteDataRow<T>(string command, DbParameter[] parameters);

        public abstract DataRow ExecuteDataRow(string command, object model);

        public abstract T ExecuteDataRow<T>(string command, object model);

        public abstract IEnumerable<T> ExecuteDataTable<T>(string command);

        public abstract IEnumerable<T> ExecuteDataTable<T>(string command, DbParameter[] parameters);

        public abstract DataTable ExecuteDataTable(string command, object model);

        public abstract IEnumerable<T> ExecuteDataTable<T>(string command, object model);

        public abstract DbDataReader ExecuteReader(string command, CommandBehavior behavior, object model);

        /// <summary>
        /// These CRUD members take an optional tableName that defaults to null and have no base
        /// implementation; the Template factory and Mapper set in the constructor are available to
        /// implementations.
        /// </summary>
        public abstract T Get<T>(object model, string tableName = null);

        public abstract bool Contains<T>(object model, string tableName = null);

        public abstract void Insert<T>(T model, string tableName = null);

        public abstract int Update<T>(object model, string tableName = null);

        public abstract int Delete<T>(object model, string tableName = null);

        public abstract IEnumerable<T> Query<T>(
            object queryModel,
            string orderBy = null,
            OrderType orderType = OrderType.Asc,
            string display = "*",
            int? top = null,
            string tableName = null);

        /// <summary>
        /// Paging takes an IDbPage model and returns IDbPage&lt;T&gt;; unlike Query, its orderBy
        /// has no default.
        /// </summary>
        public abstract IDbPage<T> Paging<T>(
            IDbPage pageModel,
            string orderBy,
            OrderType orderType = OrderType.Asc,
            string display = "*",
            int? top = null,
            string tableName = null);
    }
}
