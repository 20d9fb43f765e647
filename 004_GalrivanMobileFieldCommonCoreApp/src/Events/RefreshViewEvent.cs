namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    /// <summary>
    /// Message asking the current view to refresh; it carries no data.
    /// </summary>
    public class RefreshViewEvent
    {
        public RefreshViewEvent()
        {
        }
    }
}
