namespace Origin.Data 
{

    /// <summary>
    /// 排序类型
    /// </summary>
    public enum OrderType
    {

        /// <summary>
        /// 顺序
        /// </summary>
        Asc = 0,

        /// <summary>
        /// 倒序
        /// </summary>
        Desc = 1

    }

}
