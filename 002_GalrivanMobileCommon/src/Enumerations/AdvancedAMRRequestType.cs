namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Kind of a two-way request as the meter list query reads MeterSessionAdvancedAMR.RequestType:
    /// 1 and 2 are the scheduled kinds, whose requested time may still lie ahead; the ReadTOU and
    /// TOUInput kinds are the extended (energy and demand) requests.
    /// </summary>
    public enum AdvancedAMRRequestType
    {
        WithResponseSequenceNum = 0,
        RequestFromNowUntilUserStopsReading = 1,
        RequestAtFixedIntervals = 2,
        WithResponseNoSequenceNum = 3,
        TOUInputMostRecentReadBOCAtTimeOfRequest = 4,
        TOUInputMostRecentReadBOCTimePast321 = 5,
        ReadTOUInputTotalOnDemand = 6,
        ReadTempTOUInputTotalOnDemand = 7,
        ReadTOUInputFwdDemandsOnDemand = 8,
        ReadTempTOUInputFwdDemandsOnDemand = 9
    }
}
