namespace Galrivan.Mobile.Field.Common.CoreApplication.Utilities
{
    /// <summary>
    /// Names of the messages the pages send through MessagingCenter.
    /// </summary>
    public static class CustomViewMessages
    {
        /// <summary>
        /// The route map is about to appear; the payload is its view model.
        /// </summary>
        public const string MapChange = "MapChange";

        /// <summary>
        /// The route map has disappeared; the payload is a PageChangedEventArgs of its view model.
        /// </summary>
        public const string MapViewModelOnDisappearing = "MapViewModelOnDisappearing";
    }
}
