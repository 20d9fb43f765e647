namespace Galrivan.Mobile.Common.Enumerations
{
    //These enums are synced with the ones in the MC. Any change to this enum would require a modification 
    //to some code in the MC
    public enum RFReadStatus
    {
        /// <summary>
        /// Values are implicit. ReadNotAttempted is 0, ReadSuccessful is 7 and DecryptionError is
        /// 11, so appending is the only change that keeps existing numbers.
        /// </summary>
        ReadNotAttempted,
        FieldDeviceNotEquipedWithRadio,
        RFSoftwareUnavailableOrInoperable,
        RadioFailure,
        ErrorGettingReadFromCache,
        NoReadAvailableFromEndpoint,
        ErrorReceivedFromEndpoint,
        ReadSuccessful,
        EkaReadFailed,
        EkaMeterProtocolError,
        EkaMeterPasswordError,
        DecryptionError,
        /// <summary>
        /// The FSU processed the session (its read is "Processed").
        /// </summary>
        Processed
    }
}
