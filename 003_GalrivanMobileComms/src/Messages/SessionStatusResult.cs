namespace Galrivan.Mobile.Comms.Messages
{
    /// <summary>
    /// These are simple enums for the status of a session
    /// </summary>
    public enum SessionStatusResult
    {
        /// <summary>
        /// Not Set
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Success
        /// </summary>
        Success, // 1

        /// <summary>
        /// Failure
        /// </summary>
        Failure,

        /// <summary>
        /// InProgress
        /// </summary>
        InProgress
    }
}
