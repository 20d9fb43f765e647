using Galrivan.Mobile.Radio.SRead;
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// This reading is for gas endpoints and decodes valve state and tampers from the two tamper
    /// bytes.
    /// </summary>
    public class EndpointReading100TGGRD : EndpointReading100T
    {
        internal EndpointReading100TGGRD(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime)
        { }

        /// <summary>
        /// Returns a string describing the endpoint type based on timing. Used in ToString functions.
        /// </summary>
        public override string EndpointTypeName => Properties.Resources.Endpoint100TGGRD_TypeName;

        /// <summary>
        /// The endpoint time
        /// </summary>
        public override DateTime? EndpointTime
        {
            get
            {
                // This uses the same Secure_T_BUP time layout as the base reading.
                if (PacketType == PacketType.Secure_T_BUP)
                {
                    return ((uint)RawRead.Data[11] << 24 | (uint)RawRead.Data[12] << 16 | (uint)RawRead.Data[13] << 8 | RawRead.Data[14]).FromRelativeTimeReference32ToDateTime();
                }

                return base.EndpointTime;
            }
        }

        /// <summary>
        /// The decoded critical alarm tamper
        /// </summary>
        public byte CriticalAlarmTamper => (byte)(EncoderTamper & 0x01);

        /// <summary>
        /// The decoded valeve life status tamper
        /// </summary>
        public byte ValveLifeStatusTamper => (byte)((EncoderTamper & 0x02) >> 1);

        /// <summary>
        /// The decoded low battery tamper
        /// </summary>
        public byte LowBatteryTamper => (byte)((EncoderTamper & 0x04) >> 2);

        /// <summary>
        /// The valve status
        /// </summary>
        public GGRDValveStatus ValveStatus => (GGRDValveStatus)(EncoderTamper & 0x18);

        /// <summary>
        /// The cut cable tamper
        /// </summary>
        public byte CutCableTamper => (byte)((EncoderTamper & 0x20) >> 5);

        /// <summary>
        /// The tilt tamper
        /// </summary>
        public byte TiltTamper => (byte)(PhysicalTamper & 0x03);

        /// <summary>
        /// The magnetic tamper
        /// </summary>
        public byte MagneticTamper => (byte)((PhysicalTamper & 0x18) >> 3);

        /// <summary>
        /// The persistent CriticalAlarm tamper
        /// </summary>
        public byte PersistentCriticalAlarmTamper => (byte)((PhysicalTamper & 0x20) >> 5);

        /// <summary>
        /// The non metrology programming counter tamper
        /// </summary>
        public byte NonMetrologyProgrammingCounter => (byte)((PhysicalTamper & 0xC0) >> 6);
    }
}
