namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Represents a Device Class which is class of Device Hardware
    /// </summary>
    public enum DeviceClass : int
    {
        /// <summary>
        /// Values 6-7 are not assigned.
        /// </summary>
        None = 0,
        GGRD = 1,
        CP = 2,
        HON_EVC = 3,
        /// <summary>An ERT behind the 100T: the T-BUP carries its ID and two channel readings.</summary>
        ERT = 4,
        CUMECELL = 5,
        CB2_SinglePhase = 8,
        CB2_PolyPhase = 9,
    }
}
