/*
 * Parses a 24-hourly response holding a historic register reading and 24 interval counts. The
 * header's 24-bit field is split into count rate, rollover and pressure compensation, or the
 * Centron multiplier fields. The reading is converted from BCD for some Kentridge endpoints, and
 * the intervals are read as one or two bytes each depending on the decode type.
 * CalcReadingConsumptionTime runs after construction with the original request and sets
 * HistoricReadingDateTime. It works from the requested offset, the endpoint clock and the command
 * transmit time.
 */
namespace Galrivan.Mobile.Radio.SRead
{
    using System;

    /// <summary>
    /// Represents a response to a 24-Hourly request.
    /// </summary>
    [CLSCompliant(false)]
    public sealed class TwentyFourHourlyResponsePacket
        :
        ResponsePacketBase
    {
        #region Constants
        /// <summary>
        /// Indicates that the consumption is invalid.
        /// </summary>
        public const uint InvalidReading = 0xffffffff;
        /// <summary>
        /// Indicates that the consumption display has digit errors.
        /// </summary>
        public const uint DigitErrorReading = 0xfffffffe;

        #endregion
        #region Fields
        /// <summary>
        /// The decode type is stored at construction so the constructor can choose the interval
        /// width.
        /// </summary>
        private byte DecodeType;
        #endregion
        #region Public Interface
        /// <summary>
        /// Gets the historic reading.
        /// </summary>
        /// <value>The historic reading.</value>
        public uint HistoricReading { get; private set; }
        /// <summary>
        /// Gets the historic reading date and time.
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
        public UInt16[] IntervalCountData { get; private set; }
        /// <summary>
        /// Gets the energy unit code.
        /// </summary>
        /// <value>The energy unit code.</value>
        public CBEnergyType EnergyUnitCode { get; private set; }
        /// <summary>
        /// Gets the most recent interval most recent interval with time change.
        /// </summary>
        /// <value>The most recent interval.</value>
        public ushort MostRecentIntervalWTimeChange { get; private set; }
        /// <summary>
        /// Gets the multiplier code.
        /// </summary>
        /// <value>The multiplier code.</value>
        public CBMultiplierCode MultiplierCode { get; private set; }

        /// <summary>
        /// Gets the index of the countrate rollover pcomp.
        /// </summary>
        /// <value>The index of the countrate rollover pcomp.</value>
        private Int32 CountrateRolloverPcompIndex
        {
            // The 24-bit count-rate/rollover/pressure field starts right after the decode-type
            // byte.
            get { return this.PayloadStartIndex + 1; }
        }
        /// <summary>
        /// Gets the index of the historic reading.
        /// </summary>
        /// <value>The index of the historic reading.</value>
        private Int32 HistoricReadingIndex
        {
            // The 32-bit historic reading follows the 3-byte field.
            get { return this.PayloadStartIndex + 4; }
        }
        /// <summary>
        /// Gets the index of the interval.
        /// </summary>
        /// <value>The index of the interval.</value>
        private Int32 IntervalIndex
        {
            // Interval data starts after the 4-byte historic reading.
            get { return this.PayloadStartIndex + 8; }
        }

        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TwentyFourHourlyResponsePacket"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        internal TwentyFourHourlyResponsePacket(Byte[] data)
            : base(data)
        {
            DecodeType = data[this.PayloadStartIndex];

            // For non-Centron endpoints, bits 23-20 are the count rate, bits 19-17 the rollover
            // code and bits 16-0 the pressure compensation. For Centron endpoints, bits 23-20 are
            // the multiplier code, bits 19-17 the rollover code, bits 16-10 the energy unit and
            // bits 9-0 the most recent interval with time change.
            uint b = T25ParsingMethods.TwentyFourBitUInt32FromBigEndianBytes(data,
                this.CountrateRolloverPcompIndex);

            if ((int)EndpointBaseType != (int)BaseTypePulseCodeType.CentronBaseType)
            {
                this.CountRate = (CountRate)((b & 0xf00000) >> 20);
                this.RolloverCode = (RolloverCode)((b & 0x0e0000) >> 17);
                this.PressureCompensationFactor = b & 0x01ffff;
            }
            else
            {
                //Newer Intelis CB1
                this.PressureCompensationFactor = 10000;
                this.MultiplierCode = (CBMultiplierCode)((b & 0xf00000) >> 20);
                this.RolloverCode = (RolloverCode)((b & 0x0e0000) >> 17);
                this.EnergyUnitCode = (CBEnergyType)((b & 0x01FC00) >> 10);
                this.MostRecentIntervalWTimeChange = (ushort)(b & 0x00003FF);
            }

            this.HistoricReading = T25ParsingMethods.UInt32FromBigEndianBytes(data,
                this.HistoricReadingIndex);
            // For this subset of Kentridge-base endpoints the reading arrives in BCD and is
            // converted to binary. The sentinel values are excluded so they keep their meaning.
            if ((int)EndpointBaseType == (int)BaseTypePulseCodeType.KentridgeBaseType
                && (int)(EndpointType & 0xE0) < (int)ComponentTypes.PitCpl2w_KamstrupEncoderReadRegister
                && ((int)EndpointType & 0x1F) != (int)ComponentTypes.SensusIcmR
                && this.HistoricReading != InvalidReading
                && this.HistoricReading != DigitErrorReading)
            {
                this.HistoricReading = T25ParsingMethods.BinaryUInt32FromBCD(this.HistoricReading);
            }

            this.IntervalCountData = new UInt16[24];
            bool bit16 = false;
            // Decode type 0x04 reads each interval as two big-endian bytes; every other decode
            // type reads one byte per interval.
            if (this.DecodeType != 0x04)
            {
                bit16 = true;
            }
            int j = this.IntervalIndex;
            ushort intervalCount;
            for (int i = 0; i < 24; i++)	//We retrieve for this packet 24 intervals
            {
                if (bit16)
                {
                    // The single byte is 8-bit sign-magnitude, and the sign moves from bit 7 to
                    // bit 15. Example: 0x85 plus 0x8000 minus 0x80 gives 0x8005, magnitude 5 with
                    // the sign set.
                    intervalCount = (ushort)data[j++];
                    if ((intervalCount & 0x80) != 0)
                    {
                        intervalCount += 0x8000;
                        intervalCount -= 0x0080;
                    }
                }
                else
                {
                    intervalCount = T25ParsingMethods.UInt16FromBigEndianBytes(data, j);
                    j += 2;
                }
                this.IntervalCountData[i] = intervalCount;
            }

            // In the non-secure format the 16-bit endpoint time follows the last interval, so j
            // must already point past all 24 intervals.
            if (!this.IsSecureFormat)
            {
                //This 24RadioAPI is designed using the old old logic of the 242 where endpoint time UTC was 
                // not available, always the same as the headerendpoint and always in BCD
                //ERT Secure messages use UTC in native format
                this.EndpointTime16Raw = T25ParsingMethods.UInt16FromBigEndianBytes(data, j); j = j + 2;
            }
        }

        #endregion
        #region Internal Methods
        /// <summary>
        /// Calcs the reading consumption time.
        /// </summary>
        internal void CalcReadingConsumptionTime(TwentyFourHourlyRequest twentyFourHourlyRqst)
        {
            // Both decoded times fall back to Now, so an undecodable time still gives a usable
            // minute-second position.
            DateTime Now = DateTime.UtcNow;
            DateTime packetChannelEndpointTime = Now;
            DateTime cmdXmitEndpointTime = Now;

            //Built-in Diagnostics has detected bad endpoint times in 24 Table Reads,
            //By no discernable pattern specific to serial number or generation or type of protocol used.
            //Trust HeaderEndpointTime over ChannelEndpointTime
            try
            {
                packetChannelEndpointTime = T25ParsingMethods.UtcTimeFromEndpointTime16(this.EndpointTime16Raw);
            }
            catch
            {
                Diagnostics.Log.Error("24hResponsePacket", "Invalid endpoint time in 24H response", false);
            }
            try
            {
                cmdXmitEndpointTime = T25ParsingMethods.UtcTimeFromEndpointTime16(this.cmdXmitTime);
            }
            catch
            {
                Diagnostics.Log.Error("24hResponsePacket", "Invalid cmd transmit time in 24H response", false);
            }

            // The requested UTC time is converted to an hourly offset relative to the command
            // transmit time. A result of 0xFFFF is logged as a future request and replaced with
            // offset 1.
            ushort requestedIntervalOffset = TwoWayCmdListCompiler.ConvertRqstTimeToOffset(
                twentyFourHourlyRqst.RequestedDateTimeUTC, cmdXmitEndpointTime);
            if (requestedIntervalOffset == 0xFFFF)
            {
                requestedIntervalOffset = 0x0001;
                Diagnostics.Log.Error("24hResponsePacket",
                    String.Format("Requested time is in future (ID: {0})",
                    this.EndpointID), false);
            }
            ushort intervalHistoricalOffset = requestedIntervalOffset;

            int packetChannelEndpointTimeTotalSec = packetChannelEndpointTime.Minute * 60 + packetChannelEndpointTime.Second;

            // When the endpoint's time was set, the offset is corrected by one hour if the
            // endpoint and transmit clocks are at least 1800 seconds apart within the hour.
            // Example: endpoint xx:50:00 and transmit xx:10:00 differ by 2400 seconds, so the
            // offset drops by one if it is above zero. Endpoint xx:05:00 against transmit xx:45:00
            // raises it by one.
            if (twentyFourHourlyRqst.SetTimeInErt)
            {
                //if endpoint time minutes seconds are greater than transmit time minutes seconds
                //then subtract 1.
                int cmdXmitEndpointTimeTotalSec = cmdXmitEndpointTime.Minute * 60 + cmdXmitEndpointTime.Second;
                if (packetChannelEndpointTimeTotalSec > cmdXmitEndpointTimeTotalSec) //read was taken earlier in the day
                {
                    if ((packetChannelEndpointTimeTotalSec - cmdXmitEndpointTimeTotalSec) >= 30 * 60
                        && intervalHistoricalOffset > 0)
                        intervalHistoricalOffset -= 1; //decrement for 24 AMR
                }
                else
                {//if endpoint time minutes seconds are less than transmit time minutes seconds
                    //then add 1
                    if ((cmdXmitEndpointTimeTotalSec - packetChannelEndpointTimeTotalSec) >= 30 * 60)
                        intervalHistoricalOffset += 1;
                }
            }

            // The time to step back is the endpoint's position within the hour plus offset-1 whole
            // hours. Example: endpoint xx:20:00 and offset 3 give 1200 seconds plus two
            // OneHourTotalSeconds.
            int intervalHistoricalTimeSecondsTotal = (int)
                (packetChannelEndpointTimeTotalSec + (intervalHistoricalOffset - 1) * ChannelIntervalsResponsePacketBase.OneHourTotalSeconds);

            DateTime historicalCalc1 = Now.AddSeconds(intervalHistoricalTimeSecondsTotal * -1);

            // Rounds to the nearest whole hour: 12:41 becomes 13:00 and 12:29 becomes 12:00.
            if (historicalCalc1.Minute >= 30) //30 is half an hour in minutes
                historicalCalc1 = historicalCalc1.AddHours(1);

            DateTime historicalCalc2 = new DateTime(historicalCalc1.Year, historicalCalc1.Month, historicalCalc1.Day, historicalCalc1.Hour, 0, 0);

            this.HistoricReadingDateTime = historicalCalc2;
        }
        #endregion
    }
}
