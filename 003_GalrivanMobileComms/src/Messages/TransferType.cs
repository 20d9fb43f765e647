namespace Galrivan.Mobile.Comms.Messages
{
    /// <summary>
    /// Transfer Type Enums
    /// </summary>
    public enum TransferType
    {
        /// <summary>
        /// Receive
        /// </summary>
        Receive,

        /// <summary>
        /// Send
        /// </summary>
        Send,

        /// <summary>
        /// Delete
        /// </summary>
        Delete,
    }
}
