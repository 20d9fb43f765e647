using Galrivan.Mobile.Radio.SRead;
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// This reading is for electric endpoints that carry DC and AC voltage.
    /// </summary>
    public class EndpointReading100TCP : EndpointReading100T
    {
        /// <summary>
        /// Reading is null for any packet type other than T_BUP and Secure_T_BUP.
        /// </summary>
        public VoltageReading100TCP Reading;

        internal EndpointReading100TCP(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime)
        {
            // The voltage words sit at different offsets in T_BUP and Secure_T_BUP: bytes 19 and 21 in
            // T_BUP, bytes 24 and 26 in Secure_T_BUP.
            switch (RawRead.PacketType)
            {
                case PacketType.T_BUP:
                    var t130DC = T25ParsingMethods.UInt16FromBigEndianBytes(RawRead.Data, 19);
                    var t130AC = T25ParsingMethods.UInt16FromBigEndianBytes(RawRead.Data, 21);

                    // Without a collection time, the reading is stamped with the current UTC time.
                    Reading = new VoltageReading100TCP(t130DC, t130AC, collectionTime ?? DateTime.UtcNow);
                    break;
                case PacketType.Secure_T_BUP:
                    var t131DC = T25ParsingMethods.UInt16FromBigEndianBytes(RawRead.Data, 24);
                    var t131AC = T25ParsingMethods.UInt16FromBigEndianBytes(RawRead.Data, 26);

                    Reading = new VoltageReading100TCP(t131DC, t131AC, collectionTime ?? DateTime.UtcNow);
                    break;
                default:
                    Reading = null;
                    break;
            }
        }

        /// <summary>
        /// Returns a string describing the endpoint type based on timing. Used in ToString functions.
        /// </summary>
        public override string EndpointTypeName => Properties.Resources.Endpoint100TCP_TypeName;

        /// <summary>
        /// The endpoint time
        /// </summary>
        public override DateTime? EndpointTime
        {
            get
            {
                if (PacketType == PacketType.Secure_T_BUP)
                {
                    return ((uint)RawRead.Data[11] << 24 | (uint)RawRead.Data[12] << 16 | (uint)RawRead.Data[13] << 8 | RawRead.Data[14]).FromRelativeTimeReference32ToDateTime();
                }

                return base.EndpointTime;
            }
        }

        /// <summary>
        /// The decoded data type
        /// </summary>
        public int DataType
        {
            get
            {
                // The data type and device ID use the same per-packet offsets, and other packet
                // types give 0.
                switch (RawRead.PacketType)
                {
                    case PacketType.T_BUP:
                        return RawRead.Data[14];
                    case PacketType.Secure_T_BUP:
                        return RawRead.Data[19];
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// The decoded device ID
        /// </summary>
        public uint DeviceID
        {
            get
            {
                switch (RawRead.PacketType)
                {
                    case PacketType.T_BUP:
                        return T25ParsingMethods.UInt32FromBigEndianBytes(RawRead.Data, 15);
                    case PacketType.Secure_T_BUP:
                        return T25ParsingMethods.UInt32FromBigEndianBytes(RawRead.Data, 20);
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// The Low Battery Tamper
        /// </summary>
        public byte LowBatteryTamper => ChoiceConnectEndpoint.DecodeBubbleUpTampers(EndpointType.ChoiceConnect100TCP, RawRead.PacketType, PhysicalTamper, EncoderTamper, DeviceClass.CP)[TamperType.LowBattery];

        /// <summary>
        /// The Power Outage Count
        /// </summary>
        public int PowerOutageCount => ChoiceConnectEndpoint.DecodeBubbleUpTampers(EndpointType.ChoiceConnect100TCP, RawRead.PacketType, PhysicalTamper, EncoderTamper, DeviceClass.CP)[TamperType.PowerOutageCount];

        /// <summary>
        /// The Cut Cable Tamper
        /// </summary>
        public int CutCableTamper => ChoiceConnectEndpoint.DecodeBubbleUpTampers(EndpointType.ChoiceConnect100TCP, RawRead.PacketType, PhysicalTamper, EncoderTamper, DeviceClass.CP)[TamperType.CutCable];

        /// <summary>
        /// The Tilt Tamper
        /// </summary>
        public int TiltTamper => ChoiceConnectEndpoint.DecodeBubbleUpTampers(EndpointType.ChoiceConnect100TCP, RawRead.PacketType, PhysicalTamper, EncoderTamper, DeviceClass.CP)[TamperType.TiltTamper];

        /// <summary>
        /// The Metrology Program Counter
        /// </summary>
        public int MetrologyProgramCounter => ChoiceConnectEndpoint.DecodeBubbleUpTampers(EndpointType.ChoiceConnect100TCP, RawRead.PacketType, PhysicalTamper, EncoderTamper, DeviceClass.CP)[TamperType.MetrologyProgramCounter];

        /// <summary>
        /// The Non Metrology Program Counter
        /// </summary>
        public int NonMetrologyProgramCounter => ChoiceConnectEndpoint.DecodeBubbleUpTampers(EndpointType.ChoiceConnect100TCP, RawRead.PacketType, PhysicalTamper, EncoderTamper, DeviceClass.CP)[TamperType.NonMetrologyProgramCounter];
    }
}
