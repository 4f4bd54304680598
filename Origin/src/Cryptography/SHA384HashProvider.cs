/*
 * Sets up the base hash provider for SHA-384, with UTF-8 text encoding and
 * SHA384CryptoServiceProvider as its algorithm type.
 */
namespace Origin.Cryptography
{
    #region Using Directives

    using System.Security.Cryptography;
    using System.Text;

	#endregion

    public class SHA384HashProvider : HashProviderBase
    {
		#region Constructors

		public SHA384HashProvider()
		{
            this.Encoding = Encoding.UTF8;
            this.Type = "SHA384";
            this.Provider = typeof(SHA384CryptoServiceProvider);
		}

        #endregion
    }
}
