/*
 * Carries no fields; a Message holding it is distinguished only by Type.
 */
namespace Galrivan.Mobile.Comms.Messages
{
    public class Connected
    {
    }
}
