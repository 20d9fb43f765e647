/*
 * Holds one channel's time-of-use demand figures from a two-way demand reply, as a SQLite row that
 * is also sent as a table entity. Three indexed string keys tie the row to its route, its meter
 * session and the two-way request it answered. Every stored property writes through the base Set,
 * so changes are announced. The demand figures are plain 32-bit ints, with a nullable energy type
 * and energy total, and one DateTime for the maximum total demand.
 */
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Radio.SRead;
using SQLite;
using System;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Time-of-use demand of one channel (four rates: continuous, cumulative and maximum demand) from a two-way demand read.
    /// </summary>
    public class TOUDemandResult : AzureTableEntityBase, IRouteTableExtended
    {
        /// <summary>
        /// String keys, indexed below so that rows can be fetched by route, by session or by
        /// request.
        /// </summary>
        private string m_RouteId;
        private string m_MeterSessionId;
        private string m_MeterSessionAdvAMRId;
        /// <summary>
        /// Channel and type codes are raw ints; this class maps no meaning onto them.
        /// </summary>
        private int m_DemandConfigChannel;
        private int m_DemandEnergyType;
        /// <summary>
        /// Nullable, unlike DemandEnergyType, so an absent value stays distinct from 0.
        /// </summary>
        private int? m_EnergyType;
        /// <summary>
        /// A plain DateTime; its Kind is whatever the creating code sets, and nothing here converts
        /// it.
        /// </summary>
        private DateTime m_MaxTotalDemandTime;
        private int m_MaxTotalDemandValue;
        /// <summary>
        /// Four rates, A to D, each carry the same three figures: continuous, cumulative and
        /// maximum demand.
        /// </summary>
        private int m_RateA_ContinuousDemandValue;
        private int m_RateA_CumulativeDemandValue;
        private int m_RateA_MaxDemandValue;
        private int m_RateB_ContinuousDemandValue;
        private int m_RateB_CumulativeDemandValue;
        private int m_RateB_MaxDemandValue;
        private int m_RateC_ContinuousDemandValue;
        private int m_RateC_CumulativeDemandValue;
        private int m_RateC_MaxDemandValue;
        private int m_RateD_ContinuousDemandValue;
        private int m_RateD_CumulativeDemandValue;
        private int m_RateD_MaxDemandValue;
        private int m_TotalContinuousDemandValue;
        private int m_TotalCumulativeDemandValue;
        /// <summary>
        /// Nullable, so an absent total stays distinct from 0.
        /// </summary>
        private int? m_TotalEnergyData;
        /// <summary>
        /// Not a stored column. Its setter assigns directly and skips Set, so changing it raises no
        /// change notice.
        /// </summary>
        private string m_UpdatedAtTicksForTransport;

        [Indexed]
        public string RouteId { get => m_RouteId; set => Set(ref m_RouteId, value); }

        [Indexed]
        public string MeterSessionId { get => m_MeterSessionId; set => Set(ref m_MeterSessionId, value); }

        /// <summary>
        /// Links the row to the two-way request it answers; indexed for lookups by request.
        /// </summary>
        [Indexed]
        public string MeterSessionAdvAMRId { get => m_MeterSessionAdvAMRId; set => Set(ref m_MeterSessionAdvAMRId, value); }

        public int DemandConfigChannel { get => m_DemandConfigChannel; set => Set(ref m_DemandConfigChannel, value); }
        public int DemandEnergyType { get => m_DemandEnergyType; set => Set(ref m_DemandEnergyType, value); }
        public int? EnergyType { get => m_EnergyType; set => Set(ref m_EnergyType, value); }
        public DateTime MaxTotalDemandTime { get => m_MaxTotalDemandTime; set => Set(ref m_MaxTotalDemandTime, value); }
        public int MaxTotalDemandValue { get => m_MaxTotalDemandValue; set => Set(ref m_MaxTotalDemandValue, value); }
        public int RateA_ContinuousDemandValue { get => m_RateA_ContinuousDemandValue; set => Set(ref m_RateA_ContinuousDemandValue, value); }
        public int RateA_CumulativeDemandValue { get => m_RateA_CumulativeDemandValue; set => Set(ref m_RateA_CumulativeDemandValue, value); }
        public int RateA_MaxDemandValue { get => m_RateA_MaxDemandValue; set => Set(ref m_RateA_MaxDemandValue, value); }
        public int RateB_ContinuousDemandValue { get => m_RateB_ContinuousDemandValue; set => Set(ref m_RateB_ContinuousDemandValue, value); }
        public int RateB_CumulativeDemandValue { get => m_RateB_CumulativeDemandValue; set => Set(ref m_RateB_CumulativeDemandValue, value); }
        public int RateB_MaxDemandValue { get => m_RateB_MaxDemandValue; set => Set(ref m_RateB_MaxDemandValue, value); }
        public int RateC_ContinuousDemandValue { get => m_RateC_ContinuousDemandValue; set => Set(ref m_RateC_ContinuousDemandValue, value); }
        public int RateC_CumulativeDemandValue { get => m_RateC_CumulativeDemandValue; set => Set(ref m_RateC_CumulativeDemandValue, value); }
        public int RateC_MaxDemandValue { get => m_RateC_MaxDemandValue; set => Set(ref m_RateC_MaxDemandValue, value); }
        public int RateD_ContinuousDemandValue { get => m_RateD_ContinuousDemandValue; set => Set(ref m_RateD_ContinuousDemandValue, value); }
        public int RateD_CumulativeDemandValue { get => m_RateD_CumulativeDemandValue; set => Set(ref m_RateD_CumulativeDemandValue, value); }
        public int RateD_MaxDemandValue { get => m_RateD_MaxDemandValue; set => Set(ref m_RateD_MaxDemandValue, value); }
        public int TotalContinuousDemandValue { get => m_TotalContinuousDemandValue; set => Set(ref m_TotalContinuousDemandValue, value); }
        public int TotalCumulativeDemandValue { get => m_TotalCumulativeDemandValue; set => Set(ref m_TotalCumulativeDemandValue, value); }
        public int? TotalEnergyData { get => m_TotalEnergyData; set => Set(ref m_TotalEnergyData, value); }

        /// <summary>
        /// The data is UTC in ticks and the ticks are sent in string format only.
        /// </summary>
        [Ignore]
        public string UpdatedAtTicksForTransport { get => m_UpdatedAtTicksForTransport; set => m_UpdatedAtTicksForTransport = value; }

        /// <summary>
        /// Parameterless, as SQLite-net needs in order to build loaded rows; every value starts at
        /// its default.
        /// </summary>
        public TOUDemandResult() : base() { }
    }
}
