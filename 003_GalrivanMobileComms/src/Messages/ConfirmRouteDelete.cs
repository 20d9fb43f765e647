/*
 * Adds nothing to GenericAckNak, giving its Status answer a separate message Type.
 */
namespace Galrivan.Mobile.Comms.Messages
{
    public class ConfirmRouteDelete : GenericAckNak
    {
    }
}
