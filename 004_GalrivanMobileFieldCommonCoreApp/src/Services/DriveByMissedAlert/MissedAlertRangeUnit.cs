namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.DriveByMissedAlert
{
    /// <summary>
    /// This provides the list of currently supported Range Units of the DriveBy Missed Alert distance value.
    /// </summary>
    public enum MissedAlertRangeUnit
    {
        /// <summary>
        /// Unit used to read the missed alert distance; a stored value is understood in the chosen
        /// unit.
        /// </summary>
        Feet,
        Meters
    }
}
