/*
 * Holds two settable text values, a hash type and a provider, with no checks on them; a new
 * instance has both set to null until they are assigned.
 */
namespace Origin.Cryptography
{
    #region Using Directives

    using System;

    #endregion

    public class HashConfig
    {
        #region Fields

        private String HashTypeField;
        private String ProviderField;

        #endregion

        #region Constructors

        public HashConfig()
        {
        }

        #endregion

        #region HashConfig Strongly Typed Properties

        public String HashType
        {
            get { return this.HashTypeField; }
            set { this.HashTypeField = value; }
        }

        public String Provider
        {
            get { return this.ProviderField; }
            set { this.ProviderField = value; }
        }

        #endregion
    }
}
