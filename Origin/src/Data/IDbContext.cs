using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Origin.Data
{

    /// <summary>
    /// 数据库上下文
    /// </summary>
    public interface IDbContext : IDisposable
    {

        /// <summary>
        /// 模板工厂
        /// </summary>
        IDbTemplateFactory Template {
            // Builds a table template for a model type.
            get;
            set;
        }

        /// <summary>
        /// 数据映射器
        /// </summary>
        IDbMapper Mapper {
            // Maps rows to model objects.
            get;
            set;
        }

        /// <summary>
        /// 数据监听器
        /// </summary>
        IDbListener[] Listeners {
            // The listeners receive this context together with the records of a transaction.
            get;
            set;
        }

        /// <summary>
        /// 执行超时
        /// </summary>
        int CommandTimeout {
            // The time allowed for each command to run. ADO.NET measures CommandTimeout in
            // seconds.
            get;
            set;
        }

        /// <summary>
        /// 打开
        /// </summary>
        void Open();

        /// <summary>
        /// 关闭
        /// </summary>
        void Close();

        /// <summary>
        /// 开始事务
        /// </summary>
        void Begin();

        /// <summary>
        ///  开始事务
        /// </summary>
        /// <param name="level">指定事务隔离级别</param>
        void Begin(IsolationLevel level);

        /// <summary>
        /// 提交事务
        /// </summary>
        void Commit();

        /// <summary>
        /// 回滚事务
        /// </summary>
        void Rollback();

        /// <summary>
        /// 创建参数
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="type">数据类型</param>
        /// <param name="size">大小</param>
        /// <param name="value">值</param>
        /// <returns>数据库参数</returns>
        DbParameter CreateParameter(string name, DbType type, int size, object value);

        /// <summary>
        /// 创建参数
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="type">数据类型</param>
        /// <param name="direction">输入或者输出</param>
        /// <param name="size">大小</param>
        /// <param name="value">值</param>
        /// <returns>数据库参数</returns>
        DbParameter CreateParameter(string name, DbType type, ParameterDirection direction, int size, object value);

        /// <summary>
        /// 创建参数
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="type">请求数据类型</param>
        /// <param name="direction">是只读参数，只读输出参数，输出参数，输入\输出参数还是返回值参数</param>
        /// <param name="isNullable">能接受空值？</param>
        /// <param name="size">命令参数的最大长度（以字节为单位）</param>
        /// <param name="sourceColumn">映射到此参数值对应的源表列名</param>
        /// <param name="sourceColumnNullMapping">参数引用的源列允许名？</param>
        /// <param name="version">映射到 System.Data.DataRowVersion.Current、System.Data.DataRowVersion.Default、System.Data.DataRowVersion.Original 或 System.Data.DataRowVersion.Proposed</param>
        /// <param name="value">参数的值</param>
        /// <returns>数据库参数</returns>
        DbParameter CreateParameter(string name, DbType type, ParameterDirection direction, bool isNullable, int size, string sourceColumn, bool sourceColumnNullMapping, DataRowVersion version, object value);

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <param name="command">命令</param>
        /// <returns>影响行数</returns>
        int ExecuteNonQuery(string command);

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="parameters">参数</param>
        /// <returns>影响行数</returns>
        int ExecuteNonQuery(string command, DbParameter[] parameters);

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="model">数据模型</param>
        /// <returns>影响行数</returns>
        int ExecuteNonQuery(string command, object model);

        /// <summary>
        /// 执行查询，并返回查询结果集中的第一行第一列的值
        /// </summary>
        /// <param name="command">命令</param>
        /// <returns>返回结果</returns>
        object ExecuteScalar(string command);

        /// <summary>
        /// 执行查询，并返回查询结果集中的第一行第一列的值
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="command">命令</param>
        /// <returns>返回结果</returns>
        T ExecuteScalar<T>(string command);

        /// <summary>
        /// 执行查询，并返回查询结果集中的第一行第一列的值
        /// </summary>
        /// <param name="commandText">命令</param>
        /// <param name="parameters">参数</param>
        /// <returns>返回结果</returns>
        object ExecuteScalar(string commandText, DbParameter[] parameters);

        /// <summary>
        /// 执行查询，并返回查询结果集中的第一行第一列的值
        /// </summary>
        /// <typeparam name="T">返回结果</typeparam>
        /// <param name="commandText">命令</param>
        /// <param name="parameters">参数</param>
        T ExecuteScalar<T>(string commandText, DbParameter[] parameters);

        /// <summary>
        /// 执行查询，并返回查询结果集中的第一行第一列的值
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="model">数据模型</param>
        /// <returns>返回结果</returns>
        object ExecuteScalar(string command, object model);

        /// <summary>
        /// 执行查询，并返回查询结果集中的第一行第一列的值
        /// </summary>
        /// <typeparam name="T">返回类型</typeparam>
        /// <param name="command">命令</param>
        /// <param name="model">数据模型</param>
        /// <returns>返回结果</returns>
        T ExecuteScalar<T>(string command, object model);

        /// <summary>
        /// 执行查询，并返回查询结果
        /// </summary>
        /// <param name="command">命令</param>
        /// <returns>查询结果</returns>
        DataRow ExecuteDataRow(string command);

        /// <summary>
        /// 执行查询，并返回查询结果
        /// </summary>
        /// <param name="command">命令</param>
        /// <returns>查询结果</returns>
        T ExecuteDataRow<T>(string command);

        /// <summary>
        /// 执行查询，并返回查询结果
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="parameters">参数</param>
        /// <returns>查询结果</returns>
        DataRow ExecuteDataRow(string command, DbParameter[] parameters);

        /// <summary>
        /// 执行查询，并返回查询结果
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="parameters">参数</param>
        /// <returns>查询结果</returns>
        T ExecuteDataRow<T>(string command, DbParameter[] parameters);

        /// <summary>
        /// 执行查询，并返回查询结果
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="model">数据模型</param>
        /// <returns>查询结果</returns>
        DataRow ExecuteDataRow(string command, object model);

        /// <summary>
        /// 执行查询，并返回查询结果
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="model">数据模型</param>
        /// <returns>查询结果</returns>
        T ExecuteDataRow<T>(string command, object model);

        /// <summary>
        /// 执行查询，并返回查询结果
        /// </summary>
        /// <param name="command">命令</param>
        /// <returns>查询结果</returns>
        DataTable ExecuteDataTable(string command);

        /// <summary>
        /// 执行查询，并返回查询结果
        /// </summary>
        /// <param name="command">命令</param>
        /// <returns>查询结果</returns>
        IEnumerable<T> ExecuteDataTable<T>(string command);

        /// <summary>
        /// 执行查询，并返回查询结果
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="parameters">参数</param>
        /// <returns>查询结果</returns>
        DataTable ExecuteDataTable(string command, DbParameter[] parameters);

        /// <summary>
        /// 执行查询，并返回查询结果
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="parameters">参数</param>
        /// <returns>查询结果</returns>
        IEnumerable<T> ExecuteDataTable<T>(string command, DbParameter[] parameters);

        /// <summary>
        /// 执行查询，并返回查询结果
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="model">数据模型</param>
        /// <returns>查询结果</returns>
        DataTable ExecuteDataTable(string command, object model);

        /// <summary>
        /// 执行查询，并返回查询结果
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="model">数据模型</param>
        /// <returns>查询结果</returns>
        IEnumerable<T> ExecuteDataTable<T>(string command, object model);

        /// <summary>
        /// 执行查询，并返回查询结果
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="behavior">命令行为</param>
        /// <returns>数据库读取器</returns>
        DbDataReader ExecuteReader(string command, CommandBehavior behavior);

        /// <summary>
        /// 执行查询，并返回查询结果
        /// </summary>
        /// <param name="commandText">命令</param>
        /// <param name="behavior">命令行为</param>
        /// <param name="parameters">参数</param>
        /// <returns>数据库读取器</returns>
        DbDataReader ExecuteReader(string commandText, CommandBehavior behavior, DbParameter[] parameters);

        /// <summary>
        /// 执行查询，并返回查询结果
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="behavior">命令行为</param>
        /// <param name="model">数据模型</param>
        /// <returns>数据库读取器</returns>
        DbDataReader ExecuteReader(string command, CommandBehavior behavior, object model);

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="model">数据模型</param>
        /// <param name="tableName">表名</param>
        /// <returns>数据模型</returns>
        T Get<T>(object model, string tableName = null);

        /// <summary>
        /// 检查数据存在
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="model">数据模型</param>
        /// <param name="tableName">表名</param>
        /// <returns>检查结果</returns>
        bool Contains<T>(object model, string tableName = null);

        /// <summary>
        /// 新增数据
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="model">数据模型</param>
        /// <param name="tableName">表名</param>
        void Insert<T>(T model, string tableName = null);

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="model">数据模型</param>
        /// <param name="tableName">表名</param>
        /// <returns>影响行数</returns>
        int Update<T>(object model, string tableName = null);

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="model">数据模型</param>
        /// <param name="tableName">表名</param>
        /// <returns>影响行数</returns>
        int Delete<T>(object model, string tableName = null);

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="queryModel">查询数据模型</param>
        /// <param name="orderBy">排序字段</param>
        /// <param name="orderType">排序类型</param>
        /// <param name="display">显示字段</param>
        /// <param name="top">显示条数</param>
        /// <param name="tableName">表名</param>
        /// <returns>检索结果</returns>
        IEnumerable<T> Query<T>(object queryModel, string orderBy = null, OrderType orderType = OrderType.Asc, string display = "*", int? top = null, string tableName = null);

        /// <summary>
        /// 分页
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="pageModel">分页模型</param>
        /// <param name="orderBy">排序字段</param>
        /// <param name="orderType">排序类型</param>
        /// <param name="display">显示字段</param>
        /// <param name="top">显示条数</param>
        /// <param name="tableName">表名</param>
        /// <returns>检索结果</returns>
        IDbPage<T> Paging<T>(IDbPage pageModel, string orderBy, OrderType orderType = OrderType.Asc, string display = "*", int? top = null, string tableName = null);

    }

}
