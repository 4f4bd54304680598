/*
 * Picks the service for a command by asking each service, in array order, whether it matches. The
 * first match wins, so earlier services take priority over later ones that would also match. A
 * missing command or no match at all ends in an exception rather than a null result.
 */
using System;
using System.Linq;

namespace Origin.Command
{
    /// <summary>
    /// 命令路由，将命令交给第一个匹配的命令服务
    /// </summary>
    public class CommandRoute : ICommandRoute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="services">按顺序匹配的命令服务</param>
        public CommandRoute(ICommandService[] services)
        {
            if (services == null)
            {
                throw new ArgumentNullException("services");
            }
            Services = services;
        }

        /// <summary>
        /// 命令服务
        /// </summary>
        protected ICommandService[] Services { get; set; }

        public ICommandService Route<T>(T command) where T : ICommand
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // Services after the first match are never asked, and an empty array always ends in
            // the exception below.
            ICommandService service = Services.FirstOrDefault(key => key.IsMatch(command));
            if (service == null)
            {
                throw new InvalidOperationException(string.Format("找不到与类型{0}匹配的命令服务。", typeof(T).FullName));
            }
            return service;
        }
    }
}
