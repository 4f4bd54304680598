using System.Threading;

namespace Origin.Threading
{
    /// <summary>
    /// 可重入的互斥同步对象
    /// </summary>
    public class Synchro
    {
        private readonly object locker = new object();

        /// <summary>
        /// 进入同步区域
        /// </summary>
        public void Enter()
        {
            Monitor.Enter(locker);
        }

        /// <summary>
        /// 退出同步区域
        /// </summary>
        public void Exit()
        {
            Monitor.Exit(locker);
        }
    }
}
