/*
 * Stores one meter's total energy reading for a route and meter session as a SQLite row that also
 * implements ITwoWayRequest. The request time is persisted as a ticks string, while a DateTime
 * view over it and a transport ticks string stay out of the table.
 */
using GalaSoft.MvvmLight;
using Galrivan.Mobile.Common.Interfaces;
using Newtonsoft.Json;
using Galrivan.Mobile.Radio.SRead;
using SQLite;
using System;
using Galrivan.Mobile.Common.Helpers;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Sqlite object that contains Meter information.
    /// </summary>
    public class TotalEnergyRead : AzureTableEntityBase, ITwoWayRequest, IRouteTableExtended
    {
        #region Fields

        private string m_RouteId;

        private string m_meterSessionId;

        private string m_meterSessionAdvAMRId;

        private int m_EnergyConfigurationChannel;

        private CBEnergyType m_EnergyUnitCode;

        private int m_TotalEnergyValue;

        private string m_RequestReceivedDateTimeTicks;

        private string m_UpdatedAtTicksForTransport;

        #endregion

        #region Properties

        /// <summary>
        /// Indexed, like both session identifiers, so lookups by route or session can use an index.
        /// </summary>
        [Indexed]
        public string RouteId { get => m_RouteId; set => Set(ref m_RouteId, value); }

        [Indexed]
        public string MeterSessionId { get => m_meterSessionId; set => Set(ref m_meterSessionId, value); }

        [Indexed]
        public string MeterSessionAdvAMRId { get => m_meterSessionAdvAMRId; set => Set(ref m_meterSessionAdvAMRId, value); }
        public int EnergyConfigurationChannel { get => m_EnergyConfigurationChannel; set => Set(ref m_EnergyConfigurationChannel, value); }

        /// <summary>
        /// CBEnergyType comes from the radio SRead namespace and is stored as this property's
        /// column value.
        /// </summary>
        public CBEnergyType EnergyUnitCode { get => m_EnergyUnitCode; set => Set(ref m_EnergyUnitCode, value); }

        public int TotalEnergyValue { get => m_TotalEnergyValue; set => Set(ref m_TotalEnergyValue, value); }

        /// <summary>
        /// Ignored by SQLite, so RequestReceivedDateTimeTicks is the only stored copy of the time.
        /// The getter converts that string through TickStringToDateTime. The setter writes Ticks as
        /// a decimal string: a DateTime with 638000000000000000 ticks stores "638000000000000000".
        /// Assigning null leaves the previous ticks unchanged.
        /// </summary>
        [Ignore]
        public DateTime? RequestReceivedDateTimeUTC { get => TickStringToDateTime(RequestReceivedDateTimeTicks); set { if(value.HasValue) { RequestReceivedDateTimeTicks = value.Value.Ticks.ToString(); } } }

        public string RequestReceivedDateTimeTicks { get => m_RequestReceivedDateTimeTicks; set => Set(ref m_RequestReceivedDateTimeTicks, value); }
        
        /// <summary>
        /// The data is UTC in ticks and the ticks are sent in string format only.
        /// </summary>
        [Ignore]
        public string UpdatedAtTicksForTransport { get => m_UpdatedAtTicksForTransport; set => m_UpdatedAtTicksForTransport = value; }

        #endregion

        public TotalEnergyRead() : base() { }
    }
}
