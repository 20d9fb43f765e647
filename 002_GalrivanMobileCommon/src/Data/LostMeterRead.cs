using Galrivan.Mobile.Radio;
using System;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// One sighting of a lost meter, linked to its parent by LostMeterId.
    /// </summary>
    public class LostMeterRead : AzureTableEntityBase
    {
        private string m_lostMeterId;

        [SQLite.Indexed]
        public string LostMeterId
        {
            get { return m_lostMeterId; }
            set { Set(ref m_lostMeterId, value); }
        }

        private double m_Latitude;
        public double Latitude
        {
            get { return m_Latitude; }
            set { Set(ref m_Latitude, value); }
        }

        /// <summary>
        /// Gets or sets the Longitude.
        /// </summary>
        /// Inner variable for longitude
        private double m_Longitude;
        public double Longitude
        {
            get { return m_Longitude; }
            set { Set(ref m_Longitude, value); }
        }

        /// <summary>
        /// RAW reading
        /// Storing the hex was too large for sqlite server
        /// </summary>
        private string m_RawRead;
        /// <summary>
        /// Not stored, so RawRead is empty after loading from the database and the parent's Reading
        /// is only filled from reads still held in memory.
        /// </summary>
        [SQLite.Ignore]
        public string RawRead
        {
            get { return m_RawRead; }
            set { Set(ref m_RawRead, value); }
        }

        private DateTimeOffset? m_readDateTime;
        public DateTimeOffset? ReadDateTime
        {
            get { return m_readDateTime; }
            set { Set(ref m_readDateTime, value); }
        }

        private int m_RSSI;
        /// <summary>
        /// Gets or sets the RSSI.
        /// </summary>
        public int RSSI
        {
            get { return m_RSSI; }
            set { Set(ref m_RSSI, value); }
        }

        private PacketType m_PacketType;
        /// <summary>
        /// Gets or sets the PacketType.
        /// </summary>
        /// <value>
        /// The type of the packet.
        /// </value>
        public PacketType PacketType
        {
            get { return m_PacketType; }
            set { Set(ref m_PacketType, value); }
        }

        private bool m_IsConsumptiveError;
        /// <summary>
        /// Gets or sets the IsConsumptiveError.
        /// </summary>
        public bool IsConsumptiveError
        {
            get { return m_IsConsumptiveError; }
            // Unlike the other setters, this one does not raise change notification, so bound
            // views will not refresh when it changes.
            set { m_IsConsumptiveError = value; }
        }

    }//LostMeterRead
}//namespace Galrivan.Mobile.Common.Data
