namespace Galrivan.Mobile.Field.Common.CoreApplication
{
    /// <summary>
    /// Enumeraton used to determine which detail view should be updated when the detail view host
    /// is asked to update.
    /// </summary>
    public enum UpdateDetailViews: int
    {
        /// <summary>
        /// Values start at zero and follow declaration order, so reordering changes the stored
        /// integer of each view.
        /// </summary>
        Routes,
        MeterList,
        RouteMap
    }
}
