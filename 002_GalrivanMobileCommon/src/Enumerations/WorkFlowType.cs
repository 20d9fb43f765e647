namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// RouteNavigation is pinned to 0 and the rest follow implicitly as 1 to 4.
    /// </summary>
    public enum WorkFlowType
    {
        RouteNavigation = 0,
        MeterProcessing,
        NewServiceSpotReadWorkFlow,
        NewServiceSpotReadProcessing,
        BreakWorkFlow,
        /// <summary>
        /// No work flow under way (the meter list resets to it when it appears).
        /// </summary>
        None
    };
}
