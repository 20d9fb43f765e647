/*
 * An empty class with no members beyond its constructor; only its type matters.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class PhotoCapturedEvent
    {
        public PhotoCapturedEvent()
        {
        }
    }
}
