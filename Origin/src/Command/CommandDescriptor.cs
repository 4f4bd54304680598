/*
 * Plain data holder implementing ICommandDescriptor: a command's name, caption, type and handler
 * type, all freely settable.
 */
using System;

namespace Origin.Command
{
    /// <summary>
    /// 命令描述
    /// </summary>
    public class CommandDescriptor : ICommandDescriptor
    {
        public string CommandName { get; set; }

        public string CommandCaption { get; set; }

        public Type CommandType { get; set; }

        public Type CommandHandler { get; set; }
    }
}
