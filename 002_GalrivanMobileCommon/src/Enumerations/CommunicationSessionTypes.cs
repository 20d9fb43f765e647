namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Implicit values run 0 to 7. Unknown is pinned at 999 so new members can be added without
    /// clashing with it.
    /// </summary>
    public enum CommunicationSessionTypes
    {
        SyncAndAdd = 0,
        SyncAndDelete,
        ManualLoad,
        ManualUnload,
        ManualLoadDelete,
        ManualUnloadLoadNew,
        BackGroundSync,
        FileBasedTemporaryBackup,
        Unknown = 999
    }
}
