namespace Galrivan.Mobile.Radio.SRead.NMEASentences
{
    /// <summary>
    /// An enum that defines the GPS fix Quality.
    /// </summary>
    public enum FixQuality
    {
        /// <summary>
        /// Invalid
        /// </summary>
        Invalid,

        /// <summary>
        /// GPS fix
        /// </summary>
        GpsFix,

        /// <summary>
        /// DGPS, fix
        /// </summary>
        DGPSFix,

        /// <summary>
        /// PPS Fix
        /// </summary>
        PPSFix,

        /// <summary>
        /// Real Time Kinematic
        /// </summary>
        RealTimeKinematic,

        /// <summary>
        /// Floating point RTK
        /// </summary>
        FloatRTK,

        /// <summary>
        /// Estimated (dead reckoning)
        /// </summary>
        Estimated,

        /// <summary>
        /// ManualInput Mode
        /// </summary>
        ManualInputMode,

        /// <summary>
        /// Simulation Mode
        /// </summary>
        SimulationMode
    }
}
