namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    /// <summary>
    /// Enumeraton representing the maximized/minimized panels in the main screen
    /// </summary>
    public enum PanelType
    {
        /// <summary>
        /// Each value names one panel that can be maximized or minimized independently.
        /// </summary>
        Filter,
        Search,
        Routeopen,
        Tamper,
        Validation,
        MeterCategory,
        AssignLocation
    }
}
