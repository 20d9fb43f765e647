namespace Galrivan.Mobile.Comms.Messages
{
    /// <summary>
    /// These are OS types on mobile devices
    /// </summary>
    public enum DeviceOSType
    {
        /// <summary>
        /// iOS
        /// </summary>
        iOS, // 0

        /// <summary>
        /// Android
        /// </summary>
        Android, // 1

        /// <summary>
        /// Windows Phone (predecessor to Universal or UWP)
        /// </summary>
        WinPhone, // 2

        /// <summary>
        /// Universal Windows runtime
        /// </summary>
        UWP, // 3

        /// <summary>
        /// Windows runtime
        /// </summary>
        WinRT, // 4

        /// <summary>
        /// macOSX
        /// </summary>
        macOS, // 5
    }
}
