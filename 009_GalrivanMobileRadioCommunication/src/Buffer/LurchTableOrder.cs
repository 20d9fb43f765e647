namespace Galrivan.Mobile.Radio.Communication.SRead.Buffer
{
    /// <summary>
    /// Order for many operations
    /// </summary>
    public enum LurchTableOrder
    {
        /// <summary>
        /// Anchors enumerations to a value of zero
        /// </summary>
        None,

        /// <summary>
        /// Order of insertion starting with the first item
        /// </summary>
        Insertion,

        /// <summary>
        /// Order of modification starting with the oldest item
        /// </summary>
        Modified,

        /// <summary>
        /// Order of accessing starting with the least
        /// recently accessed item
        /// </summary>
        Access
    }
}
