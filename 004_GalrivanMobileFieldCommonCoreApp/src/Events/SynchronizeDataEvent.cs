/*
 * Carries two flags from the constructor, whether synchronization is running and whether it runs
 * in the background; both stay settable.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class SynchronizeDataEvent
    {

        public SynchronizeDataEvent(bool isSynchronizing, bool isBackgroundSync)
        {
            IsSynchronizing = isSynchronizing;
            IsBackgroundSync = isBackgroundSync;
        }

        public bool IsSynchronizing { get; set; }

        public bool IsBackgroundSync { get; set; }
    }
}
