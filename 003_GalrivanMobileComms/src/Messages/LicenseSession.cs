/*
 * Message payload carrying only a license type as raw bytes.
 */
namespace Galrivan.Mobile.Comms.Messages
{
    public class LicenseSession
    {
        public byte[] LicenseType { get; set; }
    }
}
