/*
 * Base status reply: a result code plus an error message text.
 */
namespace Galrivan.Mobile.Comms.Messages
{
    public class SessionStatus
    {
        public SessionStatusResult Result { get; set; }

        public string ErrorMessage { get; set; }
    }
}
