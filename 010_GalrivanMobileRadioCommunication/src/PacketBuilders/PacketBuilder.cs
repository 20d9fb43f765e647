/*
 * Provides the byte-assembly machinery shared by the simulator packet builders. The non-generic
 * base holds the endpoint identity, times and sequence number. PacketBuilder<T> owns the
 * PacketData list and ToPacket, which clears the list and writes the start byte (0x48 for long
 * format, 0x68 otherwise). It then lets the subclass's BuildPacketData append its layout through
 * the chained Append helpers, and hands the array to the subclass's BuildPacket to wrap as T.
 * Multi-byte values are big-endian except via AppendLittleEndian, and the integrity fields are
 * filled with zero bytes.
 */
using System;
using System.Collections.Generic;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public abstract class PacketBuilder
    {
        /// <summary>
        /// Returns the base packet type so callers can build without knowing T; the implicit
        /// operator on PacketBuilder&lt;T&gt; casts the result back.
        /// </summary>
        public abstract SReadPacket ToPacket();

        #region Properties
        /// <summary>
        /// Until a caller sets it, the id is 12345678, and both times stay at DateTime.MinValue,
        /// which the time-reference helpers write as zero.
        /// </summary>
        public UInt32 EndpointId { get; set; } = 12345678;

        public DateTime EndpointTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// When left at MinValue, AppendDiagnosticData stamps DateTime.Now instead, so that part of
        /// the output changes from run to run.
        /// </summary>
        public DateTime TransmitTime { get; set; } = DateTime.MinValue;
        #endregion

        protected PacketBuilder() { }
        protected PacketBuilder(EndpointType endpointType, byte subtype = 0)
        {
            EndpointType = endpointType;
            Subtype = subtype;
        }
        public EndpointType EndpointType { get; set; }

        public byte Subtype { get; set; }

        /// <summary>
        /// Written as the final byte of the diagnostic trailer.
        /// </summary>
        public byte SequenceNumber { get; set; }
    }

    public abstract class PacketBuilder<T> :
        PacketBuilder
        where T : SReadPacket
    {
        /// <summary>
        /// Appends the packet after its start byte; a builder without a layout of its own sends the
        /// start byte only.
        /// </summary>
        protected virtual void BuildPacketData(PacketBuilder<T> builder) { }

        protected abstract T BuildPacket(Byte[] packetData);

        /// <summary>
        /// Starts as just the short-format start byte, but ToPacket clears and refills it on every
        /// call, so it always reflects the most recent build.
        /// </summary>
        public List<Byte> PacketData { get; private set; } = new List<Byte> { 0x68 };

        protected PacketBuilder()
        {
        }

        /// <summary>
        /// Subtype keeps the base constructor's default of 0.
        /// </summary>
        protected PacketBuilder(EndpointType endpointType) : base(endpointType)
        {
        }

        protected PacketBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype)
        {
        }

        public Boolean IsLongFormat { get; set; }
        public Boolean IsSecureFormat { get; set; }

        /// <summary>
        /// Zero means no signal value, and AppendDiagnosticData then writes two zero RSSI bytes.
        /// </summary>
        public double Rssi { get; set; } = 0;

        /// <summary>
        /// A builder can be reused: each call rebuilds from the current property values.
        /// BuildPacketData receives this same instance, so its appends land in PacketData before
        /// the array copy is taken.
        /// </summary>
        public override SReadPacket ToPacket()
        {
            // reset the packet data
            PacketData.Clear();

            // add the start byte for the packet
            if (IsLongFormat)
                PacketData.Add(0x48);
            else
                PacketData.Add(0x68);

            // build the packet
            BuildPacketData(this);
            return BuildPacket(PacketData.ToArray());
        }

        public PacketBuilder<T> Append(Byte packetData)
        {
            this.PacketData.Add(packetData);
            return this;
        }

        public PacketBuilder<T> Append(params Byte[] packetData)
        {
            this.PacketData.AddRange(packetData);
            return this;
        }

        public PacketBuilder<T> Append(IEnumerable<Byte> packetData)
        {
            this.PacketData.AddRange(packetData);
            return this;
        }

        /// <summary>
        /// Big-endian: 0x1234 adds 0x12 then 0x34. Int literals elsewhere bind to Append(Byte), so
        /// only explicitly cast values reach this overload.
        /// </summary>
        public PacketBuilder<T> Append(UInt16 packetData)
        {
            this.PacketData.AddRange(new Byte[]
                {(Byte)((packetData & 0xFF00) >> 8),
                    (Byte)(packetData & 0x00FF)
                });
            return this;
        }
        /// <summary>
        /// Big-endian: 0x12345678 adds 12 34 56 78.
        /// </summary>
        public PacketBuilder<T> Append(UInt32 packetData)
        {
            this.PacketData.AddRange(new Byte[]
                {(Byte)((packetData & 0xFF000000) >> 24),
                    (Byte)((packetData & 0x00FF0000) >> 16),
                    (Byte)((packetData & 0x0000FF00) >> 8),
                    (Byte)(packetData & 0x000000FF)
                });
            return this;
        }

        /// <summary>
        /// Byte order reversed relative to Append(UInt32): 0x12345678 adds 78 56 34 12.
        /// </summary>
        public PacketBuilder<T> AppendLittleEndian(UInt32 packetData)
        {
            this.PacketData.AddRange(new Byte[]
                {(Byte)(packetData & 0x000000FF),
                    (Byte)((packetData & 0x0000FF00) >> 8),
                    (Byte)((packetData & 0x00FF0000) >> 16),
                    (Byte)((packetData & 0xFF000000) >> 24)
                });
            return this;
        }

        /// <summary>
        /// Packs both values into one byte, with the subtype's low nibble high and the type's low
        /// nibble low. Subtype 3 with type 0x15 gives 0x35; higher bits of either are lost.
        /// </summary>
        public PacketBuilder<T> AppendEndpointType(EndpointType endpointType, Byte subtype)
        {
            PacketData.Add((Byte)((Byte)((subtype & 0x0F) << 4) | (Byte)((Byte)endpointType & 0x0F)));

            return this;
        }

        public PacketBuilder<T> AppendEndpointType(EndpointType endpointType)
        {
            PacketData.Add((Byte)endpointType);

            return this;
        }

        public PacketBuilder<T> AppendEndpointSubType(Byte subType)
        {
            PacketData.Add(subType);

            return this;
        }

        public PacketBuilder<T> AppendEndpointId(UInt32 endpointId)
        { return this.Append(endpointId); }

        public PacketBuilder<T> AppendReading(UInt32 reading)
        { return this.Append(reading); }

        /// <summary>
        /// MinValue is written as 0 without conversion; otherwise the 16-bit value from
        /// ToRelativeTimeReference goes out big-endian.
        /// </summary>
        public PacketBuilder<T> AppendTimeReference(DateTime time)
        {
            var timeOut = (time == DateTime.MinValue) ? (UInt16)0 : time.ToRelativeTimeReference();
            return this.Append(timeOut);
        }
        /// <summary>
        /// Same rule as the 16-bit form, but writes four big-endian bytes from
        /// ToRelativeTimeReference32.
        /// </summary>
        public PacketBuilder<T> AppendTimeReference32(DateTime time)
        {
            var timeOut = (time == DateTime.MinValue) ? (UInt32)0 : time.ToRelativeTimeReference32();
            return this.Append(timeOut);
        }

        /// <summary>
        /// Reserves the CBC-MAC as four zero bytes.
        /// </summary>
        public PacketBuilder<T> AppendCbcMac()
        {
            this.PacketData.AddRange(new Byte[] { 0, 0, 0, 0 });
            return this;
        }

        /// <summary>
        /// Reserves the CRC-32 as four zero bytes.
        /// </summary>
        public PacketBuilder<T> AppendCrc32()
        {
            this.PacketData.AddRange(new Byte[] { 0, 0, 0, 0 });
            return this;
        }

        /// <summary>
        /// Reserves the CRC-16 as two zero bytes.
        /// </summary>
        public PacketBuilder<T> AppendCrc16()
        {
            this.PacketData.AddRange(new Byte[] { 0, 0 });
            return this;
        }

        /// <summary>
        /// Writes a 12-byte trailer. It holds five zero bytes, the 16-bit time reference of
        /// TransmitTime (or the current time), two zero bytes, a 16-bit RSSI value and
        /// SequenceNumber.
        /// </summary>
        public PacketBuilder<T> AppendDiagnosticData()
        {

            var time = (TransmitTime == DateTime.MinValue) ? DateTime.Now : TransmitTime;
            // Rssi is converted as 100 * 10^((Rssi + 100) / 20) and truncated to int, keeping only
            // its low 16 bits. For example, -80 gives 100 * 10^1 = 1000, written as 0x03 0xE8.
            var rssi = (Rssi != 0) ? (int)(Math.Pow(10, ((Rssi + 100) / 20)) * 100) : 0;
            var rssiByte1 = (Byte)(rssi >> 8);
            var rssiByte2 = (Byte)(rssi);
            return this.Append(new Byte[5]).
                AppendTimeReference(time).Append(new byte[] { 0x00, 0x00, rssiByte1, rssiByte2 }).Append(this.SequenceNumber);
        }

        // implicit cast to the built packet type
        public static implicit operator T(PacketBuilder<T> builder)
        { return (T)builder.ToPacket(); }
    }
}
