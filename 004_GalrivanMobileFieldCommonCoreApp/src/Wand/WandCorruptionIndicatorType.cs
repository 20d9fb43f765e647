namespace Galrivan.Mobile.Field.Common.CoreApplication.Wand
{
    /// <summary>
    /// This enumeration provides the list of possible types of Wand Read Data Corruption.
    /// </summary>
    public enum WandCorruptionIndicatorType
    {
        /// <summary>
        /// Zero means the read is intact, which is also the value an unset field takes by default.
        /// </summary>
        None = 0,

        /// <summary>
        /// The device identifier in the wand read is corrupt.
        /// </summary>
        DeviceID,

        /// <summary>
        /// The reading value in the wand read is corrupt.
        /// </summary>
        Reading,
    }
}
