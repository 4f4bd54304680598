/*
 * Holds the state of a single command dispatch. The command and the descriptor's name, caption,
 * command type and handler type are copied in at construction; the sender and handler later fill
 * in the start and end times, the result, any exception and the shared Data bag. Data is created
 * on its first read.
 */
using System;

namespace Origin.Command
{
    /// <summary>
    /// 命令上下文
    /// </summary>
    public class CommandContext<TCommand> : ICommandContext<TCommand> where TCommand : ICommand
    {
        public CommandContext(ICommandDescriptor descriptor, TCommand command)
        {
            // Both arguments are required, because every identifying property below is copied from
            // one or the other.
            if (descriptor == null)
            {
                throw new ArgumentNullException("descriptor");
            }

            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Only CommandId comes from the command itself; the name, caption and types all come
            // from the descriptor.
            CommandId = command.CommandId;
            CommandName = descriptor.CommandName;
            CommandCaption = descriptor.CommandCaption;
            CommandType = descriptor.CommandType;
            CommandHandler = descriptor.CommandHandler;
            Command = command;
        }

        /// <summary>
        /// 命令ID
        /// </summary>
        public string CommandId { get; protected set; }

        /// <summary>
        /// 命令名称
        /// </summary>
        public string CommandName { get; protected set; }

        /// <summary>
        /// 命令标题
        /// </summary>
        public string CommandCaption { get; protected set; }

        /// <summary>
        /// 命令类型
        /// </summary>
        public Type CommandType { get; protected set; }

        /// <summary>
        /// 命令处理程序类型
        /// </summary>
        public Type CommandHandler { get; protected set; }

        /// <summary>
        /// 命令
        /// </summary>
        public TCommand Command { get; protected set; }

        /// <summary>
        /// 命令执行开始时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 命令执行结束时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 命令执行结果
        /// </summary>
        public ICommandResult CommandResult { get; set; }

        /// <summary>
        /// 上下文数据
        /// </summary>
        private ICommandDictionary data;

        /// <summary>
        /// 上下文数据
        /// </summary>
        public ICommandDictionary Data
        {
            get
            {
                // The dictionary is created on the first read of Data, so a dispatch that never
                // touches Data allocates none.
                if (data == null)
                {
                    data = new CommandDictionary();
                }
                return data;
            }
        }

        /// <summary>
        /// 异常
        /// </summary>
        public Exception Exception { get; set; }
    }
}
