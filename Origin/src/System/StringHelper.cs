/*
 * Maps a string to a number by taking the MD5 digest of its UTF-8 bytes, writing the digest as 32
 * hex characters, and folding those characters with a multiply-by-33 hash masked to a range.
 */
using System.Security.Cryptography;
using System.Text;

namespace System
{
    /// <summary>
    /// 提供一些对字符串进行操作的方法。
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// 将任意长度的字符串转化为64位的长整形数字。
        /// </summary>
        /// <param name="input">要处理的字符串。</param>
        /// <returns>处理后的长整形数字。</returns>
        public static long GetHashNumber(string input)
        {
            return (long)GetHashNumber(input, long.MaxValue);
        }

        /// <summary>
        /// 将任意长度的字符串转化为64位的长整形数字。
        /// </summary>
        /// <param name="input">要处理的字符串。</param>
        /// <param name="maxNumber">范围最大值。</param>
        /// <returns>处理后的长整形数字。</returns>
        public static ulong GetHashNumber(string input, ulong maxNumber)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                throw new ArgumentNullException("input");
            }
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                input = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input)), 0).Replace("-", "");
            }
            ulong hash = 0;
            for (int i = 0; i < input.Length; i++)
            {
                hash = (hash * 33) + input[i];
            }
            // The mask is a bitwise AND, not a modulo: long.MaxValue clears the sign bit, so the
            // cast to long is never negative, while a maxNumber of 10 (binary 1010) can only give
            // 0, 2, 8 or 10.
            return hash & maxNumber;
        }
    }
}
