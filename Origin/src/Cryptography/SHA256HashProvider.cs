/*
 * Configures the base hash provider for SHA-256: text is encoded as UTF-8 and
 * SHA256CryptoServiceProvider is the algorithm type it uses.
 */
namespace Origin.Cryptography
{
    #region Using Directives

    using System.Security.Cryptography;
    using System.Text;

    #endregion

    public class SHA256HashProvider : HashProviderBase
    {
        #region Constructors

        public SHA256HashProvider()
        {
            this.Encoding = Encoding.UTF8;
            this.Type = "SHA256";
            this.Provider = typeof(SHA256CryptoServiceProvider);
        }

        #endregion
    }
}
