namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Encoding of a two-way command's payload (MeterSessionAdvancedAMR.CommandFormat).
    /// </summary>
    public enum AdvAMRCommandFormat
    {
        None = 0,
        ANSI
    }
}
