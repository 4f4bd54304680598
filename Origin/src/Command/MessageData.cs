using System;

namespace Origin.Command
{
    /// <summary>
    /// 消息队列中的命令数据
    /// </summary>
    public class MessageData
    {
        /// <summary>
        /// 命令类型的程序集限定名
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 命令的 JSON 数据
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime Time { get; set; }
    }
}
