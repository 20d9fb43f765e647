/*
 * Decodes a CB2 previous- or current-demand response. A header holding the raw 32-bit previous
 * demand reset time and a reset count comes first, then one 17-byte record per channel whose bit
 * is set in ChannelsBitMask. Each record holds an energy type, a timestamp converted to UTC and
 * three 32-bit values.
 */
namespace Galrivan.Mobile.Radio.SRead
{
	using System;
	/// <summary>
	/// Current/Previous Demand Energy Data response for CB2 protocol
	/// </summary>
    [CLSCompliant(false)]
    public class TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataResponsePacket
        :
        CB2ReadMeterDataResponsePacketBase
    {
        /// <summary>
        /// Previous or Current Demand consumption for channel 1-8
        /// </summary>
        public CB2TotalDemandDataRecord[] TotalPreviousOrCurrentDemandDataRecords { get; private set; }

        /// <summary>
        /// Time of Previous reset demand values
        /// </summary>
        public UInt32 TimeOfPreviousDemandReset { get; private set; }

        /// <summary>
        /// Number of previous resets for the TOU
        /// </summary>
        public byte NumberOfDemandResets { get; private set; }

        /// <summary>
        /// One energy-type byte, a 4-byte timestamp and three 4-byte values make 17 bytes per
        /// record.
        /// </summary>
        private const int NumberOfBytesInEachRecord = 17;

        /// <summary>
        /// Constructor for Current/Previous Demand Energy Data response for CB2 protocol
        /// </summary>
        /// <param name="data"></param>
        internal TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataResponsePacket(byte[] data)
            : base(data)
        {
            TotalPreviousOrCurrentDemandDataRecords = new CB2TotalDemandDataRecord[this.NumberOfRecordsReturned];
            // The log message includes SubCommand because this class handles more than one
            // subcommand. On a short payload the records array stays allocated with null entries.
            if (PayLoadLength < (3 + (NumberOfRecordsReturned * NumberOfBytesInEachRecord)))
            {
                Diagnostics.Log.Error("TotalPreviousOrCurrentDemandEnergyCB2ReadMeterDataResponse", String.Format("Message 52/ {0} is too short", (byte)SubCommand), false);
                return;
            }
            int j = this.StartOfNonRegisterDataIndex;

            // The 4-byte reset time and 1-byte reset count sit before the first record, so j moves
            // 5 bytes before the record loop.
            TimeOfPreviousDemandReset = T25ParsingMethods.UInt32FromBigEndianBytes(data, j);
            j = j + 4;
            NumberOfDemandResets = data[j++];

            // Record k is filled from the k-th set bit of ChannelsBitMask and stores that
            // channel's 1-based number.
            for (int i = 0, k = 0; i < 8 && k < NumberOfRecordsReturned; i++)
            {
                if (ChannelsBitMask[i])
                {
                    TotalPreviousOrCurrentDemandDataRecords[k] = new CB2TotalDemandDataRecord(
                        i + 1,
                        (CBEnergyType)data[j],
                        T25ParsingMethods.UtcTimeFromEndpointTime32(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 1)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 5)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 9)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 13))
                        );
                    k++;
                    j += NumberOfBytesInEachRecord;
                }
            }
        }
    }
}
