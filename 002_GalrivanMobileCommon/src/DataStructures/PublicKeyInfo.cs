/*
 * Mutable holder pairing a public key string with its PublicKeyType.
 */
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Common.DataStructures
{
    public class PublicKeyInfo
    {
        public string Key { get; set; }

        public PublicKeyType KeyType { get; set; }
    }
}
