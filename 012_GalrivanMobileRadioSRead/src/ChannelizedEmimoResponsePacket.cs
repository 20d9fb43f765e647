using System;

using Radio = Galrivan.Mobile.Radio;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Represents an CB2 Channelized EMIMO (Command 57) response from the endpoint
    /// </summary>
    public sealed class ChannelizedEmimoResponsePacket : ResponsePacketBase
    {
        /// <summary>
        /// The secure and non-secure layouts put the same fields at different payload offsets; for
        /// example, consumption is at +0 non-secure and +4 secure.
        /// </summary>
        private int ConsumptionIndex
        {
            get
            {
                const int consumptionIndexNonSecureOffsetIsZero = 0 * sizeof(byte);
                const int consumptionIndexSecureOffsetIsFour = 4 * sizeof(byte);
                return PayloadStartIndex + (IsSecureFormat ? consumptionIndexSecureOffsetIsFour : consumptionIndexNonSecureOffsetIsZero);
            }
        }

        /// <summary>
        /// In the secure format the time comes 6 bytes before the payload, as in the interval
        /// packets.
        /// </summary>
        private int EndpointTimeSinceMidnightIndex
        {
            get
            {
                const int epSinceMidnightIndexNonSecureOffsetIsFour = 4 * sizeof(byte);
                const int epSinceMidnightIndexSecureOffsetIsNegativeSix = -6 * sizeof(byte);
                return PayloadStartIndex + (IsSecureFormat ? epSinceMidnightIndexSecureOffsetIsNegativeSix : epSinceMidnightIndexNonSecureOffsetIsFour);
            }
        }

        private int ClosestGoodReadIndex
        {
            get
            {
                const int closestGoodReadIndexNonSecureOffsetIsSix = 6 * sizeof(byte);
                const int closestGoodReadIndexSecureOffsetIsEight = 8 * sizeof(byte);
                return PayloadStartIndex + (IsSecureFormat ? closestGoodReadIndexSecureOffsetIsEight : closestGoodReadIndexNonSecureOffsetIsSix);
            }
        }

        private int EnergyDemandIndex
        {
            get
            {
                const int energyDemandIndexNonSecureOffsetIsTen = 10 * sizeof(byte);
                const int energyDemandIndexSecureOffsetIsTwo = 2 * sizeof(byte);
                return PayloadStartIndex + (IsSecureFormat ? energyDemandIndexSecureOffsetIsTwo : energyDemandIndexNonSecureOffsetIsTen);
            }
        }

        private int TamperFlagsIndex
        {
            get
            {
                const int tamperFlagsIndexNonSecureOffsetIsTwelve = 12 * sizeof(byte);
                const int tamperFlagsIndexSecureOffsetIsZero = 0 * sizeof(byte);
                return PayloadStartIndex + (IsSecureFormat ? tamperFlagsIndexSecureOffsetIsZero : tamperFlagsIndexNonSecureOffsetIsTwelve);
            }
        }

        private int DeviceIndex
        {
            get
            {
                const int deviceIndexNonSecureOffsetIsFourteen = 14 * sizeof(byte);
                const int deviceIndexSecureOffsetIsTwelve = 12 * sizeof(byte);
                return PayloadStartIndex + (IsSecureFormat ? deviceIndexSecureOffsetIsTwelve : deviceIndexNonSecureOffsetIsFourteen);
            }
        }

        private int RequestControlIndex
        {
            get
            {
                const int requestControlIndexNonSecureOffsetIsFifteen = 15 * sizeof(byte);
                const int requestControlIndexSecureOffsetIsThirteen = 13 * sizeof(byte);
                return PayloadStartIndex + (IsSecureFormat ? requestControlIndexSecureOffsetIsThirteen : requestControlIndexNonSecureOffsetIsFifteen);
            }
        }

        /// <summary>
        /// Constructs a new CB2 Channelized EMIMO response packet
        /// </summary>
        /// <param name="data">A (deframed) byte array of the response packet</param>
        internal ChannelizedEmimoResponsePacket(byte[] data) 
            : base(data)
        {
            // Only the non-secure format sets the 16-bit endpoint time here; in the secure format
            // EndpointTime16Raw is left as the base class sets it.
            if(!IsSecureFormat)
            EndpointTime16Raw = T25ParsingMethods.UInt16FromBigEndianBytes(data, EndpointTimeSinceMidnightIndex);

            Consumption = T25ParsingMethods.UInt32FromBigEndianBytes(data, ConsumptionIndex);

            ClosestGoodReading = T25ParsingMethods.UInt32FromBigEndianBytes(data, ClosestGoodReadIndex);

            // Only the low byte of this 16-bit word is taken as the energy unit code.
            EnergyUnitCode = (CBEnergyType)(T25ParsingMethods.UInt16FromBigEndianBytes(data, EnergyDemandIndex) & 0x00FF);

            TamperWord = T25ParsingMethods.UInt16FromBigEndianBytes(data, TamperFlagsIndex);

            DeviceClass = (DeviceClass)data[DeviceIndex];

            RequestControl = data[RequestControlIndex];
        }

        /// <summary>
        /// Calculates the datetime of the reading
        /// </summary>
        /// <param name="cEmimo_rqst">Request object used to determine consumption times</param>
        internal void CalcChannelizedEmimoConsumptionTimes(ChannelizedEmimoRequest cEmimo_rqst)
        {
            // UtcNow is captured once so that both fallbacks and the final subtraction share the
            // same reference instant.
            DateTime calcUTC = DateTime.UtcNow;

            //Get a safe value
            DateTime readTime = calcUTC;
            DateTime errTime = calcUTC;

            try
            {
                //This gives us the endpoint time the response was received
                readTime = T25ParsingMethods.UtcTimeFromEndpointTime16(EndpointTime16Raw);
            }
            catch
            {
                Diagnostics.Log.Error("ChannelizedEmimoResponsePacket", "Invalid endpoint time in Channelized EMIMO response");
            }
            try
            {
                errTime = T25ParsingMethods.UtcTimeFromEndpointTime16(cmdXmitTime);
            }
            catch
            {
                Diagnostics.Log.Error("ChannelizedEmimoResponsePacket", "Invalid cmd transmit time in Channelized EMIMO response");
            }

            ushort offset;

            //As usual, calculating the offset is driven by the timestamp of a command transmission
            if (cEmimo_rqst.RequestedDateTimeUTC == null)
            {
                offset = 1;
            }
            else
            {
                offset = TwoWayCmdListCompiler.ConvertRqstTimeToOffset((DateTime)cEmimo_rqst.RequestedDateTimeUTC, errTime);

                // 0xFFFF from the converter marks a requested time in the future, and it is
                // clamped to 1.
                if (offset == 0xFFFF)
                {
                    //This means there is a request for the future
                    offset = 1;
                    Diagnostics.Log.Error("ChannelizedEmimoResponsePacket", String.Format("Requested time is in future (ID: {0})", EndpointID));
                }
            }

            ushort finalOffset = offset;

            //Where is the endpoint?  What is its time here?
            int readTimeSec = (readTime.Minute * 60) + readTime.Second;

            int cmdXmtTimeSec = (errTime.Minute * 60) + errTime.Second;

            #region WA Offset Randomization
            if (cEmimo_rqst.SetTimeInErt)
            {
                if (readTimeSec > cmdXmtTimeSec)
                {
                    // When the two times within the hour differ by 1800 seconds (30 minutes) or
                    // more, the hour offset is moved by one; a later read lowers it, with a floor
                    // of 0, and an earlier read raises it.
                    if (readTimeSec - cmdXmtTimeSec >= 1800) //30 min or more
                    {
                        if (finalOffset > 0)
                        {
                            finalOffset--; //Better be in readings...
                        }
                    }
                }
                else //Endpoint is late
                {
                    if (cmdXmtTimeSec - readTimeSec >= 1800)
                    {
                        finalOffset++;   //Better be outside offset
                    }
                }
            }
            #endregion

            // For example, a read at 12:05 with offset 3 gives 305 + 2 × 3600 = 7505 seconds back
            // from now.
            int totalSec = readTimeSec + ((finalOffset - 0x01) * ChannelIntervalsResponsePacketBase.OneHourTotalSeconds);
            DateTime calculatedDateTime = calcUTC.AddSeconds(totalSec * -1);

            // Times at 30 minutes past or later round up to the next hour, and earlier times fall
            // to the start of their hour on the line below; for example, 10:40 becomes 11:00 and
            // 10:20 becomes 10:00.
            if (calculatedDateTime.Minute >= 30)
            {
                calculatedDateTime = calculatedDateTime.AddMinutes(calculatedDateTime.Minute * -1);
                calculatedDateTime = calculatedDateTime.AddMinutes(60);
            }

            // The constructor leaves Kind as Unspecified even though the value is computed from
            // UTC.
            DateTime rqstedTime = new DateTime(calculatedDateTime.Year, calculatedDateTime.Month, calculatedDateTime.Day, calculatedDateTime.Hour, 0, 0);

            RequestedReadingDateTime = rqstedTime;

        }

        /// <summary>
        /// Gets the consumption for the requested time
        /// </summary>
        public uint Consumption { get; private set; }
        /// <summary>
        /// Gets the closest good read to the requested time
        /// </summary>
        public uint ClosestGoodReading { get; private set; }
        /// <summary>
        /// Gets the energy unit code
        /// </summary>
        public CBEnergyType EnergyUnitCode { get; private set; }
        /// <summary>
        /// Gets the tamper flags
        /// </summary>
        public ushort TamperWord { get; private set; }
        /// <summary>
        /// Gets the device class
        /// </summary>
        public DeviceClass DeviceClass { get; private set; }
        /// <summary>
        /// Gets the request control byte
        /// </summary>
        public byte RequestControl { get; private set; }
        /// <summary>
        /// Gets the request reading time
        /// </summary>
        public DateTime RequestedReadingDateTime { get; private set; }

        /// <summary>
        /// Represents a null value in the Consumption or ClosestGoodReading properties
        /// </summary>
        public const uint InvalidReading = 0xFFFFFFFF;
    }
}
