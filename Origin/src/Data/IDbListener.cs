namespace Origin.Data
{

    /// <summary>
    /// 数据库监听器
    /// </summary>
    public interface IDbListener
    {

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="context">数据库上下文</param>
        /// <param name="package">数据记录</param>
        void Handle(IDbContext context, DbRecordTransaction package);

    }

}
