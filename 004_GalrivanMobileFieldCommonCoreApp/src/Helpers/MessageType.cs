namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Enum used to let the NextButton system about what portions of a route should be skipped
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Each value tells the next button which portion of the route to skip.
        /// </summary>
        SkipMeterSession,
        SkipMeter,
        SkipCustomer
    }
}
