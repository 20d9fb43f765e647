/*
 * Carries no data; receivers can tell it apart only by its type.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class CancelReadAnyEvent
    {
        public CancelReadAnyEvent()
        {
        }
    }
}
