/*
 * Adapts a shared database context to SQL Server by supplying the SqlClient provider and the @
 * parameter marker, and by turning plain model objects into parameters and generated SQL.
 * Raw-command overloads check the command text, expand a model's public properties and fields into
 * parameters through GetParameters, and hand off to the base class; the typed overloads then pass
 * the resulting DataRow or DataTable to Mapper. Get, Contains, Update and Delete read the
 * primary-key columns from T's template and look up same-named members on the model, while Insert
 * reads each template column through its own Member. Query and Paging build their Where clause
 * from attributed members via BuildQueryCommand. GetMembers, GetValue and Convert are the
 * reflection helpers shared across these builders for member lookup, null-to-DBNull values and
 * CLR-to-DbType mapping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Origin.Data
{
    /// <summary>
    /// SqlServer数据库上下文
    /// </summary>
    public class SqlServerContext : DbContextBase
    {
        /// <summary>
        /// 初始化数据库上下文的新实例。
        /// </summary>
        /// <param name="name">上下文名称。</param>
        /// <param name="type">上下文类型。</param>
        /// <param name="connectionString">连接字符串。</param>
        /// <param name="commandTimeout">命令超时。</param>
        /// <param name="mapper">数据映射实例。</param>
        /// <param name="factory">模板工厂。</param>
        /// <param name="listeners">监听器。</param>
        public SqlServerContext(string name, string type, string connectionString, int commandTimeout, IDbMapper mapper, IDbTemplateFactory factory, IDbListener[] listeners)
            : base(name, type, connectionString, commandTimeout, mapper, factory, listeners)
        {
        }

        /// <summary>
        /// 数据库提供程序。
        /// </summary>
        public override DbProviderFactory DbProvider
        {
            // The same SqlClientFactory singleton is returned for every context instance, so all
            // contexts of this type share one provider factory.
            get { return SqlClientFactory.Instance; }
        }

        /// <summary>
        /// 参数前缀。
        /// </summary>
        public override string ParameterPrefix
        {
            // SQL Server marks named parameters with @. Each generated statement below joins this
            // prefix to a column or member name, so a column Id becomes the placeholder @Id.
            get { return "@"; }
        }

        #region public override ... 

        /// <summary>
        /// 执行命令并返回受影响的行数。
        /// </summary>
        /// <param name="command">命令。</param>
        /// <param name="model">参数模型。</param>
        /// <returns>受影响的行数。</returns>
        public override int ExecuteNonQuery(string command, object model)
        {
            // A null, empty or whitespace-only command throws before any reflection over the model
            // happens, so no parameters are built for text that cannot run.
            if (String.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // A null model sends null parameters to the base call. Otherwise each member returned
            // by GetMembers becomes one parameter named after that member, so the command text
            // must use matching placeholders such as @Name.
            return base.ExecuteNonQuery(command, (model == null ? null : GetParameters(model)));
        }

        /// <summary>
        /// 执行命令并返回结果集的首行首列，忽略额外的列。
        /// </summary>
        /// <param name="command">命令。</param>
        /// <param name="model">参数模型。</param>
        /// <returns>结果。</returns>
        public override object ExecuteScalar(string command, object model)
        {
            if (String.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // Same model-to-parameter expansion as ExecuteNonQuery, with a null model meaning no
            // parameters at all.
            return base.ExecuteScalar(command, (model == null ? null : GetParameters(model)));
        }

        /// <summary>
        /// 执行命令并返回结果集的首行首列，忽略额外的列。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="command">命令。</param>
        /// <param name="model">参数模型。</param>
        /// <returns>结果。</returns>
        public override T ExecuteScalar<T>(string command, object model)
        {
            if (String.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // The generic overload differs only in handing the conversion of the scalar to T over
            // to the base overload.
            return base.ExecuteScalar<T>(command, model == null ? null : GetParameters(model));
        }

        /// <summary>
        /// 执行命令并以结果集的第一行Map返回。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="command">命令。</param>
        /// <returns>数据实例 或 空。</returns>
        public override T ExecuteDataRow<T>(string command)
        {
            if (String.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // The row is mapped only when one comes back, so an empty result yields default(T),
            // which is null for reference types and zero-like for value types.
            DataRow row = ExecuteDataRow(command);
            if (row != null)
            {
                // Mapper receives the DataRow and typeof(T) and builds the instance; the cast
                // expects Mapper to return an object assignable to T.
                return (T)Mapper.Map(row, typeof(T));
            }
            return default(T);
        }

        /// <summary>
        /// 执行命令并以结果集的第一行Map返回。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="command">命令。</param>
        /// <param name="parameters">参数。</param>
        /// <returns>数据实例 或 空。</returns>
        public override T ExecuteDataRow<T>(string command, DbParameter[] parameters)
        {
            if (String.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // Caller-built DbParameter objects pass through unchanged, unlike the model overloads,
            // which derive parameters from members.
            DataRow row = ExecuteDataRow(command, parameters);
            if (row != null)
            {
                return (T)Mapper.Map(row, typeof(T));
            }
            return default(T);
        }

        /// <summary>
        /// 执行命令并以结果集的第一行Map返回，查询字符串的参数将使用参数模型的同名属性或字段替换。
        /// </summary>
        /// <param name="command">查询命令。</param>
        /// <param name="model">参数模型。</param>
        /// <returns>结果集的第一行。</returns>
        public override DataRow ExecuteDataRow(string command, object model)
        {
            if (String.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // Model expansion is done here once; the generic overload below reuses this method
            // instead of repeating the parameter building.
            return base.ExecuteDataRow(command, (model == null ? null : GetParameters(model)));
        }

        /// <summary>
        /// 执行命令并以结果集的第一行Map返回，查询字符串的参数将使用参数模型的同名属性或字段替换。
        /// </summary>
        /// <typeparam name="T">类型。</typeparam>
        /// <param name="command">查询命令。</param>
        /// <param name="model">参数模型。</param>
        /// <returns>数据实例 或 空。</returns>
        public override T ExecuteDataRow<T>(string command, object model)
        {
            // Command validation happens inside the called overload, which throws for blank text
            // before any query runs.
            DataRow row = ExecuteDataRow(command, model);
            if (row != null)
            {
                return (T)Mapper.Map(row, typeof(T));
            }
            return default(T);
        }

        /// <summary>
        /// 执行命令以结果集的第一行Map返回列表。
        /// </summary>
        /// <typeparam name="T">数据类型。</typeparam>
        /// <param name="command">命令。</param>
        /// <returns>类型列表。</returns>
        public override IEnumerable<T> ExecuteDataTable<T>(string command)
        {
            if (String.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // Mapping to the array type T[] lets Mapper produce one instance per DataTable row;
            // the array is then exposed as IEnumerable<T>.
            return (IEnumerable<T>)Mapper.Map(ExecuteDataTable(command), typeof(T).MakeArrayType());
        }

        /// <summary>
        /// 执行命令以结果集的第一行Map返回列表。
        /// </summary>
        /// <typeparam name="T">数据类型。</typeparam>
        /// <param name="command">命令。</param>
        /// <param name="parameters">参数。</param>
        /// <returns>类型列表。</returns>
        public override IEnumerable<T> ExecuteDataTable<T>(string command, DbParameter[] parameters)
        {
            if (String.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // Same array mapping as the command-only overload, with the caller's parameters sent
            // as given.
            return (IEnumerable<T>)Mapper.Map(ExecuteDataTable(command, parameters), typeof(T).MakeArrayType());
        }

        /// <summary>
        /// 执行命令并返回 DataTable，查询字符串的参数将使用参数模型的同名属性或字段替换。
        /// </summary>
        /// <param name="command">查询命令。</param>
        /// <param name="model">参数模型。</param>
        /// <returns>结果集。</returns>
        public override DataTable ExecuteDataTable(string command, object model)
        {
            if (String.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // A null model runs the command with no parameters; otherwise the model's members
            // supply them through GetParameters.
            return base.ExecuteDataTable(command, (model == null ? null : GetParameters(model)));
        }

        /// <summary>
        /// 执行命令并返回 DataTable，查询字符串的参数将使用参数模型的同名属性或字段替换。
        /// </summary>
        /// <typeparam name="T">数据类型。</typeparam>
        /// <param name="command">查询命令。</param>
        /// <param name="model">参数模型。</param>
        /// <returns>类型列表。</returns>
        public override IEnumerable<T> ExecuteDataTable<T>(string command, object model)
        {
            if (String.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // Calls the non-generic model overload so parameter expansion stays in one place, then
            // maps the rows to a T array.
            return (IEnumerable<T>)Mapper.Map(ExecuteDataTable(command, model), typeof(T).MakeArrayType());
        }

        /// <summary>
        /// 执行命令并将结果集封装到 DataReader 对象。
        /// </summary>
        /// <param name="command">查询命令。</param>
        /// <param name="behavior">命令行为。</param>
        /// <param name="model">参数模型。</param>
        /// <returns>结果集。</returns>
        public override DbDataReader ExecuteReader(string command, CommandBehavior behavior, object model)
        {
            if (String.IsNullOrWhiteSpace(command))
            {
                throw new ArgumentNullException("command");
            }
            // The reader is returned directly to the caller. The behavior flag is forwarded
            // unchanged, and the model is expanded in the same way as for the other commands.
            return base.ExecuteReader(command, behavior, (model == null ? null : GetParameters(model)));
        }

        /// <summary>
        /// 根据模型的PK查找单条数据。
        /// </summary>
        /// <typeparam name="T">数据类型。</typeparam>
        /// <param name="model">属性模型。</param>
        /// <param name="tableName">表名。</param>
        /// <returns>类型实例。</returns>
        public override T Get<T>(object model, string tableName = null)
        {
            // 检查参数
            if (model == null)
            {
                // A model is required because the key values are read from its members; it need
                // not be a T, only carry members named like T's key columns.
                throw new ArgumentNullException("model");
            }
            // 模板
            IDbTemplate template = Template.Create(typeof(T));
            // 表名
            if (String.IsNullOrWhiteSpace(tableName))
            {
                // Without an explicit table name, T's template supplies it, so the same T can be
                // read from a different table by passing tableName.
                tableName = template.TableName;
            }
            // 成员
            IDictionary<String, MemberInfo> members = GetMembers(model.GetType());
            // 主键
            IDbColumn[] keys = template.GetColumns().Where(key => key.Primary).ToArray();
            // With no primary-key column the lookup could not be keyed, so the call fails instead
            // of selecting an arbitrary row.
            if (keys.Length == 0)
            {
                throw new InvalidOperationException(String.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }
            List<DbParameter> parameters = new List<DbParameter>();
            // Starting with 1=1 lets every key append an And clause the same way. For keys Id and
            // Code the clause reads Where 1=1 And [Id] =@Id And [Code] =@Code.
            StringBuilder prepare = new StringBuilder("\r\n Where 1=1 ");
            foreach (IDbColumn key in keys)
            {
                // 检查是否提供了主键
                if (!members.ContainsKey(key.Name))
                {
                    // Member lookup ignores case (see GetMembers), so a key column Id matches a
                    // model property named id.
                    throw new InvalidOperationException(String.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, key.Name));
                }
                // 取主键的值
                Object value = this.GetValue(members[key.Name], model);
                // 构建条件语句
                prepare.AppendFormat("\r\n And [{1}] ={0}{1}", ParameterPrefix, key.Name);
                // 构建参数集合
                parameters.Add(CreateParameter(key.Name, this.Convert(key.Type), key.Length, value));
            }
            // Top 1 caps the result at one row even when the key columns do not identify a single
            // row.
            String sql = String.Format(" Select Top 1 * From [{0}] {1} ", tableName, prepare.ToString());
            DataRow row = base.ExecuteDataRow(sql, parameters.ToArray());
            // No row maps to default(T); otherwise the first row goes through Mapper as T.
            return (row == null ? default(T) : (T)Mapper.Map(row, typeof(T)));
        }

        /// <summary>
        /// 根据模型的PK查询并判断是否存在。
        /// </summary>
        /// <typeparam name="T">数据类型。</typeparam>
        /// <param name="model">属性模型。</param>
        /// <param name="tableName">表名。</param>
        /// <returns>表达结果。</returns>
        public override bool Contains<T>(object model, string tableName = null)
        {
            // 检查参数
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            // 模板
            IDbTemplate template = Template.Create(typeof(T));
            // 表名
            if (String.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }
            // 成员
            IDictionary<String, MemberInfo> members = GetMembers(model.GetType());
            // 主键
            IDbColumn[] keys = template.GetColumns().Where(key => key.Primary).ToArray();
            // Same key discovery as Get: the template columns flagged Primary drive both the Where
            // clause and the parameter list, in template order.
            if (keys.Length == 0)
            {
                throw new InvalidOperationException(String.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }
            List<DbParameter> parameters = new List<DbParameter>();
            StringBuilder prepare = new StringBuilder("\r\n Where 1=1 ");
            foreach (IDbColumn key in keys)
            {
                // 检查是否提供了主键
                if (!members.ContainsKey(key.Name))
                {
                    throw new InvalidOperationException(String.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, key.Name));
                }
                // 取主键的值
                Object value = this.GetValue(members[key.Name], model);
                // 构建条件语句
                prepare.AppendFormat("\r\n And [{1}] = {0}{1}", ParameterPrefix, key.Name);
                // 构建参数集合
                parameters.Add(CreateParameter(key.Name, this.Convert(key.Type), key.Length, value));
            }
            // Count(*) keeps the existence check to a single scalar instead of fetching rows.
            String sql = String.Format(" Select Count(*) From [{0}] {1} ", tableName, prepare.ToString());
            Object numValue = base.ExecuteScalar(sql, parameters.ToArray());
            // The scalar is parsed through its string form, so the numeric type the provider
            // returns does not matter; a count of 0 gives false, and 1 or more gives true.
            return (int.Parse(numValue.ToString()) > 0);
        }

        /// <summary>
        /// 插入新数据。
        /// </summary>
        /// <typeparam name="T">数据类型。</typeparam>
        /// <param name="model">属性模型。</param>
        /// <param name="tableName">表名。</param>
        public override void Insert<T>(T model, string tableName = null)
        {
            // 检查参数
            if (model == null)
            {
                // Insert takes a T rather than any object because values are read through each
                // template column's own Member instead of by name lookup.
                throw new ArgumentNullException("model");
            }
            // 模板
            IDbTemplate template = Template.Create(typeof(T));
            // 表名
            if (String.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }
            // 列
            IDbColumn[] columns = template.GetColumns();
            // 参数列表
            List<DbParameter> parameters = new List<DbParameter>();
            // 构建SQL堆栈
            StringBuilder sb = new StringBuilder();
            // The column list and the value list are built in lockstep, so the Nth column always
            // pairs with the Nth placeholder.
            StringBuilder value = new StringBuilder();
            foreach (IDbColumn column in columns)
            {
                sb.AppendFormat("\r\n [{0}],", column.Name);
                // Each entry ends with a comma; the trailing one is trimmed when the statement is
                // assembled below.
                value.AppendFormat("\r\n {0}{1},", ParameterPrefix, column.Name);
                // 取值
                Object val = this.GetValue(column.Member, model);
                // 构建参数集合
                parameters.Add(CreateParameter(column.Name, this.Convert(column.Type), column.Length, val));
            }
            // Removing the last character drops the final comma. For columns Id and Name, the two
            // parts become [Id],[Name] and @Id,@Name on separate lines; an empty column set leaves
            // both lists empty.
            String sql = String.Format(" Insert Into [{0}] \r\n({1}\r\n) \r\nValues \r\n({2}\r\n) ", tableName, (sb.Length > 0 ? sb.Remove(sb.Length - 1, 1).ToString() : ""), (value.Length > 0 ? value.Remove(value.Length - 1, 1).ToString() : ""));
            int ret = base.ExecuteNonQuery(sql, parameters.ToArray());
            // Exactly one affected row counts as success. Any other count throws, and by then the
            // statement has already been sent.
            if (ret != 1)
            {
                throw new InvalidOperationException(String.Format("未能成功将类型为{0}的数据插入数据库，返回受影响的行数不等于1。", typeof(T).FullName));
            }
        }

        /// <summary>
        /// 更新数据。
        /// </summary>
        /// <typeparam name="T">数据类型。</typeparam>
        /// <param name="model">属性模型。</param>
        /// <param name="tableName">表名。</param>
        /// <returns>受影响的行数。</returns>
        public override int Update<T>(object model, string tableName = null)
        {
            // 检查参数
            if (model == null)
            {
                // As with Get, the model may be any object whose members share names with T's
                // columns.
                throw new ArgumentNullException("model");
            }
            // 模板
            IDbTemplate template = Template.Create(typeof(T));
            // 表名
            if (String.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }
            // 成员
            IDictionary<String, MemberInfo> members = GetMembers(model.GetType());
            // 主键
            IDbColumn[] keys = template.GetColumns().Where(key => key.Primary).ToArray();
            // Without keys an Update would have no condition to limit it, so the call is refused.
            if (keys.Length == 0)
            {
                throw new InvalidOperationException(String.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }
            // 非主键
            IDbColumn[] nonKeys = template.GetColumns().Where(key => !key.Primary).ToArray();
            List<DbParameter> keysParameters = new List<DbParameter>();
            List<DbParameter> nonKeysParameters = new List<DbParameter>();
            StringBuilder prepare = new StringBuilder("\r\n Where 1=1 ");
            StringBuilder setValue = new StringBuilder();
            foreach (IDbColumn key in keys)
            {
                // 检查是否提供了主键
                if (!members.ContainsKey(key.Name))
                {
                    // A missing key member aborts before any SQL is built, whereas missing non-key
                    // members are simply skipped below.
                    throw new InvalidOperationException(String.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, key.Name));
                }
                // 取主键的值
                Object value = GetValue(members[key.Name], model);
                // 构建条件语句
                prepare.AppendFormat("\r\n And [{1}] = {0}{1}", ParameterPrefix, key.Name);
                // 构建参数集合
                keysParameters.Add(CreateParameter(key.Name, this.Convert(key.Type), key.Length, value));
            }
            foreach (IDbColumn nonKey in nonKeys)
            {
                // 检查是否提供了属性
                if (!members.ContainsKey(nonKey.Name))
                {
                    // Skipping absent members allows partial updates: a model carrying only Id and
                    // Name updates just [Name] and leaves the other columns untouched.
                    continue;
                }
                // 取属性的值
                Object value = GetValue(members[nonKey.Name], model);
                // A null member value is sent as DBNull.Value, so the column is set to NULL.
                value = (value == null ? DBNull.Value : value);
                // 构建更新语句
                setValue.AppendFormat("\r\n [{0}] = {1}{0},", nonKey.Name, ParameterPrefix);
                // 构建参数集合
                nonKeysParameters.Add(CreateParameter(nonKey.Name, this.Convert(nonKey.Type), nonKey.Length, value));
            }
            // Set entries are joined with their trailing comma removed, and the key clause
            // follows. For key Id and members Name and Age this gives Update [table] Set [Name] =
            // @Name, [Age] = @Age Where 1=1 And [Id] = @Id.
            String sql = String.Format(" Update [{0}]\r\n Set {1} {2} ", tableName, (setValue.Length > 0 ? setValue.Remove(setValue.Length - 1, 1).ToString() : ""), prepare);
            List<DbParameter> parameters = new List<DbParameter>();
            // Key parameters come first and non-key ones after; the two lists hold different
            // column names, and SqlClient binds by name, so this order does not affect matching.
            parameters.AddRange(keysParameters);
            parameters.AddRange(nonKeysParameters);
            // The affected-row count is returned without a check, so 0 signals that no row matched
            // the keys.
            return base.ExecuteNonQuery(sql, parameters.ToArray());
        }

        /// <summary>
        /// 删除数据。
        /// </summary>
        /// <typeparam name="T">数据类型。</typeparam>
        /// <param name="model">属性模型。</param>
        /// <param name="tableName">表名。</param>
        /// <returns>受影响的行数。</returns>
        public override int Delete<T>(object model, string tableName = null)
        {
            // 检查参数
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            // 模板
            IDbTemplate template = Template.Create(typeof(T));
            // 表名
            if (String.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }
            // 成员
            IDictionary<String, MemberInfo> members = GetMembers(model.GetType());
            // 主键
            IDbColumn[] keys = template.GetColumns().Where(key => key.Primary).ToArray();
            // Refusing templates without keys keeps Delete from running with a Where clause of
            // only 1=1, which would match every row.
            if (keys.Length == 0)
            {
                throw new InvalidOperationException(String.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }
            List<DbParameter> parameters = new List<DbParameter>();
            StringBuilder prepare = new StringBuilder("\r\n Where 1=1 ");
            foreach (IDbColumn key in keys)
            {
                // 检查是否提供了主键
                if (!members.ContainsKey(key.Name))
                {
                    throw new InvalidOperationException(String.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, key.Name));
                }
                // 取主键的值
                Object value = this.GetValue(members[key.Name], model);
                // 构建条件语句
                prepare.AppendFormat("\r\n And [{1}] = {0}{1}", ParameterPrefix, key.Name);
                // 构建参数集合
                parameters.Add(CreateParameter(key.Name, this.Convert(key.Type), key.Length, value));
            }
            // One row per key match is removed; the table name is bracketed and the key values
            // travel as parameters.
            String sql = String.Format(" Delete From [{0}] {1} ", tableName, prepare.ToString());
            // Returns the number of rows removed; 0 means no row matched.
            return base.ExecuteNonQuery(sql, parameters.ToArray());
        }

        /// <summary>
        /// 返回一组满足条件的对象。
        /// </summary>
        /// <typeparam name="T">数据类型。</typeparam>
        /// <param name="queryModel">查询模型。</param>
        /// <param name="orderBy">排序字段。</param>
        /// <param name="orderType">排序规则。</param>
        /// <param name="display">查询结果显示。</param>
        /// <param name="top">查询前n条记录。</param>
        /// <param name="tableName">表名。</param>
        /// <returns>对象集合。</returns>
        public override IEnumerable<T> Query<T>(object queryModel, String orderBy = null, OrderType orderType = OrderType.Asc, String display = "*", int? top = null, string tableName = null)
        {
            // 模板
            IDbTemplate template = Template.Create(typeof(T));
            // 表名
            if (String.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }
            // Conditions come only from members of queryModel that carry a query attribute and
            // match a column; a null queryModel yields just Where 1=1, so all rows are returned.
            QueryCommand condition = BuildQueryCommand(template, queryModel, true);
            // A null top formats as an empty string, which leaves a plain Select; top 5 inserts
            // Top 5. A blank display falls back to *. The display and orderBy values are placed
            // into the text as given.
            String sql = String.Format(" Select {0} {1} From [{2}] {3} ", (top == null ? null : String.Format("Top {0}", top.Value)), (String.IsNullOrWhiteSpace(display) ? "*" : display), tableName, condition.Command);
            if (!String.IsNullOrWhiteSpace(orderBy))
            {
                // Sorting is optional here; without orderBy the rows come back in whatever order
                // the server chooses.
                sql = String.Format("{0}\r\n Order By {1} {2} ", sql, orderBy, (orderType == OrderType.Asc ? "Asc" : "Desc"));
            }
            DataTable dataTable = base.ExecuteDataTable(sql, condition.Parameters);
            // The whole table is mapped to a T array in one call.
            return (IEnumerable<T>)Mapper.Map(dataTable, typeof(T[]));
        }

        /// <summary>
        /// 返回一组满足条件的分页对象。分页查询SQL语句采用ROW_NUMBER() OVER( Order By Column )实现。<para></para>
        /// 推荐：把主键作为单个排序字段。
        /// </summary>
        /// <typeparam name="T">数据类型。</typeparam>
        /// <param name="pageModel">分页模型。</param>
        /// <param name="orderBy">排序字段。</param>
        /// <param name="orderType">排序规则。</param>
        /// <param name="display">查询结果显示。</param>
        /// <returns>数据分页实例。</returns>
        public override IDbPage<T> Paging<T>(IDbPage pageModel, String orderBy, OrderType orderType = OrderType.Asc, String display = "*", int? top = null, string tableName = null)
        {
            // 检查参数
            if (pageModel == null)
            {
                throw new ArgumentNullException("pageModel");
            }
            // orderBy is mandatory because Row_Number() Over(...) needs an Order By to number the
            // rows.
            if (String.IsNullOrWhiteSpace(orderBy))
            {
                throw new ArgumentNullException("orderBy");
            }
            // Page size and page number are one-based and must be positive; a zero page size would
            // also break the division in the page-count step below.
            if (pageModel.PageSize <= 0)
            {
                throw new ArgumentOutOfRangeException("PageSize");
            }
            if (pageModel.CurrentIndex <= 0)
            {
                throw new ArgumentOutOfRangeException("CurrentIndex");
            }

            // 模板
            IDbTemplate template = Template.Create(typeof(T));
            // 表名
            if (String.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }
            // The same condition and parameters feed both the count query and the page query, so
            // the total matches the filtered set.
            QueryCommand condition = BuildQueryCommand(template, pageModel, true);
            String countSql = String.Format(" Select Count(*) TotalRecord From {0} {1} ", tableName, condition.Command);
            // Rows are numbered in orderBy order and a window is kept. For CurrentIndex 3 and
            // PageSize 10 the window is RowIndex > 20 And RowIndex <= 30; with top 25 the upper
            // bound becomes Min(30, 25) = 25, leaving rows 21 to 25. Page 1 always starts after 0.
            String sql = String.Format(" Select {0} * From (Select Row_Number() Over(Order By {1} {2}) As RowIndex,{3} From {4} {5} ) As Temp \r\n Where RowIndex>{6} And RowIndex<={7} Order By RowIndex", (top == null ? null : String.Format("Top {0}", top.Value)), orderBy, (orderType == OrderType.Asc ? "Asc" : "Desc"), (String.IsNullOrWhiteSpace(display) ? "*" : display), tableName, condition.Command, (pageModel.CurrentIndex == 1 ? 0 : (pageModel.CurrentIndex - 1) * pageModel.PageSize), (top == null ? pageModel.CurrentIndex * pageModel.PageSize : Math.Min(pageModel.CurrentIndex * pageModel.PageSize, top.Value)));
            // The count runs before the page query, and its scalar is parsed through ToString as
            // in Contains.
            int recordCounts = int.Parse(base.ExecuteScalar(countSql, condition.Parameters).ToString());
            DataTable dataTable = base.ExecuteDataTable(sql, condition.Parameters);
            // When top is smaller than the matching total, the reported total is clamped to top,
            // so the page count reflects the capped set.
            if (top != null && top.Value < recordCounts)
            {
                recordCounts = top.Value;
            }
            // The page count is a ceiling division: 25 records at 10 per page give 25 % 10 = 5, so
            // 2 + 1 = 3 pages, while 20 records give exactly 2.
            return new DbPage<T>(pageModel.PageSize, pageModel.CurrentIndex, (recordCounts % pageModel.PageSize == 0 ? recordCounts / pageModel.PageSize : recordCounts / pageModel.PageSize + 1), recordCounts, (IEnumerable<T>)Mapper.Map(dataTable, typeof(T[])));
        }

        #endregion public override ... 

        #region protected virtual ... 

        /// <summary>
        /// 构建命令语句。
        /// </summary>
        /// <param name="template">模板。</param>
        /// <param name="queryModel">查询模型。</param>
        /// <param name="ignoreEmpty">忽略空条件。</param>
        /// <returns>结果。</returns>
        protected virtual QueryCommand BuildQueryCommand(IDbTemplate template, object queryModel, bool ignoreEmpty)
        {
            // A template is required to resolve member names to columns.
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }
            if (queryModel == null)
            {
                // A null query model produces only the neutral Where 1=1 with no parameters, so
                // callers can append the result unconditionally.
                return new QueryCommand("\r\n Where 1=1 ", new DbParameter[] { });
            }
            StringBuilder command = new StringBuilder("\r\n Where 1=1 ");
            List<DbParameter> parameters = new List<DbParameter>();
            // 成员
            IDictionary<String, MemberInfo> members = GetMembers(queryModel.GetType());
            // Members are visited in dictionary order, which fixes the order of the And clauses
            // and parameters; because the clauses are joined by And, the order does not change the
            // rows matched.
            foreach (MemberInfo member in members.Values)
            {
                // A ColumnAttribute, or a subclass of it, on the member renames the column it
                // targets; without one, the member name is used.
                ColumnAttribute columnAttr = (ColumnAttribute)member.GetCustomAttributes(false).FirstOrDefault(key => typeof(ColumnAttribute).IsAssignableFrom(key.GetType()));
                String columnName = (columnAttr == null ? member.Name : columnAttr.ColumnName);
                // Members with no matching column in the template are ignored, so the query model
                // may carry extra members.
                IDbColumn column = template.GetColumn(columnName);
                if (column == null)
                {
                    continue;
                }
                // 取值
                Object value = GetValue(member, queryModel);
                // 忽略空条件
                if (ignoreEmpty)
                {
                    // GetValue already turns null into DBNull.Value, so these checks catch unset
                    // members. With ignoreEmpty, null, DBNull and blank strings add no condition.
                    if (value == null || value == DBNull.Value)
                    {
                        continue;
                    }
                    else if (value.GetType() == typeof(string) && String.IsNullOrWhiteSpace(value.ToString()))
                    {
                        // Whitespace-only strings count as empty, so a blank text criterion does
                        // not turn into a filter on the empty string.
                        continue;
                    }
                }
                // Only members carrying a QueryAttribute become conditions; a member that maps to
                // a column but lacks one is skipped even when it holds a value.
                QueryAttribute queryAttr = (QueryAttribute)member.GetCustomAttributes(false).Where(key => typeof(QueryAttribute).IsAssignableFrom(key.GetType())).FirstOrDefault();
                if (queryAttr == null)
                {
                    continue;
                }
                // The branches are tested in turn; a QueryType not listed here adds no condition
                // for the member.
                if (queryAttr.Type == QueryType.Equal)
                {
                    // The placeholder uses the member name, while the bracketed column may come
                    // from ColumnAttribute, so a member Keyword mapped to column Title yields
                    // [Title] = @Keyword.
                    command.AppendFormat("\r\n And [{0}] = {1}{2} ", column.Name, ParameterPrefix, member.Name);
                    // The parameter's type and length come from the template column, not from the
                    // member's CLR type.
                    parameters.Add(CreateParameter(member.Name, this.Convert(column.Type), column.Length, value));
                }
                else if (queryAttr.Type == QueryType.NotEqual)
                {
                    command.AppendFormat("\r\n And [{0}] != {1}{2} ", column.Name, ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, this.Convert(column.Type), column.Length, value));
                }
                else if (queryAttr.Type == QueryType.Greater)
                {
                    // Greater, GreaterOrEqual, Less and LessOrEqual follow the same shape as
                    // Equal, differing only in the operator.
                    command.AppendFormat("\r\n And [{0}] > {1}{2} ", column.Name, ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, this.Convert(column.Type), column.Length, value));
                }
                else if (queryAttr.Type == QueryType.GreaterOrEqual)
                {
                    command.AppendFormat("\r\n And [{0}] >= {1}{2} ", column.Name, ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, this.Convert(column.Type), column.Length, value));
                }
                else if (queryAttr.Type == QueryType.Less)
                {
                    command.AppendFormat("\r\n And [{0}] < {1}{2} ", column.Name, ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, this.Convert(column.Type), column.Length, value));
                }
                else if (queryAttr.Type == QueryType.LessOrEqual)
                {
                    command.AppendFormat("\r\n And [{0}] <= {1}{2} ", column.Name, ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, this.Convert(column.Type), column.Length, value));
                }
                else if (queryAttr.Type == QueryType.Like)
                {
                    // Plain Like passes the value untouched, so any % or _ wildcards must already
                    // be in it.
                    command.AppendFormat("\r\n And [{0}] Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, this.Convert(column.Type), column.Length, value));
                }
                else if (queryAttr.Type == QueryType.FullLike)
                {
                    command.AppendFormat("\r\n And [{0}] Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                    // FullLike wraps the value as %value%, two extra characters, which is why the
                    // length is column length + 2: abc becomes %abc%.
                    parameters.Add(CreateParameter(member.Name, this.Convert(column.Type), (column.Length + 2), (String.Format("%{0}%", value.ToString()))));
                }
                else if (queryAttr.Type == QueryType.LeftLike)
                {
                    command.AppendFormat("\r\n And [{0}] Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                    // LeftLike puts the wildcard first (%abc), matching values that end with the
                    // text; the length grows by one.
                    parameters.Add(CreateParameter(member.Name, this.Convert(column.Type), (column.Length + 1), (String.Format("%{0}", value.ToString()))));
                }
                else if (queryAttr.Type == QueryType.RightLike)
                {
                    command.AppendFormat("\r\n And [{0}] Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                    // RightLike appends the wildcard (abc%), matching values that start with the
                    // text; the length grows by one.
                    parameters.Add(CreateParameter(member.Name, this.Convert(column.Type), (column.Length + 1), (String.Format("{0}%", value.ToString()))));
                }
                else if (queryAttr.Type == QueryType.NotLike)
                {
                    command.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                    // NotLike sends the value's string form with no added wildcards.
                    parameters.Add(CreateParameter(member.Name, this.Convert(column.Type), column.Length, (String.Format("{0}", value.ToString()))));
                }
                else if (queryAttr.Type == QueryType.NotFullLike)
                {
                    command.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                    // The remaining Not variants mirror the Like variants, using Not Like with the
                    // same wrapping and length adjustments.
                    parameters.Add(CreateParameter(member.Name, this.Convert(column.Type), (column.Length + 2), (String.Format("%{0}%", value.ToString()))));
                }
                else if (queryAttr.Type == QueryType.NotLeftLike)
                {
                    command.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, this.Convert(column.Type), (column.Length + 1), (String.Format("%{0}", value.ToString()))));
                }
                else if (queryAttr.Type == QueryType.NotRightLike)
                {
                    command.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", column.Name, ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, this.Convert(column.Type), (column.Length + 1), (String.Format("{0}%", value.ToString()))));
                }
            }
            // The command text and parameters are returned together, so Paging can reuse one pair
            // for both its count and page queries.
            return new QueryCommand(command.ToString(), parameters.ToArray());
        }

        /// <summary>
        /// 获取模型参数集合。
        /// </summary>
        /// <param name="model">模型。</param>
        /// <returns>结果。</returns>
        protected virtual DbParameter[] GetParameters(object model)
        {
            // A null model is rejected here; the public wrappers check for null themselves and
            // pass no parameters instead.
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            IDictionary<String, MemberInfo> members = GetMembers(model.GetType());
            List<DbParameter> parameters = new List<DbParameter>();
            foreach (MemberInfo member in members.Values)
            {
                // The declared type of the property or field decides the DbType through Convert;
                // an int? property, for example, gives Int32.
                Type type = null;
                if (member is PropertyInfo)
                {
                    type = ((PropertyInfo)member).PropertyType;
                }
                else if (member is FieldInfo)
                {
                    type = ((FieldInfo)member).FieldType;
                }
                // Length 0 is passed because no column template is consulted here, and each member
                // from GetMembers becomes a parameter whether or not the command text uses it.
                parameters.Add(CreateParameter(member.Name, this.Convert(type), 0, GetValue(member, model)));
            }
            return parameters.ToArray();
        }

        /// <summary>
        /// 获取可用成员的字典集合。
        /// </summary>
        /// <param name="type">类型。</param>
        /// <returns>集合。</returns>
        protected virtual IDictionary<String, MemberInfo> GetMembers(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // Keys compare ignoring case, so Id and ID land on the same entry.
            Dictionary<String, MemberInfo> members = new Dictionary<String, MemberInfo>(StringComparer.OrdinalIgnoreCase);
            // Only public instance members are considered, so static and non-public members never
            // become parameters or conditions.
            PropertyInfo[] propertyInfos = type.GetProperties(BindingFlags.Public | BindingFlags.Instance); // Available 
            FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Public | BindingFlags.Instance); // Available 
            List<MemberInfo> allAvailable = new List<MemberInfo>();
            allAvailable.AddRange(propertyInfos);
            allAvailable.AddRange(fieldInfos);
            // Properties are added before fields, so when a field and a property share a name
            // ignoring case, the field, added later, replaces the property.
            foreach (MemberInfo member in allAvailable)
            {
                if (members.ContainsKey(member.Name))
                {
                    members.Remove(member.Name);
                }
                members.Add(member.Name, member);
            }
            return members;
        }

        /// <summary>
        /// 获取字段或属性的值。
        /// </summary>
        /// <param name="member">字段或属性。</param>
        /// <param name="model">包含该字段或属性的模型对象。</param>
        /// <returns>属性或字段的值。</returns>
        public virtual object GetValue(MemberInfo member, object model)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            Object value = null;
            // Anything that is not a PropertyInfo is read as a FieldInfo; GetMembers yields only
            // these two kinds.
            if (member is PropertyInfo)
            {
                value = (member as PropertyInfo).GetValue(model, null);
            }
            else
            {
                value = (member as FieldInfo).GetValue(model);
            }
            // Null is replaced with DBNull.Value so the value can go straight into a parameter;
            // callers checking for an unset member must test for DBNull rather than null.
            if (value == null)
            {
                value = DBNull.Value;
            }
            return value;
        }

        /// <summary>
        /// 数据类型转换。
        /// </summary>
        /// <param name="type">数据类型。</param>
        /// <returns>数据库类型</returns>
        protected virtual DbType Convert(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // The nullable and non-nullable forms of each value type map to the same DbType, so
            // int and int? both give Int32.
            if (type == typeof(short) || type == typeof(short?))
            {
                return DbType.Int16;
            }
            else if (type == typeof(int) || type == typeof(int?))
            {
                return DbType.Int32;
            }
            else if (type == typeof(long) || type == typeof(long?))
            {
                return DbType.Int64;
            }
            else if (type == typeof(float) || type == typeof(float?))
            {
                return DbType.Single;
            }
            else if (type == typeof(double) || type == typeof(double?))
            {
                return DbType.Double;
            }
            else if (type == typeof(decimal) || type == typeof(decimal?))
            {
                return DbType.Decimal;
            }
            else if (type == typeof(DateTime) || type == typeof(DateTime?))
            {
                // DateTime maps to DateTime2, which holds a wider range and finer precision than
                // the older SQL Server datetime type.
                return DbType.DateTime2;
            }
            else if (type == typeof(String))
            {
                // String maps to DbType.String, the Unicode form.
                return DbType.String;
            }
            else if (type == typeof(byte) || type == typeof(byte?))
            {
                return DbType.Byte;
            }
            else if (type == typeof(byte[]))
            {
                return DbType.Binary;
            }
            else if (type == typeof(bool) || type == typeof(bool?))
            {
                return DbType.Boolean;
            }
            // Any type not listed above, such as Guid or char, falls back to String.
            return DbType.String;
        }

        #endregion protected virtual ... 
    }
}
