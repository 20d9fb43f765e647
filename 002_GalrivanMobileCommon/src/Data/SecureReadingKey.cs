/*
 * Holds an encrypted key as a byte array on a table entity.
 */
namespace Galrivan.Mobile.Common.Data
{
    public class SecureReadingKey : AzureTableEntityBase
    {
        public byte[] EncryptedKey { set; get; }
    }
}
