namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Represents the result of a Cb Meter Data Access Request
    /// </summary>
    public enum DataAccessResult : int
    {
        /// <summary>
        /// Codes have gaps; values must match the meter's result codes.
        /// </summary>
        Success = 0,
        HardwareFault = 1,
        TemporaryFailure = 2,
        ReadWriteDenied = 3,
        ObjectUndefined = 4,
        ObjectClassInconsistent = 9,
        ObjectUnavailable = 11,
        TypeUnmatched = 12,
        ScopeOfAccessViolated = 13,
        DataBlockUnavailable = 14,
        LongGetAborted = 15,
        NoLongGetInProgress = 16,
        LongSetAborted = 17,
        NoLongSetInProgress = 18,
        DataBlockNumberInvalid = 19,
        OtherReason = 250,
        /// <summary>
        /// Security and action failures, as the app's COSEM response handling tells them apart;
        /// above the byte range, so no received result can take them.
        /// </summary>
        SecurityFailed = 0x100,
        ActionFailed = 0x101
    }
}
