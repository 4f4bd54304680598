/*
 * Sends commands to an MSMQ queue instead of handling them in process. IsMatch accepts only
 * commands that implement IMessageCommand. Send still requires a registered handler, found through
 * the inherited descriptor scan, but uses it only for OnValidation. It then posts a MessageData
 * body holding the command type name and the JSON-serialized command, and reports success once the
 * message is queued.
 */
using System;
using System.Collections.Generic;
using System.Messaging;

namespace Origin.Command
{
    /// <summary>
    /// 基于消息队列命令代理
    /// </summary>
    public class MessageCommandProxy : CommandServiceBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="path"></param>
        public MessageCommandProxy(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // The queue is opened after the base constructor has finished scanning assemblies for
            // descriptors.
            Queue = new MessageQueue(path);
            // The XML formatter is told the MessageData type so it can serialize that body type.
            Queue.Formatter = new XmlMessageFormatter(new Type[] { typeof(MessageData) });
        }

        /// <summary>
        /// 消息队列
        /// </summary>
        protected MessageQueue Queue { get; set; }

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

            //实现IMessageCommand接口的命令转发到消息队列
            if (command is IMessageCommand)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 发送命令
        /// </summary>
        /// <typeparam name="TCommand"></typeparam>
        /// <param name="command"></param>
        /// <returns></returns>
        public override ICommandResult Send<TCommand>(TCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            Type commandType = typeof(TCommand);
            if (!Descriptors.ContainsKey(commandType))
            {
                throw new InvalidOperationException(string.Format("找不到与类型{0}对应的命令处理提供程序。", commandType.FullName));
            }

            var descriptor = Descriptors[commandType];
            var context = BuildContext(descriptor, command);

            // Only OnValidation is called on the handler; Initialize, Handle, OnException and
            // OnComplate are not. The context gets no start or end times.
            using (var handler = (ICommandHandler<TCommand>)Activator.CreateInstance(descriptor.CommandHandler))
            {
                try
                {
                    //验证命令
                    handler.OnValidation(context);

                    //发送命令
                    Message msg = new Message
                            {
                                Label = command.GetType().Name,
                                Body = new MessageData
                                {
                                    Type = typeof(TCommand).AssemblyQualifiedName,
                                    Data = SerializeHelper.JsonSerialize(command, 1024000, null),
                                    Time = DateTime.Now
                                }
                            };
                    // Label uses the runtime type name, while MessageData.Type records the
                    // compile-time TCommand as an assembly-qualified name; the two differ when a
                    // derived command is sent as its base type.
                    Queue.Send(msg);

                    // Success here means the message was queued, not that the command was handled.
                    return new CommandResult
                        {
                            Success = true,
                            Time = DateTime.Now
                        };
                }
                catch (Exception ex)
                {
                    try
                    {
                        // Validation, serialization and queue failures all become a failed result
                        // with the exception's message, which is stored on the context and
                        // returned.
                        context.CommandResult = new CommandResult { Success = false, Message = ex.Message, Time = DateTime.Now };
                    }
                    catch { }
                    return context.CommandResult;
                }
            }
        }
    }
}
