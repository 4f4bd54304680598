/*
 * Holds a process-wide ICommandRoute that Send uses to pick an ICommandService and forward the
 * command to it. The route is created on first access with a single CommandService unless
 * SetInstance supplied one earlier.
 */
using System;

namespace Origin.Command
{
    /// <summary>
    /// 命令服务
    /// </summary>
    public static class Commanding
    {
        private static ICommandRoute route;

        /// <summary>
        /// 命令路由
        /// </summary>
        public static ICommandRoute Route
        {
            get
            {
                // The default route is built only when no instance has been set, so SetInstance
                // must be called before the first Send or Route read for the default never to be
                // created.
                if (route == null)
                {
                    route = new CommandRoute(new ICommandService[] { new CommandService() });
                }
                return route;
            }
        }

        /// <summary>
        /// 设置路由
        /// </summary>
        /// <param name="instance"></param>
        public static void SetInstance(ICommandRoute instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            route = instance;
        }

        /// <summary>
        /// 发送命令
        /// </summary>
        /// <typeparam name="TCommand"></typeparam>
        /// <param name="command"></param>
        /// <returns></returns>
        public static ICommandResult Send<TCommand>(TCommand command) where TCommand : ICommand
        {
            // The local variable holds the service chosen for this command and hides the static
            // field of the same name.
            var route = Route.Route(command);
            return route.Send<TCommand>(command);
        }
    }
}
