/*
 * Stores one meter's demand readings for a route and meter session as a SQLite row derived from
 * AzureTableEntityBase. Stored properties write through the inherited Set helper. The three
 * identifier columns are indexed for lookups, and a transport-only ticks string is kept out of the
 * table.
 */
using GalaSoft.MvvmLight;
using Galrivan.Mobile.Common.Interfaces;
using Newtonsoft.Json;
using SQLite;
using System;
using Galrivan.Mobile.Common.Helpers;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Sqlite object that contains Meter information.
    /// </summary>
    public class TotalDemandResult : AzureTableEntityBase, IRouteTableExtended
    {
        #region Fields

        private string m_RouteId;

        private string m_meterSessionId;

        private string m_meterSessionAdvAMRId;

        private int m_ContinuousDemandValue;

        private int m_CumulativeDemandValue;

        private int m_DemandConfigChannel;

        private int m_DemandEnergyType;

        private int? m_EnergyType;

        private DateTime m_MaxDemandTime;

        private int m_MaxDemandValue;

        private int? m_TotalEnergyData;

        private string m_UpdatedAtTicksForTransport;

        #endregion

        #region Properties

        /// <summary>
        /// Indexed, together with the two session identifiers below, so queries filtering rows by
        /// route or by session can use an index.
        /// </summary>
        [Indexed]
        public string RouteId { get => m_RouteId; set => Set(ref m_RouteId, value); }

        [Indexed]
        public string MeterSessionId { get => m_meterSessionId; set => Set(ref m_meterSessionId, value); }

        [Indexed]
        public string MeterSessionAdvAMRId { get => m_meterSessionAdvAMRId; set => Set(ref m_meterSessionAdvAMRId, value); }


        public int ContinuousDemandValue { get => m_ContinuousDemandValue; set => Set(ref m_ContinuousDemandValue, value); }

        public int CumulativeDemandValue { get => m_CumulativeDemandValue; set => Set(ref m_CumulativeDemandValue, value); }

        public int DemandConfigChannel { get => m_DemandConfigChannel; set => Set(ref m_DemandConfigChannel, value); }

        public int DemandEnergyType { get => m_DemandEnergyType; set => Set(ref m_DemandEnergyType, value); }

        /// <summary>
        /// Nullable, so a missing value is kept as NULL instead of being confused with a real zero.
        /// </summary>
        public int? EnergyType { get => m_EnergyType; set => Set(ref m_EnergyType, value); }

        /// <summary>
        /// Not nullable: a row built without setting it holds DateTime.MinValue.
        /// </summary>
        public DateTime MaxDemandTime { get => m_MaxDemandTime; set => Set(ref m_MaxDemandTime, value); }

        public int MaxDemandValue { get => m_MaxDemandValue; set => Set(ref m_MaxDemandValue, value); }

        /// <summary>
        /// Nullable for the same reason as EnergyType.
        /// </summary>
        public int? TotalEnergyData { get => m_TotalEnergyData; set => Set(ref m_TotalEnergyData, value); }

        /// <summary>
        /// The data is UTC in ticks and the ticks are sent in string format only.
        /// </summary>
        [Ignore]
        public string UpdatedAtTicksForTransport { get => m_UpdatedAtTicksForTransport; set => m_UpdatedAtTicksForTransport = value; }

        #endregion

        public TotalDemandResult() : base() { }
    }
}
