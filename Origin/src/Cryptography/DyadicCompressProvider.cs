/*
 * Run-length encodes a byte stream as a sequence of (value, count) byte pairs, and expands such
 * pairs back into bytes. Compress tracks the open run in a value/length pair. It writes a pair
 * whenever the byte changes, the run reaches 255 or the input ends. Decompress reads bytes in
 * alternation, first a value and then a count. Both stream methods start from position zero on
 * seekable streams, and the byte-array overloads wrap their arrays in memory streams and call
 * them.
 */
namespace Origin.Cryptography
{
    #region Using Directives

    using System;
    using System.IO;

    #endregion

    public class DyadicCompressProvider : CompressProviderBase
    {
        #region Constructor

        public DyadicCompressProvider()
        {
        }

        #endregion

        #region DyadicCompressProvider Members

        public override void Compress(Stream input, Stream output)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            if (output == null)
                throw new ArgumentNullException("output");

            if (input.CanSeek)
                input.Seek(0, SeekOrigin.Begin);

            if (output.CanSeek)
                output.Seek(0, SeekOrigin.Begin);

            // -1 marks that no run is open; it can't clash with real data, since ReadByte returns
            // 0 to 255 for a byte and -1 only at the end.
            var value = -1;
            var length = (byte)0;

            while (true)
            {
                int current = input.ReadByte();

                // At the end of input the open run, if any, is flushed, so empty input writes
                // nothing at all.
                if (current == -1)
                {
                    if (value != -1)
                    {
                        output.WriteByte((byte)value);
                        output.WriteByte(length);
                    }

                    break;
                }

                if (value == -1)
                {
                    value = current;
                    length = 1;
                    continue;
                }

                // A run is capped at 255 so its count fits in one byte. The 255th equal byte
                // flushes (value, 255) and closes the run, so 300 equal bytes become (v, 255)
                // followed by (v, 45).
                if (current == value)
                {
                    length++;

                    if (length >= byte.MaxValue)
                    {
                        output.WriteByte((byte)value);
                        output.WriteByte(length);
                        value = -1;
                    }
                    continue;
                }

                // A different byte ends the run and starts a new one; for example, input 41 41 41
                // 42 writes 41 03 here and 42 01 at the end.
                if (current != value)
                {
                    output.WriteByte((byte)value);
                    output.WriteByte(length);

                    value = current;
                    length = 1;
                    continue;
                }
            }
        }

        public override byte[] Compress(byte[] input)
        {
            using (var original = new MemoryStream(input))
            using (var compressed = new MemoryStream())
            {
                Compress(original, compressed);
                return compressed.ToArray();
            }
        }

        public override void Decompress(Stream input, Stream output)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            if (output == null)
                throw new ArgumentNullException("output");

            if (input.CanSeek)
                input.Seek(0, SeekOrigin.Begin);

            if (output.CanSeek)
                output.Seek(0, SeekOrigin.Begin);

            var value = -1;
            var length = (byte)0;

            while (true)
            {
                int current = input.ReadByte();

                if (current == -1)
                    break;

                // Bytes at even positions are values and bytes at odd positions are counts. A
                // count of 0 writes nothing, and a trailing value byte with no count after it is
                // dropped when the loop ends.
                if (value != -1)
                {
                    length = (byte)current;

                    for (int i = 0; i < length; i++)
                        output.WriteByte((byte)value);

                    value = -1;

                    continue;
                }

                value = current;
            }
        }

        public override byte[] Decompress(byte[] input)
        {
            using (var compressed = new MemoryStream(input))
            using (var decompressed = new MemoryStream())
            {
                Decompress(compressed, decompressed);
                return decompressed.ToArray();
            }
        }

        #endregion
    }
}
