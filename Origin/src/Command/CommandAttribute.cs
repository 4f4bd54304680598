using System;

namespace Origin.Command
{
    /// <summary>
    /// 命令标记
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false)]
    public class CommandAttribute : Attribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="caption">命令标题</param>
        public CommandAttribute(string caption)
        {
            this.Caption = caption;
        }

        /// <summary>
        /// 命令标题
        /// </summary>
        public string Caption { get; set; }
    }
}
