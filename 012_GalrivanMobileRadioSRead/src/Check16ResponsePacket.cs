using Radio = Galrivan.Mobile.Radio;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Packages together response data for a Check 16 / Read Debug Session History request.
    /// </summary>
    public sealed class Check16ResponsePacket : ResponsePacketBase
    {
        #region Private Interface

        internal Check16ResponsePacket(byte[] data)
            : base(data)
        {
            var requestType = data[PayloadStartIndex];

            // Make sure this is response for a Check 16 request, which is what we're expecting
            if (requestType != (byte)16)
            {
                Diagnostics.Log.Error("Check16ResponsePacket", string.Format("Invalid request type: {0}", requestType));
                return;
            }

            // The register dump starts right after the request-type byte as ten 32-bit values, and
            // unlike the other packets it is little-endian.
            int payloadOffset = PayloadStartIndex + 1;
            // The read order fixes the field order: fault counter, PC, LR, R0 to R3, R12, PSR,
            // key, which makes 40 bytes in total.
            FaultCounter = T25ParsingMethods.UInt32FromLittleEndianBytes(data, payloadOffset);
            payloadOffset += 4;
            ProgramCounter = T25ParsingMethods.UInt32FromLittleEndianBytes(data, payloadOffset);
            payloadOffset += 4;
            LinkRegister = T25ParsingMethods.UInt32FromLittleEndianBytes(data, payloadOffset);
            payloadOffset += 4;
            R0Register = T25ParsingMethods.UInt32FromLittleEndianBytes(data, payloadOffset);
            payloadOffset += 4;
            R1Register = T25ParsingMethods.UInt32FromLittleEndianBytes(data, payloadOffset);
            payloadOffset += 4;
            R2Register = T25ParsingMethods.UInt32FromLittleEndianBytes(data, payloadOffset);
            payloadOffset += 4;
            R3Register = T25ParsingMethods.UInt32FromLittleEndianBytes(data, payloadOffset);
            payloadOffset += 4;
            R12Register = T25ParsingMethods.UInt32FromLittleEndianBytes(data, payloadOffset);
            payloadOffset += 4;
            PsrRegister = T25ParsingMethods.UInt32FromLittleEndianBytes(data, payloadOffset);
            payloadOffset += 4;
            KeyValue = T25ParsingMethods.UInt32FromLittleEndianBytes(data, payloadOffset);
            payloadOffset += 4;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets fault counter value for the meter.
        /// </summary>
        public uint FaultCounter { get; private set; }

        /// <summary>
        /// Gets program counter value for the meter.
        /// </summary>
        public uint ProgramCounter { get; private set; }

        /// <summary>
        /// Gets link register value for the meter.
        /// </summary>
        public uint LinkRegister { get; private set; }

        /// <summary>
        /// Gets R0 register value for the meter.
        /// </summary>
        public uint R0Register { get; private set; }

        /// <summary>
        /// Gets R1 register value for the meter.
        /// </summary>
        public uint R1Register { get; private set; }

        /// <summary>
        /// Gets R2 register value for the meter.
        /// </summary>
        public uint R2Register { get; private set; }

        /// <summary>
        /// Gets R3 register value for the meter.
        /// </summary>
        public uint R3Register { get; private set; }

        /// <summary>
        /// Gets R12 register value for the meter.
        /// </summary>
        public uint R12Register { get; private set; }

        /// <summary>
        /// Gets PSR value for the meter.
        /// </summary>
        public uint PsrRegister { get; private set; }

        /// <summary>
        /// Gets security key value for the meter.
        /// </summary>
        public uint KeyValue { get; private set; }
        
        #endregion
    }
}
