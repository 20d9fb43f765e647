/*
 * Base reply carrying a single AckNak Status, extended by route confirmations.
 */
using Galrivan.Mobile.Comms.Utilities;
namespace Galrivan.Mobile.Comms.Messages
{
    public class GenericAckNak
    {
        public AckNak Status { get; set; }
    }
}
