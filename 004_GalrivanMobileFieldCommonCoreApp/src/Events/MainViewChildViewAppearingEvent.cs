/*
 * Stateless class with an empty constructor; only its type distinguishes it.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class MainViewChildViewAppearingEvent
    {
        public MainViewChildViewAppearingEvent()
        {
        }
    }
}
