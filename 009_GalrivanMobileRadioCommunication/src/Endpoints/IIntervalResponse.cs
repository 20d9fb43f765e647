using System;
using System.Collections;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Base internal of interval responses
    /// </summary>
    public interface IIntervalResponse : IEnumerable
    {
        /// <summary>
        /// Interval consumption
        /// </summary>
        uint HistoricReading { get; }

        /// <summary>
        /// Date and time of the interval consumption
        /// </summary>
        DateTime HistoricReadingDateTime { get; }

        /// <summary>
        /// Rollover code for the interval consumption
        /// </summary>
        RolloverCode RolloverCode { get; }

        /// <summary>
        /// Consumption multiplier
        /// </summary>
        decimal ConsumptionMultiplier { get; }

        /// <summary>
        /// Actual consumption multiplier
        /// </summary>
        decimal ActualConsumptionMultiplier { get; }

        /// <summary>
        /// Type of the interval
        /// </summary>
        IntervalType IntervalType { get; }
    }
}
