/*
 * Hashes streams, byte arrays and strings, optionally salted with a key, for subclasses that set
 * the algorithm type and encoding. In this class every overload ends in GetHash(Stream, string):
 * byte arrays and strings are wrapped in a MemoryStream, with strings encoded first, and the
 * string-returning overloads pass the resulting digest to BinaryHelper. Subclasses must set
 * Provider to a HashAlgorithm type with a public parameterless constructor. They must set Encoding
 * before any string input or key is used.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Origin.Cryptography
{
    public abstract class HashProviderBase
    {
        string type;
        Encoding encoding;
        /// <summary>
        /// This is the HashAlgorithm type that is instantiated anew through Activator on each hash
        /// call.
        /// </summary>
        Type provider;

        public string Type
        {
            get
            {
                return this.type;
            }
            protected set
            {
                this.type = value;
            }
        }

        public Encoding Encoding
        {
            get
            {
                return this.encoding;
            }
            protected set
            {
                this.encoding = value;
            }
        }

        public Type Provider
        {
            get
            {
                return this.provider;
            }
            protected set
            {
                this.provider = value;
            }
        }

        public virtual byte[] GetHash(Stream input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            return GetHash(input, null);
        }

        public virtual byte[] GetHash(Stream input, string key)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // Seekable streams are rewound, so the caller's position is discarded and the stream
            // is left at its end. Non-seekable streams are hashed from their current position.
            if (input.CanSeek)
            {
                input.Seek(0x00, SeekOrigin.Begin);
            }

            // If Provider is not a HashAlgorithm the cast throws InvalidCastException, and a null
            // Provider makes CreateInstance throw.
            using (HashAlgorithm algorithm = (HashAlgorithm)Activator.CreateInstance(this.Provider))
            {
                byte[] response = algorithm.ComputeHash(input);

                // A null, empty or whitespace-only key returns the plain, unsalted digest.
                if (string.IsNullOrWhiteSpace(key))
                {
                    return response;
                }

                byte[] buffer = this.Encoding.GetBytes(key);

                // The keyed result is the hash of the digest followed by the key bytes. For
                // example, SHA-1 with key "ab" in UTF-8 joins 20 digest bytes and 2 key bytes into
                // a 22-byte buffer, which is hashed again back down to 20 bytes.
                byte[] salted = new byte[response.Length + buffer.Length];

                Array.Copy(response, 0x00, salted, 0x00, response.Length);
                Array.Copy(buffer, 0x00, salted, response.Length, buffer.Length);

                // The same algorithm instance is reused here, because ComputeHash starts a fresh
                // computation on each call.
                return algorithm.ComputeHash(salted);
            }
        }


        public byte[] GetHash(string input)
        {
            return GetHash(input, null);
        }

        public byte[] GetHash(string input, string key)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // The string is encoded with the subclass's Encoding, and the new stream starts at
            // position 0.
            using (MemoryStream stream = new MemoryStream(this.Encoding.GetBytes(input)))
            {
                return GetHash(stream, key);
            }
        }

        public virtual byte[] GetHash(byte[] input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            using (MemoryStream stream = new MemoryStream(input))
            {
                // This calls the two-argument stream overload directly, so overriding only
                // GetHash(Stream) does not change byte-array hashing.
                return GetHash(stream, null);
            }
        }

        public virtual byte[] GetHash(byte[] input, string key)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            using (MemoryStream stream = new MemoryStream(input))
            {
                return GetHash(stream, key);
            }
        }

        public virtual string GetHashString(Stream input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            return GetHashString(input, null);
        }

        public virtual string GetHashString(Stream input, string key)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // The keyed or plain digest bytes are rendered by BinaryHelper with HexType.H16.
            return BinaryHelper.ToString(GetHash(input, key), HexType.H16);
        }

        public virtual string GetHashString(byte[] input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            return GetHashString(input, null);
        }

        public virtual string GetHashString(byte[] input, string key)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            using (MemoryStream stream = new MemoryStream(input))
            {
                return BinaryHelper.ToString(GetHash(stream, key), HexType.H16);
            }
        }

        public string GetHashString(string input)
        {
            return GetHashString(input, null);
        }

        public string GetHashString(string input, string key)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            using (MemoryStream stream = new MemoryStream(this.Encoding.GetBytes(input)))
            {
                return BinaryHelper.ToString(GetHash(stream, key), HexType.H16);
            }
        }
    }
}
