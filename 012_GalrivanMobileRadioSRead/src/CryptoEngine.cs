/*
 * Performs AES-GCM authenticated encryption and decryption of byte arrays through BouncyCastle.
 * Encrypt and Decrypt both forward to ProcessCrypto, which builds a fresh GCM cipher on every
 * call, so an instance keeps no cipher state between calls. Encryption returns the ciphertext
 * followed by the authentication tag. Decryption expects that tag at the end of its input and
 * returns the plaintext.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Utilities;

namespace Galrivan.Mobile.Radio.SRead
{
    internal class CryptoEngine
    {
        private const int DEFAULT_KEY_BIT_SIZE = 256;
        private const int DEFAULT_MAC_BIT_SIZE = 64;
        private const int DEFAULT_NONCE_BIT_SIZE = 96;

        private readonly int             _keySize;
        private readonly int             _macSize;
        private readonly int             _nonceSize;

        public CryptoEngine()
            : this(DEFAULT_KEY_BIT_SIZE, DEFAULT_MAC_BIT_SIZE, DEFAULT_NONCE_BIT_SIZE)
        {

        }

        public CryptoEngine(int keyBitSize, int macBitSize, int nonceBitSize)
        {
            _keySize = keyBitSize;
            _macSize = macBitSize;
            _nonceSize = nonceBitSize;
        }

        public byte[] Encrypt(byte[] plaintext, byte[] key, byte[] initializationVector, byte[] additionalAuthenticatedData)
        {
            return ProcessCrypto(true, plaintext, key, initializationVector, additionalAuthenticatedData);
        }

        public byte[] Decrypt(byte[] ciphertext, byte[] key, byte[] initializationVector, byte[] additionalAuthenticatedData)
        {
            return ProcessCrypto(false, ciphertext, key, initializationVector, additionalAuthenticatedData);
        }

        private byte[] ProcessCrypto(bool forEncrypt, byte[] input, byte[] key, byte[] initializationVector, byte[] additionalAuthenticatedData, byte[] authenticationTag = null)
        {
            try
            {
                var gcm = new GcmBlockCipher(new AesEngine());
                // The tag length is DEFAULT_MAC_BIT_SIZE, 64 bits (8 bytes). The additional
                // authenticated data is bound into the tag, so decryption must be given the same
                // bytes that encryption used.
                var aead = new AeadParameters( new KeyParameter( key ), DEFAULT_MAC_BIT_SIZE, initializationVector, additionalAuthenticatedData );

                gcm.Init( forEncrypt, aead );

                // The size depends on direction: encrypting 16 bytes gives 16 + 8 = 24 bytes, and
                // decrypting 24 bytes gives 16.
                byte[] outBytes = new byte[gcm.GetOutputSize(input.Length)];

                var result = gcm.ProcessBytes( input, 0, input.Length, outBytes, 0 );

                // Writes after the result bytes already produced. When encrypting it appends the
                // tag; when decrypting it checks the tag and throws if it does not match.
                gcm.DoFinal( outBytes, result );

                return outBytes;
            }
            catch (CryptoException ex)
            {
                // A tag mismatch or other cipher failure reaches the caller as a new
                // CryptoException that carries the original exception's text.
                throw new CryptoException(ex.ToString());       // This last step is to fix mono warning CS0168.
            }
        }
    }
}
