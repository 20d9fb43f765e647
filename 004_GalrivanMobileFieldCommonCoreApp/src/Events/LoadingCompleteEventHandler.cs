namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    /// <summary>
    /// Raised when a page's list has finished loading, so the view can enable its toolbar again.
    /// </summary>
    public delegate void LoadingCompleteEventHandler();
}
