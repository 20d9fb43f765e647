/*
 * Has no state, so an instance carries nothing but its type.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class PhotoErrorEvent
    {
        public PhotoErrorEvent()
        {
        }
    }
}
