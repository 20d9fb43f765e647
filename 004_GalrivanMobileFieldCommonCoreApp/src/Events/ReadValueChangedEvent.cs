/*
 * Carries one settable flag, IsReadDirty, which defaults to false.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class ReadValueChangedEvent
    {
        public bool IsReadDirty { get; set; }

        public ReadValueChangedEvent()
        {
        }
    }
}
