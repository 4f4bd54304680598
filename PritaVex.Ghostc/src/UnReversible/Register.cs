/*
 * Builds and checks registration codes from a base string and a three-digit millisecond value.
 * TryEncrypt appends the salt, seeds an IntRandom with the millisecond field of the given time,
 * and chains three MD5 rounds in baseEncrypt, each mixed with fixed text and one random number. It
 * formats the last round as five dash-separated groups, with the final group's last three
 * characters replaced by those milliseconds. The check methods read the digits back from the code,
 * rebuild a time on 0001-01-01 with them, rerun TryEncrypt and compare strings. The Space and
 * Number variants keep only trailing characters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PritaVex.Ghostc.GCRandom;
using System.Security.Cryptography;
using System.Threading;
using PritaVex.Ghostc.Reversible;

namespace PritaVex.Ghostc.UnReversible
{
    /// <summary>
    /// 注册码生成器。
    /// </summary>
    public class Register
    {
        static readonly string salt = "PritaVex.Seal";
        static readonly int minValue = 0;
        /// <summary>
        /// Bounds for the three draws in TryEncrypt; Next truncates, so each draw is normally below
        /// int.MaxValue.
        /// </summary>
        static readonly int maxValue = int.MaxValue;

        /// <summary>
        /// 不好理解
        /// </summary>
        /// <param name="baseString"></param>
        /// <param name="fistString"></param>
        /// <param name="lastString"></param>
        /// <param name="timeMove"></param>
        /// <returns></returns>
        private static string baseEncrypt(string baseString, string fistString, string lastString, string timeMove)
        {

            // The pieces are concatenated in order, so swapping fistString and lastString changes
            // the hash.
            baseString = fistString + baseString + lastString + timeMove;
            UnicodeEncoding passwordChars = new UnicodeEncoding();
            byte[] dataToHash = passwordChars.GetBytes(baseString);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] result = md5.ComputeHash(dataToHash);
            string passwordSHA = BitConverter.ToString(result);
            // MD5 gives 32 hex characters once the dashes are removed, and Remove(25) keeps the
            // first 25.
            passwordSHA = passwordSHA.Replace("-", "").Remove(25);

            // Each insert index counts the dashes already added, giving five groups of five:
            // XXXXX-XXXXX-XXXXX-XXXXX-XXXXX, 29 characters in all.
            passwordSHA = passwordSHA.Insert(5, "-");
            passwordSHA = passwordSHA.Insert(11, "-");
            passwordSHA = passwordSHA.Insert(17, "-");
            passwordSHA = passwordSHA.Insert(23, "-");

            return passwordSHA;
        }
        /// <summary>
        /// 注册码加密器。
        /// </summary>
        /// <param name="baseString"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        internal static string TryEncrypt(string baseString, DateTime time)
        {
            Thread.Sleep(1);
            baseString += salt;
            // Only the millisecond field (0–999) seeds the generator. With 42 ms, "042" parses to
            // seed 42, so the same base string and millisecond always give the same three draws.
            IntRandom fistRandom = new IntRandom(int.Parse(time.ToString("fff")));

            // The three rounds feed into each other and each takes the next draw, so their order
            // fixes the result.
            string passwordSHA1 = baseEncrypt(baseString, "", "ぁじ☆ve-ぁ", fistRandom.Next(minValue, maxValue).ToString());
            string passwordSHA2 = baseEncrypt(passwordSHA1, "WHY", "ICANTFINDIT", fistRandom.Next(minValue, maxValue).ToString());
            string passwordSHA = baseEncrypt(passwordSHA2, "PritaVex", "QQDXF", fistRandom.Next(minValue, maxValue).ToString());

            string[] passwordSHAs = passwordSHA.Split(new char[] { '-' }, 5);
            // The fifth group keeps its first two hash characters and adds the three millisecond
            // digits, for example "AB" + "042". Those digits are the last three characters of the
            // code, which the check methods parse back.
            passwordSHAs[4] = passwordSHAs[4].Remove(2) + time.ToString("fff");

            return passwordSHAs[0] + "-" + passwordSHAs[1] + "-" + passwordSHAs[2] + "-" + passwordSHAs[3] + "-" + passwordSHAs[4];
        }


        /// <summary>
        /// 注册码加密器。
        /// </summary>
        /// <param name="baseString">加密字符串</param>
        /// <returns></returns>
        private static string tryEncrypt(string baseString)
        {
            return TryEncrypt(baseString, DateTime.Now);
        }

        /// <summary>
        /// 反向算法。
        /// </summary>
        /// <param name="baseString"></param>
        /// <param name="encryptString"></param>
        /// <returns></returns>
        private static bool backEncrypt(string baseString, string encryptString)
        {
            // Expects the 29-character layout. With fewer than four dashes, passwordSHAs[4] throws
            // IndexOutOfRangeException.
            string[] passwordSHAs = encryptString.Split(new char[] { '-' }, 5);
            string passwordSHAReal = passwordSHAs[4].Remove(0, 2);
            // Only the milliseconds matter to TryEncrypt, so the date is fixed at 0001-01-01
            // 00:00:00 and the three digits fill the fff field. Non-digit text makes ParseExact
            // throw FormatException.
            string newTime = "00010101000000" + passwordSHAReal;
            DateTime time = DateTime.ParseExact(newTime, "yyyyMMddHHmmssfff", null);
            return TryEncrypt(baseString, time) == encryptString.Trim();
        }

        /// <summary>
        /// 反向算法。
        /// </summary>
        /// <param name="baseString"></param>
        /// <param name="encryptString"></param>
        /// <returns></returns>
        private static bool backNumberEncrypt(string baseString, string encryptString, int length)
        {

            // Reads the trailing three characters as milliseconds, the same way backSpaceEncrypt
            // does.
            string passwordSHAReal = encryptString.Substring(encryptString.Length - 3, 3);
            string newTime = "00010101000000" + passwordSHAReal;
            DateTime time = DateTime.ParseExact(newTime, "yyyyMMddHHmmssfff", null);
            string newPassword = TryEncrypt(baseString, time).Replace("-", "");
            // Keeps the last length characters of the 25-character dashless code.
            newPassword = newPassword.Remove(0, newPassword.Length - length);

            // Sums the codes of all but the last three kept characters and seeds an IntRandom with
            // that sum. This rebuilds the leading number the same way MDANumberEncrypt made it,
            // using the length passed in here.
            byte[] bytes = BytesConfusion.ConventStringToBytes(newPassword.Remove(newPassword.Length - 3, 3), newPassword.Length - 3);
            int seed = BytesConfusion.ConventBytesToInt(bytes, bytes.Length);
            newPassword = new IntRandom(seed).Next(100, 1000).ToString() + newPassword.Remove(0, newPassword.Length - 3);
            return newPassword == encryptString;
        }

        /// <summary>
        /// 反向算法。
        /// </summary>
        /// <param name="baseString"></param>
        /// <param name="encryptString"></param>
        /// <returns></returns>
        private static bool backSpaceEncrypt(string baseString, string encryptString, int length)
        {
        
            string passwordSHAReal = encryptString.Substring(encryptString.Length - 3, 3);
            string newTime = "00010101000000" + passwordSHAReal;
            DateTime time = DateTime.ParseExact(newTime, "yyyyMMddHHmmssfff", null);
            string newPassword = TryEncrypt(baseString, time).Replace("-", "");

          // With the code length as length, this compares the last length characters of the
          // rebuilt code; for 8 that is Remove(0, 17).
          return  newPassword.Remove(0, newPassword.Length - length) == encryptString;
        }

        /// <summary>
        /// MD5码加密器。
        /// </summary>
        /// <param name="baseString">加密字符串</param>
        /// <returns></returns>
        public static string MDAEncrypt(string baseString)
        {
            if (string.IsNullOrEmpty(baseString))
            {
                throw new ArgumentNullException("baseString");
            }
            // Returns the full 29-character dashed code built from the current time's
            // milliseconds.
            return tryEncrypt(baseString);
        }
        /// <summary>
        /// 截取码加密器。
        /// </summary>
        /// <param name="baseString">加密字符串</param>
        /// <param name="length">指定索引长度</param>
        /// <returns></returns>
        public static string MDASpaceEncrypt(string baseString, int length)
        {
            if (string.IsNullOrEmpty(baseString))
            {
                throw new ArgumentNullException("baseString");
            }
            if (length > 20 || length < 5)
            {
                throw new ArgumentException("索引超出指定范围，必须是5-20中任意一整数。");
            }
            // Removing the dashes leaves 25 characters that always end in the three millisecond
            // digits, so any kept length from 5 to 20 still carries them.
            string passwordSHA = TryEncrypt(baseString, DateTime.Now).Replace("-", "");
            return passwordSHA.Remove(0, passwordSHA.Length - length);
        }
        /// <summary>
        /// 数字码加密器。
        /// </summary>
        /// <param name="baseString">加密字符串</param>
        /// <param name="length">指定索引长度</param>
        /// <returns></returns>
        public static string MDANumberEncrypt(string baseString, int length)
        {
            if (string.IsNullOrEmpty(baseString))
            {
                throw new ArgumentNullException("baseString");
            }
            if (length > 20 || length < 5)
            {
                throw new ArgumentException("索引超出指定范围，必须是5-20中任意一整数。");
            }
            string passwordSHA = TryEncrypt(baseString, DateTime.Now).Replace("-", "");
            passwordSHA = passwordSHA.Remove(0, passwordSHA.Length - length);

            byte[] bytes = BytesConfusion.ConventStringToBytes(passwordSHA.Remove(passwordSHA.Length - 3, 3), passwordSHA.Length - 3);
            int seed = BytesConfusion.ConventBytesToInt(bytes, bytes.Length);
            // The result is a number from Next(100, 1000), usually three digits, followed by the
            // last three kept characters. For length 10, the first 7 kept characters are summed
            // into the seed, and the output is usually 6 characters long.
            return new IntRandom(seed).Next(100, 1000).ToString() + passwordSHA.Remove(0, passwordSHA.Length - 3);

        }
        /// <summary>
        /// 截取码反解密算法。
        /// </summary>
        /// <param name="baseString">真实字符串</param>
        /// <param name="encryptString">解密字符串</param>
        /// <param name="length">指定索引长度</param>
        /// <returns></returns>
        public static bool IsSpaceTrue(string baseString, string encryptString, int length)
        {
            if (string.IsNullOrEmpty(baseString))
            {
                throw new ArgumentNullException("baseString");
            }
            if (string.IsNullOrEmpty(encryptString))
            {
                throw new ArgumentNullException("encryptString");
            }
            // Checked before the range test, so a mismatched length reports this message even when
            // the length is also out of range.
            if (encryptString.Length != length)
            {
                throw new ArgumentException(string.Format("标识码长度与预定的长度{0}不符。", length));
            }
            if (encryptString.Length > 25 || encryptString.Length < 5)
            {
                throw new ArgumentException("索引超出指定范围，必须是5-25中任意一整数。");
            }
            // The upper limit here is 25, the full dashless code length, while MDASpaceEncrypt
            // allows only up to 20.
            return backSpaceEncrypt(baseString, encryptString, encryptString.Length);
        }
        /// <summary>
        /// 数字码反解密算法。
        /// </summary>
        /// <param name="baseString">真实字符串</param>
        /// <param name="encryptString">解密字符串</param>
        /// <returns></returns>
        public static bool IsNumberTrue(string baseString, string encryptString)
        {
            if (string.IsNullOrEmpty(baseString))
            {
                throw new ArgumentNullException("baseString");
            }
            if (string.IsNullOrEmpty(encryptString))
            {
                throw new ArgumentNullException("encryptString");
            }
            if (encryptString.Length > 25 || encryptString.Length < 5)
            {
                throw new ArgumentException("索引超出指定范围，必须是5-25中任意一整数。");
            }
            return backNumberEncrypt(baseString, encryptString, encryptString.Length);
        }
        /// <summary>
        /// MD5码反解密算法。
        /// </summary>
        /// <param name="baseString">真实字符串</param>
        /// <param name="encryptString">解密字符串</param>
        /// <returns></returns>
        public static bool IsTrue(string baseString, string encryptString)
        {
            if (string.IsNullOrEmpty(baseString))
            {
                throw new ArgumentNullException("baseString");
            }
            if (string.IsNullOrEmpty(encryptString))
            {
                throw new ArgumentNullException("encryptString");
            }
            // Requires the dashed 29-character form that MDAEncrypt returns; trailing whitespace
            // on encryptString is trimmed only for the final comparison.
            return backEncrypt(baseString, encryptString);
        }
  
        /// <summary>
        /// 获得32位，不为包含-的GUID（唯一标识符）
        /// </summary>
        /// <returns></returns>
        public static string GUID()
        {
            // Guid.ToString() gives the 36-character dashed form, so removing the dashes leaves 32
            // hex characters, which are then uppercased.
            return Guid.NewGuid().ToString().Replace("-", "").ToUpper();
        }
        }
}
