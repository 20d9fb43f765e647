namespace Galrivan.Mobile.Field.Common.CoreApplication.Utilities
{
    /// <summary>
    /// Senders of the pages' MessagingCenter messages; a subscriber names the same key to hear
    /// them.
    /// </summary>
    public static class MessagingKeys
    {
        public const string MapChangeMessageKey = "MapChangeMessageKey";
        public const string PageDataMessageKey = "PageDataMessageKey";
    }
}
