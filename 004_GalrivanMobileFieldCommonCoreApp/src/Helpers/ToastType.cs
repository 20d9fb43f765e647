namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// The kind of toast message to show.
    /// </summary>
    public enum ToastType
    {
        /// <summary>
        /// The explicit values rise with severity, from Info 0 to Error 3.
        /// </summary>
        Info = 0,
        Success = 1,
        Warn = 2,
        Error = 3
    }
}
