namespace Galrivan.Mobile.Radio.SRead.NMEASentences
{
    /// <summary>
    /// An enum that defines direction.
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// Unknown direction.
        /// </summary>
        Unknown, 

        /// <summary>
        /// North direction.
        /// </summary>
        North,

        /// <summary>
        /// South direction.
        /// </summary>
        South, 

        /// <summary>
        /// East direction.
        /// </summary>
        East, 

        /// <summary>
        /// West direction.
        /// </summary>
        West 
    }
}
