using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// A 100T CP extended-command response: the payload starts (after an optional payload-type
    /// byte) with the device class, the 32-bit reading time and the device ID.
    /// </summary>
    [CLSCompliant(false)]
    public abstract class CPResponsePacketBase : ResponsePacketBase
    {
        private const int DeviceHeaderLength = 9;

        protected CPResponsePacketBase(byte[] data, bool hasPayloadTypeByte)
            : base(data)
        {
            int index = PayloadStartIndex + (hasPayloadTypeByte ? 1 : 0);
            DeviceClass = (DeviceClass)data[index];
            ReadingDateTime = T25ParsingMethods.UInt32FromBigEndianBytes(data, index + 1).FromRelativeTimeReference32ToDateTime();
            DeviceId = T25ParsingMethods.UInt32FromBigEndianBytes(data, index + 5);
            FirstBytePastHeaderIndex = index + DeviceHeaderLength;
        }

        /// <summary>Index of the first byte after the device header.</summary>
        public int FirstBytePastHeaderIndex { get; private set; }

        /// <summary>Payload bytes: the message length (byte 4) less the header and checksum bytes it counts.</summary>
        public int PayloadSize => Data[4] - (IsSecureFormat ? 22 : 12);

        public new DeviceClass DeviceClass { get; private set; }

        public uint DeviceId { get; private set; }

        public DateTime ReadingDateTime { get; private set; }

        public ushort[] IntervalData { get; set; }
    }
}
