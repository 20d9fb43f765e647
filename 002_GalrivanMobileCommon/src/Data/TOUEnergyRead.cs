/*
 * Holds one channel's time-of-use energy figures from a two-way energy reply, as a SQLite row that
 * is also sent as a table entity. Indexed keys tie it to its route, meter session and request.
 * Each rate pairs a current value with its total at the end of the previous season. All stored
 * setters go through the base Set.
 */
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Radio.SRead;
using SQLite;
using System;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Time-of-use energy of one channel (four rates, current and end of the previous season) from a two-way energy read.
    /// </summary>
    public class TOUEnergyRead : AzureTableEntityBase, IRouteTableExtended
    {
        /// <summary>
        /// String keys, indexed below for lookups by route, session or request.
        /// </summary>
        private string m_RouteId;
        private string m_MeterSessionId;
        private string m_MeterSessionAdvAMRId;
        private int m_EnergyConfigurationChannel;
        /// <summary>
        /// An enum column stored as its integer value, so renumbering CBEnergyType would change
        /// what existing rows mean.
        /// </summary>
        private CBEnergyType m_EnergyUnitCode;
        /// <summary>
        /// The overall totals are kept in their own fields and are not summed from the four rates
        /// here.
        /// </summary>
        private int m_RateACurrentValue;
        private int m_RateATotalAtEndOfPreviousSeason;
        private int m_RateBCurrentValue;
        private int m_RateBTotalAtEndOfPreviousSeason;
        private int m_RateCCurrentValue;
        private int m_RateCTotalAtEndOfPreviousSeason;
        private int m_RateDCurrentValue;
        private int m_RateDTotalAtEndOfPreviousSeason;
        private int m_TotalAtEndOfPreviousSeason;
        private int m_TotalEnergyForCurrentSeasonValue;
        /// <summary>
        /// Not stored, and set without Set, so changing it raises no change notice.
        /// </summary>
        private string m_UpdatedAtTicksForTransport;

        [Indexed]
        public string RouteId { get => m_RouteId; set => Set(ref m_RouteId, value); }

        [Indexed]
        public string MeterSessionId { get => m_MeterSessionId; set => Set(ref m_MeterSessionId, value); }

        [Indexed]
        public string MeterSessionAdvAMRId { get => m_MeterSessionAdvAMRId; set => Set(ref m_MeterSessionAdvAMRId, value); }

        public int EnergyConfigurationChannel { get => m_EnergyConfigurationChannel; set => Set(ref m_EnergyConfigurationChannel, value); }
        public CBEnergyType EnergyUnitCode { get => m_EnergyUnitCode; set => Set(ref m_EnergyUnitCode, value); }
        public int RateACurrentValue { get => m_RateACurrentValue; set => Set(ref m_RateACurrentValue, value); }
        public int RateATotalAtEndOfPreviousSeason { get => m_RateATotalAtEndOfPreviousSeason; set => Set(ref m_RateATotalAtEndOfPreviousSeason, value); }
        public int RateBCurrentValue { get => m_RateBCurrentValue; set => Set(ref m_RateBCurrentValue, value); }
        public int RateBTotalAtEndOfPreviousSeason { get => m_RateBTotalAtEndOfPreviousSeason; set => Set(ref m_RateBTotalAtEndOfPreviousSeason, value); }
        public int RateCCurrentValue { get => m_RateCCurrentValue; set => Set(ref m_RateCCurrentValue, value); }
        public int RateCTotalAtEndOfPreviousSeason { get => m_RateCTotalAtEndOfPreviousSeason; set => Set(ref m_RateCTotalAtEndOfPreviousSeason, value); }
        public int RateDCurrentValue { get => m_RateDCurrentValue; set => Set(ref m_RateDCurrentValue, value); }
        public int RateDTotalAtEndOfPreviousSeason { get => m_RateDTotalAtEndOfPreviousSeason; set => Set(ref m_RateDTotalAtEndOfPreviousSeason, value); }
        public int TotalAtEndOfPreviousSeason { get => m_TotalAtEndOfPreviousSeason; set => Set(ref m_TotalAtEndOfPreviousSeason, value); }
        public int TotalEnergyForCurrentSeasonValue { get => m_TotalEnergyForCurrentSeasonValue; set => Set(ref m_TotalEnergyForCurrentSeasonValue, value); }

        /// <summary>
        /// The data is UTC in ticks and the ticks are sent in string format only.
        /// </summary>
        [Ignore]
        public string UpdatedAtTicksForTransport { get => m_UpdatedAtTicksForTransport; set => m_UpdatedAtTicksForTransport = value; }

        /// <summary>
        /// Parameterless, so SQLite-net can build rows it loads.
        /// </summary>
        public TOUEnergyRead() : base() { }
    }
}
