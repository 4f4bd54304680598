/*
 * Runs SQL against SQLite through a provider factory loaded by reflection, turning model objects
 * into command parameters and mapping result rows back into objects. The raw execution overloads
 * take an object whose public properties and fields become parameters through GetParameters, then
 * hand off to the base class. The generic overloads add a Mapper step that turns a DataRow into T
 * or a DataTable into T[]. Get, Contains, Insert, Update and Delete build bracketed SQL from the
 * column and primary-key lists of the template created for T, and read values from the model by
 * case-insensitive member name. Query and Paging share BuildQueryCommand, which turns members
 * marked with a query attribute into a Where clause that starts with "1=1", so each condition can
 * simply be appended with "And".
 */
namespace Origin.Data
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using System.Text;
    using System.Data;
    using System.Data.Common;
    using System.Reflection;
    using System.Linq;

    /// <summary>
    /// 表示Sqlite数据库操作类。
    /// </summary>
    public class SqlliteContext : DbContextBase
    {
        /// <summary>
        /// 变量Sqlite数据库访问者。
        /// </summary>
        private static DbProviderFactory dbProvider;

        /// <summary>
        /// 初始化<see cref="SqlliteContext"/>类的新实例。
        /// </summary>
        public SqlliteContext(string name, string type, string connectionString, int commandTimeout, IDbMapper mapper, IDbTemplateFactory factory, IDbListener[] listeners)
            :
            base(name, type, connectionString, commandTimeout, mapper, factory, listeners)
        {
        }

        /// <summary>
        /// 获取模型上下文使用的Sqlite数据库访问者。
        /// </summary>
        public override DbProviderFactory DbProvider
        {
            // The factory is kept in a static field, so it is shared by every instance of this
            // class, and the assembly load and reflection below run only while that field is still
            // null.
            get
            {
                if (dbProvider == null)
                {
                    // Loads the provider assembly by its full strong name so that the type lookup
                    // below can resolve it. If the load throws, the field stays null and the next
                    // access tries again.
                    Assembly.Load("System.Data.SQLite, Version=1.0.102.0, Culture=neutral, PublicKeyToken=db937bc2d44ff139");

                    // Passing true makes GetType throw instead of returning null when the type
                    // cannot be resolved, so the field lookup below never runs on a null type.
                    var type = System.Type.GetType("System.Data.SQLite.SQLiteFactory, System.Data.SQLite, Version=1.0.102.0, Culture=neutral, PublicKeyToken=db937bc2d44ff139", true);
                    // Reads the public static field named Instance from the factory type; null is
                    // passed as the target because the field is static. The cast requires that
                    // value to derive from DbProviderFactory.
                    dbProvider = (DbProviderFactory)type.GetField("Instance").GetValue(null);
                }

                return dbProvider;
            }
        }

        /// <summary>
        /// 获取模型上下文所使用的Sqlite数据库语句参数的前缀。
        /// </summary>
        public override string ParameterPrefix
        {
            // Placeholders in the generated SQL are this prefix followed by a column or member
            // name. For example, a key column Id yields "@Id" in the text, while the matching
            // parameter is created with the bare name Id.
            get { return "@"; }
        }

        #region 基本操作

        /// <summary>
        /// 按顺序执行非查询操作并返回受影响的行数。
        /// </summary>
        /// <param name="command">Sqlite数据库脚本。</param>
        /// <param name="model">执行查询操作时得到的目标模型实例。</param>
        /// <returns>执行查询操作时得到的受影响的行数。</returns>
        public override int ExecuteNonQuery(string command, object model)
        {
            // A null, empty or whitespace-only command is rejected before any other work, as in
            // every command-taking overload here. A null model is allowed and reaches the base as
            // a null parameter array rather than an empty one.
            if (string.IsNullOrWhiteSpace(command)) throw new ArgumentNullException("command");

            // GetParameters builds one parameter for each public property and field of the model,
            // so the command text may refer to any of them as "@" plus the member name. Members
            // the text does not use are still included in the array.
            return base.ExecuteNonQuery(command, model == null ? null : GetParameters(model));
        }

        /// <summary>
        /// 按顺序执行查询操作并返回结果集第一行第一列的值。
        /// </summary>
        /// <param name="command">Sqlite数据库脚本。</param>
        /// <param name="model">执行查询操作时得到的目标模型实例。</param>
        /// <returns>执行查询操作时得到的值。</returns>
        public override object ExecuteScalar(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command)) throw new ArgumentNullException("command");

            // Same conversion as ExecuteNonQuery: model members become parameters, and a null
            // model becomes a null array.
            return base.ExecuteScalar(command, model == null ? null : GetParameters(model));
        }

        /// <summary>
        /// 按顺序执行查询操作并返回结果集第一行第一列的值。
        /// </summary>
        /// <typeparam name="T">返回值类型。</typeparam>
        /// <param name="command">Sqlite数据库脚本。</param>
        /// <param name="model">执行查询操作时得到的目标模型实例。</param>
        /// <returns>执行查询操作时得到的值。</returns>
        public override T ExecuteScalar<T>(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command)) throw new ArgumentNullException("command");

            // Converting the first column's value to T is left to the base overload that takes a
            // parameter array.
            return base.ExecuteScalar<T>(command, model == null ? null : GetParameters(model));
        }

        /// <summary>
        /// 按顺序执行查询操作并返回查询返回的结果集第一行。
        /// </summary>
        /// <typeparam name="T">返回结果集的类型。</typeparam>
        /// <param name="command">SQL数据库脚本。</param>
        /// <returns>执行查询操作时得到的结果。</returns>
        public override T ExecuteDataRow<T>(string command)
        {
            if (string.IsNullOrWhiteSpace(command)) throw new ArgumentNullException("command");

            // Resolves to the DataRow-returning overload that takes only the command, so the query
            // runs without parameters.
            var row = ExecuteDataRow(command);

            if (row != null)
            {
                // The mapper receives the row and the target type and returns an object, which is
                // then cast to T.
                return (T)this.Mapper.Map(row, typeof(T));
            }

            // A null row means the query matched nothing. The method then returns default(T),
            // which is null for reference types and zero-filled for value types.
            return default(T);
        }

        /// <summary>
        /// 按顺序执行查询操作并返回查询返回的结果集第一行。
        /// </summary>
        /// <typeparam name="T">返回结果集的类型。</typeparam>
        /// <param name="command">Sqlite数据库脚本。</param>
        /// <param name="parameters">执行查询操作时得到的语句参数集合。</param>
        /// <returns>执行查询操作时得到的结果。</returns>
        public override T ExecuteDataRow<T>(string command, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command)) throw new ArgumentNullException("command");

            // The parameter array is passed on unchanged; the mapping and the default on no row
            // follow the overload above.
            var row = ExecuteDataRow(command, parameters);

            if (row != null)
            {
                return (T)this.Mapper.Map(row, typeof(T));
            }

            return default(T);
        }

        /// <summary>
        /// 按顺序执行查询操作并返回查询返回的结果集第一行。
        /// </summary>
        /// <param name="command">Sqlite数据库脚本。</param>
        /// <param name="model">执行查询操作时得到的目标模型实例。</param>
        /// <returns>执行查询操作时得到的结果。</returns>
        public override DataRow ExecuteDataRow(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command)) throw new ArgumentNullException("command");

            return base.ExecuteDataRow(command, model == null ? null : GetParameters(model));
        }

        /// <summary>
        /// 按顺序执行查询操作并返回查询返回的结果集第一行。
        /// </summary>
        /// <typeparam name="T">返回结果集的类型。</typeparam>
        /// <param name="command">SQL数据库脚本。</param>
        /// <param name="model">执行查询操作时得到的目标模型实例。</param>
        /// <returns>执行查询操作时得到的结果。</returns>
        public override T ExecuteDataRow<T>(string command, object model)
        {
            // The whitespace check is not repeated here, because it happens inside the
            // object-model overload of ExecuteDataRow that this call resolves to. That overload
            // also turns the model into parameters.
            var row = ExecuteDataRow(command, model);

            if (row != null)
            {
                return (T)this.Mapper.Map(row, typeof(T));
            }

            return default(T);
        }

        /// <summary>
        /// 按顺序执行查询操作并返回查询返回的结果集。
        /// </summary>
        /// <typeparam name="T">返回结果集的类型。</typeparam>
        /// <param name="command">Sqlite数据库脚本。</param>
        /// <returns>执行查询操作时得到的结果集。</returns>
        public override IEnumerable<T> ExecuteDataTable<T>(string command)
        {
            if (string.IsNullOrWhiteSpace(command)) throw new ArgumentNullException("command");

            // MakeArrayType asks the mapper for an array type; for example, T = Order requests
            // Order[], which is then returned through the IEnumerable<T> cast.
            return (IEnumerable<T>)this.Mapper.Map(ExecuteDataTable(command), typeof(T).MakeArrayType());
        }
        /// <summary>
        /// 按顺序执行查询操作并返回查询返回的结果集。
        /// </summary>
        /// <typeparam name="T">返回结果集中行的类型。</typeparam>
        /// <param name="command">Sqlite数据库脚本。</param>
        /// <param name="parameters">执行查询操作时得到的语句参数集合。</param>
        /// <returns>执行查询操作时得到的结果集。</returns>
        public override IEnumerable<T> ExecuteDataTable<T>(string command, DbParameter[] parameters)
        {
            if (string.IsNullOrWhiteSpace(command)) throw new ArgumentNullException("command");

            // Same mapping as the command-only overload, with the caller's parameter array passed
            // unchanged.
            return (IEnumerable<T>)this.Mapper.Map(ExecuteDataTable(command, parameters), typeof(T).MakeArrayType());
        }

        /// <summary>
        /// 按顺序执行查询操作并返回查询返回的结果集。
        /// </summary>
        /// <param name="command">Sqlite数据库脚本。</param>
        /// <param name="model">执行查询操作时得到的目标模型实例。</param>
        /// <returns>执行查询操作时得到的结果集。</returns>
        public override DataTable ExecuteDataTable(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command)) throw new ArgumentNullException("command");

            // The model is converted to parameters by GetParameters, and a null model becomes a
            // null array.
            return base.ExecuteDataTable(command, model == null ? null : GetParameters(model));
        }

        /// <summary>
        /// 按顺序执行查询操作并返回查询返回的结果集。
        /// </summary>
        /// <typeparam name="T">返回结果集中行的类型。</typeparam>
        /// <param name="command">SQL数据库脚本。</param>
        /// <param name="model">执行查询操作时得到的目标模型实例。</param>
        /// <returns>执行查询操作时得到的结果集。</returns>
        public override IEnumerable<T> ExecuteDataTable<T>(string command, object model)
        {
            if (string.IsNullOrWhiteSpace(command)) throw new ArgumentNullException("command");

            // Goes through the object-model ExecuteDataTable above, so the model becomes
            // parameters before the table is mapped to T[].
            return (IEnumerable<T>)this.Mapper.Map(ExecuteDataTable(command, model), typeof(T).MakeArrayType());
        }

        /// <summary>
        ///  按顺序执行查询操作并返回读取器。
        /// </summary>
        /// <param name="command">Sqlite数据库脚本。</param>
        /// <param name="behavior">执行查询时的参数行为。</param>
        /// <param name="model">执行查询操作时得到的目标模型实例。</param>
        /// <returns>执行查询操作时返回的读取对象。</returns>
        public override DbDataReader ExecuteReader(string command, CommandBehavior behavior, object model)
        {
            if (string.IsNullOrWhiteSpace(command)) throw new ArgumentNullException("command");

            // Only the model conversion happens here. The behavior flag is forwarded to the base
            // call untouched.
            return base.ExecuteReader(command, behavior, model == null ? null : GetParameters(model));
        }

        #endregion

        #region 增删改查

        /// <summary>
        /// 执行查询语句，获取一条具有指定类型主键值的表数据，数据的类型由泛型T指定。
        /// </summary>
        /// <typeparam name="T">要返回数据的类型。</typeparam>
        /// <param name="model">扩展某数据类型，描述该数据在数据表的信息。</param>
        /// <param name="tableName">目标数据表的名称。</param>
        /// <returns>根据指定的类型主键值返回的数据，如果未找到将返回null。</returns>
        /// <exception cref="System.InvalidOperationException">在泛型T中找不到主键信息或获取主键查询配置失败。</exception>
        public override T Get<T>(object model, string tableName = null)
        {
            if (model == null) throw new ArgumentNullException("model");

            // The template for T supplies the default table name and the column list; the
            // primary-key subset drives the Where clause and the ordering.
            var template = Template.Create(typeof(T));

            // An explicit table name wins. A null, empty or whitespace-only one falls back to the
            // template's table name, as in the other CRUD methods.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }

            // Members are read from the model's runtime type, not from T, so the model can be any
            // object with a public property or field for each key name. Names match
            // case-insensitively.
            var members = GetMembers(model.GetType());

            var keys = template.GetColumns().Where(key => key.Primary).ToArray();

            // A type with no primary-key column cannot be looked up by key, so the method fails
            // before any SQL is built.
            if (keys.Length <= 0)
            {
                throw new InvalidOperationException(string.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }

            var parameters = new List<DbParameter>();
            var whereBuilder = new StringBuilder("\r\n Where 1=1 ");
            var orderBuilder = new StringBuilder();

            foreach (var key in keys)
            {
                // Every key needs a matching member on the model; the first missing one throws an
                // exception naming the model type and the key.
                if (!members.ContainsKey(key.Name))
                {
                    throw new InvalidOperationException(string.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, key.Name));
                }

                // A null key value becomes DBNull.Value in GetValue. "= @Id" compared with NULL
                // matches no row in SQL, so the method then returns default(T).
                var value = GetValue(members[key.Name], model);

                // Each key adds one condition on its own line. For example, keys Id and Code give
                // "And [Id] =@Id" and then "And [Code] =@Code" after "Where 1=1".
                whereBuilder.AppendFormat("\r\n And [{1}] ={0}{1}", this.ParameterPrefix, key.Name);
                // Collects the key names into the Order By list, for example "Id,Code,".
                orderBuilder.AppendFormat("{0},", key.Name);

                // The parameter is named after the key column, gets its DbType from Convert and
                // takes its length from the template column.
                parameters.Add(CreateParameter(key.Name, Convert(key.Type), key.Length, value));
            }

            // Keys is non-empty at this point, so the order list always ends with a comma that
            // must be removed before it goes into the SQL.
            if (orderBuilder.Length > 0 && orderBuilder[orderBuilder.Length - 1] == ',')
            {
                orderBuilder.Remove(orderBuilder.Length - 1, 1);
            }

            // For a User table keyed on Id and Code, this yields " Select * From [User] ... Order
            // By Id,Code Desc Limit 1 ". Desc applies only to the last listed column, and Limit 1
            // keeps at most one row.
            var command = string.Format(" Select * From [{0}] {1} Order By {2} Desc Limit 1 ", tableName, whereBuilder.ToString(), orderBuilder.ToString());

            // Calls the base overload directly with the built parameter array, bypassing this
            // class's model-to-parameter overloads.
            var row = base.ExecuteDataRow(command, parameters.ToArray());

            if (row != null) return (T)this.Mapper.Map(row, typeof(T));
            else return default(T);
        }

        /// <summary>
        /// 执行查询操作，查询指定类型的主键在表中是否存在。
        /// </summary>
        /// <typeparam name="T">返回结果集中行的类型。</typeparam>
        /// <param name="model">扩展某数据类型，描述该数据在数据表的信息。</param>
        /// <param name="tableName">目标数据表的名称。</param>
        /// <returns>根据指定的类型主键值如果存在返回true，否则返回false。</returns>
        public override bool Contains<T>(object model, string tableName = null)
        {
            if (model == null) throw new ArgumentNullException("model");

            var template = Template.Create(typeof(T));

            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }

            var members = GetMembers(model.GetType());

            var keys = template.GetColumns().Where(key => key.Primary).ToArray();

            if (keys.Length <= 0)
            {
                throw new InvalidOperationException(string.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }

            var parameters = new List<DbParameter>();
            var whereBuilder = new StringBuilder("\r\n Where 1=1 ");

            foreach (var key in keys)
            {
                if (!members.ContainsKey(key.Name))
                {
                    throw new InvalidOperationException(string.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, key.Name));
                }

                var value = GetValue(members[key.Name], model);

                whereBuilder.AppendFormat("\r\n And [{1}] = {0}{1}", this.ParameterPrefix, key.Name);

                parameters.Add(CreateParameter(key.Name, Convert(key.Type), key.Length, value));
            }

            // For a single key Id, this yields " Select Count(*) From [User] \r\n Where 1=1 \r\n
            // And [Id] = @Id ".
            var command = string.Format(" Select Count(*) From [{0}] {1} ", tableName, whereBuilder.ToString());

            var result = base.ExecuteScalar(command, parameters.ToArray());

            // The scalar's runtime type depends on the provider, so it goes through ToString and
            // int.Parse rather than a cast. Any count above zero counts as present.
            return int.Parse(result.ToString()) > 0 ? true : false;
        }


        /// <summary>
        ///  执行插入操作，插入一条数据到指定的数据表，数据的类型必须扩展自<see cref="IDbModel"/>。
        /// </summary>
        /// <typeparam name="T">要插入数据的类型。</typeparam>
        /// <param name="model">扩展被操作的数据类型，描述该数据在数据表的信息。</param>
        /// <param name="tableName">目标数据表的名称。</param>
        /// <exception cref="System.InvalidOperationException">受影响的行数不等于1。</exception>
        public override void Insert<T>(T model, string tableName = null)
        {
            if (model == null) throw new ArgumentNullException("model");

            var template = Template.Create(typeof(T));

            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }

            // Every template column is inserted, primary keys included, so T must carry values for
            // all of them.
            var columns = template.GetColumns();

            var parameters = new List<DbParameter>();

            var columnBuilder = new StringBuilder();
            var valuesBuilder = new StringBuilder();

            foreach (var column in columns)
            {
                // Each column adds "[Name]," to the column list and "@Name," to the values list,
                // each on a new line, keeping both lists in the same order.
                columnBuilder.AppendFormat("\r\n [{0}],", column.Name);
                valuesBuilder.AppendFormat("\r\n {0}{1},", this.ParameterPrefix, column.Name);

                // Values are read through the column's own member on the model. A null value
                // becomes DBNull.Value, so that column is inserted as NULL.
                var value = GetValue(column.Member, model);

                parameters.Add(CreateParameter(column.Name, Convert(column.Type), column.Length, value));
            }

            // For columns Id and Name, this gives " Insert Into [User] \r\n(\r\n [Id],\r\n
            // [Name]\r\n) \r\nValues \r\n(\r\n @Id,\r\n @Name\r\n) ". The length checks guard the
            // trailing-comma removal when the template has no columns.
            var command = string.Format(" Insert Into [{0}] \r\n({1}\r\n) \r\nValues \r\n({2}\r\n) ", tableName, columnBuilder.Length > 0 ? columnBuilder.Remove(columnBuilder.Length - 1, 1).ToString() : "", valuesBuilder.Length > 0 ? valuesBuilder.Remove(valuesBuilder.Length - 1, 1).ToString() : "");

            // Any affected-row count other than exactly one throws InvalidOperationException
            // naming T. Nothing is returned on success.
            if (base.ExecuteNonQuery(command, parameters.ToArray()) != 1) throw new InvalidOperationException(string.Format("未能成功将类型为{0}的数据插入数据库，返回受影响的行数不等于1。", typeof(T).FullName));
        }


        /// <summary>
        /// 执行更新操作，更新数据表中的数据。
        /// </summary>
        /// <typeparam name="T">模型扩展自<see cref="IDbModel"/>。</typeparam>
        /// <param name="model">扩展被操作的数据类型，描述该数据在数据表的信息。</param>
        /// <param name="tableName">目标数据表的名称。</param>
        /// <returns>执行更新操作时得到的受影响的行数。</returns>
        /// <exception cref="System.InvalidOperationException">在泛型T中找不到主键信息。</exception>
        public override int Update<T>(object model, string tableName = null)
        {
            if (model == null) throw new ArgumentNullException("model");

            var template = Template.Create(typeof(T));

            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }

            // The model may be partial. Key members are required, while non-key members are
            // optional and are matched by name case-insensitively.
            var members = GetMembers(model.GetType());

            var keys = template.GetColumns().Where(key => key.Primary).ToArray();

            if (keys.Length <= 0)
            {
                throw new InvalidOperationException(string.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }

            // The non-primary columns are the candidates for the Set list; keys only ever appear
            // in the Where clause.
            var columns = template.GetColumns().Where(key => !key.Primary).ToArray();

            var keyParameters = new List<DbParameter>();
            var colParameters = new List<DbParameter>();

            var whereBuilder = new StringBuilder("\r\n Where 1=1 ");
            var setBuilder = new StringBuilder();

            foreach (var key in keys)
            {
                // A missing key member throws, as in Get, because without it the Where clause
                // could not single out the row.
                if (!members.ContainsKey(key.Name))
                {
                    throw new InvalidOperationException(string.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, key.Name));
                }

                var value = GetValue(members[key.Name], model);

                whereBuilder.AppendFormat("\r\n And [{1}] = {0}{1}", this.ParameterPrefix, key.Name);
                keyParameters.Add(CreateParameter(key.Name, Convert(key.Type), key.Length, value));
            }

            foreach (var col in columns)
            {
                // Non-key columns the model lacks are skipped. An object carrying only the keys
                // plus some columns therefore updates just those columns and leaves the others
                // unchanged.
                if (!members.ContainsKey(col.Name))
                {
                    continue;
                }

                var value = GetValue(members[col.Name], model);

                if (value == null)
                {
                    value = DBNull.Value;
                }

                // Each included column adds a line such as "[Name] = @Name,"; the trailing comma
                // is removed when the command is formatted.
                setBuilder.AppendFormat("\r\n [{0}] = {1}{0},", col.Name, this.ParameterPrefix);
                colParameters.Add(CreateParameter(col.Name, Convert(col.Type), col.Length, value));
            }

            // For key Id and column Name, this gives " Update [User]\r\n Set \r\n [Name] = @Name
            // \r\n Where 1=1 \r\n And [Id] = @Id ". The where builder is formatted through its
            // ToString.
            var command = string.Format(" Update [{0}]\r\n Set {1} {2} ", tableName, setBuilder.Length > 0 ? setBuilder.Remove(setBuilder.Length - 1, 1).ToString() : "", whereBuilder);

            var parameters = new List<DbParameter>();
            // The combined array lists the key parameters first, then the column parameters.
            parameters.AddRange(keyParameters);
            parameters.AddRange(colParameters);

            // The affected-row count is returned as is. Zero means no row had those key values.
            return base.ExecuteNonQuery(command, parameters.ToArray());
        }


        /// <summary>
        /// 执行删除操作，按照指定的键值删除表数据。
        /// </summary>
        /// <typeparam name="T">模型扩展自<see cref="IDbModel"/>。</typeparam>
        /// <param name="model">扩展被操作的数据类型，描述该数据在数据表的信息。</param>
        /// <param name="tableName">目标数据表的名称。</param>
        /// <returns>执行删除操作时得到的受影响的行数。</returns>
        /// <exception cref="System.InvalidOperationException">在泛型T中找不到值类型主键。</exception>
        public override int Delete<T>(object model, string tableName = null)
        {
            if (model == null) throw new ArgumentNullException("model");

            var template = Template.Create(typeof(T));

            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }

            // Members come from the model's runtime type, so an object holding only the key values
            // is enough for a delete.
            var members = GetMembers(model.GetType());

            var keys = template.GetColumns().Where(key => key.Primary).ToArray();

            if (keys.Length <= 0)
            {
                throw new InvalidOperationException(string.Format("找不到模型{0}中的主键信息。", typeof(T).FullName));
            }

            var parameters = new List<DbParameter>();
            var whereBuilder = new StringBuilder("\r\n Where 1=1 ");

            foreach (var key in keys)
            {
                if (!members.ContainsKey(key.Name))
                {
                    throw new InvalidOperationException(string.Format("类型{0}中找不到名称为{1}的主键信息。", model.GetType().FullName, key.Name));
                }

                // As in Get, a null key value becomes DBNull.Value, and its equality condition
                // then matches no row.
                var value = GetValue(members[key.Name], model);

                whereBuilder.AppendFormat("\r\n And [{1}] = {0}{1}", this.ParameterPrefix, key.Name);

                parameters.Add(CreateParameter(key.Name, Convert(key.Type), key.Length, value));
            }

            // For key Id, this gives " Delete From [User] \r\n Where 1=1 \r\n And [Id] = @Id ".
            // All key conditions are joined with And, so a row must match every part of a
            // composite key.
            var command = string.Format(" Delete From [{0}] {1} ", tableName, whereBuilder.ToString());

            // Returns the number of deleted rows, which is zero when nothing matched.
            return base.ExecuteNonQuery(command, parameters.ToArray());
        }

        #endregion

        #region 查询操作

        /// <summary>
        /// 执行查询操作，将指定的查询条件的数据全部获取。
        /// </summary>
        /// <typeparam name="T">返回结果数据的类型。</typeparam>
        /// <param name="queryModel">查询条件模型实例。</param>
        /// <param name="orderBy">排序列。</param>
        /// <param name="orderType">排序类型。</param>
        /// <param name="display">显示列。</param>
        /// <param name="top">返回条数。</param>
        /// <param name="tableName">目标数据表的名称。</param>
        /// <returns>执行查询操作时得到的结果集。</returns>
        public override IEnumerable<T> Query<T>(object queryModel, string orderBy = null, OrderType orderType = OrderType.Asc, string display = "*", int? top = null, string tableName = null)
        {
            // A null queryModel is accepted here; BuildQueryCommand then yields a bare "Where
            // 1=1", so every row of the table is returned.
            var template = Template.Create(typeof(T));

            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }

            // Passing true makes criteria that are null, DBNull or blank strings add no condition,
            // so unfilled fields of a search model do not filter.
            var queryCommand = this.BuildQueryCommand(template, queryModel, true);

            // A display list that is null, empty or whitespace becomes "*"; otherwise it is
            // written into the SQL text as given.
            var command = string.Format(" Select {0} From [{1}] {2} ", string.IsNullOrWhiteSpace(display) ? "*" : display, tableName, queryCommand.Command);

            if (!string.IsNullOrWhiteSpace(orderBy))
            {
                // The order column text is appended as given. Any OrderType other than Asc
                // produces Desc.
                command = string.Format("{0}\r\n Order By {1} {2} ", command, orderBy, orderType == OrderType.Asc ? "Asc" : "Desc");
            }

            if (top != null)
            {
                // A top value becomes a Limit clause; for example, top = 5 appends "Limit 5",
                // while no top returns all matching rows.
                command = string.Format("{0}\r\n Limit {1} ", command, top.Value);
            }

            var result = base.ExecuteDataTable(command, queryCommand.Parameters);

            // The table is mapped to T[] and returned through the IEnumerable<T> cast.
            return (IEnumerable<T>)this.Mapper.Map(result, typeof(T[]));
        }

        /// <summary>
        /// 执行查询操作，将指定的查询条件的数据按分页返回。
        /// </summary>
        /// <typeparam name="T">返回结果数据的类型。</typeparam>
        /// <param name="pageModel">分页模型扩展自<see cref="IDbPage"/>。</param>
        /// <param name="orderBy">排序列。</param>
        /// <param name="orderType">排序类型。</param>
        /// <param name="display">显示列。</param>
        /// <param name="top">返回条数。</param>
        /// <param name="tableName">目标数据表的名称。</param>
        /// <returns>执行查询操作时得到的结果集。</returns>
        public override IDbPage<T> Paging<T>(IDbPage pageModel, string orderBy, OrderType orderType = OrderType.Asc, string display = "*", int? top = null, string tableName = null)
        {
            if (pageModel == null) throw new ArgumentNullException("pageModel");
            // An order column is required here, unlike in Query.
            if (string.IsNullOrWhiteSpace(orderBy)) throw new ArgumentNullException("orderBy");

            if (pageModel.PageSize <= 0)
            {
                throw new ArgumentOutOfRangeException("PageSize");
            }

            // CurrentIndex is 1-based, so zero or negative values are rejected along with a
            // non-positive page size.
            if (pageModel.CurrentIndex <= 0)
            {
                throw new ArgumentOutOfRangeException("CurrentIndex");
            }

            var template = Template.Create(typeof(T));

            if (string.IsNullOrWhiteSpace(tableName))
            {
                tableName = template.TableName;
            }

            // The page model itself serves as the query model, so its members that carry a query
            // attribute become the filter.
            var queryCommand = this.BuildQueryCommand(template, pageModel, true);

            var command = string.Format(" Select Count(*) TotalRecord From {0}{1} ", tableName, queryCommand.Command);

            // For PageSize 10 and CurrentIndex 3, the offset is 20. With top 25 the limit is
            // max(0, min(10, 25 - 20)) = 5, and on page 4 it drops to max(0, -5) = 0. Without top
            // the limit is always PageSize.
            var pagingCommand = string.Format(" Select {0} From {1}{2} Order By {3} {4} Limit {5} Offset {6}", string.IsNullOrWhiteSpace(display) ? "*" : display, tableName, queryCommand.Command, orderBy, orderType == OrderType.Asc ? "Asc" : "Desc", top == null ? pageModel.PageSize : Math.Max(0, Math.Min(pageModel.PageSize, top.Value - (pageModel.CurrentIndex - 1) * pageModel.PageSize)), pageModel.CurrentIndex == 1 ? 0 : (pageModel.CurrentIndex - 1) * pageModel.PageSize);

            // The count query runs first and shares the filter text and the parameter array with
            // the page query.
            var totalRecord = int.Parse(base.ExecuteScalar(command, queryCommand.Parameters).ToString());

            var result = base.ExecuteDataTable(pagingCommand, queryCommand.Parameters);

            // When top is smaller than the real count, the reported total is capped at top, so the
            // page count covers only the limited set.
            if (top != null && top.Value < totalRecord)
            {
                totalRecord = top.Value;
            }

            // The page count is the total divided by the page size, rounded up. For example, 25
            // records at size 10 gives 2 + 1 = 3 pages, and 0 records gives 0 pages. The mapped
            // rows are passed last.
            return new DbPage<T>(pageModel.PageSize, pageModel.CurrentIndex, totalRecord % pageModel.PageSize == 0 ? totalRecord / pageModel.PageSize : (totalRecord / pageModel.PageSize + 1), totalRecord, (IEnumerable<T>)this.Mapper.Map(result, typeof(T[])));
        }

        #endregion

        /// <summary>
        /// 执行查询操作，按照指定的查询条件生成SQL语句。
        /// </summary>
        /// <param name="template">模型的数据表描述模板。</param>
        /// <param name="queryModel">查询条件模型实例。</param>
        /// <param name="ignoreEmpty">忽略空的查询条件。</param>
        /// <returns>返回表示查询条件的信息。</returns>
        protected virtual QueryCommand BuildQueryCommand(IDbTemplate template, object queryModel, bool ignoreEmpty)
        {
            if (template == null) throw new ArgumentNullException("template");

            // Without a query model there are no conditions, so the clause still has the "1=1"
            // form the callers append after the table name.
            if (queryModel == null)
            {
                return new QueryCommand("\r\n Where 1=1 ", new DbParameter[0]);
            }

            var builder = new StringBuilder("\r\n Where 1=1 ");
            var parameters = new List<DbParameter>();

            // Members of the query model's runtime type are walked; each one can add at most one
            // condition and one parameter.
            var members = GetMembers(queryModel.GetType());

            foreach (var member in members.Values)
            {
                // A column attribute on the member, if present, redirects it to a differently
                // named column; otherwise the member's own name is used.
                var columnAttr = (ColumnAttribute)member.GetCustomAttributes(false).FirstOrDefault(key => typeof(ColumnAttribute).IsAssignableFrom(key.GetType()));

                var columnName = columnAttr == null ? member.Name : columnAttr.ColumnName;

                var column = template.GetColumn(columnName);

                // Members that do not name a column of the template are ignored, so a search model
                // may carry extra fields such as paging data.
                if (column == null)
                {
                    continue;
                }

                var value = GetValue(member, queryModel);

                if (ignoreEmpty)
                {
                    // GetValue turns null into DBNull.Value, so with ignoreEmpty both count as "no
                    // criterion".
                    if (value == null || value == DBNull.Value)
                    {
                        continue;
                    }

                    // Strings that are empty or whitespace-only are treated as empty criteria too.
                    // Other types, such as 0 for an int, are not.
                    if (value.GetType() == typeof(string) && string.IsNullOrWhiteSpace(value.ToString()))
                    {
                        continue;
                    }
                }

                var queryAttr = (QueryAttribute)member.GetCustomAttributes(false).Where(key => typeof(QueryAttribute).IsAssignableFrom(key.GetType())).FirstOrDefault();

                // A member with a column but no query attribute adds no condition.
                if (queryAttr == null)
                {
                    continue;
                }

                if (queryAttr.Type == QueryType.Equal)
                {
                    // The placeholder and parameter use the member name while the condition uses
                    // the column name. For example, member UserName mapped to column name gives
                    // "[name] = @UserName".
                    builder.AppendFormat("\r\n And [{0}] = {1}{2} ", column.Name, this.ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, value));
                }
                else if (queryAttr.Type == QueryType.NotEqual)
                {
                    builder.AppendFormat("\r\n And [{0}] != {1}{2} ", column.Name, this.ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, value));
                }
                else if (queryAttr.Type == QueryType.Greater)
                {
                    builder.AppendFormat("\r\n And [{0}] > {1}{2} ", column.Name, this.ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, value));
                }
                else if (queryAttr.Type == QueryType.GreaterOrEqual)
                {
                    builder.AppendFormat("\r\n And [{0}] >= {1}{2} ", column.Name, this.ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, value));
                }
                else if (queryAttr.Type == QueryType.Less)
                {
                    builder.AppendFormat("\r\n And [{0}] < {1}{2} ", column.Name, this.ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, value));
                }
                else if (queryAttr.Type == QueryType.LessOrEqual)
                {
                    builder.AppendFormat("\r\n And [{0}] <= {1}{2} ", column.Name, this.ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, value));
                }
                else if (queryAttr.Type == QueryType.Like)
                {
                    // Plain Like passes the value unchanged, so any wildcards must already be
                    // inside it.
                    builder.AppendFormat("\r\n And [{0}] Like {1}{2} ", column.Name, this.ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, value));
                }
                else if (queryAttr.Type == QueryType.FullLike)
                {
                    builder.AppendFormat("\r\n And [{0}] Like {1}{2} ", column.Name, this.ParameterPrefix, member.Name);
                    // FullLike wraps the value as "%value%", so "ab" becomes "%ab%". The length
                    // grows by 2 to fit the two added characters.
                    parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length + 2, string.Format("%{0}%", value.ToString())));
                }
                else if (queryAttr.Type == QueryType.LeftLike)
                {
                    builder.AppendFormat("\r\n And [{0}] Like {1}{2} ", column.Name, this.ParameterPrefix, member.Name);
                    // LeftLike puts a single "%" in front, so "ab" becomes "%ab" and matches
                    // values ending in "ab". The length grows by 1.
                    parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length + 1, string.Format("%{0}", value.ToString())));
                }
                else if (queryAttr.Type == QueryType.RightLike)
                {
                    builder.AppendFormat("\r\n And [{0}] Like {1}{2} ", column.Name, this.ParameterPrefix, member.Name);
                    // RightLike appends "%", so "ab" becomes "ab%" and matches values starting
                    // with "ab".
                    parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length + 1, string.Format("{0}%", value.ToString())));
                }
                else if (queryAttr.Type == QueryType.NotLike)
                {
                    builder.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", column.Name, this.ParameterPrefix, member.Name);
                    // NotLike negates the match and passes the value's string form without added
                    // wildcards.
                    parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length, string.Format("{0}", value.ToString())));
                }
                else if (queryAttr.Type == QueryType.NotFullLike)
                {
                    builder.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", column.Name, this.ParameterPrefix, member.Name);
                    // The Not variants use the same wrapping and length increase as their positive
                    // forms, under "Not Like".
                    parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length + 2, string.Format("%{0}%", value.ToString())));
                }
                else if (queryAttr.Type == QueryType.NotLeftLike)
                {
                    builder.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", column.Name, this.ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length + 1, string.Format("%{0}", value.ToString())));
                }
                else if (queryAttr.Type == QueryType.NotRightLike)
                {
                    builder.AppendFormat("\r\n And [{0}] Not Like {1}{2} ", column.Name, this.ParameterPrefix, member.Name);
                    parameters.Add(CreateParameter(member.Name, Convert(column.Type), column.Length + 1, string.Format("{0}%", value.ToString())));
                }
            }

            // A QueryType not handled above adds neither text nor parameter.
            return new QueryCommand(builder.ToString(), parameters.ToArray());
        }


        #region 辅助方法

        /// <summary>
        /// 按照指定的模型生成查询命令参数。
        /// </summary>
        /// <param name="model">实例模型。</param>
        /// <returns>返回生成的查询命令参数。</returns>
        protected virtual DbParameter[] GetParameters(object model)
        {
            if (model == null) throw new ArgumentNullException("model");

            // Members come from the runtime type; a property and a field whose names differ only
            // in case collapse into one parameter.
            var members = GetMembers(model.GetType());

            var parameters = new List<DbParameter>();

            foreach (var member in members.Values)
            {
                Type type = null;

                // The declared type, not the runtime value, chooses the DbType, so a null value
                // still gets a typed parameter.
                if (member is PropertyInfo)
                {
                    type = ((PropertyInfo)member).PropertyType;
                }
                else if (member is FieldInfo)
                {
                    type = ((FieldInfo)member).FieldType;
                }

                // The length is passed as 0 because a plain model carries no column length
                // information.
                parameters.Add(CreateParameter(member.Name, Convert(type), 0, GetValue(member, model)));
            }

            return parameters.ToArray();
        }

        /// <summary>
        /// 获取指定类型的字段和属性的信息。
        /// </summary>
        /// <param name="type">指定的类型。</param>
        /// <returns>返回类型的字段和属性的信息。</returns>
        protected virtual IDictionary<string, MemberInfo> GetMembers(Type type)
        {
            if (type == null) throw new ArgumentNullException("type");

            // The comparer makes lookups such as "id" and "Id" hit the same entry, which Get,
            // Update and Delete rely on when matching template key names.
            var dictionary = new Dictionary<string, MemberInfo>(StringComparer.OrdinalIgnoreCase);

            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);

            var members = new List<MemberInfo>();
            // Properties are added before fields, so on a case-insensitive name clash the field
            // replaces the property.
            members.AddRange(properties);
            members.AddRange(fields);

            foreach (var member in members)
            {
                // A clash is handled by removing the earlier entry, because Add would throw on a
                // duplicate key; the member added later wins.
                if (dictionary.ContainsKey(member.Name))
                {
                    dictionary.Remove(member.Name);
                }

                dictionary.Add(member.Name, member);
            }

            return dictionary;
        }

        /// <summary>
        /// 获取属性或字段的值。
        /// </summary>
        /// <param name="member">描述方法的信息。</param>
        /// <param name="model">实例模型。</param>
        /// <returns>返回属性的值。</returns>
        public virtual object GetValue(MemberInfo member, object model)
        {
            if (member == null) throw new ArgumentNullException("member");

            if (model == null) throw new ArgumentNullException("model");

            object result = null;

            // Properties are read through the indexer-less getter. Anything that is not a property
            // is treated as a field.
            if (member is PropertyInfo)
            {
                result = ((member as PropertyInfo).GetValue(model, null));
            }
            else
            {
                result = (member as FieldInfo).GetValue(model);
            }

            // Null is turned into DBNull.Value, so callers receive DBNull for every missing value
            // and can hand it straight to a parameter.
            if (result == null) result = DBNull.Value;

            return result;
        }

        /// <summary>
        /// 转换类型转换为对应的数据库类型。
        /// </summary>
        /// <param name="type">要转换的类型。</param>
        /// <returns>返回数据库类型。</returns>
        protected virtual DbType Convert(Type type)
        {
            if (type == null) throw new ArgumentNullException("type");

            // Each numeric, date and boolean type maps to the same DbType whether or not it is
            // nullable; for example, int and int? both map to Int32.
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
                return DbType.DateTime;
            }
            else if (type == typeof(string))
            {
                return DbType.String;
            }
            else if (type == typeof(byte) || type == typeof(byte?))
            {
                return DbType.Byte;
            }
            else if (type == typeof(byte[]))
            {
                // A byte array maps to Binary, while a single byte or byte? maps to Byte.
                return DbType.Binary;
            }
            else if (type == typeof(bool) || type == typeof(bool?))
            {
                return DbType.Boolean;
            }
            else
            {
                // Any type not listed, such as Guid, char or an enum, falls back to String.
                return DbType.String;
            }
        }

        #endregion
    }
}
