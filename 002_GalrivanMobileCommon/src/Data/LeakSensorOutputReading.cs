/*
 * Stores one volume reading as a SQLite row through AzureTableEntityBase. It is indexed by route,
 * session and LeakSensorOutputId strings, so rows can be found by any of them. Each reading
 * carries its value, an info value and an index. The setters pass through the base Set helper,
 * apart from the transport timestamp.
 */
using Galrivan.Mobile.Common.Interfaces;

namespace Galrivan.Mobile.Common.Data
{
    public class LeakSensorOutputReading : AzureTableEntityBase, IRouteTableExtended
    {
        #region LeakSensorOutputReading Properties
        private string m_RouteId;

        [SQLite.Indexed]
        public string RouteId
        {
            get { return m_RouteId; }
            set { Set(ref m_RouteId, value); }
        }

        /// <summary>
        /// Indexed string column, so all readings that carry the same id value can be fetched with
        /// one indexed lookup.
        /// </summary>
        private string m_LeakSensorOutputId;
        [SQLite.Indexed]
        public string LeakSensorOutputId
        {
            get { return m_LeakSensorOutputId; }
            set { Set(ref m_LeakSensorOutputId, value); }
        }//LeakSensorOutputId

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

        private long m_Reading;
        /// <summary>
        /// Leak Sensor report volume reading. This represents the unit of volume defined in the Leak Sensor configuration.
        /// </summary>
        public long Reading
        {
            get { return m_Reading; }
            set { Set(ref m_Reading, value); }
        }

        private long m_ReadingInfo;
        /// <summary>
        /// Leak Sensor report reading info 
        /// </summary>
        public long ReadingInfo
        {
            get { return m_ReadingInfo; }
            set { Set(ref m_ReadingInfo, value); }
        }

        private int m_ReadingIndex;
        /// <summary>
        /// Leak Sensor report reading index
        /// </summary>
        public int ReadingIndex
        {
            get { return m_ReadingIndex; }
            set { Set(ref m_ReadingIndex, value); }
        }

        /// <summary>
        /// This is a long here, while GGRDValveStatusOutput and LeakSensorOutput keep the same
        /// value as a string. It is ignored by SQLite and assigned without the Set helper, so it is
        /// not stored in the local table.
        /// </summary>
        private long m_UpdatedAtTicksForTransport;

        [SQLite.Ignore]
        public long UpdatedAtTicksForTransport
        {
            get { return m_UpdatedAtTicksForTransport; }
            set { m_UpdatedAtTicksForTransport = value; }
        }

        #endregion//LeakSensorOutputReading Properties
    }//LeakSensorOutputReading
}//namespace Galrivan.Mobile.Common.Data
