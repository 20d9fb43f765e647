namespace Galrivan.Mobile.Comms.Messages
{
    /// <summary>
    /// AckNak response enum
    /// </summary>
    public enum AckNak
    {
        /// <summary>
        /// AckNak not set
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Ack - Success
        /// </summary>
        Ack = 1,

        /// <summary>
        /// Nak - Failure
        /// </summary>
        Nak = 2
    }
}
