namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Outcome of a two-way (advanced AMR) command as stored on MeterSessionAdvancedAMR.StatusCode.
    /// </summary>
    public enum AdvAMRStatusCode
    {
        None = 0,
        Success,
        Failure,
        PendingConsumption,
        ManualRead,
        BadAuth,
        CommsError,
        AuthenticationRequired,
        InprogressWithErrors,
        Valid,
        Unknown
    }
}
