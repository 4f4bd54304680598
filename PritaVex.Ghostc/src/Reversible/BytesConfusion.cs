/*
 * Reversibly scrambles byte arrays in place with a password. The trimmed password, or the fixed
 * salt, gets a fixed suffix, is UTF-16 encoded and is MD5-hashed to a 32-character hex string. The
 * sum of that string's character codes, times offset, seeds a LongRandom whose first Next gives a
 * 64-bit seed. A second LongRandom on that seed produces one shift from 1 to 126 per byte:
 * confusionBytes adds the shifts and decryptBytes subtracts them, so the same password and byte
 * order restore the input. The string overloads wrap this in UTF-16 and Base64.
 */
using System;
using System.Linq;
using System.Text;
using PritaVex.Ghostc.GCRandom;
using System.Security.Cryptography;

namespace PritaVex.Ghostc.Reversible
{
    /// <summary>
    /// 字节数组混淆器(可逆)。
    /// </summary> 
    public class BytesConfusion
    {
        /// <summary>
        /// Used as the password by the public overloads that take no key.
        /// </summary>
        static readonly string salt = "PritaVex.Seal";
        static readonly int offset = 358844548;

        /// <summary>
        /// 字符串转字节数组。
        /// </summary>
        internal static byte[] ConventStringToBytes(string input, int maxLength)
        {
            // A larger maxLength is clamped to the input length and then never yields null, so an
            // empty string gives a zero-length array. A maxLength of 0 within range gives null.
            if (maxLength > input.Length)
            {
                maxLength = input.Length;
            }
            else
            {
                if (input.Length == 0 || maxLength == 0)
                {
                    return null;
                }
            }
            byte[] inBytes = new byte[maxLength];
            for (int i = 0; i < maxLength; i++)
            {
                // Keeps only the low 8 bits of each UTF-16 char, so characters above 255 lose
                // their high byte.
                inBytes[i] = (byte)input[i];
            }
            return inBytes;
        }
        /// <summary>
        /// 字节数组转字符串。
        /// </summary>
        internal static string ConventBytesToString(byte[] input, int maxLength)
        {
            if (maxLength > input.Length)
            {
                maxLength = input.Length;
            }
            else
            {
                if (input.Length == 0 || maxLength == 0)
                {
                    return null;
                }
            }
            StringBuilder result = new StringBuilder(maxLength);
            for (int i = 0; i < maxLength; i++)
            {
                // Each byte becomes the char with the same code, which reverses
                // ConventStringToBytes only for characters up to 255.
                result.Append(((char)input[i]).ToString());
            }
            return result.ToString();
        }
        /// <summary>
        /// 字节数组转整数。
        /// </summary>
        internal static int ConventBytesToInt(byte[] input, int maxLength)
        {
            if (maxLength > input.Length)
            {
                maxLength = input.Length;
            }
            else
            {
                // -1 is returned only when maxLength does not exceed the input length; a clamped
                // length always goes on to the sum.
                if (input.Length == 0 || maxLength == 0 || maxLength*255 > int.MaxValue)
                {
                    return -1;
                }
            }
            int result = 0;
            for (int i = 0; i < maxLength; i++)
            {
                // The result is the plain byte sum, so order does not matter: {65, 66} and {66,
                // 65} both give 131.
                result += input[i];
            }
            return result;
        }
        /// <summary>
        /// MD5编码。
        /// </summary>
        /// <param name="md5Bt"></param>
        /// <returns></returns>
        private static string md5BytesEncrypt(byte[] md5Bt)
        {
            //(1)创建MD5CryptoServiceProvider对象的实例：
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            //(2)调用这个实例的ComputerHash方法计算字符串的MD5值: 
            byte[] md5Val = md5.ComputeHash(md5Bt);
            //(3)将计算结果转化成一个32位字符串: 
            String md5Str = BitConverter.ToString(md5Val);
            // BitConverter gives pairs like "0A-1F"; removing dashes leaves 32 uppercase hex
            // characters.
            return md5Str.Trim().Replace("-", "").ToUpper();
        }
        /// <summary>
        /// 获得混淆所用到的种子(初始化并重置混淆所需得所有条件)。
        /// </summary>
        /// <returns></returns>
        private static long makeRandomSeed(string keyString)
        {
            byte[] keyStringBytes = ConventStringToBytes(keyString, keyString.Length);
            int keyStringInt = ConventBytesToInt(keyStringBytes, keyStringBytes.Length);

            // The key string is always 32 hex characters with codes 48–70, so the sum lies between
            // 1536 and 2240. Multiplying by offset is done in int and wraps under the default
            // unchecked context before widening to long. The first Next of that generator becomes
            // the seed for the per-byte shifts.
            return new LongRandom(keyStringInt * offset).Next(0, long.MaxValue);
        }
        /// <summary>
        /// 取得密码字符串。
        /// </summary>
        private static string makeKeyString(string pwd)
        {
            // A fixed suffix is appended before hashing, so the key string depends on pwd plus
            // that suffix.
            byte[] bytePassword = (new UnicodeEncoding()).GetBytes("" + pwd + "ぁじ☆ve-ぁ");
            return md5BytesEncrypt(bytePassword);
        }
        /// <summary>
        /// 字节数组正向混淆。
        /// </summary>
        /// <param name="toBeEncrypt">要被加密的字节数组。</param>
        /// <param name="randomSeed">随机数种子。</param>
        /// <param name="rate">混淆比率。</param>
        /// <returns></returns>
        private static byte[] confusionBytes(byte[] toBeEncrypt, long randomSeed, out long rate)
        {
            LongRandom lr = new LongRandom(randomSeed);
            rate = 0L;
            for (int i = 0; i < toBeEncrypt.Length; i++)
            {
                // The shift sequence depends only on randomSeed and the byte position, which lets
                // decryptBytes regenerate identical shifts.
                byte random = (byte)lr.Next(1, 127);
                byte value = toBeEncrypt[i];
                // Inputs 0–254 move within 1..255 modulo 255, and 255 alone maps to 0. For
                // example, 200 with shift 100 gives 300-255 = 45, and 129 with shift 126 gives
                // 255. Because of this, an output of 0 always means the input was 255.
                if (value != 255)
                {
                    if (value + random <= 255)
                    {
                        value += random;
                    }
                    else
                        value = (byte)(value + random - 255);
                }
                else
                    value = 0;
                toBeEncrypt[i] = value;
                // rate ends equal to the array length, since each byte is processed once.
                rate++;
            }
            // Returns the same array it modified.
            return toBeEncrypt;
        }
        /// <summary>
        /// 字节数组反向解密。
        /// </summary>
        /// <param name="toBeDecrypt">要被解密的字节数组。</param>
        /// <param name="randomSeed">随机数种子。</param>
        /// <param name="rate">解密比率。</param>
        /// <returns></returns>
        private static byte[] decryptBytes(byte[] toBeDecrypt, long randomSeed, out long rate)
        {
            LongRandom lr = new LongRandom(randomSeed);
            rate = 0L;
            for (int i = 0; i < toBeDecrypt.Length; i++)
            {
                byte random = (byte)lr.Next(1, 127);
                byte value = toBeDecrypt[i];
                // Inverts the forward mapping: 0 goes back to 255, and wrapped values are
                // restored. For example, 45 with shift 100 gives 45+255-100 = 200. The subtraction
                // is done in int, so the >= 0 test works.
                if (value != 0)
                {
                    if (value - random >= 0)
                    {
                        value -= random;
                    }
                    else
                    {
                        value = (byte)(value + 255 - random);
                    }
                }
                else
                    value = 255;
                toBeDecrypt[i] = value;
                rate++;
            }
            return toBeDecrypt;
        }
        /// <summary>
        /// 字节数组加密器。
        /// </summary>
        /// <param name="pwd">密钥。</param>
        /// <param name="toBeEncrypt">要加密的字节数组。</param>
        /// <param name="rate">混淆比率。</param>
        internal static void SourceEncrypt(string pwd, byte[] toBeEncrypt, out long rate)
        {
            if (string.IsNullOrEmpty(pwd))
            {
                throw new ArgumentNullException("pwd");
            }
            if (toBeEncrypt == null)
            {
                throw new ArgumentNullException("toBeEncrypt");
            }
            rate = 0;
            // pwd is trimmed only after the empty check, so a whitespace-only pwd passes and
            // hashes the same as an empty one.
            long randomSeed = makeRandomSeed(makeKeyString(pwd.Trim()));
            confusionBytes(toBeEncrypt, randomSeed, out rate);
        }
        /// <summary>
        /// 字节数组加密器。
        /// </summary>
        /// <param name="toBeEncrypt">要被加密的字节数组。</param>
        public static void SourceEncrypt(byte[] toBeEncrypt)
        {
            long distortion = 0L;
            // rate is discarded here; the array is changed in place.
            SourceEncrypt(salt, toBeEncrypt, out distortion);
        }
        /// <summary>
        /// 字符串加密器。
        /// </summary>
        /// <param name="message">要被加密的字符串。</param>
        /// <returns></returns>
        public static string SourceEncrypt(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentNullException("message");
            }
            // UTF-16 gives two bytes per char. Scrambling keeps the length, so the Base64 text
            // encodes exactly that many bytes.
            byte[] toBeEncrypt = Encoding.Unicode.GetBytes(message);
            SourceEncrypt(toBeEncrypt);
            return Convert.ToBase64String(toBeEncrypt);
        }
        /// <summary>
        /// 字节数组解密器。
        /// </summary>
        /// <param name="pwd">密钥。</param>
        /// <param name="toBeDecrypt">要解密的字节数组。</param>
        /// <param name="rate">混淆比率。</param>
        internal static void SourceDecrypt(string pwd, byte[] toBeDecrypt, out long rate)
        {
            if (string.IsNullOrEmpty(pwd))
            {
                throw new ArgumentNullException("pwd");
            }
            if (toBeDecrypt == null)
            {
                throw new ArgumentNullException("toBeEncrypt");
            }
            rate=0;
            long randomSeed = makeRandomSeed(makeKeyString(pwd.Trim()));
            decryptBytes(toBeDecrypt, randomSeed, out rate);
        }
        /// <summary>
        /// 字节数组解密器。
        /// </summary>
        /// <param name="toBeDecrypt">要被解密的字节数组。</param>
        public static void SourceDecrypt(byte[] toBeDecrypt)
        {
            long distortion = 0L;
            SourceDecrypt(salt, toBeDecrypt, out distortion);
        }
        /// <summary>
        /// 字符串验证解密器。
        /// </summary>
        /// <param name="message">要被解密的字符串。</param>
        /// <returns></returns>
        public static string SourceDecrypt(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentNullException("message");
            }
            // Text that is not valid Base64 makes Convert.FromBase64String throw FormatException
            // before any bytes are changed.
            byte[] toBeDecrypt = Convert.FromBase64String(message);
            SourceDecrypt(toBeDecrypt);
            // The result equals the original message only when the input came from
            // SourceEncrypt(string), because both use the same salt.
            return Encoding.Unicode.GetString(toBeDecrypt);
        }
    }
}
