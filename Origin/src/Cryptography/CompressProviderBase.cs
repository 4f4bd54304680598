using System.IO;

namespace Origin.Cryptography
{
    /// <summary>
    /// 表示压缩方案提供程序的基类。
    /// </summary>
    public abstract class CompressProviderBase
    {
        /// <summary>
        /// 使用指定的压缩方案对指定的数据流进行压缩。
        /// </summary>
        /// <param name="input">要压缩的数据流。</param>
        /// <param name="output">存储压缩数据的数据流。</param>
        public abstract void Compress(Stream input, Stream output);
        /// <summary>
        /// 使用指定的压缩方案对指定的数据进行压缩。
        /// </summary>
        /// <param name="input">要压缩的数据。</param>
        /// <returns>表示经过压缩得到的数据。</returns>
        public abstract byte[] Compress(byte[] input);
        /// <summary>
        /// 使用指定的压缩方案解压指定的数据流。
        /// </summary>
        /// <param name="input">要解压的数据流。</param>
        /// <param name="output">存储解压数据的数据流。</param>
        public abstract void Decompress(Stream input, Stream output);
        /// <summary>
        /// 使用指定的压缩方案解压指定的数据。
        /// </summary>
        /// <param name="input">要解压的数据。</param>
        /// <returns>表示经过解压得到的数据。</returns>
        public abstract byte[] Decompress(byte[] input);
    }
}
