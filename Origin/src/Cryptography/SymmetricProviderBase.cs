/*
 * Encrypts and decrypts streams, byte arrays and strings with a symmetric algorithm. A subclass
 * sets the algorithm type, cipher mode, padding, text encoding and buffer size, and turns a
 * password into the key and IV. Both stream methods read input in BufferSize chunks and push them
 * through a CryptoStream into an in-memory buffer, moving each transformed piece to output and
 * then clearing the buffer. The byte-array overloads wrap their arrays in memory streams, and the
 * string overloads add text encoding and Base64 around those; the overloads without a password
 * pass an empty string.
 */
namespace Origin.Cryptography
{
    #region Using Directives

    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    #endregion

    public abstract class SymmetricProviderBase
    {
        #region Fields

        /// <summary>
        /// Must name a SymmetricAlgorithm subclass that has a public parameterless constructor,
        /// because GetSymmetricProvider creates it by reflection.
        /// </summary>
        private Type ProviderField;
        private Encoding EncodingField;
        /// <summary>
        /// Size of the read buffer used for every chunk in Encrypt and Decrypt.
        /// </summary>
        private int BufferSizeField;
        private CipherMode ModeField;
        private PaddingMode PaddingField;

        #endregion

        #region Constructors

        protected SymmetricProviderBase()
        {
        }

        #endregion

        #region Strongly Typed Properties

        public Type Provider
        {
            get { return this.ProviderField; }
            protected set { this.ProviderField = value; }
        }

        public Encoding Encoding
        {
            get { return this.EncodingField; }
            protected set { this.EncodingField = value; }
        }

        public int BufferSize
        {
            get { return this.BufferSizeField; }
            protected set { this.BufferSizeField = value; }
        }

        public CipherMode Mode
        {
            get { return this.ModeField; }
            protected set { this.ModeField = value; }
        }

        public PaddingMode Padding
        {
            get { return this.PaddingField; }
            protected set { this.PaddingField = value; }
        }

        #endregion

        #region SymmetricProviderBase Methods

        protected virtual SymmetricAlgorithm GetSymmetricProvider()
        {
            // The cast throws InvalidCastException if Provider is not a SymmetricAlgorithm type.
            // Key and IV are not set here; the callers pass them to CreateEncryptor or
            // CreateDecryptor.
            var algorithm = (SymmetricAlgorithm)Activator.CreateInstance(this.Provider);

            algorithm.Padding = this.Padding;
            algorithm.Mode = this.Mode;

            return algorithm;
        }

        protected abstract byte[] GetSymmetricKey(String password);

        protected abstract byte[] GetSymmetricVector(String password);

        public virtual void Encrypt(Stream input, Stream output, String password)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            if (output == null)
                throw new ArgumentNullException("output");

            if (input.CanSeek)
                input.Seek(0, SeekOrigin.Begin);

            if (output.CanSeek)
                output.Seek(0, SeekOrigin.Begin);

            try
            {
                var buffer = new Byte[this.BufferSize];

                // Key and IV are both derived from the same password by the subclass. The
                // CryptoStream writes transformed blocks into intermediate, which the loop then
                // drains.
                using (var symmetric = this.GetSymmetricProvider())
                using (var intermediate = new MemoryStream())
                using (var encoder = new CryptoStream(intermediate, symmetric.CreateEncryptor(this.GetSymmetricKey(password), this.GetSymmetricVector(password)), CryptoStreamMode.Write))
                {
                    while (true)
                    {
                        int count = input.Read(buffer, 0, buffer.Length);

                        if (count > 0)
                        {
                            encoder.Write(buffer, 0, count);
                            // Draining and clearing intermediate after each chunk keeps memory
                            // near one buffer's size instead of holding the whole result. The
                            // CryptoStream may keep a partial block back until more data arrives
                            // or the final flush.
                            intermediate.Seek(0, SeekOrigin.Begin);
                            intermediate.CopyTo(output);
                            intermediate.SetLength(0);
                        }

                        if (count == 0)
                        {
                            encoder.Write(buffer, 0, count);
                            // FlushFinalBlock applies the padding and writes the last block. For
                            // example, with a 16-byte block and PKCS7 padding, 20 input bytes give
                            // 16 bytes after the first chunk and 16 more here, 32 in all. The
                            // zero-length write just before it changes nothing.
                            encoder.FlushFinalBlock();

                            intermediate.Seek(0, SeekOrigin.Begin);
                            intermediate.CopyTo(output);
                            intermediate.SetLength(0);

                            break;
                        }
                    }
                }
            }
            finally
            {
                // The finally block rewinds both streams even when the cipher throws, so a caller
                // can read output from its start.
                if (input.CanSeek)
                    input.Seek(0, SeekOrigin.Begin);

                if (output.CanSeek)
                    output.Seek(0, SeekOrigin.Begin);
            }
        }

        public virtual void Decrypt(Stream input, Stream output, String password)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            if (output == null)
                throw new ArgumentNullException("output");

            if (input.CanSeek)
                input.Seek(0, SeekOrigin.Begin);

            if (output.CanSeek)
                output.Seek(0, SeekOrigin.Begin);

            try
            {
                var buffer = new Byte[this.BufferSize];

                using (var symmetric = this.GetSymmetricProvider())
                using (var intermediate = new MemoryStream())
                using (var encoder = new CryptoStream(intermediate, symmetric.CreateDecryptor(GetSymmetricKey(password), GetSymmetricVector(password)), CryptoStreamMode.Write))
                {
                    while (true)
                    {
                        int count = input.Read(buffer, 0, buffer.Length);

                        if (count > 0)
                        {
                            // When decrypting, the CryptoStream holds back the last full block so
                            // the padding can be stripped at the final flush.
                            encoder.Write(buffer, 0, count);
                            intermediate.Seek(0, SeekOrigin.Begin);
                            intermediate.CopyTo(output);
                            intermediate.SetLength(0);
                        }

                        if (count == 0)
                        {
                            encoder.Write(buffer, 0, count);
                            // With a wrong password or damaged data, removing the padding here can
                            // throw CryptographicException, after earlier chunks have already
                            // reached output.
                            encoder.FlushFinalBlock();

                            intermediate.Seek(0, SeekOrigin.Begin);
                            intermediate.CopyTo(output);
                            intermediate.SetLength(0);
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (input.CanSeek)
                    input.Seek(0, SeekOrigin.Begin);

                if (output.CanSeek)
                    output.Seek(0, SeekOrigin.Begin);
            }
        }

        #endregion

        public virtual byte[] Encrypt(byte[] input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Uses an empty password, so the key and IV depend only on how the subclass derives
            // them from an empty string.
            return this.Encrypt(input, String.Empty);
        }

        public virtual byte[] Encrypt(byte[] input, String password)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            using (var original = new MemoryStream(input))
            using (var encrypted = new MemoryStream())
            {
                Encrypt(original, encrypted, password);
                return encrypted.ToArray();
            }
        }

        public virtual byte[] Decrypt(byte[] input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Must be used for data made by the no-password Encrypt, since both derive the key and
            // IV from the same empty string.
            return this.Decrypt(input, String.Empty);
        }

        public virtual byte[] Decrypt(byte[] input, String password)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            using (var encrypted = new MemoryStream(input))
            using (var decrypted = new MemoryStream())
            {
                Decrypt(encrypted, decrypted, password);
                return decrypted.ToArray();
            }
        }

        public virtual String Encrypt(String input, String password)
        {
            if (String.IsNullOrWhiteSpace(input))
                throw new ArgumentNullException("input");

            // Empty or whitespace-only text is rejected as if it were null. The text is encoded
            // with Encoding, encrypted, and returned as Base64 so the result can be kept as plain
            // text.
            return Convert.ToBase64String(this.Encrypt(this.Encoding.GetBytes(input), password));
        }

        public virtual String Encrypt(String input)
        {
            // Input checks happen in the two-argument overload it calls.
            return this.Encrypt(input, String.Empty);
        }
        
        public virtual String Decrypt(String input, String password)
        {
            if (String.IsNullOrWhiteSpace(input))
                throw new ArgumentNullException("input");

            // Reverses the string Encrypt: the Base64 text is decoded, decrypted, and turned back
            // into text with the same Encoding. Both sides therefore need the same subclass
            // settings and the same password.
            return this.Encoding.GetString(this.Decrypt(Convert.FromBase64String(input), password));
        }
        
        public virtual String Decrypt(String input)
        {
            if (String.IsNullOrWhiteSpace(input))
                throw new ArgumentNullException("input");
            
            return this.Decrypt(input, String.Empty);
        }
    }
}
