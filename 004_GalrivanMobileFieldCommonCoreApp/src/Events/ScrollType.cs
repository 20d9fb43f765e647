namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    /// <summary>
    /// Enum that indicates which direction a collection should be scrolled.
    /// </summary>
    public enum ScrollType
    {
        /// <summary>
        /// Top scrolls to the first item and Bottom to the last.
        /// </summary>
        Top,
        Bottom
    }
}
