/*
 * Exposes one shared read-only buffer size value, set to 8192.
 */
namespace Galrivan.Mobile.Comms
{
    public class Constants
    {
        public static readonly int BUFFER_SIZE = 8192;
    }
}
