/*
 * Configures the base hash provider for SHA-512: text is encoded as UTF-8 and
 * SHA512CryptoServiceProvider is the algorithm type it uses.
 */
namespace Origin.Cryptography
{
    #region Using Directives

    using System.Security.Cryptography;
    using System.Text;

    #endregion

    public class SHA512HashProvider : HashProviderBase
    {
        #region Constructors

        public SHA512HashProvider()
        {
            this.Encoding = Encoding.UTF8;
            this.Type = "SHA512";
            this.Provider = typeof(SHA512CryptoServiceProvider);
        }

        #endregion
    }
}
