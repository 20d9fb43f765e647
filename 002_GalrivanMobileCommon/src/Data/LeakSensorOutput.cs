using System;
using System.Linq;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Results of one advanced AMR leak-sensor command. Its readings are stored as separate
    /// LeakSensorOutputReading rows that point back to this row.
    /// </summary>
    public class LeakSensorOutput : AzureTableEntityBase, IRouteTableExtended
    {
        #region LeakSensorOutput Properties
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

        private AdvancedAMRCommandIdType m_RequestType;
         /// <summary>
        /// Advanced AMR command performed to get the results
        /// </summary>
        public AdvancedAMRCommandIdType RequestType
        {
            get { return m_RequestType; }
            set { Set(ref m_RequestType, value); }
        }

        /// <summary>
        /// UTC DateTime of the report request
        /// </summary>
        [SQLite.Ignore]
        public DateTime? RequestReceivedDateTimeUTC
        {
            get { return TickStringToDateTime(RequestReceivedDateTimeTicks); }
            set
            {
                if (value.HasValue)
                {
                    // Ticks hold no time zone, so the caller must pass a UTC value for the UTC
                    // name to stay true.
                    RequestReceivedDateTimeTicks = value.Value.Ticks.ToString();
                }//end if have a value
            }//set
        }//end DateTime

        private string m_RequestReceivedDateTimeTicks;
        public string RequestReceivedDateTimeTicks
        {
            get { return m_RequestReceivedDateTimeTicks; }
            set { Set(ref m_RequestReceivedDateTimeTicks, value); }
        }

        /// <summary>
        /// UTC DateTime of the report
        /// </summary>
        [SQLite.Ignore]
        public DateTime? LastDateTimeUTC
        {
            get { return TickStringToDateTime(LastReadDateTimeTicks); }
            set
            {
                if (value.HasValue)
                {
                    LastReadDateTimeTicks = value.Value.Ticks.ToString();
                }//end if have a value
            }//set
        }//end DateTime

        private string m_LastReadDateTimeTicks;
        public string LastReadDateTimeTicks
        {
            get { return m_LastReadDateTimeTicks; }
            set { Set(ref m_LastReadDateTimeTicks, value); }
        }

        private string m_HardwareVersion;
        /// <summary>
        /// Version of the Leak Sensor hardware
        /// </summary>
        public string HardwareVersion
        {
            get { return m_HardwareVersion; }
            set { Set(ref m_HardwareVersion, value); }
        }

        private string m_FirmwareVersion;
        /// <summary>
        /// Version of the Leak Sensor firmware
        /// </summary>
        public string FirmwareVersion
        {
            get { return m_FirmwareVersion; }
            set { Set(ref m_FirmwareVersion, value); }
        }

        private int m_CommandStatus;
        /// <summary>
        /// Command status -see Advanced AMR Leak Sensor Rev GF Spec for values
        /// </summary>
        public int CommandStatus
        {
            get { return m_CommandStatus; }
            set { Set(ref m_CommandStatus, value); }
        }

        private int m_ReadStatus;
        /// <summary>
        /// Read status separate from Command status -see Advanced AMR Leak Sensor VG erv Spec for values
        /// </summary>
        public int ReadStatus
        {
            get { return m_ReadStatus; }
            set { Set(ref m_ReadStatus, value); }
        }

        private int m_EndpointTypeResponse;
        /// <summary>
        /// Leak Sensor configuration: Volume Output unit of measure
        /// </summary>
        public int EndpointTypeResponse
        {
            get { return m_EndpointTypeResponse; }
            set { Set(ref m_EndpointTypeResponse, value); }
        }

        private string m_UpdatedAtTicksForTransport;

        /// <summary>
        /// Not stored and set without change notification; it only carries an updated-at value
        /// while the record is being sent.
        /// </summary>
        [SQLite.Ignore]
        public string UpdatedAtTicksForTransport
        {
            get { return m_UpdatedAtTicksForTransport; }
            set { m_UpdatedAtTicksForTransport = value; }
        }

        #endregion//LeakSensorOutput Properties
    }//LeakSensorOutput
}//namespace Galrivan.Mobile.Common.Data
