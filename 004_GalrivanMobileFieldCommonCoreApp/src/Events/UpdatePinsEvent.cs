/*
 * Stateless class with an empty constructor; the type alone is the signal.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class UpdatePinsEvent
    {
        public UpdatePinsEvent()
        {
        }
    }
}
