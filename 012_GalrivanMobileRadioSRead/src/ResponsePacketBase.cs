using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// A two-way (T25) response: the SReadPacket header, then the plain header ends at byte 12,
    /// the secure one carries a 32-bit endpoint time and the client entity ID and ends at byte 18.
    /// The radio appends 12 bytes of diagnostic data: five reserved bytes, the 16-bit command
    /// transmit time, two reserved bytes, the RSSI and the command sequence number.
    /// </summary>
    [CLSCompliant(false)]
    public abstract class ResponsePacketBase : SReadPacket
    {
        private const int PlainHeaderLength = 12;
        private const int SecureHeaderLength = 18;
        private const int DiagnosticDataLength = 12;

        protected ResponsePacketBase(byte[] data)
            : base(data)
        {
            UplinkMsgNum = data[6];
            if (IsSecureFormat)
            {
                EndpointTime32Raw = T25ParsingMethods.UInt32FromBigEndianBytes(data, 12);
            }
            int diagnosticIndex = data.Length - DiagnosticDataLength;
            cmdXmitTime = T25ParsingMethods.UInt16FromBigEndianBytes(data, diagnosticIndex + 5);
            CommandSeqNum = data[data.Length - 1];
        }

        /// <summary>Index of the first payload byte.</summary>
        public int PayloadStartIndex => IsSecureFormat ? SecureHeaderLength : PlainHeaderLength;

        /// <summary>The uplink message number (the response's command code).</summary>
        public byte UplinkMsgNum { get; private set; }

        /// <summary>The sequence number of the command this answers.</summary>
        public byte CommandSeqNum { get; private set; }

        /// <summary>The 16-bit endpoint time at which the command was transmitted.</summary>
        public ushort cmdXmitTime { get; private set; }

        public ushort EndpointTime16Raw { get; set; }

        public uint EndpointTime32Raw { get; set; }
    }
}
