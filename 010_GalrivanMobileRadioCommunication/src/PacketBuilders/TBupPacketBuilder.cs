/*
 * Builds simulated SReadPacket frames that carry a device class, two tamper bytes and, for ERT
 * devices only, a nine-byte payload. The payload holds the device id and two channel readings.
 * BuildPacketData fills Payload first, then writes either a plain frame ending in CRC16 and
 * diagnostic data, or, when IsSecureFormat is set, a secure frame that adds a 32-bit time
 * reference, a CBC-MAC and six trailing zero bytes. BuildPacket wraps the finished bytes in an
 * SReadPacket.
 */
using System;
using System.Linq;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class TBupPacketBuilder : PacketBuilder<SReadPacket>
    {
        #region Constructor
        public TBupPacketBuilder() { }

        /// <summary>
        /// Rejects DeviceClass.None with ArgumentException and defaults subtype to 0x04. The
        /// parameterless constructor skips this check and leaves DeviceClass at its enum default.
        /// </summary>
        public TBupPacketBuilder(EndpointType endpointType, DeviceClass deviceClass, byte subtype = 0x04) :
            base(endpointType, subtype)
        {
            if (deviceClass == DeviceClass.None)
                throw new ArgumentException("DeviceClass cannot be of type None");

            DeviceClass = deviceClass;
        }

        #endregion

        #region Properties
        public DeviceClass DeviceClass { get; set; }

        public byte LeastSignificantByteTamper { get; set; }
        public byte MostSignificantByteTamper { get; set; }

        public UInt32 DeviceId { get; set; }
        
        public int Channel1Reading { get; set; }
        public int Channel2Reading { get; set; }

        private byte[] Payload { get; set; }

        /// <summary>
        /// Zero when Payload is null, so the header arithmetic below works whether or not a payload
        /// was built.
        /// </summary>
        private int payloadLength
        {
            get
            {
                return Payload != null ? Payload.Length : 0;
            }
        }
        #endregion

        #region PacketBuilder Overrides
        /// <summary>
        /// Build Standard SRead Packet Data
        /// </summary>
        protected override void BuildPacketData(PacketBuilder<SReadPacket> builder)
        {
            // Payload is used for devices of class ERT 
            if (DeviceClass == DeviceClass.ERT)
            {
                // Payload is assigned only in this ERT branch; for other classes it keeps whatever
                // it held, which is null on a new builder. DeviceId goes out big-endian:
                // 0x12345678 gives bytes 12 34 56 78 at indexes 1 to 4.
                Payload = new byte[9];
                Payload[0] = 0x01;
                Payload[1] = (byte)(DeviceId >> 24);
                Payload[2] = (byte)(DeviceId >> 16);
                Payload[3] = (byte)(DeviceId >> 8);
                Payload[4] = (byte)DeviceId;
                // Each reading keeps only its low 16 bits, high byte first; the mask on channel 1
                // and the plain shift on channel 2 give the same byte. For example, 500 (0x01F4)
                // yields 0x01 then 0xF4.
                Payload[5] = (byte)((Channel1Reading & 0xFF00) >> 8);
                Payload[6] = (byte)(Channel1Reading);
                Payload[7] = (byte)(Channel2Reading >> 8);
                Payload[8] = (byte)(Channel2Reading);
            }

            if (IsSecureFormat)
            {
                BuildSecurePacketData(builder);
            }
            else
            {
                // The first and fourth prefix bytes grow with the payload: with the nine-byte ERT
                // payload they are 35 and 19, and without one they are 26 and 10. Payload ?? new
                // byte[0] appends nothing when no payload exists.
                builder.Append(new byte[] { (byte)(26 + this.payloadLength), 0xA5, 0x25, (byte)(10 + this.payloadLength), 0xFF })
                  .AppendEndpointType(EndpointType, Subtype)
                  .AppendEndpointId(EndpointId)
                  .Append((byte)DeviceClass)
                  .Append(MostSignificantByteTamper)
                  .Append(LeastSignificantByteTamper)
                  .Append(Payload ?? new byte[0])
                  .AppendCrc16()
                  .AppendDiagnosticData();
            }
        }

        private void BuildSecurePacketData(PacketBuilder<SReadPacket> builder)
        {
            // This is the secure counterpart of the plain frame. The two growing prefix bytes
            // start at 41 and 19 (50 and 28 with an ERT payload). A 32-bit time reference follows
            // the endpoint id, a 0x02 byte precedes the device class, and the CBC-MAC comes before
            // the CRC16.
            builder.Append(new byte[] { (byte)(41 + this.payloadLength), 0xA7, 0x25, (byte)(19 + this.payloadLength), 0xFF })
                  .AppendEndpointType(EndpointType, Subtype)
                  .AppendEndpointId(EndpointId)
                  .AppendTimeReference32(EndpointTime)
                  .Append((byte)0x02)
                  .Append((byte)DeviceClass)
                  .Append(MostSignificantByteTamper)
                  .Append(LeastSignificantByteTamper)
                  .Append(Payload ?? new byte[0])
                  .AppendCbcMac()
                  .AppendCrc16()
                  .AppendDiagnosticData()
                  .Append(new byte[] { 0, 0, 0, 0, 0, 0 });
        }

        protected override SReadPacket BuildPacket(byte[] packetData)
        {
            return new SReadPacket(packetData);
        }

        #endregion
    }
}
