/*
 * Holds two flags, Success and UpdateRequired, and nothing else.
 */
namespace Galrivan.Mobile.Common.Data
{
    public class HeartbeatResponse
    {
        public bool Success { get; set; }

        public bool UpdateRequired { get; set; }
    }
}
