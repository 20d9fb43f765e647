namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Whether an InstructionLocationCode row is a read instruction or a meter location code.
    /// </summary>
    public enum InstructionLocationCodeType
    {
        Instruction = 0,
        Location
    }
}
