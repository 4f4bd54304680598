using System;
using System.Data.Common;

namespace Origin.Data
{
    /// <summary>
    /// 查询命令。
    /// </summary>
    public class QueryCommand
    {
        /// <summary>
        /// 初始化类。
        /// </summary>
        /// <param name="command">命令语句。</param>
        /// <param name="parameters">命令参数。</param>
        /// <exception cref="System.ArgumentNullException">
        /// 参数<paramref name="command"/>或<paramref name="parameters"/>为空引用。
        /// </exception>
        public QueryCommand(string command, DbParameter[] parameters)
        {
            // A blank or whitespace-only command is reported as ArgumentNullException, not
            // ArgumentException.
            if (string.IsNullOrWhiteSpace(command))
                throw new System.ArgumentNullException("command");
            // An empty array is accepted for a command with no parameters. Only null is rejected.
            if (parameters == null)
                throw new System.ArgumentNullException("parameters");
            this.Command = command;
            this.Parameters = parameters;
        }

        /// <summary>
        /// 获取或设置命令语句。
        /// </summary>
        public string Command
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置命令参数。
        /// </summary>
        public DbParameter[] Parameters
        {
            get;
            set;
        }
    }
}
