/*
 * An empty class whose instances carry no payload beyond their type.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class ForceMapRegroupEvent
    {
        public ForceMapRegroupEvent()
        {
        }
    }
}
