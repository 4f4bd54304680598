namespace System 
{
    /// <summary>
    /// 进制类型
    /// </summary>
    public enum HexType
    {

        /// <summary>
        /// 二进制
        /// </summary>
        H2 = 0,
        
        /// <summary>
        /// 八进制
        /// </summary>
        H8 = 1,

        /// <summary>
        /// 十六进制
        /// </summary>
        H16 = 2,

        /// <summary>
        /// 十进制
        /// </summary>
        H10 = 3, 

        /// <summary>
        /// 六十四进制
        /// </summary>
        H64 = 4

    }

}
