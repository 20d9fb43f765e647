/*
 * Holds one valve status result for a meter session as a local SQLite row through the
 * AzureTableEntityBase base class. Route and session ids are indexed string columns for lookups.
 * The command time is stored only as a tick string column. A DateTime? view over that column is
 * skipped by SQLite. The valve status, last action command and its response code sit beside it.
 * Most setters go through the base Set helper, but the transport timestamp is a plain field.
 */
using System;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Common.Data
{
    public class GGRDValveStatusOutput : AzureTableEntityBase, IRouteTableExtended
    {
        #region GGRDValveStatusOutput Properties
        private string m_RouteId;

        [SQLite.Indexed]
        public string RouteId
        {
            get { return m_RouteId; }
            set { Set(ref m_RouteId, value); }
        }

        string m_meterSessionId;

        [SQLite.Indexed]
        public string MeterSessionId
        {
            get { return m_meterSessionId; }
            set { Set(ref m_meterSessionId, value); }
        }

        string m_meterSessionAdvAMRId;

        [SQLite.Indexed]
        public string MeterSessionAdvAMRId
        {
            get { return m_meterSessionAdvAMRId; }
            set { Set(ref m_meterSessionAdvAMRId, value); }
        }

        /// <summary>
        /// local DateTime of the report
        /// </summary>
        [SQLite.Ignore]
        public DateTime? LastCommandDateTime
        {
            // Each read converts the stored tick string back through the base TickStringToDateTime
            // helper, so the string column is the only stored copy of the time.
            get { return TickStringToDateTime(LastCommandDateTimeTicks); }
            // A value with Ticks 1000 is stored as "1000". Assigning null is ignored, so any
            // earlier ticks string stays in place.
            set
            {
                if (value.HasValue)
                {
                    LastCommandDateTimeTicks = value.Value.Ticks.ToString();
                }//end if have a value
            }//set
        }//end DateTime

        private string m_LastCommandDateTimeTicks;
        public string LastCommandDateTimeTicks
        {
            get { return m_LastCommandDateTimeTicks; }
            set { Set(ref m_LastCommandDateTimeTicks, value); }
        }

        private GGRDValveStatus m_ValveStatus;

        /// <summary>
        /// valve status
        /// </summary>
        public GGRDValveStatus ValveStatus
        {
            get { return m_ValveStatus; }
            set { Set(ref m_ValveStatus, value); }
        }

        private GGRDActionSubcommands m_LastActionCommand;

        /// <summary>
        /// The last action command issued
        /// </summary>
        public GGRDActionSubcommands LastActionCommand
        {
            get { return m_LastActionCommand; }
            set { Set(ref m_LastActionCommand, value); }
        }

        private PassFailErrorCode m_LastResponseCode;

        /// <summary>
        /// The response to the last command issued
        /// </summary>
        public PassFailErrorCode LastResponseCode
        {
            get { return m_LastResponseCode; }
            set { Set(ref m_LastResponseCode, value); }
        }

        private string m_UpdatedAtTicksForTransport;

        /// <summary>
        /// Not a SQLite column, and it is assigned without the Set helper, unlike the other
        /// properties.
        /// </summary>
        [SQLite.Ignore]
        public string UpdatedAtTicksForTransport
        {
            get { return m_UpdatedAtTicksForTransport; }
            set { m_UpdatedAtTicksForTransport = value; }
        }

        #endregion//GGRDValveStatusOutput Properties
    }//end GGRDValveStatusOutput
}//end Galrivan.Mobile.Common.Data
