/*
 * At construction, scans the loaded assemblies for concrete types that implement
 * ICommandHandler<T> and maps each command type T to a descriptor naming its handler type. Send
 * looks up the descriptor by the compile-time TCommand and creates a new handler through its
 * parameterless constructor. It then runs Initialize, OnValidation and Handle in that order. A
 * failure becomes a failed CommandResult passed to the handler's OnException, and OnComplate runs
 * in finally before the handler is disposed. Exceptions thrown by those hooks go to the virtual
 * OnException, which is empty here, and any exception it throws is swallowed. Subclasses provide
 * IsMatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Origin.Command
{
    /// <summary>
    /// 命令服务抽象类
    /// </summary>
    public abstract class CommandServiceBase : ICommandService
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CommandServiceBase()
        {
            // GetDescriptors is virtual and is called from the constructor. An override runs
            // before the derived constructor body, so it cannot rely on fields that body sets.
            Descriptors = GetDescriptors();
        }

        /// <summary>
        /// 命令描述信息字典
        /// </summary>
        protected virtual IDictionary<Type, ICommandDescriptor> Descriptors { get; set; }

        /// <summary>
        /// 获取命令描述信息字典
        /// </summary>
        /// <returns></returns>
        protected virtual IDictionary<Type, ICommandDescriptor> GetDescriptors()
        {
            IDictionary<Type, ICommandDescriptor> dictionary = new Dictionary<Type, ICommandDescriptor>();

            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
            {
                // The filter is a plain name-prefix check, so any assembly whose name starts with
                // "System", "Microsoft" or "mscorlib" is skipped.
                if (assembly.FullName.StartsWith("System") || assembly.FullName.StartsWith("Microsoft") || assembly.FullName.StartsWith("mscorlib"))
                {
                    continue;
                }

                var types = assembly.GetTypes();
                foreach (var type in types)
                {
                    if (type.FullName.StartsWith("System") || type.FullName.StartsWith("Microsoft")
                        || type.FullName.StartsWith("mscorlib") || type.IsInterface || type.IsAbstract)
                    {
                        continue;
                    }

                    // Only interfaces built from ICommandHandler<> count. A class with none is
                    // skipped, and a class with more than one throws below.
                    var handlerTypes = type.GetInterfaces()
                              .Where(key => key.IsGenericType && key.GetGenericTypeDefinition() == typeof(ICommandHandler<>))
                              .ToArray();

                    if (handlerTypes.Length == 0)
                    {
                        continue;
                    }

                    if (handlerTypes.Length > 1)
                    {
                        throw new InvalidOperationException(string.Format("类型为{0}的命令处理提供程序继承自多个ICommandHandler接口。", type.FullName));
                    }

                    // The command type is the interface's generic argument. For example, a handler
                    // implementing ICommandHandler<CreateOrder> is registered under CreateOrder.
                    var commandType = handlerTypes[0].GetGenericArguments()[0];
                    // Only attributes declared directly on the command type are read, because
                    // inherit is false. The first CommandAttribute, or a subclass of it, supplies
                    // the caption; otherwise the type name is used.
                    var commandAttribute = (CommandAttribute)commandType.GetCustomAttributes(false)
                                        .Where(key => typeof(CommandAttribute).IsAssignableFrom(key.GetType())).FirstOrDefault();

                    ICommandDescriptor descriptor = new CommandDescriptor();
                    descriptor.CommandName = commandType.Name;
                    descriptor.CommandCaption = commandAttribute != null ? commandAttribute.Caption : commandType.Name;
                    descriptor.CommandType = commandType;
                    descriptor.CommandHandler = type;

                    // Two handlers for the same command type make the scan throw, so the whole
                    // service fails to construct.
                    if (dictionary.ContainsKey(commandType))
                    {
                        throw new InvalidOperationException(string.Format("类型为{0}的命令与多个命令处理提供程序关联。", commandType.FullName));
                    }

                    dictionary.Add(commandType, descriptor);
                }
            }

            return dictionary;
        }

        /// <summary>
        /// 命令是否匹配
        /// </summary>
        /// <typeparam name="TCommand"></typeparam>
        /// <param name="command"></param>
        /// <returns></returns>
        public abstract bool IsMatch<TCommand>(TCommand command) where TCommand : ICommand;

        /// <summary>
        /// 发送命令
        /// </summary>
        /// <typeparam name="TCommand">命令类型</typeparam>
        /// <param name="command">命令</param>
        /// <returns></returns>
        public virtual ICommandResult Send<TCommand>(TCommand command) where TCommand : ICommand
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // The lookup uses the compile-time TCommand, not command.GetType(). A derived command
            // passed as its base type is handled by the base type's handler.
            Type commandType = typeof(TCommand);
            if (!Descriptors.ContainsKey(commandType))
            {
                throw new InvalidOperationException(string.Format("找不到与类型{0}对应的命令处理提供程序。", commandType.FullName));
            }

            var descriptor = Descriptors[commandType];
            var context = BuildContext(descriptor, command);

            // The handler type needs a public parameterless constructor. The using disposes each
            // handler after its single dispatch.
            using (var handler = (ICommandHandler<TCommand>)Activator.CreateInstance(descriptor.CommandHandler))
            {
                try
                {
                    context.StartTime = System.DateTime.Now;
                    // Initialize runs before OnValidation, and both run before Handle. An
                    // exception from either one skips Handle and goes to the catch block.
                    handler.Initialize(context);
                    handler.OnValidation(context);
                    context.CommandResult = handler.Handle(command);
                    return context.CommandResult;
                }
                catch (Exception ex)
                {
                    try
                    {
                        // The failed result carries the exception message and is set before
                        // OnException runs, so the handler can inspect or replace it. It is
                        // returned even if OnException throws.
                        context.CommandResult = new CommandResult { Success = false, Message = ex.Message, Time = DateTime.Now };
                        context.Exception = ex;
                        handler.OnException(context);
                    }
                    catch (Exception innerEx)
                    {
                        try
                        {
                            // Failures inside the handler's OnException go to the service-level
                            // hook, and anything that hook throws is discarded.
                            OnException(innerEx);
                        }
                        catch { }
                    }
                    return context.CommandResult;
                }
                finally
                {
                    // The finally block runs after the try or catch has chosen the return value.
                    // OnComplate therefore sees EndTime and CommandResult set, and it cannot
                    // change which result is returned.
                    try
                    {
                        context.EndTime = System.DateTime.Now;
                        handler.OnComplate(context);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            OnException(ex);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// 构造命令数据上下文
        /// </summary>
        /// <typeparam name="TCommand"></typeparam>
        /// <param name="descriptor"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        protected virtual ICommandContext<TCommand> BuildContext<TCommand>(ICommandDescriptor descriptor, TCommand command) where TCommand : ICommand
        {
            if (descriptor == null)
            {
                throw new ArgumentNullException("descriptor");
            }

            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            return new CommandContext<TCommand>(descriptor, command);
        }

        /// <summary>
        /// 发生异常
        /// </summary>
        /// <param name="exception"></param>
        protected virtual void OnException(Exception exception)
        {

        }
    }
}
