namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    /// <summary>
    /// Interface for returning the platform specific path of the folder used by the winFORMS client.
    /// </summary>
    public interface IOSSettings
    {
        /// <summary>
        /// Root data folder for the platform.
        /// </summary>
        string DataPath { get; }
        /// <summary>
        /// Folder that holds the database file.
        /// </summary>
        string DatabasePath{ get; }
        /// <summary>
        /// Path to removable storage; it may not exist on every device.
        /// </summary>
        string SDCardPath { get; }
        /// <summary>
        /// Folder that receives database backups.
        /// </summary>
        string BackupPath { get; }

        /// <summary>
        /// Number of backups kept before older ones are removed.
        /// </summary>
        int MaximumBackups { get; }
    }
}
