/*
 * Generates RSA key pairs, stores each as a Base64 CSP blob that includes the private key, and
 * later reloads that blob either to hand out the public half or to decrypt. CreateKey refuses an
 * alias that is already stored. GetPublicKey can call CreateKey on demand and then reads the
 * stored blob back. Decrypt only works with a key that is already stored. All three rely on
 * KeyExists, which reads the "SYSTEM" setting for the alias and checks it against null.
 */
using System;
using System.Security.Cryptography;
using Galrivan.Mobile.Common.DataStructures;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Droid
{
    /// <summary>
    /// Keeps RSA key pairs as Base64 CSP blobs in secure settings under the "SYSTEM" section, one
    /// entry per alias. Only CryptographyKeyType.RSA is handled; every other key type
    /// throws.
    /// </summary>
    public class AndroidCryptography : ICryptography
    { 
        /// <summary>
        /// Secure settings store used by every method, and the only place the private key blobs are
        /// kept.
        /// </summary>
        private readonly ISecureSettings m_SecureSettings;

        public AndroidCryptography(ISecureSettings secureSettings)
        {
            m_SecureSettings = secureSettings;
        }

        public void CreateKey(CryptographyKeyType keyType, string alias)
        {
            // An existing alias is never overwritten; it throws instead, so a stored private key
            // cannot be silently replaced.
            if (KeyExists(keyType, alias))
            {
                throw new ArgumentOutOfRangeException("alias", "Key already exists");
            }

            if (keyType == CryptographyKeyType.RSA)
            {
                //RSA Key Generation
                var rsa = new RSACryptoServiceProvider(2048);
                // Passing true includes the private parameters, so the stored blob can later serve
                // both public key export and decryption.
                byte[] privKey = rsa.ExportCspBlob(true);

                //Add private key to secure storage
                m_SecureSettings.AddOrUpdateSetting("SYSTEM", alias, Convert.ToBase64String(privKey));
            }
            else
            {
                throw new ArgumentOutOfRangeException("keyType");
            }
        }

        public PublicKeyInfo GetPublicKey(CryptographyKeyType keyType, string alias, bool createIfMissing)
        {
          
                if (keyType == CryptographyKeyType.RSA)
                {
                        //create key if missing
                        if (!KeyExists(keyType, alias))
                        {
                            // With createIfMissing false, a missing alias throws rather than
                            // generating a key.
                            if (createIfMissing)
                            {
                                    CreateKey(keyType, alias);
                            }
                            else
                            {
                                throw new ArgumentOutOfRangeException("alias", "Key does not exist " + alias);
                            }
                        }

                    //get private key from secure storage
                    var privKeyBlob = 
                    m_SecureSettings.GetSetting("SYSTEM", alias);

                    //Export public key
                    var rsa = new RSACryptoServiceProvider(2048);
                    // Importing the blob replaces the freshly generated key of this instance, so
                    // the key actually used is the stored one.
                    rsa.ImportCspBlob(Convert.FromBase64String(privKeyBlob));
            
        
                        // ExportCspBlob(false) writes only the public parameters, so the caller
                        // never receives the private key.
                        var publicKey = new PublicKeyInfo()
                            {
                                Key = Convert.ToBase64String(rsa.ExportCspBlob(false)),
                                KeyType = PublicKeyType.RSABLOB
                            };

                    return publicKey;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("keyType");
                }
            
        }

        public bool KeyExists(CryptographyKeyType keyType, string alias)
        {
            // Existence depends on the alias alone and keyType is not consulted, so any stored
            // value under the alias counts.
            return m_SecureSettings.GetSetting("SYSTEM", alias) != null;
        }


        public byte[] Decrypt(CryptographyKeyType keyType, string alias, byte[] cipherBytes)
        {
            if (keyType == CryptographyKeyType.RSA)
            {
                if (!KeyExists(keyType, alias))
                {
                        throw new ArgumentOutOfRangeException("alias", "Key does not exist");
                }

                //get private key from secure storage
                var privKeyBlob = m_SecureSettings.GetSetting("SYSTEM", alias);

                var rsa = new RSACryptoServiceProvider(2048);
                rsa.ImportCspBlob(Convert.FromBase64String(privKeyBlob));
                // Passing true selects OAEP padding, so cipherBytes must have been encrypted with
                // OAEP under the matching public key or Decrypt throws a CryptographicException.
                var decryptedBytes = rsa.Decrypt(cipherBytes, true);

                return decryptedBytes;
            }
            else
            {
                throw new ArgumentOutOfRangeException("keyType");
            }
        }
    }
}
