namespace Galrivan.Mobile.Comms.Messages
{
    /// <summary>
    /// These are simple enum values that describe an IMA session type
    /// </summary>
    public enum IMASessionType
    {
        /// <summary>
        /// Unknown session type
        /// </summary>
        Unknown, // 0

        /// <summary>
        /// New Installation
        /// </summary>
        NewInstall, // 1

        /// <summary>
        /// Manual Load Sync
        /// </summary>
        ManualLoad, // 2

        /// <summary>
        /// Manual UnLoad
        /// </summary>
        ManualUnload, // 3

        /// <summary>
        /// Sync and add/replace/merge data files
        /// </summary>
        SyncAndAdd, // 4

        /// <summary>
        /// Sync and delete data
        /// </summary>
        SyncAndDelete, // 5

        /// <summary>
        /// Operational data upload
        /// </summary>
        UploadLogFile, // 6

        /// <summary>
        /// Background sync
        /// </summary>
        BackgroundSync, // 7

        /// <summary>
        /// Upgrade the FCS service
        /// </summary>
        UpgradeFcsService,

        /// <summary>
        /// Update User Data
        /// </summary>
        UpdateUserData,

        /// <summary>
        /// Update License Data
        /// </summary>
        UpdateLicenseData,
    }
}
