/*
 * Plain holder for one decoded meter read, filled by MC3LogParser and matched on its position
 * strings and RSSI. Until the parser sets them, fields keep their defaults: empty position
 * strings, DateTime.MinValue, zero RSSI and zero enum values.
 */
using Galrivan.Mobile.Radio.SRead;
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator
{
    public class MC3LogRead
    {
        private string m_Latitude = string.Empty;
        private string m_Longitude = string.Empty;
        private DateTime m_TimeOccurred = DateTime.MinValue;
        private string m_EndpointIdentifier;
        private string m_MarketType;
        private EndpointType m_EndpointType;
        private int m_DeviceClass;
        private byte m_LsbTamper; 
        private byte m_MsbTamper;
        private long m_RawReading;
        private int m_RSSI;
        private PacketType m_PacketType;

        public string EndpointIdentifier
        {
            get { return m_EndpointIdentifier; }
            set { m_EndpointIdentifier = value; }
        }

        /// <summary>
        /// Parsed from EndpointIdentifier on every access. UInt32.Parse throws for null,
        /// non-numeric or out-of-range text such as "4294967296".
        /// </summary>
        public uint EndpointId
        {
            get { return UInt32.Parse(EndpointIdentifier); }
        }

        public string MarketType
        {
            get { return m_MarketType; }
            set { m_MarketType = value; }
        }

        public EndpointType EndpointType
        {
            get { return m_EndpointType; }
            set { m_EndpointType = value; }
        }

        public int DeviceClass
        {
            get { return m_DeviceClass; }
            set { m_DeviceClass = value; }
        }

        /// <summary>
        /// Stored as text. The parser writes the current-culture string of a double here and
        /// matches positions by exact string equality.
        /// </summary>
        public string Latitude
        {
            get { return m_Latitude; }
            set { m_Latitude = value; }
        }

        public string Longitude
        {
            get { return m_Longitude; }
            set { m_Longitude = value; }
        }

        public byte LsbTamper
        {
            get { return m_LsbTamper; }
            set { m_LsbTamper = value; }
        }

        public byte MsbTamper
        {
            get { return m_MsbTamper; }
            set { m_MsbTamper = value; }
        }

        public long RawReading
        {
            get { return m_RawReading; }
            set { m_RawReading = value; }
        }

        public DateTime TimeOccurred
        {
            get { return m_TimeOccurred; }
            set { m_TimeOccurred = value; }
        }

        public int RSSI
        {
            get { return m_RSSI; }
            set { m_RSSI = value; }
        }

        public PacketType PacketType
        {
            get { return m_PacketType; }
            set { m_PacketType = value; }
        }
    }
}
