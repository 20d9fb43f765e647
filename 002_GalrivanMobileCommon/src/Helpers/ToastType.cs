namespace Galrivan.Mobile.Common.Helpers
{
    /// <summary>
    /// An enum that determines what component is shown in the bottom of the screen
    /// </summary>
    public enum ToastType
    {
        /// <summary>
        /// Information. The color is light blue
        /// </summary>
        Info, //Light blue
        /// <summary>
        /// Success message. The color is light green
        /// </summary>
        Success, //Light green
        /// <summary>
        /// Warning. The color is light yellows
        /// </summary>
        Warn, //Light yellow
        /// <summary>
        /// Error message. The color is light red
        /// </summary>
        Error //Light red
    }
}
