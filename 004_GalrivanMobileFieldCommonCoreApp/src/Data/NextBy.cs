namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    /// <summary>
    /// Enum to denote different types of going to the next meter.
    /// </summary>
    public enum NextBy
    {
        /// <summary>
        /// The order sets each member's integer value, so persisted values depend on it.
        /// </summary>
        Customer,
        Meter,
        MeterSession,
        MissedRead
    }
}
