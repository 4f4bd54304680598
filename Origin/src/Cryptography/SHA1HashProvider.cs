/*
 * Sets up the base hash provider for SHA-1, with UTF-8 text encoding and SHA1CryptoServiceProvider
 * as the algorithm type.
 */
namespace Origin.Cryptography
{
    #region Using Directives

    using System.Security.Cryptography;
    using System.Text;

	#endregion

	public class SHA1HashProvider : HashProviderBase
	{
		#region Constructors

		public SHA1HashProvider()
		{
			this.Encoding = Encoding.UTF8;
			this.Type = "SHA1";
            this.Provider = typeof(SHA1CryptoServiceProvider);
		}

        #endregion
    }
}
