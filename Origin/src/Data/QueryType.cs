namespace Origin.Data
{
    /// <summary>
    /// 查询类型
    /// </summary>
    public enum QueryType
    {

        /// <summary>
        /// 等于
        /// </summary>
        Equal = 0,

        /// <summary>
        /// 不等于
        /// </summary>
        NotEqual = 1,

        /// <summary>
        /// 大于
        /// </summary>
        Greater = 2,

        /// <summary>
        /// 大于等于
        /// </summary>
        GreaterOrEqual = 3,

        /// <summary>
        /// 小于
        /// </summary>
        Less = 4,

        /// <summary>
        /// 小于等于
        /// </summary>
        LessOrEqual = 5,

        /// <summary>
        /// 模糊匹配
        /// </summary>
        Like = 6,

        /// <summary>
        /// 完整的模糊匹配
        /// </summary>
        FullLike = 7,

        /// <summary>
        /// 左模糊匹配
        /// </summary>
        LeftLike = 8,

        /// <summary>
        /// 右模糊匹配
        /// </summary>
        RightLike = 9,

        /// <summary>
        /// 非模糊
        /// </summary>
        NotLike = 10,

        /// <summary>
        /// 非完整的模糊匹配
        /// </summary>
        NotFullLike = 11,
        
        /// <summary>
        /// 非左模糊匹配
        /// </summary>
        NotLeftLike = 12,

        /// <summary>
        /// 非右模糊匹配
        /// </summary>
        NotRightLike = 13

    }

}
