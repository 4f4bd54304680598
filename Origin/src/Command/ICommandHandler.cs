using System;

namespace Origin.Command {

    /// <summary>
    /// 命令处理器
    /// </summary>
    /// <typeparam name="TCommand">命令类型</typeparam>
    public interface ICommandHandler<TCommand> : IDisposable where TCommand : ICommand {

        /// <summary>
        /// 命令初始化
        /// </summary>
        /// <param name="context">命令上下文</param>
        void Initialize(ICommandContext<TCommand> context);

        /// <summary>
        /// 命令验证
        /// </summary>
        /// <param name="context">命令上下文</param>
        void OnValidation(ICommandContext<TCommand> context);

        /// <summary>
        /// 处理命令
        /// </summary>
        /// <param name="command">命令</param>
        /// <returns>命令结果</returns>
        ICommandResult Handle(TCommand command);

        /// <summary>
        /// 命令完毕
        /// </summary>
        /// <param name="context">命令上下文</param>
        void OnComplate(ICommandContext<TCommand> context);

        /// <summary>
        /// 命令异常
        /// </summary>
        /// <param name="context">命令上下文</param>
        void OnException(ICommandContext<TCommand> context);

    }

}
