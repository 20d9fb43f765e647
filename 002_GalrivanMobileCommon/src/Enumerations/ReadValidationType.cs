namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// None is 99, not 0. The default value is therefore Consumption. ResetDemand through
    /// MeterNumber are implicit 1 to 4, PreviousRead is 7, and 5 and 6 are unassigned.
    /// </summary>
    public enum ReadValidationType
    {
        None = 99,
        Consumption = 0,
        ResetDemand,
        Date,
        Time,
        MeterNumber,
        /// <summary>
        /// The reading is entered by hand; no previous read is used.
        /// </summary>
        Manual = 5,
        PreviousRead = 7
    };
}
