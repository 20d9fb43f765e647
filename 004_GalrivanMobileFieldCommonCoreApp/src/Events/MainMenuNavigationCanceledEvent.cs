/*
 * Contains nothing but an empty constructor; only the type itself is meaningful.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class MainMenuNavigationCanceledEvent
    {
        public MainMenuNavigationCanceledEvent()
        {
        }

    }
}
