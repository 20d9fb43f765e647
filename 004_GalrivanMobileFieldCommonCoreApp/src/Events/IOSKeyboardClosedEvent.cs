/*
 * Has only a parameterless constructor and no state, so its type is its message.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class IOSKeyboardClosedEvent
    {
        public IOSKeyboardClosedEvent()
        {
        }
    }
}
