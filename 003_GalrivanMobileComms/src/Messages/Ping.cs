/*
 * Fieldless message; a Message carrying it is identified only by Type.
 */
namespace Galrivan.Mobile.Comms.Messages
{
    public class Ping
    {
    }
}
