/*
 * Names the fields a display configuration can refer to, numbered explicitly from 0 to 44 with no
 * gaps. FreeformText at 0 is the default value.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum DisplayConfigurationField
    {
        FreeformText = 0,
        Address1 = 1,
        Address2 = 2,
        Address3 = 3,
        Name1 = 4,
        Name2 = 5,
        AccountPosition = 6,
        ReadSequence = 7,
        AccountNumber = 8,
        AdditionalCustInfo = 9,
        AdditionalMeterInfo = 10,
        MeterTypeCode = 11,
        MeterMultConstant = 12,
        /// <summary>
        /// LocationCode1 is 13 but LocationCode2 is 44, the last value, so the second location code
        /// cannot be reached by adding one to the first.
        /// </summary>
        LocationCode1 = 13,
        PreviousReading = 14,
        MeterCategory = 15,
        NumConsecutiveEstimates = 16,
        ReadInst1 = 17,
        ReadInst2 = 18,
        MeterMsg = 19,
        EstimatedTime = 20,
        EndpointID = 21,
        KeyNumber = 22,
        PoleNumber = 23,
        SealNumber = 24,
        SealColor = 25,
        Dials = 26,
        Decimals = 27,
        PreviousConsumption = 28,
        PreviousReadDate = 29,
        TypeofValidationIndicator = 30,
        Hi1 = 31,
        Hi2 = 32,
        Lo1 = 33,
        Lo2 = 34,
        ReadTypeCode = 35,
        UtilityTypeReadIndicator = 36,
        RateID = 37,
        DeviceID = 38,
        EndpointType = 39,
        ActualReadOrder = 40,
        EndpointTypefromEndpoint = 41,
        AccountLocationInfo = 42,
        WorkOrderSequenceNumber = 43,
        LocationCode2 =44
    }
}
