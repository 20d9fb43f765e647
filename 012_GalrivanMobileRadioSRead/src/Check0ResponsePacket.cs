using System.Linq;
using Radio = Galrivan.Mobile.Radio;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Packages together response data for a Check 0 / Read Encoder Configuration Data request.
    /// </summary>
    public sealed class Check0ResponsePacket : ResponsePacketBase
    {
        #region Private Interface

        internal Check0ResponsePacket(byte[] data)
            : base(data)
        {
            // The first payload byte is the request type, so encoderData starts at the byte
            // after it.
            var requestType = data[PayloadStartIndex];
            byte[] encoderData = null;

            encoderData = data.Skip(PayloadStartIndex + 1).ToArray();

            // Make sure this is response for a Check 0 request, which is what we're expecting
            if (requestType != (byte)0)
            {
                Diagnostics.Log.Error("Check16ResponsePacket", string.Format("Invalid request type: {0}", requestType));
                return;
            }

            // If this is an R300, the rest of this packet appears to contain the ERT encoder data.
            if (EndpointBaseType == (byte)R300BaseType.Meter)
            {
                // A meter needs at least 33 bytes; shorter data leaves every field unset and logs
                // nothing.
                if (encoderData != null && encoderData.Length >= 33)
                {
                    UtilityId = (ushort)(encoderData[0] << 8 | encoderData[1]);
                    EncoderDriverType = encoderData[2];
                    // This is a big-endian 32-bit value; for example, bytes 00 01 02 03 give
                    // 66051. The int arithmetic can overflow for a top byte of 0x80 or above, but
                    // the cast to uint keeps the same bits.
                    InitialReading = (uint)(encoderData[3] * 16777216 + encoderData[4] * 65536 + encoderData[5] * 256 + encoderData[6]);
                    ApplicationField = (ushort)(encoderData[7] << 8 | encoderData[8]);
                    // Byte 9 packs the lock type in bits 7 to 6, the external antenna flag in bit
                    // 5 and the prescaler in bits 4 to 0.
                    LockType = (byte)(encoderData[9] >> 6);
                    ExternalAntenna = ((encoderData[9] & 0x20) >> 5) != 0;
                    Prescaler = (byte)(encoderData[9] & 0x1F);
                    CountRate = (byte)(encoderData[10] >> 4);
                    Rollover = (byte)((encoderData[10] & 0xE) >> 1);
                    // Pressure compensation is 17 bits: bit 0 of byte 10 followed by bytes 11 and
                    // 12.
                    PressureComp = (uint)((encoderData[10] & 0x1) << 16 | encoderData[11] << 8 | encoderData[12]);
                    CountSampleWidth = (byte)((encoderData[13] & 0x3C) >> 2);
                    CutOrientation = (byte)(encoderData[13] & 0x03);
                    CountSampleRate = (ushort)(encoderData[14] << 8 | encoderData[15]);
                    CutPeriod = (ushort)(encoderData[16] << 8 | encoderData[17]);
                    CutThreshold = encoderData[18];
                    LeakPeriod = (ushort)(encoderData[19] << 8 | encoderData[20]);
                    LeakThreshold = encoderData[21];
                    ReversePeriod = (ushort)(encoderData[22] << 8 | encoderData[23]);
                    ReverseThreshold = encoderData[24];
                    MobileHiPowerBubbleup = encoderData[25];
                    CountHiDebounce = encoderData[26];
                    HiDebounceSampleRate = (ushort)(encoderData[27] << 8 | encoderData[28]);
                    CountLoDebounce = encoderData[29];
                    LoDebounceSampleRate = (ushort)(encoderData[30] << 8 | encoderData[31]);
                    BatteryGaugeTripPoint = encoderData[32];
                }
            }
            else if (EndpointBaseType == (byte)R300BaseType.VoltageLogger) // VL
            {
                // The voltage logger packs its fields into bytes 2 and 3, with a different layout
                // from the meter.
                if (encoderData != null && encoderData.Length >= 6)
                {
                    UtilityId = (ushort)(encoderData[0] << 8 | encoderData[1]);
                    LockType = (byte)(encoderData[2] >> 6);
                    TiltDebounce = (ushort)((encoderData[2] & 0x30) >> 4);
                    // Rollover is assembled from two bytes: bit 1 of byte 3 becomes bit 2, and
                    // bits 3 to 2 of byte 2 become bits 1 to 0, which gives a value from 0 to 7.
                    Rollover = (byte)(((encoderData[3] & 0x02) << 1) | ((encoderData[2] & 0x0C) >> 2));
                    EcrLatency = (byte)(encoderData[2] & 0x03);
                    CountRate = (byte)(encoderData[3] >> 4);
                    PressureComp = (uint)((encoderData[3] & 0x1) << 16 | encoderData[4] << 8 | encoderData[5]);
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets Utility ID number for the meter.
        /// </summary>
        public ushort? UtilityId { get; private set; }

        /// <summary>
        /// Gets Driver type value for the meter.
        /// </summary>
        public byte? EncoderDriverType { get; private set; }

        /// <summary>
        /// Gets initial reading register for the meter.
        /// </summary>
        public uint? InitialReading { get; private set; }

        /// <summary>
        /// Gets application field value for the meter.
        /// </summary>
        public ushort? ApplicationField { get; private set; }

        /// <summary>
        /// Gets lock type value for the meter.
        /// </summary>
        public byte? LockType { get; private set; }

        /// <summary>
        /// Gets the external antenna flag for the meter.
        /// </summary>
        public bool? ExternalAntenna { get; private set; }

        /// <summary>
        /// Gets prescaler value for the meter.
        /// </summary>
        public byte? Prescaler { get; private set; }

        /// <summary>
        /// Gets count rate value for the meter.
        /// </summary>
        public byte? CountRate { get; private set; }

        /// <summary>
        /// Gets rollover value for the meter.
        /// </summary>
        public byte? Rollover { get; private set; }

        /// <summary>
        /// Gets pressure compensation value for the meter.
        /// </summary>
        public uint PressureComp { get; private set; }

        /// <summary>
        /// Gets count sample width value for the meter.
        /// </summary>
        public ushort? CountSampleWidth { get; private set; }

        /// <summary>
        /// Gets cut orientation value for the meter.
        /// </summary>
        public ushort? CutOrientation { get; private set; }

        /// <summary>
        /// Gets count sample rate value for the meter.
        /// </summary>
        public ushort? CountSampleRate { get; private set; }

        /// <summary>
        /// Gets cut period value for the meter.
        /// </summary>
        public ushort? CutPeriod { get; private set; }

        /// <summary>
        /// Gets cut threshold value for the meter.
        /// </summary>
        public byte? CutThreshold { get; private set; }

        /// <summary>
        /// Gets leak period value for the meter.
        /// </summary>
        public ushort? LeakPeriod { get; private set; }

        /// <summary>
        /// Gets leak threshold value for the meter.
        /// </summary>
        public byte? LeakThreshold { get; private set; }

        /// <summary>
        /// Gets reverse flow period value for the meter.
        /// </summary>
        public ushort? ReversePeriod { get; private set; }

        /// <summary>
        /// Gets reverse flow threshold value for the meter.
        /// </summary>
        public byte? ReverseThreshold { get; private set; }

        /// <summary>
        /// Gets mobile hi power bubbleup value for the meter.
        /// </summary>
        public byte? MobileHiPowerBubbleup { get; private set; }

        /// <summary>
        /// Gets count hi debounce value for the meter.
        /// </summary>
        public byte? CountHiDebounce { get; private set; }

        /// <summary>
        /// Gets hi debounce sample rate value for the meter.
        /// </summary>
        public ushort? HiDebounceSampleRate { get; private set; }

        /// <summary>
        /// Gets count lo debounce value for the meter.
        /// </summary>
        public byte? CountLoDebounce { get; private set; }

        /// <summary>
        /// Gets lo debounce sample rate value for the meter.
        /// </summary>
        public ushort? LoDebounceSampleRate { get; private set; }

        /// <summary>
        /// Gets battery gauge trip point value for the meter.
        /// </summary>
        public byte? BatteryGaugeTripPoint { get; private set; }

        /// <summary>
        /// Gets tilt debounce value for the meter.
        /// </summary>
        public ushort? TiltDebounce { get; private set; }

        /// <summary>
        /// Gets ECR latency value for the meter.
        /// </summary>
        public byte? EcrLatency { get; private set; }
        #endregion

    }
}
