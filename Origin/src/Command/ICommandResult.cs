using System;

namespace Origin.Command {

    /// <summary>
    /// 命令结果
    /// </summary>
    public interface ICommandResult {

        /// <summary>
        /// 命令成功
        /// </summary>
        bool Success {
            // Success and Message are settable so that a handler can fill in the result.
            get;
            set;
        }

        /// <summary>
        /// 命令结果
        /// </summary>
        string Message {
            get;
            set;
        }

        /// <summary>
        /// 生成时间
        /// </summary>
        DateTime Time {
            // The time at which the result was made.
            get;
            set;
        }

    }

}
