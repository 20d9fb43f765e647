/*
 * Carries no data; only its Type in a Message identifies it.
 */
namespace Galrivan.Mobile.Comms.Messages
{
    public class CloseSession
    {
    }
}
