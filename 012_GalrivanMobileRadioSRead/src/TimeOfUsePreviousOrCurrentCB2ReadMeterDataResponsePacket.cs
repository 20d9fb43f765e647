/*
 * Decodes a CB2 time-of-use demand response, for the previous or current period, into one record
 * per channel whose bit is set in ChannelsBitMask. A shared header holds the raw 32-bit time of
 * the previous demand reset and a one-byte reset count. Fixed-size records follow, each with an
 * energy type, a timestamp converted to UTC, and fifteen 32-bit values.
 */
namespace Galrivan.Mobile.Radio.SRead
{
	using System;

	/// <summary>
	/// TimeOfUse Demand Data response for CB2 protocol
	/// </summary>
    [CLSCompliant(false)]
    public class TimeOfUsePreviousOrCurrentCB2ReadMeterDataResponsePacket
        :
        CB2ReadMeterDataResponsePacketBase
    {
        /// <summary>
        /// TOU Demand consumption for channel 1-8
        /// </summary>
        public CB2TimeOfUseDemandDataRecord[] TimeOfUseDemandDataRecords { get; private set; }

        /// <summary>
        /// Time of Previous reset demand values
        /// </summary>
        public UInt32 TimeOfPreviousDemandReset { get; private set; }

        /// <summary>
        /// Number of previous resets for the TOU
        /// </summary>
        public byte NumberOfDemandResets { get; private set; }

        /// <summary>
        /// One energy-type byte, a 4-byte timestamp and fifteen 4-byte values make 65 bytes per
        /// record.
        /// </summary>
        private const int NumberOfBytesInEachRecord = 65;

        /// <summary>
        /// Constructor for TimeOfUse Demand Data response for CB2 protocol
        /// </summary>
        /// <param name="data"></param>
        internal TimeOfUsePreviousOrCurrentCB2ReadMeterDataResponsePacket(byte[] data)
            : base(data)
        {
            TimeOfUseDemandDataRecords = new CB2TimeOfUseDemandDataRecord[this.NumberOfRecordsReturned];
            // The length check counts only the records, not the 5-byte header. On failure the
            // records array stays allocated with null entries and both header properties keep
            // their defaults.
            if (PayLoadLength < (3 + (NumberOfRecordsReturned * NumberOfBytesInEachRecord)))
            {
                Diagnostics.Log.Error("TimeOfUseCB2ReadMeterDataResponse", "Message 52/1 is too short", false);
                return;
            }
            int j = this.StartOfNonRegisterDataIndex;
            // The reset time is kept as the raw 32-bit endpoint value; only the per-record
            // timestamps are converted to UTC below.
            TimeOfPreviousDemandReset = T25ParsingMethods.UInt32FromBigEndianBytes(data, j);
            j = j + 4;
            NumberOfDemandResets = data[j++];

            // Channels 1 to 8 are scanned and each set bit takes the next 65-byte record, so
            // records appear in channel order with no gaps for clear bits.
            for (int i = 0, k = 0; i < 8 && k < NumberOfRecordsReturned; i++)
            {
                if (ChannelsBitMask[i])
                {
                    TimeOfUseDemandDataRecords[k] = new CB2TimeOfUseDemandDataRecord(
                        i + 1,
                        (CBEnergyType)data[j],
                        T25ParsingMethods.UtcTimeFromEndpointTime32(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 1)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 5)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 9)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 13)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 17)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 21)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 25)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 29)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 33)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 37)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 41)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 45)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 49)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 53)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 57)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 61))
                        );
                    k++;
                    j += NumberOfBytesInEachRecord;
                }
            }
        }
    }
}
