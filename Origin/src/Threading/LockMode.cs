using System;

namespace Origin.Threading
{
    /// <summary>
    /// 锁模式
    /// </summary>
    [Flags]
    public enum LockMode
    {

        /// <summary>
        /// 未锁定
        /// </summary>
        None = 0,

        /// <summary>
        /// 读锁定
        /// </summary>
        Read = 1,

        /// <summary>
        /// 写锁定
        /// </summary>
        Write = 2,

        /// <summary>
        /// 可更新锁定
        /// </summary>
        Upgradeable = Read | Write

    }

}
