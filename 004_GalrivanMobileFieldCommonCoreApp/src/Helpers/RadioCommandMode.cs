namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// The mode in which radio commands are issued.
    /// </summary>
    public enum RadioCommandMode
    {
        /// <summary>
        /// The explicit values suit code that stores or compares these as ints; keep them fixed.
        /// </summary>
        Undefined = 0,
        TargetedRead = 1,
        ReadAhead = 2,
        ReadAny = 3,
        Continuous = 4,
        ReadEndpoints = 5,
        ActiveReadEndpoints = 6
    }
}
