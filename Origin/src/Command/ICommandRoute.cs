namespace Origin.Command {

    /// <summary>
    /// 命令路由
    /// </summary>
    public interface ICommandRoute {

        /// <summary>
        /// 路由
        /// </summary>
        /// <typeparam name="T">命令</typeparam>
        /// <param name="command">命令实例</param>
        /// <returns>命令服务</returns>
        ICommandService Route<T>(T command) where T : ICommand;

    }

}
