namespace Origin.Command
{
    /// <summary>
    /// 经由消息队列发送的命令
    /// </summary>
    public interface IMessageCommand : ICommand
    {
    }
}
