namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// How an instruction or location code is applied: chosen by the reader, or forced on the meter.
    /// </summary>
    public enum InstructionLocationCodeIndicator
    {
        None = 0,
        Optional,
        Forced
    }
}
