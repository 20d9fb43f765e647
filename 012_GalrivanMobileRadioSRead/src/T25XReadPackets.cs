using System;
using Galrivan.Mobile.Radio.Diagnostics;

namespace Galrivan.Mobile.Radio.SRead
{
    #region FortyDailyResponsePacket

    /// <summary>
    /// Represents a response packet to the 40 Day command
    /// </summary>
    public sealed class FortyDailyResponsePacket : ResponsePacketBase
    {
        #region Public Members

        #region Constants

        /// <summary>
        /// This response packet indicates a communication error with the water meter or that the meter type is not supported
        /// </summary>
        public const uint InvalidReading = UInt32.MaxValue;

        /// <summary>
        /// This response packet indicates a digit error
        /// </summary>
        public const uint DigitErrorReading = 4294967294;

        /// <summary>
        /// This response packet indicates a reading error
        /// </summary>
        public const ushort UnreadInterval = 65535;

        /// <summary>
        /// Indicates a rolled over interval
        /// </summary>
        public const ushort CannnotCalculateInterval = 65527;

        /// <summary>
        /// Indicates a negative rolled over interval
        /// </summary>
        public const ushort NegativeOverflowInterval = 65525;

        /// <summary>
        /// Interval value that represents an interval error where all flow could not be measured
        /// </summary>
        public const ushort InvalidReadingInterval = 65523;

        /// <summary>
        /// Interval value of the minimum interval that is classified as an error
        /// </summary>
        public const ushort OverflowInterval = 65520;

        /// <summary>
        /// The lowest value for 2-byte word that indicates an error reading
        /// The lowest value in the range 65520-65535 that indicates an error reading
        /// </summary>
        public const ushort MinimumIntervalErrorValue = 65520;

        /// <summary>
        /// Threshold interval value denoting the interval value when a 60000 interval must be added in order to retrieve the correct interval value
        /// </summary>
        public const ushort NegativeIntervalValueThreshold = 60002;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the historic reading.
        /// </summary>
        /// <value>The historic reading.</value>
        public uint HistoricReading { get; private set; }

        /// <summary>
        /// Gets the historic reading date time.
        /// </summary>
        /// <value>The historic reading date time.</value>
        public DateTime HistoricReadingDateTime { get; private set; }

        /// <summary>
        /// Gets the count rate.
        /// </summary>
        /// <value>The count rate.</value>
        public CountRate CountRate { get; private set; }

        /// <summary>
        /// Gets the rollover code.
        /// </summary>
        /// <value>The rollover code.</value>
        public RolloverCode RolloverCode { get; private set; }

        /// <summary>
        /// Gets the pressure compensation factor.
        /// </summary>
        /// <value>The pressure compensation factor.</value>
        public uint PressureCompensationFactor { get; private set; }

        /// <summary>
        /// Gets the interval count data.
        /// </summary>
        /// <value>The interval count data.</value>
        public ushort[] IntervalCountData { get; private set; }

        /// <summary>
        /// Gets the type of the energy/flow measured at the meter.
        /// </summary>
        /// <value>The type of the energy/flow measured at the meter.</value>
        public CBEnergyType EnergyUnitCode { get; private set; }

        /// <summary>
        /// Gets the most recent interval W time change.
        /// </summary>
        /// <value>The most recent interval W time change.</value>
        public ushort MostRecentIntervalWTimeChange { get; private set; }

        /// <summary>
        /// Gets the multiplier code.
        /// </summary>
        /// <value>The multiplier code.</value>
        public CBMultiplierCode MultiplierCode { get; private set; }

        /// <summary>
        /// Gets the type of the decode.
        /// </summary>
        /// <value>The type of the decode.</value>
        public byte DecodeType { get; private set; }

        /// <summary>
        /// Gets the current reading.
        /// </summary>
        /// <value>The current reading.</value>
        public uint CurrentReading { get; private set; }

        /// <summary>
        /// Gets the partial interval.
        /// </summary>
        /// <value>The partial interval.</value>
        public ushort PartialInterval { get; private set; }
        #endregion

        #endregion

        #region Private Members

        #region Properties

        //Beginning index of the count rate / rollover / pressure compensation word within the payload
        private int CountrateRolloverPcompIndex
        {
            get
            {
                // The 24-bit word holding count rate, rollover and pressure compensation starts
                // right after the decode-type byte, so it spans payload bytes 1 to 3.
                return PayloadStartIndex + 1;
            }
        }

        //Beginning index of the MIU consumption reading within the payload
        private int ConsumptionIndex
        {
            get
            {
                // The 32-bit consumption reading follows the 3-byte packed word, so it spans
                // payload bytes 4 to 7.
                return PayloadStartIndex + 4;
            }
        }

        //Beginning index of the Interval within the payload
        private int IntervalIndex
        {
            get
            {
                // Interval data starts after the reading, at payload byte 8; the partial interval
                // comes first, then 39 full intervals.
                return PayloadStartIndex + 8;
            }
        }
        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Decodes a 40 Day response: the packed settings word, the current reading, the partial
        /// interval and 39 interval counts, then derives HistoricReading by removing the scaled
        /// partial interval from the current reading.
        /// </summary>
        internal FortyDailyResponsePacket(byte[] data)
            : base(data)
        {
            uint countRateRolloverPcompEncode;
            int i;
            UInt16 tempIntervalValue;
            bool getSentinel;
            long historicReading;
            long offsetReading;

            DecodeType = data[PayloadStartIndex];

            countRateRolloverPcompEncode = T25ParsingMethods.TwentyFourBitUInt32FromBigEndianBytes(data, CountrateRolloverPcompIndex);

            // Base type 0x0e packs multiplier, rollover, energy unit and a 10-bit time change into
            // the same 24 bits, so PressureCompensationFactor is fixed at 10000, which scales by
            // exactly 1 later on.
            if (base.EndpointBaseType == 0x0e)
            {
                PressureCompensationFactor = 10000;

                MultiplierCode = (CBMultiplierCode)((countRateRolloverPcompEncode & 0xF00000) >> 20);
                RolloverCode = (RolloverCode)((countRateRolloverPcompEncode & 0xE0000) >> 17);
                EnergyUnitCode = (CBEnergyType)((countRateRolloverPcompEncode & 0x1FC00) >> 10);
                MostRecentIntervalWTimeChange = (UInt16)(countRateRolloverPcompEncode & 0x3FF);
            }
            else
            {
                // Bits 23-20 hold the count rate, bits 19-17 the rollover code and bits 16-0 the
                // pressure compensation factor, so the factor ranges from 0 to 131071.
                CountRate = (CountRate)((countRateRolloverPcompEncode & 0xF00000) >> 20);
                RolloverCode = (RolloverCode)((countRateRolloverPcompEncode & 0xE0000) >> 17);
                PressureCompensationFactor = countRateRolloverPcompEncode & 0x1FFFF;
            }

            CurrentReading = T25ParsingMethods.UInt32FromBigEndianBytes(data, ConsumptionIndex);

            // convert BCD reading to binary if necessary
            if ( (EndpointBaseType == EndpointClass.AMRClass) &&
                 ((EndpointType & 0xe0) < 0xa0) && ((EndpointType & 0x1f) != 27) &&
                 (CurrentReading != InvalidReading) &&
                 (CurrentReading != DigitErrorReading)
               )
            {
                // The BCD conversion is skipped for the two sentinel readings so they keep their
                // meaning; a non-BCD nibble becomes DigitErrorReading here.
                CurrentReading = T25ParsingMethods.BinaryUInt32FromBCD(CurrentReading);
            }


            getSentinel = false;

            // Any decode type other than 0x01 stores one byte per interval; decode type 0x01
            // stores two big-endian bytes per interval. Reading past the data therefore needs a
            // payload of 8+40 or 8+80 bytes.
            if (DecodeType != 0x01)
            {
                getSentinel = true;
            }

            i = IntervalIndex;

            if (getSentinel)
            {
                tempIntervalValue = data[i++];
            }
            else
            {
                tempIntervalValue = (UInt16)(data[i++] << (8));
                tempIntervalValue |= data[i++];
            }

            PartialInterval = tempIntervalValue;

            // Always 39 entries. The index i keeps advancing so that the endpoint time can be read
            // right after the last interval.
            IntervalCountData = new UInt16[39];

            for (int j = 0; j < 39; j++)
            {
                if (getSentinel)
                {
                    tempIntervalValue = data[i++];
                }
                else
                {
                    tempIntervalValue = (UInt16)(data[i++] << (8));
                    tempIntervalValue |= data[i++];
                }

                IntervalCountData[j] = tempIntervalValue;
            }

            // In the non-secure layout, the 16-bit endpoint time follows the intervals. In the
            // secure layout it is left to the base class.
            if (!base.IsSecureFormat)
            {
                base.EndpointTime16Raw = T25ParsingMethods.UInt16FromBigEndianBytes(data, i);
            }

            // Sentinel readings are passed through unchanged, and no offset arithmetic is done on
            // them.
            if (CurrentReading == InvalidReading || CurrentReading == DigitErrorReading)
            {
                HistoricReading = CurrentReading;
                return;
            }

            if(EndpointBaseType == EndpointClass.CBClass)
            {
                // For CB, bit 15 is a sign bit, so the error range is checked on the 15-bit
                // magnitude: 32752 to 32767, which is 0x7FF0 to 0x7FFF.
                if((PartialInterval & 0x7FFF) >= 32752)
                {
                    HistoricReading = InvalidReading;
                    return;
                }
            }
            
            else
            {
                // 65520 is MinimumIntervalErrorValue; any partial interval in 65520 to 65535 is an
                // error code, not a count.
                if (PartialInterval >= 65520)
                {
                    HistoricReading = InvalidReading;
                    return;
                }
            }

            uint countrateVal = (uint) CountRateExtension.GetTranslatedCountRate(CountRate);
            uint rolloverVal = (uint) RolloverCodeExtension.GetTranslatedRolloverCode(RolloverCode);

            if (EndpointBaseType == EndpointClass.CBClass)
            {
                countrateVal = (uint)MultiplierCodeCB1Extension.GetTranslatedMultiplier(MultiplierCode);

                // Sign-magnitude: 0x8005 gives an offset of -5, so the historic reading ends up
                // higher than the current reading.
                if ((PartialInterval & 0x8000) != 0)
                {
                    offsetReading = 0 - (long)(PartialInterval & 0x7FFF);
                }
                else
                {
                    offsetReading = (long)PartialInterval;
                }
            }
            else if (EndpointBaseType == EndpointClass.AMRClass)
            {
                // AMR values at or above 60002 encode negatives: 60002 gives -1 and 60010 gives
                // -9.
                if (PartialInterval >= NegativeIntervalValueThreshold)
                {
                    offsetReading = -1 - (long)(PartialInterval - NegativeIntervalValueThreshold);
                }
                else
                {
                    offsetReading = (long)PartialInterval;
                }
            }
            else //AMIClass
            {
                // The AMI path uses a fixed 4,000,000,000 rollover instead of the translated
                // rollover code.
                rolloverVal = 4000000000;
                offsetReading = (long)PartialInterval;
            }

            // The offset is scaled by count rate times compensation, divided by 10000. For
            // example, 50 counts times (10 times 10000) divided by 10000 gives 500. Intelis 100s
            // types always use 10000, so the factor becomes 1.
            offsetReading *= (long)(countrateVal * (IsIntelis100sEndpointType ? 10000 : PressureCompensationFactor));
            offsetReading /= (long)(10000);

            historicReading = CurrentReading - offsetReading;

            // A negative result wraps upward by 4,000,000,000 before the modulo, so the cast to
            // uint never sees a negative value.
            while (historicReading < 0)
            {
                historicReading += 4000000000L;
            }

            // A rollover value of 0 would throw DivideByZeroException here.
            historicReading %= rolloverVal;

            HistoricReading = (uint)historicReading;
        }
        #endregion
        
        #region Internal Methods
 
        /// <summary>
        /// Calculates the <see cref="HistoricReadingDateTime"/>.
        /// </summary>
        /// <param name="fortyDailyRqst">Corresponding Forty Daily Request.</param>
        internal void CalcHistoricConsumptionTime(FortyDailyRequest fortyDailyRqst)
        {
            // Derives the hour that the historic reading belongs to. It counts back from now by
            // the hours between the requested hour and the transmit hour, plus the endpoint's
            // minutes and seconds, then rounds to the hour.
            DateTime currTimeAsUtc = DateTime.UtcNow;

            DateTime readingTime = currTimeAsUtc,
                     xmitTime = currTimeAsUtc;
            // If a time cannot be decoded, the current UTC time is used instead, so the
            // calculation still finishes.
            try
            {
                readingTime = T25ParsingMethods.UtcTimeFromEndpointTime16(EndpointTime16Raw);
            }
            catch
            {
                Log.Error("40dResponsePacket", "Invalid endpoint time in 40D response");
            }
            try
            {
                xmitTime = T25ParsingMethods.UtcTimeFromEndpointTime16(cmdXmitTime);
            }
            catch
            {
                Log.Error("40dResponsePacket", "Invalid cmd transmit time in 40D response");
            }
            // Only the hours of the request and transmit times are compared, both placed on
            // today's date.
            var reqTime = new DateTime(currTimeAsUtc.Year, currTimeAsUtc.Month, currTimeAsUtc.Day, fortyDailyRqst.RequestedDateTimeUTC.Hour, 0, 0);

            var cmdTime = new DateTime(currTimeAsUtc.Year, currTimeAsUtc.Month, currTimeAsUtc.Day, xmitTime.Hour, 0, 0);

            var ts = cmdTime.Subtract(reqTime);

            var numHrSinceReq = ts.TotalHours;
            // If the transmit hour comes before the requested hour, the request is taken to be
            // from the previous day. For example, requested 22, sent 03 gives -19+24 = 5.
            if (numHrSinceReq < 0) numHrSinceReq += 24;

            // The index is 1-based: 1 means the reading is within the current hour.
            var histTimeIdx = (int)Math.Floor(numHrSinceReq) + 1;

            // This value is really a count of seconds past the hour (0 to 3599), despite the
            // variable name.
            var readingDeciSeconds = (readingTime.Minute * 60) + (readingTime.Second);

            if (fortyDailyRqst.SetTimeInErt)
            {
                var sendTimeDeciSeconds = (xmitTime.Minute * 60) + (xmitTime.Second);

                // When the endpoint clock was set, a half-hour gap between the reading and sending
                // minute/second moves the index by one hour, wrapping within 1 to 24.
                if (readingDeciSeconds > sendTimeDeciSeconds)
                {
                    if ((readingDeciSeconds - sendTimeDeciSeconds) >= 1800)
                    {
                        histTimeIdx--;
                        if (histTimeIdx <= 0)
                            histTimeIdx += 24;
                    }
                }
                else
                {
                    if ((sendTimeDeciSeconds - readingDeciSeconds) >= 1800)
                    {
                        histTimeIdx++;
                        if (histTimeIdx >= 25)
                            histTimeIdx -= 24;
                    }
                }
            }

            // For example, index 3 with a reading at mm:ss 10:00 goes back 600 + 7200 seconds from
            // now.
            var elapsedSeconds = readingDeciSeconds + ((histTimeIdx - 1) * 3600);

            var histReadingTime = currTimeAsUtc.AddSeconds(elapsedSeconds * -1);

            // Rounds to the nearest hour before the minutes and seconds are dropped.
            if (histReadingTime.Minute >= 30)
            {
                histReadingTime = histReadingTime.AddHours(1.0);
            }

            var histReadingTimeNoMinutes = new DateTime(histReadingTime.Year,
                                                        histReadingTime.Month,
                                                        histReadingTime.Day,
                                                        histReadingTime.Hour,
                                                        0,
                                                        0);
            HistoricReadingDateTime = histReadingTimeNoMinutes;
        }

        #endregion
    }

    #endregion

    #region GGRDValveStatusResponsePacket

    /// <summary>
    /// Represents a response packet to the Auxiliary Pre-Pay/Mag Retro Fit T2 command
    /// </summary>
    public sealed class GGRDValveStatusResponsePacket : ResponsePacketBase
    {
        #region Public Members

        #region Properties

        /// <summary>
        /// Gets the valve status.
        /// </summary>
        /// <value>The valve status.</value>
        public GGRDValveStatus ValveStatus
        {
            get
            {
                // Only bits 3 and 4 of the tamper word carry valve status; the other bits are
                // masked off.
                return (GGRDValveStatus)(TamperWord & 0x18);
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// FIT type of the endpoint
        /// </summary>
        public byte PeripheralType;

        /// <summary>
        /// Last action taken by the endpoint
        /// </summary>
        public GGRDActionSubcommands LastActionCommand;

        /// <summary>
        /// Last command received from host computer
        /// </summary>
        public FlowSettingsSubcommandRequest LastSubCommandID;

        /// <summary>
        /// Response code from the meter
        /// </summary>
        public PassFailErrorCode LastResponseCode;

        /// <summary>
        /// Tamper status of the endpoint
        /// </summary>
        public ushort TamperWord;

        /// <summary>
        /// Time the last command was sent from the ERT
        /// </summary>
        public DateTime LastCommandDateTime;
        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Payload layout: peripheral type, last action, last subcommand, response code, a 16-bit
        /// tamper word at byte 4, and a 32-bit endpoint time at byte 6.
        /// </summary>
        internal GGRDValveStatusResponsePacket(byte[] data):base(data)
        {
            PeripheralType = data[PayloadStartIndex];
            LastActionCommand = (GGRDActionSubcommands)data[PayloadStartIndex + 1];
            LastSubCommandID = (FlowSettingsSubcommandRequest)data[PayloadStartIndex + 2];
            LastResponseCode = (PassFailErrorCode)data[PayloadStartIndex + 3];
            TamperWord = T25ParsingMethods.UInt16FromBigEndianBytes(data, PayloadStartIndex + 4);
            LastCommandDateTime = T25ParsingMethods.UtcTimeFromEndpointTime32(T25ParsingMethods.UInt32FromBigEndianBytes(data, PayloadStartIndex + 6));
        }
        #endregion
    }

    #endregion

    #region MimoResponsePacket

    /// <summary>
    /// Represents a MIMO Type of response for 2-way communication
    /// </summary>
    public sealed class MimoResponsePacket : ResponsePacketBase
    {
        #region Public Members

        #region Constants

        /// <summary>
        /// This particular response packet indicates a communication error with the water meter
        /// </summary>
        public const uint InvalidReading = UInt32.MaxValue;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the MIMO reading.
        /// </summary>
        /// <value>The MIMO reading.</value>
        public uint MimoReading { get; private set; }

        /// <summary>
        /// Gets the MIMO reading date time.
        /// </summary>
        /// <value>The MIMO reading date time.</value>
        public DateTime MimoReadingDateTime { get; private set; }

        /// <summary>
        /// Gets the tamper word.
        /// </summary>
        /// <value>The tamper word.</value>
        public ushort TamperWord { get; private set; }
        #endregion

        #endregion

        #region Private Members

        #region Properties

        //Beginning index of the historical MIMO consumption reading within the payload
        private int MimoIndex
        {
            get
            {
                // In the secure layout the reading moves 2 bytes later and the tamper word moves
                // to the payload start.
                return PayloadStartIndex + (IsSecureFormat ? 2 : 0);
            }
        }

        //Beginning index of the Tamper Word within the payload (if present)
        private int TamperWordIndex
        {
            get
            {
                return PayloadStartIndex + (IsSecureFormat ? 0 : 6);
            }
        }

        //Beginning index of the endpoint time within the payload (if present)
        private int EndPointTimeIndex
        {
            get
            {
                // The secure offset is negative, pointing before the payload start. It is only
                // used when the format is not secure.
                return PayloadStartIndex + (IsSecureFormat ? -6 : 4);
            }
        }
        #endregion

        #endregion

        #region Constructors
        internal MimoResponsePacket(byte[] data)
            : base(data)
        {
            if (!IsSecureFormat)
            {
                EndpointTime16Raw = T25ParsingMethods.UInt16FromBigEndianBytes(data, EndPointTimeIndex);
            }
            MimoReading = T25ParsingMethods.UInt32FromBigEndianBytes(data, MimoIndex);
            TamperWord = T25ParsingMethods.UInt16FromBigEndianBytes(data, TamperWordIndex);
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Like the 40 Day calculation, but the hour offset comes from the request time relative to
        /// the transmit time instead of being worked out here.
        /// </summary>
        internal void CalcMimoConsumptionTime(MimoRequest mimo_rqst)
        {
            ushort rqstTimeOffset;
            DateTime currTimeAsUtc = DateTime.UtcNow;
            DateTime readingTime = currTimeAsUtc,
                     xmitTime = currTimeAsUtc;
            try
            {
                readingTime = T25ParsingMethods.UtcTimeFromEndpointTime16(EndpointTime16Raw);
            }
            catch
            {
                Log.Error("MimoResponsePacket", "Invalid endpoint time in MIMO response");
            }
            try
            {
                xmitTime = T25ParsingMethods.UtcTimeFromEndpointTime16(cmdXmitTime);
            }
            catch
            {
                Log.Error("MimoResponsePacket", "Invalid cmd transmit time in MIMO response");
            }

            // With no requested time, an offset of 1 is used, which means the current hour.
            if (mimo_rqst.RequestedDateTimeUTC == null)
                rqstTimeOffset = 1;
            else
            {                
                rqstTimeOffset = TwoWayCmdListCompiler.ConvertRqstTimeToOffset(mimo_rqst.RequestedDateTimeUTC ?? DateTime.UtcNow,
                                                                               xmitTime);
                // 0xFFFF means the requested time is after the transmit time. It falls back to 1
                // and is logged.
                if (rqstTimeOffset == 0xffff)
                {
                    rqstTimeOffset = 1;
                    Log.Error("MimoResponsePacket", string.Format("Requested time is in future (ID: {0})", EndpointID));
                }
            }
            ushort hours = rqstTimeOffset;

            int readingDeciSeconds = (readingTime.Minute * 60) + (readingTime.Second);

            if (mimo_rqst.SetTimeInErt)
            {
                var sendTimeDeciSeconds = (xmitTime.Minute * 60) + (xmitTime.Second);

                if (readingDeciSeconds > sendTimeDeciSeconds)
                {
                    // The hours > 0 check keeps the ushort from wrapping below zero. An offset of
                    // 0 still gives (0-1)*3600, so the calculation looks one hour ahead.
                    if (((readingDeciSeconds - sendTimeDeciSeconds) >= 1800) && (hours > 0))
                        hours--;
                }
                else
                {
                    if ((sendTimeDeciSeconds - readingDeciSeconds) >= 1800)
                    {
                        hours++;
                    }
                }
            }

            int elapsedSeconds = readingDeciSeconds + ((hours - 1) * 3600);
            DateTime histReadingTime = currTimeAsUtc.AddSeconds(elapsedSeconds * -1);

            if (histReadingTime.Minute >= 30)
            {
                histReadingTime = histReadingTime.AddHours(1.0);
            }

            var histReadingTimeNoMinutes = new DateTime(histReadingTime.Year,
                                                        histReadingTime.Month,
                                                        histReadingTime.Day,
                                                        histReadingTime.Hour,
                                                        0,
                                                        0);
            MimoReadingDateTime = histReadingTimeNoMinutes;
        }
        #endregion
    }
    #endregion

    #region OpenWayLeakSensorResponsePacket

    /// <summary>
    /// Represents a response packet from the Open Way Leak Sensor request
    /// </summary>
    public class OpenWayLeakSensorResponsePacket : ChannelIntervalsResponsePacketBase
    {
        #region Constants

        private const int ONE_DAY_TOTAL_SECONDS = 86400; // 24 hours * 60 minutes * 60 seconds

        #endregion

        #region Properties
        /// <summary>
        /// Gets the interval values.
        /// </summary>
        /// <value>The interval values.</value>
        public ulong[] Intervals { get; private set; }

        /// <summary>
        /// Gets the requested reading time. This value will be calculated and used to determine which day to place each of the 24 records in the return data from the endpoint.
        /// </summary>
        public DateTime RequestedReadingDateTime { get; private set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Each interval record is 13 bytes: a 64-bit value followed by a 40-bit value. The two
        /// values are stored next to each other, so Intervals has twice NumOfIntervals entries.
        /// </summary>
        internal OpenWayLeakSensorResponsePacket(byte[] data)
            : base(data)
        {
            Intervals = new ulong[NumOfIntervals * 2];
            int index = IntervalStartIndex;
            for (int i = 0; i < NumOfIntervals; i++)
            {
                // 64 bit value
                Intervals[2 * i] = T25ParsingMethods.UInt64FromBigEndianBytes(data, index);

                // 40 bit value
                Intervals[2 * i + 1] = T25ParsingMethods.FortyBitUInt64FromBigEndianBytes(data, index + 8);

                index += 13;
            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Calculates the <see cref="RequestedReadingDateTime"/>.
        /// </summary>
        /// <param name="LeakSensorRequest">The Open Way Leak Sensor request</param>
        internal void CalcReadingConsumptionTime(OpenWayLeakSensorRequest LeakSensorRequest)
        {
            // Works out the day boundary that the 24 leak-sensor records belong to, based on the
            // endpoint time-of-day and the current 32-bit relative time.
            uint ert32Time = DateTimeExtensions.ToRelativeTimeReference32(DateTime.UtcNow);

            // Determine how many seconds has passed since Midnight
            DateTime readingTime = DateTimeExtensions.FromRelativeTimeReference32ToDateTime(EndpointTime32Raw);
            int readingSeconds = readingTime.Hour * 60 * 60 + readingTime.Minute * 60 + readingTime.Second;
            int commandSentSeconds = readingSeconds;

            // determine how many seconds have passed since the last midnight
            uint TimeDiff = (uint)((long)ert32Time - (long)commandSentSeconds);  // can be negative result for ERT times west of GMT

            DateTime reqTimeSinceMidnight = DateTimeExtensions.FromRelativeTimeReference32ToDateTime(TimeDiff);
            int reqSeconds = reqTimeSinceMidnight.Hour * 60 * 60 + reqTimeSinceMidnight.Minute * 60 + reqTimeSinceMidnight.Second;

            uint reqTime;
            // The result snaps to the nearer midnight: 43200 seconds or less rounds down, and more
            // rounds up to the next day.
            if (reqSeconds <= (ONE_DAY_TOTAL_SECONDS >> 1))        // half a day
                reqTime = (uint)(TimeDiff - reqSeconds);
            else
                reqTime = (uint)(TimeDiff + ONE_DAY_TOTAL_SECONDS - reqSeconds);

            RequestedReadingDateTime = DateTimeExtensions.FromRelativeTimeReference32ToDateTime(reqTime);
        }

        #endregion
    }
    #endregion

    #region PassFailResponsePacket

    /// <summary>
    /// Represents a simple endpoint response type
    /// </summary>
    public sealed class PassFailResponsePacket : ResponsePacketBase
    {
        #region Public Members

        #region Properties

        /// <summary>
        /// Gets the pass fail code.
        /// </summary>
        /// <value>The pass fail code.</value>
        public PassFailErrorCode PassFailCode { get; private set; }

        /// <summary>
        /// Gets the downlink message num.
        /// </summary>
        /// <value>The downlink message num.</value>
        public byte DownlinkMessageNum { get; private set; }
        #endregion

        #endregion

        #region Constructor

        internal PassFailResponsePacket(byte[] data)
            : base(data)
        {
            PassFailCode = (PassFailErrorCode)data[PayloadStartIndex];
            DownlinkMessageNum = data[PayloadStartIndex + 1];
        }
        #endregion
    }
    #endregion

    #region RegisterCB2ReadMeterDataResponsePacket

    /// <summary>
    /// Represents a Message 52/6 response packet for CB2
    /// </summary>
    public class RegisterCB2ReadMeterDataResponsePacket : CB2ReadMeterDataResponsePacketBase
    {
        #region Public Members

        #region Constants

        /// <summary>
        /// 0xFFFF marks the power factor as unavailable. SignedCoincidentDemandPowerFactor passes
        /// it through as 65535.
        /// </summary>
        private const ushort UndefinedValue = 0xFFFF;  // undefined on a CENTRON® AMIT 1.0/2.0 meter

        private const int NumberOfBytesInRegisterData = 62;
        
        #endregion

        #region Fields
        /// <summary>
        /// Undefined on a CENTRON® AMIT 1.0/2.0 meter
        /// </summary>
        public byte NumberOfDemandResets { get; private set; }

        /// <summary>
        /// Number of power outages
        /// </summary>
        public byte NumberOfPowerOutages { get; private set; }

        /// <summary>
        /// Number of remove tampers
        /// </summary>
        public byte NumberOfRemovalTampers { get; private set; }

        /// <summary>
        /// Number of inversion tampers
        /// </summary>
        public byte NumberOfInversionTampers { get; private set; }

        /// <summary>
        /// Number of magnetic tampers
        /// </summary>
        public byte NumberOfMagneticTampers { get; private set; }

        /// <summary>
        /// Unsigned power factor value at the end of a demand interval
        /// </summary>
        public ushort CoincidentDemandPowerFactor { get; private set; }

        /// <summary>
        /// Current state of the residential switch (relay).
        /// </summary>
        public byte ServiceSwitchStatus { get; private set; }

        /// <summary>
        /// Date and time of most recent power outage
        /// </summary>
        public uint LastPowerOutageDateTime { get; private set; }

        /// <summary>
        /// Number of RMS below user-configured threshold
        /// </summary>
        public ushort NumberOfRMSBelowLow { get; private set; }

        /// <summary>
        /// Number of RMS above user-configured threshold
        /// </summary>
        public ushort NumberOfRMSAboveHigh { get; private set; }

        /// <summary>
        /// Number of hours below low voltage
        /// </summary>
        public ushort NumberOfLowVoltHours { get; private set; }

        /// <summary>
        /// Number of hours above high voltage
        /// </summary>
        public ushort NumberOfHighVoltHours { get; private set; }

        /// <summary>
        /// Number of minutes on battery
        /// </summary>
        public uint NumberOfMinutesOnBattery { get; private set; }

        /// <summary>
        /// Register firmware version
        /// </summary> 
        public uint RegisterFirmwareVersion { get; private set; }

        /// <summary>
        /// Radio Frequency LAN firmware version
        /// </summary>
        public uint RadioFrequencyLANFirmwareVersion { get; private set; }

        /// <summary>
        /// Communications firmware version
        /// </summary>
        public uint CommunicationsFirmwareVersion { get; private set; }

        /// <summary>
        /// Boot loader version
        /// </summary>
        public uint BootLoaderVersion { get; private set; }

        /// <summary>
        /// Module manager version
        /// </summary>
        public uint ModuleManagerVersion { get; private set; }
        #endregion

        #region Properties
        /// <summary>
        /// Returned value is a signed value between -10,000 and 10,000 (note -10,000 equals -1 and 10,000 equals 1). Returns 65535, if signed coincident power factor is unavailable.
        /// </summary>
        public int SignedCoincidentDemandPowerFactor
        {
            get
            {
                if(CoincidentDemandPowerFactor == UndefinedValue)
                {
                    return UndefinedValue;
                }
                else if ((CoincidentDemandPowerFactor & 0x8000) != 0)
                {
                    // Sign-magnitude: 0x8000|5000 gives -5000, which means -0.5.
                    return ((CoincidentDemandPowerFactor & 0x7FFF) * (-1));
                }
                else
                {
                    return CoincidentDemandPowerFactor;
                }
            }
        }
        #endregion
        #endregion

        #region Private Members

        #region Properties

        //Beginning index of 8-bit NumberOfDemandResets within the payload
        internal int NumberOfDemandResetsIndex
        {
            get
            {
                return PayloadStartIndex + 2;
            }
        }

        //Beginning index of 8-bit NumberOfPowerOutages within the payload
        internal int NumberOfPowerOutagesIndex
        {
            get
            {
                return PayloadStartIndex + 3;
            }
        }

        //Beginning index of 8-bit NumberOfRemovalTampers within the payload
        internal int NumberOfRemovalTampersIndex
        {
            get
            {
                return PayloadStartIndex + 4;
            }
        }

        //Beginning index of 8-bit NumberOfInversionTampers within the payload
        internal int NumberOfInversionTampersIndex
        {
            get
            {
                return PayloadStartIndex + 5;
            }
        }

        //Beginning index of 8-bit NumberOfMagneticTampers within the payload
        internal int NumberOfMagneticTampersIndex
        {
            get
            {
                // The magnetic tamper count sits at the end of the payload, at byte 61, after the
                // configuration tables, not next to the other tamper counts.
                return PayloadStartIndex + 61;
            }
        }

        //Beginning index of 16-bit CoincidentDemandPowerFactor within the payload
        internal int CoincidentDemandPowerFactorIndex
        {
            get
            {
                return PayloadStartIndex + 8;
            }
        }

        //Beginning index of 8-bit ServiceSwitchStatus within the payload
        internal int ServiceSwitchStatusIndex
        {
            get
            {
                return PayloadStartIndex + 10;
            }
        }

        //Beginning index of 32-bit LastPowerOutageDateTime within the payload
        internal int LastPowerOutageDateTimeIndex
        {
            get
            {
                return PayloadStartIndex + 11;
            }
        }

        //Beginning index of 16-bit NumberOfRMSBelowLow within the payload
        internal int NumberOfRMSBelowLowIndex
        {
            get
            {
                return PayloadStartIndex + 15;
            }
        }

        //Beginning index of 16-bit NumberOfRMSAboveHigh within the payload
        internal int NumberOfRMSAboveHighIndex
        {
            get
            {
                return PayloadStartIndex + 17;
            }
        }

        // Beginning index of 16-bit NumberOfLowVoltHours within the payload
        internal int NumberOfLowVoltHoursIndex
        {
            get
            {
                return PayloadStartIndex + 19;
            }
        }

        //Beginning index of 16-bit NumberOfHighVoltHours within the payload
        internal int NumberOfHighVoltHoursIndex
        {
            get
            {
                return PayloadStartIndex + 21;
            }
        }

        //Beginning index of 32-bit NumberOfMinutesOnBattery within the payload
        internal int NumberOfMinutesOnBatteryIndex
        {
            get
            {
                return PayloadStartIndex + 23;
            }
        }

        //Beginning index of 24-bit RegisterFirmwareVersion within the payload
        internal int RegisterFirmwareVersionIndex
        {
            get
            {
                return PayloadStartIndex + 27;
            }
        }

        //Beginning index of 24-bit RadioFrequencyLANFirmwareVersion within the payload
        internal int RadioFrequencyLANFirmwareVersionIndex
        {
            get
            {
                return PayloadStartIndex + 30;
            }
        }

        //Beginning index of 24-bit CommunicationsFirmwareVersion within the payload
        internal int CommunicationsFirmwareVersionIndex
        {
            get
            {
                return PayloadStartIndex + 33;
            }
        }

        //Beginning index of 24-bit BootLoaderVersion within the payload
        internal int BootLoaderVersionIndex
        {
            get
            {
                return PayloadStartIndex + 36;
            }
        }

        //Beginning index of 24-bit ModuleManagerVersion within the payload
        internal int ModuleManagerVersionIndex
        {
            get
            {
                return PayloadStartIndex + 39;
            }
        }
        #endregion

        #region Fields
        //Beginning index of 8-bit EnergyConfigurations
        internal int EnergyConfigurationStartIndex
        {
            get
            {
                return PayloadStartIndex + 42;
            }
        }

        //Beginning index of 8-bit DemandConfigurations
        internal int DemandConfigurationStartIndex
        {
            get
            {
                return PayloadStartIndex + 50;
            }
        }

        //Beginning index of 8-bit LoadProfileConfigurations
        internal int LoadProfileConfigurationStartIndex
        {
            get
            {
                return PayloadStartIndex + 53;
            }
        }
        public CBEnergyType[] EnergyConfigurations { get; private set; } = new CBEnergyType[8];
        public CBEnergyType[] DemandConfigurations { get; private set; } = new CBEnergyType[3];
        public CBEnergyType[] LoadProfileConfigurations { get; private set; } = new CBEnergyType[8];
        #endregion

        #endregion

        #region Constructor

        internal RegisterCB2ReadMeterDataResponsePacket(byte[] data)
            :base(data)
        {
            int byteIndex; //Moving byte indicator for array populations

            // Payloads shorter than 62 bytes leave every field at its default, including
            // zero-filled configuration arrays, instead of reading out of range.
            if(PayLoadLength < NumberOfBytesInRegisterData)
            {
                Log.Error("RegisterCB2ReadMeterDataResponse", "Message 52/6 packet too short");
                return; // note: default CTOR allocoated all Read_Meter_Data members to 0 
            }

            NumberOfDemandResets = data[NumberOfDemandResetsIndex];
            NumberOfPowerOutages = data[NumberOfPowerOutagesIndex];
            NumberOfRemovalTampers = data[NumberOfRemovalTampersIndex];
            NumberOfInversionTampers = data[NumberOfInversionTampersIndex];
            NumberOfMagneticTampers = data[NumberOfMagneticTampersIndex];
            CoincidentDemandPowerFactor = T25ParsingMethods.UInt16FromBigEndianBytes(data, CoincidentDemandPowerFactorIndex);
            ServiceSwitchStatus = data[ServiceSwitchStatusIndex];
            LastPowerOutageDateTime = T25ParsingMethods.UInt32FromBigEndianBytes(data, LastPowerOutageDateTimeIndex);
            NumberOfRMSBelowLow = T25ParsingMethods.UInt16FromBigEndianBytes(data, NumberOfRMSBelowLowIndex);
            NumberOfRMSAboveHigh = T25ParsingMethods.UInt16FromBigEndianBytes(data, NumberOfRMSAboveHighIndex);
            NumberOfLowVoltHours = T25ParsingMethods.UInt16FromBigEndianBytes(data, NumberOfLowVoltHoursIndex);
            NumberOfHighVoltHours = T25ParsingMethods.UInt16FromBigEndianBytes(data, NumberOfHighVoltHoursIndex);
            NumberOfMinutesOnBattery = T25ParsingMethods.UInt32FromBigEndianBytes(data, NumberOfMinutesOnBatteryIndex);
            RegisterFirmwareVersion = T25ParsingMethods.TwentyFourBitUInt32FromBigEndianBytes(data, RegisterFirmwareVersionIndex);
            RadioFrequencyLANFirmwareVersion = T25ParsingMethods.TwentyFourBitUInt32FromBigEndianBytes(data, RadioFrequencyLANFirmwareVersionIndex);
            CommunicationsFirmwareVersion = T25ParsingMethods.TwentyFourBitUInt32FromBigEndianBytes(data, CommunicationsFirmwareVersionIndex);
            BootLoaderVersion = T25ParsingMethods.TwentyFourBitUInt32FromBigEndianBytes(data, BootLoaderVersionIndex);
            ModuleManagerVersion = T25ParsingMethods.TwentyFourBitUInt32FromBigEndianBytes(data, ModuleManagerVersionIndex);
            
            // The three tables are contiguous: 8 energy entries (bytes 42-49), 3 demand entries
            // (50-52) and 8 load profile entries (53-60).
            byteIndex = EnergyConfigurationStartIndex;
            for (int i = 0; i < EnergyConfigurations.Length; i++)
            {
                EnergyConfigurations[i] = (CBEnergyType)data[byteIndex];
                byteIndex = byteIndex + 1; //Increment position within data to read from
            }
            byteIndex = DemandConfigurationStartIndex;
            for (int i = 0; i < DemandConfigurations.Length; i++)
            {
                DemandConfigurations[i] = (CBEnergyType)data[byteIndex];
                byteIndex = byteIndex + 1; //Increment
            }
            byteIndex = LoadProfileConfigurationStartIndex;
            for (int i = 0; i < LoadProfileConfigurations.Length; i++)
            {
                LoadProfileConfigurations[i] = (CBEnergyType)data[byteIndex];
                byteIndex = byteIndex + 1; //Increment
            }
        }
        #endregion
    }
    #endregion

    #region SecureCommandResponsePacket

    /// <summary>
    /// This packet is for both the Cold Load Restoration and Configure End Point Security response.
    /// </summary>
    public sealed class SecureCommandResponsePacket : ResponsePacketBase
    {
        #region Public Members

        #region Properties
        /// <summary>
        /// Gets the downlink message num.
        /// </summary>
        /// <value>The downlink message num.</value>
        public byte DownlinkMessageNum { get; private set; }

        /// <summary>
        /// Gets the tracking ID.
        /// </summary>
        /// <value>The tracking ID.</value>
        public uint TrackingID { get; private set; }

        /// <summary>
        /// Gets the sub command.
        /// </summary>
        /// <value>The sub command.</value>
        public byte SubCommand { get; private set; }

        /// <summary>
        /// Gets the pass fail code.
        /// </summary>
        /// <value>The pass fail code.</value>
        public PassFailErrorCode PassFailCode { get; private set; }

        /// <summary>
        /// Gets the time when endpoint data ws sent
        /// </summary>
        public DateTime EndpointDateTime { get; private set; }

        /// <summary>
        /// Gets the error code params, if the error ACK
        /// (0x4D response) has a payload of data
        /// that indicates why there was a 0x4D ACK.
        /// </summary>
        /// <value>The error info data.</value>
        public byte[] ErrorInfoData { get; private set; }
        #endregion

        #endregion

        #region Constructor

        internal SecureCommandResponsePacket(byte[] data)
            : base(data)
        {
            int index;
            int errDataLen = 0;
            // The payload length is taken from raw byte 4, not from PayLoadLength.
            byte payloadLen = data[4];
            // 0x4B is the security configuration acknowledgement. Any other uplink number is
            // decoded as a cold load restoration reply.
            if (UplinkMsgNum == 0x4B)
            {
                if (IsSecureFormat)
                {
                    index = PayloadStartIndex;
                    // Any length beyond the fixed 28 bytes (secure) or 19 bytes (plain) is error
                    // parameter data.
                    if (payloadLen > 28)
                    {
                        errDataLen = payloadLen - 28; // Error System Code and ParamData Len 
                    }

                    EndpointDateTime = T25ParsingMethods.UtcTimeFromEndpointTime32(EndpointTime32Raw);
                }
                else
                {
                    index = PayloadStartIndex + 1; // set STX/ETX mode
                    if (payloadLen > 19)
                    {
                        errDataLen = payloadLen - 19; // ParamData Len 
                    }

                    EndpointDateTime = DateTime.UtcNow;
                }

                TrackingID = T25ParsingMethods.UInt32FromBigEndianBytes(data, index);
                index = index + 4;  //Trackind ID is 4 bytes long.
                PassFailCode = (PassFailErrorCode)data[index++];
                DownlinkMessageNum = data[index++];
                // The error data length is clamped to the bytes actually present, so Array.Copy
                // never reads past the end of data.
                if (errDataLen > data.Length - index)
                {
                    Log.Error("SecureCommandResponsePacket", "Error info data length exceeds packet size");
                    errDataLen = Math.Max(0, data.Length - index);
                }
                // ErrorInfoData is null rather than empty when there is no error payload.
                if (errDataLen == 0)
                {
                    ErrorInfoData = null;
                }
                else
                {
                    ErrorInfoData = new byte[errDataLen];
                    Array.Copy(data, index, ErrorInfoData, 0, errDataLen);
                }
            }
            else
            {
                // treating all packets as Cold Load Restoration response packets
                DownlinkMessageNum = 0xA0;
                ErrorInfoData = null;

                if (IsSecureFormat)
                {
                    index = PayloadStartIndex;
                }
                else
                {
                    index = PayloadStartIndex + 1; // set STX/ETX mode
                }

                TrackingID = T25ParsingMethods.UInt32FromBigEndianBytes(data, index);
                index = index + 4;

                SubCommand = data[index++];
                PassFailCode = (PassFailErrorCode)data[index++];
                uint temp = T25ParsingMethods.UInt32FromBigEndianBytes(data, index);
                EndpointDateTime = T25ParsingMethods.UtcTimeFromEndpointTime32(temp);
            }
        }
        #endregion
    }

    #endregion
}
