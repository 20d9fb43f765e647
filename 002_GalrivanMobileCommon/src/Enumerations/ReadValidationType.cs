namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// None is 99, not 0. The default value is therefore Consumption. ResetDemand through
    /// MeterNumber are implicit 1 to 4, Manual is 5, TryAllReadItemsInList 6, PreviousRead 7.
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
        /// <summary>
        /// The reading is checked against every read item of the meter's read item list (new
        /// service and spot read sessions).
        /// </summary>
        TryAllReadItemsInList = 6,
        PreviousRead = 7
    };
}
