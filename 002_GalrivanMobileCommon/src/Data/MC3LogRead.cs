/*
 * Carries one log read as a plain object. Unlike the other entities here it has no base class, and
 * each setter writes its field directly with no Set call. The endpoint type is exposed as an enum
 * over an int field, and the coordinates are strings. Tamper information is split into two bytes.
 * The raw reading, time, RSSI and packet type complete the record.
 */
using System;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Radio;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// A Legacy MC3 Log, received over CCB.
    /// </summary>
    /// <remarks>This is not Azure-related, and should not subclass from AzureTableEntityBase.</remarks>
    public class MC3LogRead 
    {
        private string m_EndpointIdentifier;
        public string EndpointIdentifier
        {
            get { return m_EndpointIdentifier; }
            set { m_EndpointIdentifier = value; }
        }

        private string m_MarketType;
        public string MarketType
        {
            get { return m_MarketType; }
            set { m_MarketType = value; }
        }

        /// <summary>
        /// Marked SQLite.Ignore, so only EndpointTypeDB would be a column. The getter casts that
        /// int to the enum, so an int with no matching member still comes back as that number.
        /// </summary>
        [SQLite.Ignore]
        public Galrivan.Mobile.Radio.SRead.EndpointType EndpointType
        {
            get { return (Galrivan.Mobile.Radio.SRead.EndpointType)EndpointTypeDB; }
            set { EndpointTypeDB = (int)value; }
        }

        private int m_EndpointTypeDB;
        public int EndpointTypeDB
        {
            get { return m_EndpointTypeDB; }
            set { m_EndpointTypeDB = value; }
        }

        private int m_DeviceClass;
        public int DeviceClass
        {
            get { return m_DeviceClass; }
            set { m_DeviceClass = value; }
        }

        /// <summary>
        /// Starts as an empty string rather than null, as Longitude does, so reads before any
        /// assignment give empty text. A null can still be assigned.
        /// </summary>
        private string m_Latitude = string.Empty;

        /// <summary>
        /// Gets or sets the Latitude.
        /// </summary>
        /// Inner variable for latitude
        public string Latitude
        {
            get { return m_Latitude; }
            set { m_Latitude = value; }
        }

        /// <summary>
        /// Gets or sets the Longitude.
        /// </summary>
        /// Inner variable for longitude
        private string m_Longitude = string.Empty;
        public string Longitude
        {
            get { return m_Longitude; }
            set { m_Longitude = value; }
        }

        private byte m_LsbTamper;
        public byte LsbTamper
        {
            get { return m_LsbTamper; }
            set { m_LsbTamper = value; }
        }

        private byte m_MsbTamper;
        public byte MsbTamper
        {
            get { return m_MsbTamper; }
            set { m_MsbTamper = value; }
        }

        private long m_RawReading;
        public long RawReading
        {
            get { return m_RawReading; }
            set { m_RawReading = value; }
        }

        /// <summary>
        /// An unassigned time reads as DateTime.MinValue rather than the current time.
        /// </summary>
        private DateTime m_TimeOccurred = DateTime.MinValue;
        public DateTime TimeOccurred
        {
            get { return m_TimeOccurred; }
            set { m_TimeOccurred = value; }
        }

        private int m_RSSI;
        public int RSSI
        {
            get { return m_RSSI; }
            set { m_RSSI = value; }
        }

        private PacketType m_PacketType;
        public PacketType PacketType
        {
            get { return m_PacketType; }
            set { m_PacketType = value; }
        }

    }//MC3LogRead
}//namespace Galrivan.Mobile.Common.Data
