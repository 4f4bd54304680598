using System;

namespace Origin.Command {

    /// <summary>
    /// 命令上下文
    /// </summary>
    /// <typeparam name="TCommand">命令类型</typeparam>
    public interface ICommandContext<TCommand> where TCommand : ICommand {

        /// <summary>
        /// 命令编号
        /// </summary>
        string CommandId {
            // Taken from the command held in Command.
            get;
        }

        /// <summary>
        /// 命令名称
        /// </summary>
        string CommandName {
            get;
        }

        /// <summary>
        /// 命令标题
        /// </summary>
        string CommandCaption {
            get;
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        DateTime StartTime {
            // The start time is settable, so the code that runs the command can record when it
            // began.
            get;
            set;
        }

        /// <summary>
        /// 命令类型
        /// </summary>
        Type CommandType {
            // The runtime type of the command.
            get;
        }

        /// <summary>
        /// 命令处理类型
        /// </summary>
        Type CommandHandler {
            // This is the type of the handler, not an instance of it.
            get;
        }

        /// <summary>
        /// 命令实例
        /// </summary>
        TCommand Command {
            get;
        }

        /// <summary>
        /// 完毕时间
        /// </summary>
        DateTime EndTime {
            // Set together with StartTime to give how long the command took.
            get;
            set;
        }

        /// <summary>
        /// 命令结果
        /// </summary>
        ICommandResult CommandResult {
            // Stays empty until the handler has produced a result.
            get;
            set;
        }

        /// <summary>
        /// 命令数据
        /// </summary>
        ICommandDictionary Data {
            // Data passed between the stages of handling this one command.
            get;
        }

        /// <summary>
        /// 异常
        /// </summary>
        Exception Exception {
            // Set when handling fails, and OnException reads it.
            get;
            set;
        }

    }

}
