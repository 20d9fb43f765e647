using System;

using Radio = Galrivan.Mobile.Radio;


namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Represents the base response packet for interval/profile responses
    /// </summary>
    public class ChannelIntervalsResponsePacketBase : ResponsePacketBase
    {
        #region Public

        /// <summary>
        /// 1 day time in seconds, deterministic
        /// </summary>
        public const int OneDayTotalSeconds = 24 * 60 * 60;
        /// <summary>
        /// 1 hour time in seconds, deterministic
        /// </summary>
        public const int OneHourTotalSeconds = 60 * 60;
        /// <summary>
        /// 15 minute time in seconds, deterministic
        /// </summary>
        public const int OneQuarterHourTotalSeconds = 15 * 60;
        /// <summary>
        /// 1 minute time in seconds, deterministic
        /// </summary>
        public const int OneMinuteTotalSeconds = 60;
        /// <summary>
        /// Interval value for invalid readings
        /// </summary>
        public const UInt32 InvalidReading = 0xFFFFFFFF;
        /// <summary>
        /// 0xFFF0; the lower limit for *some* error values
        /// </summary>
        public const UInt16 MinimumIntervalErrorValue = 0xFFF0;

        /// <summary>
        /// Gets the data type of the interval packet
        /// </summary>
        public IntervalDataType DataType { get; private set; }
        /// <summary>
        /// Gets the device class specfied in the response packet
        /// </summary>
        public DeviceClass DeviceClass { get; private set; }
        /// <summary>
        /// Gets the multiplier, rollover, pulse constant field in the response packet; includes energy type, if CBRO2
        /// </summary>
        public UInt32 MultiplierRolloverPulseConstant { get; private set; }
        /// <summary>
        /// Gets the starting/ending consumption (consumption update 2 only) requested
        /// </summary>
        public UInt32 EndConsumption { get; private set; }
        /// <summary>
        /// Gets the type of interval(s) requested
        /// </summary>
        public IntervalType IntervalLength { get; private set; }
        /// <summary>
        /// Gets the channel of interval requested
        /// </summary>
        public byte Channel { get; private set; }
        /// <summary>
        /// Gets the energy unit code, if it's a CBRO2
        /// </summary>
        public CBEnergyType EnergyUnitCode { get; private set; }
        /// <summary>
        /// Gets the rollover code, if it's a CBRO2
        /// </summary>
        public RolloverCode RolloverCode { get; private set; }
        /// <summary>
        /// Gets if the interval data is signed or not, if it's a CBRO2
        /// </summary>
        public bool IsIntervalDataSigned { get; private set; }
        /// <summary>
        /// Gets the pulse constant, if it's a CBRO2
        /// </summary>
        public UInt16 PulseConstant { get; private set; }
        /// <summary>
        /// Gets the number of intervals the response contains
        /// </summary>
        public int NumOfIntervals { get; private set; }
        /// <summary>
        /// Gets the endpoint time for this response, in UTC
        /// </summary>
        public DateTime EndPointTime { get; private set; }

        #region Private Class Properties and Data Members

        /// <summary>
        /// Gets the request control byte in the response packet
        /// </summary>
        public byte RequestControl { get; private set; }
           
        /// <summary>
        /// This is derived from the full packet length; NumberOfBytesNotInPayload depends on the
        /// secure and long format flags.
        /// </summary>
        private int PayLoadLength { get { return Data.Length - NumberOfBytesNotInPayload; } }

        internal int NumberOfBytesNotInPayload
        {
            get
            {
                if (IsSecureFormat)
                {
                    return IsLongFormat ? 43 : 40;
                }
                else
                {
                    return IsLongFormat ? 33 : 30;
                }
            }
        }

        /// <summary>
        /// Gets the calculated number of bytes of each interval
        /// </summary>
        internal int IntervalByteNumber { get; private set; }

        #region Indices

        /// <summary>
        /// Gets the byte index of the device class in the response packet
        /// </summary>
        internal int DeviceClassIndex { get { return PayloadStartIndex + 1; } }
        /// <summary>
        /// Gets the first byte index of the multiplier, rollover and energy unit field
        /// </summary>
        internal int MultRolloverEnergyUnitIndex { get { return PayloadStartIndex + 2; } }
        /// <summary>
        /// Gets the first byte index of the end consumption field
        /// </summary>
        internal int EndConsumptionIndex { get { return PayloadStartIndex + 5; } }
        /// <summary>
        /// Gets the byte index of the request control byte
        /// </summary>
        internal int RequestControlIndex { get { return PayloadStartIndex + 9; } }   
        /// <summary>
        /// Gets the first byte index of the interval portion of the response packet
        /// </summary>
        internal int IntervalStartIndex { get { return PayloadStartIndex + 10; } }  
        /// <summary>
        /// Gets the first byte index of the endpoint time in the response packet
        /// </summary>
        internal int EndpointTimeIndex { get { return IsSecureFormat ? PayloadStartIndex - 6 : PayloadStartIndex + PayLoadLength - 4; } }

        #endregion

        #endregion
        #endregion

        #region Private Interface
        
        /// <summary>
        /// Constructs a new ChannelIntervalsResponsePacketBase from the 
        /// de-framed/de-escaped byte array received off the endpoint
        /// </summary>
        /// <param name="data">De-framed de-escaped byte array of a generic
        /// response packet</param>
         internal ChannelIntervalsResponsePacketBase(byte[] data)
            : base(data)
        {
            //Try to see if the interval data type is valid first
            try
            {
                // Casting a byte to an enum never throws, so this catch only runs if
                // PayloadStartIndex falls outside the data array.
                DataType = (IntervalDataType)data[PayloadStartIndex];
            }
            catch
            {
                Diagnostics.Log.Error("GenericChannelIntervalsResponse", "Gen intrvl pkt has invalid data type index: " + PayloadStartIndex.ToString());
                return;
            }

            //Need to establish the byte number of an interval in case of crazy thangs
            IntervalByteNumber = DataType.GetTranslatedNumOfBytes();
            // GetTranslatedNumOfBytes returns -1 for an unsupported data type, and parsing stops
            // before it would be used as a divisor.
            if (IntervalByteNumber == -1)
            {
                Diagnostics.Log.Error("ReadChannelIntervalsResponse", "Interval byte number from response DataType incorrect");
                return;
            }

            // The minimum lengths follow from the header sizes: secure 40 + 10 = 50 and non-secure
            // 30 + 14 = 44; anything shorter returns with NumOfIntervals still 0.
            if (IsSecureFormat)
            {
                //For secure, sans secure op byte, total payload length is at least 10
                if (data.Length < 50)
                {
                    Diagnostics.Log.Error("ReadChannelIntervalsResponse", "Secure gen intrvl pkt too short");
                    return;
                }
                // Integer division discards any partial trailing interval; for example, a 30-byte
                // secure payload with 4-byte intervals gives (30 - 10) / 4 = 5.
                NumOfIntervals = (PayLoadLength - 10) / IntervalByteNumber;
            }
            else
            {
                //For non-secure, total payload length is at least 14
                if (data.Length < 44)
                {
                    Diagnostics.Log.Error("ReadChannelIntervalsResponse", "Gen intrvl pkt too short");
                    return;
                }
                // The non-secure payload also ends with 4 bytes of endpoint time, which is why 14
                // is subtracted here instead of 10.
                NumOfIntervals = (PayLoadLength - 14) / IntervalByteNumber;
            }

            // In the secure format the time sits 6 bytes before the payload; otherwise it is the
            // last 4 bytes of the payload.
            EndpointTime32Raw = T25ParsingMethods.UInt32FromBigEndianBytes(data, EndpointTimeIndex);
            EndPointTime = T25ParsingMethods.UtcTimeFromEndpointTime32(EndpointTime32Raw);
            DeviceClass = (DeviceClass)data[DeviceClassIndex];
            MultiplierRolloverPulseConstant = T25ParsingMethods.TwentyFourBitUInt32FromBigEndianBytes(data, MultRolloverEnergyUnitIndex);

            EndConsumption = T25ParsingMethods.UInt32FromBigEndianBytes(data, EndConsumptionIndex);
            RequestControl = data[RequestControlIndex];
            // The upper nibble of the request control byte holds the interval type and the lower
            // nibble holds the channel (0 to 15).
            IntervalLength = (IntervalType)((RequestControl & 0xF0) >> 4);
            Channel = (byte)(RequestControl & 0x0F);

            // Only base type 14 splits the 24-bit field into parts; for other endpoints these four
            // properties keep their default values.
            if (EndpointBaseType == 14)
            {
                //Don't want to mess up our other endpoints in terms of MMR
                EnergyUnitCode = (CBEnergyType)((MultiplierRolloverPulseConstant & 0x00F00000) >> 20);
                RolloverCode = (RolloverCode)((MultiplierRolloverPulseConstant & 0x000E0000) >> 17);
                if ((MultiplierRolloverPulseConstant & 0x00010000) != 0)
                {
                    IsIntervalDataSigned = true;
                }
                else
                {
                    IsIntervalDataSigned = false;
                }
                PulseConstant = (UInt16)(MultiplierRolloverPulseConstant & 0x00001FFF);
            }
        }

        #endregion
    }
}
