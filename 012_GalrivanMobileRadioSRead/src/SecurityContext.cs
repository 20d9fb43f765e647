/*
 * Holds the key index, initialization vector and optional signature parsed from a COSEM security
 * context; Signature is null when absent. CosemObject.Decrypt appends the IV after the server
 * system title and the signature after the ciphertext.
 */
namespace Galrivan.Mobile.Radio.SRead
{
    public class SecurityContext
    {
        public SecurityContext(byte[] keyIndex, byte[] initializationVector, byte[] signature)
        {
            KeyIndex = keyIndex;
            InitializationVector = initializationVector;
            Signature = signature;
        }

        public byte[] KeyIndex { get; }
        public byte[] InitializationVector { get; }
        public byte[] Signature { get; }
    }
}
