/*
 * Holds no fields, so an instance conveys nothing beyond its type.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class NewDataReceivedEvent
    {
        public NewDataReceivedEvent()
        {
        }
    }
}
