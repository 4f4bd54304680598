namespace Origin.Command {

    /// <summary>
    /// 命令
    /// </summary>
    public interface ICommand {

        /// <summary>
        /// 命令编号
        /// </summary>
        string CommandId {
            // The identifier that a command context reports as its CommandId.
            get;
        }

    }

}
