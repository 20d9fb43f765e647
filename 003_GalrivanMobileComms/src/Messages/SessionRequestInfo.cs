/*
 * Empty base type that typed session request details, such as IMASessionRequestInfo, derive from.
 */
namespace Galrivan.Mobile.Comms.Messages
{
    public class SessionRequestInfo
    {
    }
}
