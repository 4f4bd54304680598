/*
 * Compresses and decompresses data in the gzip format using the framework's GZipStream, copying
 * between streams in chunks of BufferSize bytes. Each stream method rewinds seekable streams both
 * before and after the copy, so callers can read the result from its start. The byte-array
 * overloads reject null, wrap the arrays in memory streams and return the contents of the output
 * stream.
 */
namespace Origin.Cryptography
{
	#region Using Directives

	using System;
    using System.IO;
    using System.IO.Compression;

	#endregion
	
	public class GZIPCompressProvider : CompressProviderBase
	{
		#region Fields

        /// <summary>
        /// Chunk size used for the stream copies; the constructors keep it positive.
        /// </summary>
        private int BufferSizeField;

		#endregion

		#region Constructors

        public GZIPCompressProvider()
            : this(4096)
        {            
        }

        public GZIPCompressProvider(int bufferSize)
        {
            // Zero or negative sizes fall back to 4096, because CopyTo rejects a buffer size that
            // isn't positive.
            BufferSize = bufferSize > 0 ? bufferSize : 4096;
        }

		#endregion

		#region Strongly Typed Properties

        public int BufferSize
        {
            get { return this.BufferSizeField; }
            protected set { this.BufferSizeField = value; }
        }

		#endregion

		#region GZIPCompressProvider Members

        public override void Compress(Stream input, Stream output)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            if (output == null)
                output = new MemoryStream();

            if (input.CanSeek)
                input.Seek(0, SeekOrigin.Begin);

            if (output.CanSeek)
                output.Seek(0, SeekOrigin.Begin);

            // The true argument leaves output open when the gzip stream is disposed, so the
            // caller's stream stays usable and can be rewound.
            using (var zip = new GZipStream(output, CompressionMode.Compress, true))
            {
                input.CopyTo(zip, this.BufferSize);
                // Closing before the rewind makes the gzip stream write its remaining compressed
                // data and its trailer into output first; without it, the rewound output would be
                // incomplete.
                zip.Close();

                if (input.CanSeek)
                    input.Seek(0, SeekOrigin.Begin);

                if (output.CanSeek)
                    output.Seek(0, SeekOrigin.Begin);
            }
        }

        public override byte[] Compress(byte[] input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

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

            // Input is left open for the same reason. Here compressed bytes are read from input
            // and plain bytes are written to output.
            using (var unzip = new GZipStream(input, CompressionMode.Decompress, true))
            {
                unzip.CopyTo(output, this.BufferSize);
                unzip.Close();

                if (input.CanSeek)
                    input.Seek(0, SeekOrigin.Begin);

                if (output.CanSeek)
                    output.Seek(0, SeekOrigin.Begin);
            }
        }

        public override byte[] Decompress(byte[] input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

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
