/*
 * Members are bit positions, not masks: a telephone plus location change sums to 2^1 + 2^7 = 130,
 * and ChangedSecureData (bit 8, value 256) needs more than a byte.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    //each value in the base 10 source is SUM(2^Value)
    public enum CustomerChangedFieldsChangeIndicators
    {
        ChangedFullStreetAddress = 0,
        ChangedTelephoneNumber = 1,
        ChangedCustMsg  = 2,
        ChangedCustMsgBeepFlag = 3,
        ChangedCustMsgIndicator = 4,
        ChangedCustMsgEnableVibFlag = 5,
        ChangedCustMsgEnblFlshScnFlag = 6,
        ChangedLocationInformation = 7,
        ChangedSecureData = 8
    }
}
