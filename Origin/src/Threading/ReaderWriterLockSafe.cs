using System.Threading;

namespace Origin.Threading
{
    /// <summary>
    /// 可重入的读写锁
    /// </summary>
    public class ReaderWriterLockSafe : ReaderWriterLockSlim
    {
        /// <summary>
        /// 初始化 ReaderWriterLockSafe 类的新实例，同一线程可重复进入。
        /// </summary>
        public ReaderWriterLockSafe()
            : base(LockRecursionPolicy.SupportsRecursion)
        { }
    }
}
