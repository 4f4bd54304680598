using System;

namespace Origin.Command
{
    /// <summary>
    /// 命令服务
    /// </summary>
    public class CommandService : CommandServiceBase
    {/// <summary>
        /// 构造函数
        /// </summary>
        public CommandService()
        {
        }

        /// <summary>
        /// 命令是否匹配
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="command"></param>
        /// <returns></returns>
        public override bool IsMatch<T>(T command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            //匹配所有命令类型
            if (command != null)
            {
                // This service accepts every command that is not null.
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
