/*
 * Derives AES keys and initialization vectors from a password for the shared symmetric base class.
 * The constructors fill in defaults of CBC, PKCS7, UTF-8 and a 4096-byte buffer, then hand the
 * mode, padding, encoding, buffer size and AES algorithm type to the base. The key and vector
 * overrides hash the stored password, followed by a per-call string, with SHA-1.
 */
using System;
using System.Text;
using System.Security.Cryptography;


namespace Origin.Cryptography
{
    public class AESSymmetricProvider : SymmetricProviderBase
    {
        string password;

        public AESSymmetricProvider() : this(CipherMode.CBC, PaddingMode.PKCS7, null, Encoding.UTF8, 0x1000)
        {
        }

        public AESSymmetricProvider(string password) : this(CipherMode.CBC, PaddingMode.PKCS7, password, Encoding.UTF8, 0x1000)
        {
        }

        public AESSymmetricProvider(CipherMode cipher, PaddingMode padding, string password, Encoding encoding, int bufferSize)
        {
            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }

            // A null, empty or whitespace-only password falls back to a fixed built-in one, so
            // every instance holds a password.
            if (string.IsNullOrWhiteSpace(password))
            {
                password = "DEFAULT_PASSWORD_PLACEHOLDER";
            }

            // Zero or negative sizes become 4096 bytes (0x1000), the same value the shorter
            // constructors pass.
            if (bufferSize <= 0)
            {
                bufferSize = 0x1000;
            }

            Password = password;
            Encoding = encoding;
            Padding = padding;
            Mode = cipher;
            Provider = typeof(AesCryptoServiceProvider);
            BufferSize = bufferSize;
        }

        private string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;
            }
        }

        protected override byte[] GetSymmetricKey(string password)
        {
            // The stored password comes first and the argument is appended, and a null argument
            // formats as empty. For example, stored "abc" plus "x" hashes "abcx".
            password = string.Format("{0}{1}", this.Password, password);

            using (SHA1CryptoServiceProvider provider = new SHA1CryptoServiceProvider())
            {
                byte[] temp = provider.ComputeHash(this.Encoding.GetBytes(password));
                // SHA-1 yields 20 bytes but a 256-bit AES key needs 32, so the first 16 hash bytes
                // are written twice, at offsets 0 and 16; hash bytes 16 to 19 are not used.
                byte[] output = new byte[0x20];

                for (int i = 0; i < 0x02; i++)
                {
                    System.Buffer.BlockCopy(temp, 0x00, output, i * 0x10, 0x10);
                }

                return output;
            }
        }

        protected override byte[] GetSymmetricVector(string password)
        {
            password = string.Format("{0}{1}", this.Password, password);

            using (SHA1CryptoServiceProvider provider = new SHA1CryptoServiceProvider())
            {
                byte[] temp = provider.ComputeHash(this.Encoding.GetBytes(password));
                // AES blocks are 16 bytes, so the vector is the first 16 bytes of the SHA-1 hash,
                // copied in a single loop pass.
                byte[] output = new byte[0x10];

                for (int i = 0; i < 0x01; i++)
                {
                    System.Buffer.BlockCopy(temp, 0x00, output, i * 0x10, 0x10);
                }

                return output;
            }
        }
    }
}
