/*
 * Static wrappers that create a fresh Origin.Cryptography provider on every call. One encrypts
 * text, one hashes a password together with a timestamp, and one hashes this assembly's version
 * string.
 */
using Origin.Cryptography;

namespace SealManamer.Helper
{
    /// <summary>
    /// 单位验证请求字段的加密
    /// </summary>
    public static class EncryptionHelper
    {
        public static string EncroptionAES(string text)
        {
            return new AESSymmetricProvider().Encrypt(text);
        }

        public static string EncryptoSHA1(string password, string timestamp)
        {
            return new SHA1HashProvider().GetHashString(password, timestamp);
        }

        /// <summary>
        /// 程序版本的 MD5
        /// </summary>
        public static string EncryptoMD5()
        {
            return new MD5HashProvider().GetHashString(typeof(EncryptionHelper).Assembly.GetName().Version.ToString());
        }
    }
}
