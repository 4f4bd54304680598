using System;

namespace Origin.Command {

    /// <summary>
    /// 命令描述
    /// </summary>
    public interface ICommandDescriptor {

        /// <summary>
        /// 命令名称
        /// </summary>
        string CommandName {
            // Name, caption and types are all settable so that the descriptor can be filled in
            // from configuration or reflection.
            get;
            set;
        }

        /// <summary>
        /// 命令标题
        /// </summary>
        string CommandCaption {
            get;
            set;
        }

        /// <summary>
        /// 命令类型
        /// </summary>
        Type CommandType {
            get;
            set;
        }

        /// <summary>
        /// 命令处理类型
        /// </summary>
        Type CommandHandler {
            get;
            set;
        }

    }

}
