/*
 * Outcome codes with implicit values: Undefined is 0 and the default, Successful is 1, and the six
 * Failed members, 2 to 7, each name a failure reason.
 */
#region Namespaces

using System.Runtime.Serialization;
#endregion Namespaces

namespace Galrivan.Mobile.Common.Enumerations
{
    [DataContract]
    public enum EnumEncryptDecryptStatus
    {
        Undefined,
        Successful,
        FailedDeviceDoesNotExist,
        FailedDeviceNotAtProperSecurityLevel,
        FailedDecryptedMessageInvalid,
        FailedRequestedKeyNotFound,
        FailedInternalError,
        FailedInvalidRequest
    }
}
