namespace Origin.Command {

    /// <summary>
    /// 命令服务
    /// </summary>
    public interface ICommandService {

        /// <summary>
        /// 匹配
        /// </summary>
        /// <typeparam name="TCommand">命令类型</typeparam>
        /// <param name="command">命令</param>
        /// <returns>是否匹配</returns>
        bool IsMatch<TCommand>(TCommand command) where TCommand : ICommand;

        /// <summary>
        /// 发送命令
        /// </summary>
        /// <typeparam name="TCommand">命令类型</typeparam>
        /// <param name="command">命令实例</param>
        /// <returns>命令结果</returns>
        ICommandResult Send<TCommand>(TCommand command) where TCommand : ICommand;

    }

}
