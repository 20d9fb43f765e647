namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    /// <summary>
    /// Enum for responses to Get Supported Items for Cosems Pilot Incremental Read
    /// </summary>
    public enum CosemResponseState
    {
        /// <summary>
        /// None is the default value, before any response to the supported items request.
        /// </summary>
        None,
        SANotDone,
        SADone,
        ConsumptionReceived
    }
}
