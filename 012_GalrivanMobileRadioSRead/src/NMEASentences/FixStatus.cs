namespace Galrivan.Mobile.Radio.SRead.NMEASentences
{
    /// <summary>
    /// An enum that defines the fix status.
    /// </summary>
    public enum FixStatus
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown, 

        /// <summary>
        /// Active
        /// </summary>
        Active, 

        /// <summary>
        /// Void
        /// </summary>
        Void 
    }
}
