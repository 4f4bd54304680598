/*
 * Plain data holder for a command's outcome: success flag, message and time, with no checks.
 */
using System;

namespace Origin.Command
{
    /// <summary>
    /// 命令执行结果
    /// </summary>
    public class CommandResult : ICommandResult
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public DateTime Time { get; set; }
    }
}
