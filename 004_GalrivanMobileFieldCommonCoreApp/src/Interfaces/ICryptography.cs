using Galrivan.Mobile.Common.DataStructures;
using Galrivan.Mobile.Common.Enumerations;
using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    /// <summary>
    /// Platform key store contract; keys are addressed by key type plus alias, so the same alias
    /// may exist under different types.
    /// </summary>
    public interface ICryptography
    {
        /// <summary>
        /// Lets callers avoid CreateKey, which replaces an existing key and so invalidates anything
        /// encrypted to the old one.
        /// </summary>
        bool KeyExists(CryptographyKeyType keyType, String alias);

        /// <summary>
        ///     Create a key with the name specified.
        ///     If the key already exists, it will delete the old key.
        /// </summary>
        void CreateKey(CryptographyKeyType keyType, String alias);

        /// <returns>
        ///     Null if no key can be found with this attribute.
        ///     Else returns the public key encoded in X509
        ///     Note: Currently only X509.
        /// </returns>
        PublicKeyInfo GetPublicKey(CryptographyKeyType keyType, String alias, bool createIfMissing);

        /// <summary>
        ///     This method can handle up to 245 bytes being pass into the cipherBytes param.
        /// </summary>
        /// <returns>
        ///     Null if no key can be found with this attribute.
        ///     Else returns the data decrypted using the private key specified.
        ///     Returns empty if data could not be decrypted.
        /// </returns>
        byte[] Decrypt(CryptographyKeyType keyType, String alias, byte[] cipherBytes);
    }
}
