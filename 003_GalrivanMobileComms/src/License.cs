/*
 * Carries a license type as a raw byte array, nothing else.
 */
namespace Galrivan.Mobile.Comms
{
    public class License
    {
        public byte[] LicenseType { get; set; }
    }
}
