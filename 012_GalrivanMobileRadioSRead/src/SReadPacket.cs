using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// A packet as the radio hands it over: the start byte (0x68 short, 0x48 long format), the byte
    /// count, the raw packet type code, then a header whose layout depends on the packet family.
    /// The header fields are decoded once, in the constructor.
    /// </summary>
    [CLSCompliant(false)]
    public class SReadPacket
    {
        /// <summary>Start byte of a long-format packet; short-format packets start with 0x68.</summary>
        public const byte LongFormatStartByte = 0x48;

        public SReadPacket(byte[] data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
            CollectionTimeUTC = DateTime.UtcNow;
            // A frame that does not open with a start byte is not decoded: its type stays Unknown.
            if (data.Length < 3 || (data[0] != 0x68 && data[0] != LongFormatStartByte))
            {
                return;
            }
            PacketType = (PacketType)data[2];

            if (PacketType.IsSCM())
            {
                // SCM: the 4-bit ERT type sits in bits 2-5 of byte 4; the ID is 26 bits, its top
                // two bits in bits 1-2 of byte 3 and the rest in bytes 8-10.
                if (data.Length < 11) { return; }
                EndpointBaseType = (byte)((data[4] >> 2) & 0x0F);
                EndpointType = EndpointBaseType;
                EndpointID = (uint)(((data[3] & 0x06) << 23) | (data[8] << 16) | (data[9] << 8) | data[10]);
            }
            else if (PacketType.IsSCM_Plus())
            {
                // SCM+: byte 4 packs subtype (high nibble) and type (low nibble), ID in bytes 5-8.
                if (data.Length < 9) { return; }
                SetTypeByte(data[4]);
                EndpointID = T25ParsingMethods.UInt32FromBigEndianBytes(data, 5);
            }
            else if (PacketType.IsTBUP())
            {
                // T-BUP: type byte 6, ID in bytes 7-10, then the device class; the secure layouts
                // put a 32-bit endpoint time and one more byte before the device class.
                if (data.Length < 12) { return; }
                SetTypeByte(data[6]);
                EndpointID = T25ParsingMethods.UInt32FromBigEndianBytes(data, 7);
                int deviceClassIndex = IsSecureFormat ? 16 : 11;
                if (data.Length > deviceClassIndex)
                {
                    DeviceClass = (DeviceClass)data[deviceClassIndex];
                }
            }
            else if (PacketType.Is500SBeacon())
            {
                // 500S beacon: a whole type byte, a subtype byte, then the ID in bytes 6-9.
                if (data.Length < 10) { return; }
                EndpointType = data[4];
                EndpointBaseType = (byte)(data[4] & 0x0F);
                EndpointSubtype = data[5];
                EndpointID = T25ParsingMethods.UInt32FromBigEndianBytes(data, 6);
            }
            else if (PacketType.IsT25Packet())
            {
                // T25 (two-way responses): the uplink message number in byte 6, the type byte in
                // byte 7 and the ID in bytes 8-11.
                if (data.Length < 12) { return; }
                SetTypeByte(data[7]);
                EndpointID = T25ParsingMethods.UInt32FromBigEndianBytes(data, 8);
            }
        }

        private void SetTypeByte(byte typeByte)
        {
            EndpointType = typeByte;
            EndpointBaseType = (byte)(typeByte & 0x0F);
            EndpointSubtype = (byte)(typeByte >> 4);
        }

        /// <summary>The whole packet, start byte included.</summary>
        public byte[] Data { get; private set; }

        public PacketType PacketType { get; private set; }

        public uint EndpointID { get; private set; }

        /// <summary>The type byte as sent; for SCM the 4-bit ERT type.</summary>
        public byte EndpointType { get; private set; }

        /// <summary>The 4-bit ERT type (the low nibble of the type byte).</summary>
        public byte EndpointBaseType { get; private set; }

        /// <summary>The subtype (the high nibble of the type byte; the subtype byte of a 500S beacon).</summary>
        public byte EndpointSubtype { get; private set; }

        /// <summary>Set for T-BUP packets only.</summary>
        public DeviceClass? DeviceClass { get; private set; }

        public bool IsLongFormat => Data.Length > 0 && Data[0] == LongFormatStartByte;

        public bool IsSecureFormat => PacketType.IsPacketSecure();

        public bool IsBadAuth => PacketType.IsPacketBadAuthorization();

        /// <summary>
        /// Intelis 100 series endpoints report consumption without pressure compensation: the
        /// AMI gas type sent in a 100 series (not SCM) header.
        /// </summary>
        public bool IsIntelis100sEndpointType => !PacketType.IsSCM() && EndpointBaseType == ((int)SRead.EndpointType.AMI & 0x0F);

        public DateTime CollectionTimeUTC { get; set; }
    }
}
