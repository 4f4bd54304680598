/*
 * Sets up the base hash provider for MD5, using UTF-8 for text and MD5CryptoServiceProvider as the
 * algorithm type.
 */
namespace Origin.Cryptography
{
    #region Using Directives

    using System.Security.Cryptography;
    using System.Text;

	#endregion

	public class MD5HashProvider : HashProviderBase
	{
		#region Constructors

		public MD5HashProvider()
		{
			this.Encoding = Encoding.UTF8;
			this.Type = "MD5";
			this.Provider = typeof(MD5CryptoServiceProvider);
		}

        #endregion
    }
}
