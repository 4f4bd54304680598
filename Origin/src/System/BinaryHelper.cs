/*
 * Converts byte arrays to and from other forms: the whole content of a stream, text in a given
 * encoding, and digit strings in base 2, 8, 10 or 16 or in Base64. The digit conversions write
 * every byte as a fixed number of zero-padded digits: 8 for base 2, 4 for base 8, 3 for base 10
 * and 2 for base 16. A string made by ToString with a given HexType can therefore be read back by
 * GetBytes with the same HexType.
 */
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace System
{
    /// <summary>
    /// 二进制转换帮助类。
    /// </summary>
    public static class BinaryHelper
    {
        /// <summary>
        /// 从流读取数据并转换为二进制数组。
        /// </summary>
        /// <param name="stream">待读取的流。</param>
        /// <returns>读取的数据。</returns>
        public static byte[] GetBytes(Stream stream)
        {
            return GetBytes(stream, 4096);
        }

        /// <summary>
        /// 从流读取数据并转换为二进制数组。
        /// </summary>
        /// <param name="input">待读取的流。</param>
        /// <param name="bufferSize">读取缓冲区大小。</param>
        /// <returns>读取的数据。</returns>
        public static byte[] GetBytes(Stream input, int bufferSize)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            if (bufferSize < 1)
            {
                throw new ArgumentOutOfRangeException("bufferSize");
            }
            // A seekable stream is rewound and read from its first byte, whatever its current
            // position, into an array sized by Length; bufferSize is used only for streams that
            // cannot seek.
            if (input.CanSeek)
            {
                byte[] reads;
                input.Seek(0, SeekOrigin.Begin);
                reads = new byte[input.Length];
                int offset = 0, count;
                // Read may return fewer bytes than requested, so the loop continues until the
                // array is full or Read returns 0; if the stream ends early, the remaining bytes
                // stay 0.
                while (offset < reads.Length && (count = input.Read(reads, offset, reads.Length - offset)) > 0)
                {
                    offset += count;
                }
                return reads;
            }
            MemoryStream read = new MemoryStream();

            try
            {
                byte[] buffer = new byte[bufferSize];
                // Without a Length the total size is unknown, so chunks of up to bufferSize bytes
                // are appended to a MemoryStream, starting at the current position, until Read
                // returns 0.
                while (true)
                {
                    int readed = input.Read(buffer, 0, buffer.Length);
                    if (readed > 0)
                    {
                        read.Write(buffer, 0, readed);
                    }
                    if (readed <= 0)
                    {
                        break;
                    }
                }
                return read.ToArray();
            }
            finally
            {
                if (read != null)
                {
                    read.Dispose();
                }
            }
        }

        /// <summary>
        /// 使用指定的编码类型将字符串转换为二进制数组。
        /// </summary>
        /// <param name="input">原始字符串。</param>
        /// <param name="encoding">编码方式。</param>
        /// <returns>转换后的结果。</returns>
        public static byte[] GetBytes(string input, System.Text.Encoding encoding)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            return encoding.GetBytes(input);
        }

        /// <summary>
        /// 将指定的进制字符串转换为二进制数组。
        /// </summary>
        /// <param name="input">原始字符串。</param>
        /// <param name="hexType">进制类型。</param>
        /// <returns>当当的进制字符串转换成的二进制数组。</returns>
        public static byte[] GetBytes(string input, HexType hexType)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                throw new ArgumentNullException("hexString");
            }
            if (hexType == HexType.H2 ||
                hexType == HexType.H8 ||
                hexType == HexType.H10 ||
                hexType == HexType.H16)
            {
                // Uppercasing and removing dashes make "0a-ff" read the same as "0AFF"; Base64 is
                // kept out of this step because its letters are case-sensitive.
                input = input.ToUpper().Replace("-", "");
                int fromBase = 2, digitsPerByte = 2;
                if (hexType == HexType.H2)
                {
                    fromBase = 2;
                    digitsPerByte = 8;
                }
                else if (hexType == HexType.H8)
                {
                    fromBase = 8;
                    digitsPerByte = 4;
                }
                else if (hexType == HexType.H10)
                {
                    fromBase = 10;
                    digitsPerByte = 3;
                }
                else if (hexType == HexType.H16)
                {
                    fromBase = 16;
                    digitsPerByte = 2;
                }
                // The length must split into whole groups: with H16, "0AFF" gives the groups "0A"
                // and "FF", which are bytes 10 and 255, while "0AF" is rejected.
                if (input.Length % digitsPerByte != 0)
                {
                    throw new ArgumentException(string.Format("参数input长度应为{0}的整数倍。", digitsPerByte), "input");
                }
                byte[] result = new byte[input.Length / digitsPerByte];
                for (int i = 0; i < result.Length; i++)
                {
                    // Convert.ToByte throws OverflowException for a group above 255, such as "256"
                    // with H10, and FormatException for a digit that is not valid in the base.
                    result[i] = Convert.ToByte(input.Substring(i * digitsPerByte, digitsPerByte), fromBase);
                }
                return result;
            }
            else if (hexType == HexType.H64)
            {
                return Convert.FromBase64String(input);
            }
            throw new InvalidOperationException("不是可是别的进制类型。");
        }

        /// <summary>
        /// 将二进制数组转换为字符串。
        /// </summary>
        /// <param name="input">待转换的二进制数组。</param>
        /// <param name="hexType">指示要转换成什么进制。</param>
        /// <returns>转换的结果。</returns>
        public static string ToString(byte[] input, HexType hexType)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            if (hexType == HexType.H2 ||
                hexType == HexType.H8 ||
                hexType == HexType.H10 ||
                hexType == HexType.H16)
            {
                int fromBase = 2, digitsPerByte = 2;
                if (hexType == HexType.H2)
                {
                    fromBase = 2;
                    digitsPerByte = 8;
                }
                else if (hexType == HexType.H8)
                {
                    fromBase = 8;
                    digitsPerByte = 4;
                }
                else if (hexType == HexType.H10)
                {
                    fromBase = 10;
                    digitsPerByte = 3;
                }
                else if (hexType == HexType.H16)
                {
                    fromBase = 16;
                    digitsPerByte = 2;
                }
                // Every byte takes exactly digitsPerByte characters, so the result has
                // input.Length * digitsPerByte characters, and an empty array gives an empty
                // string.
                char[] chars = new char[input.Length * digitsPerByte];
                int index = 0;
                foreach (var item in input)
                {
                    // PadLeft keeps the width fixed: byte 5 becomes "00000101" for H2, "0005" for
                    // H8, "005" for H10 and "05" for H16; ToUpper turns hex letters into capitals.
                    string str = Convert.ToString(item, fromBase).PadLeft(digitsPerByte, '0').ToUpper();
                    for (int i = 0; i < digitsPerByte; i++)
                    {
                        chars[index] = str[i];
                        index++;
                    }
                }
                return new string(chars, 0, chars.Length);
            }
            else if (hexType == HexType.H64)
            {
                return Convert.ToBase64String(input);
            }
            throw new InvalidOperationException("不是可识别的进制类型。");
        }
    }
}
