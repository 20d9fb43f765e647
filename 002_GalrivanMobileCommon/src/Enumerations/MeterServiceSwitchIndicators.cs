namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Enum of meter service switch indicators.
    /// </summary>
    public enum MeterServiceSwitchIndicators
    {
        /// <summary>
        /// None is 0, so by default there is no pending switch action.
        /// </summary>
        None = 0,
        Disconnect = 1,
        Connect = 2,
    }
}
