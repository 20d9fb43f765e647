using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;

namespace Galrivan.Mobile.Field.Common.CoreApplication.AppControllers
{
    /// <summary>
    /// Checks a reading against the high and low limits of its meter session. The limits are
    /// usage since the previous read (ReadCalculator.CalculateNetRead, dial roll-over included);
    /// Hi2 and Low2 are the outer limits, Hi1 and Low1 the inner ones, and a limit of 0 is not set.
    /// </summary>
    public static class ReadValidator
    {
        /// <summary>
        /// The condition of the reading: a high or low failure, or None when it is within the
        /// limits, the session asks for no validation or the meter is a new service.
        /// </summary>
        public static ReadConditionType GetReadConditionType(Meter meter, MeterSession meterSession, long read)
        {
            if (meter.NewServiceFlag || meterSession.TypeOfReadValidation == ReadValidationType.None)
            {
                return ReadConditionType.None;
            }

            long usage = ReadCalculator.CalculateNetRead(meterSession, read);
            if (meterSession.Hi2 > 0 && usage > meterSession.Hi2)
            {
                return ReadConditionType.Hi2Failure;
            }
            if (meterSession.Hi1 > 0 && usage > meterSession.Hi1)
            {
                return ReadConditionType.Hi1Failure;
            }
            if (meterSession.Low2 > 0 && usage < meterSession.Low2)
            {
                return ReadConditionType.Lo2Failure;
            }
            if (meterSession.Low1 > 0 && usage < meterSession.Low1)
            {
                return ReadConditionType.Lo1Failure;
            }
            return ReadConditionType.None;
        }

        /// <summary>
        /// The failed condition of the session's read as the validation pages show it.
        /// </summary>
        public static string ValidationString(MeterSession meterSession)
        {
            return meterSession.ReadCondition.GetEnumDescription<ReadConditionType>();
        }
    }
}
