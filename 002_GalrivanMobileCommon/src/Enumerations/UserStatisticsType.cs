namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Values are explicit with gaps at 4 and 5. CleanUp is 99 and StartReadStats is 100.
    /// </summary>
    public enum UserStatisticsType
    {
        StartOfRoute = 0,
        ExitRoute = 1,
        PauseWork = 2,
        ResumeWork = 3,
        SignOn = 6,
        SignOff = 7,
        DepartOffice = 8,
        ReturnToOffice = 9,
        FirstRead = 10,
        LastRead = 11,
        CleanUp = 99,
        StartReadStats = 100,
        /// <summary>
        /// The statistics manager has started; no record is written for it.
        /// </summary>
        Initialized = 101
    }
}
