/*
 * Decodes a CB2 total-energy response into one record per channel whose bit is set in
 * ChannelsBitMask. Each record has an energy type byte followed by a 32-bit total, read in channel
 * order.
 */
namespace Galrivan.Mobile.Radio.SRead
{
	using System;
	/// <summary>
	/// Total Energy response for the CB2 protocol
	/// </summary>
    [CLSCompliant(false)]
    public class TotalEnergyCB2ReadMeterDataResponsePacket
        :
        CB2ReadMeterDataResponsePacketBase
    {
        /// <summary>
        /// Total Energy consumption for channel 1-8
        /// </summary>
        public CB2TotalEnergyDataRecord[] TotalEnergyDataRecords { get; private set; }

        /// <summary>
        /// One energy-type byte plus one big-endian 32-bit total makes 5 bytes per record.
        /// </summary>
        private const int NumberOfBytesInEachRecord = 5;

        /// <summary>
        /// Constructor for Total Energy response for the CB2 protocol
        /// </summary>
        /// <param name="data"></param>
        internal TotalEnergyCB2ReadMeterDataResponsePacket(byte[] data)
            : base(data)
        {
            TotalEnergyDataRecords = new CB2TotalEnergyDataRecord[this.NumberOfRecordsReturned];
            // A payload too short for all records is logged and leaves the array allocated with
            // null entries.
            if (PayLoadLength < (3 + (this.NumberOfRecordsReturned * NumberOfBytesInEachRecord)))
            {
                Diagnostics.Log.Error("TotalEnergyCB2ReadMeterDataResponse", "Message 52/0 is too short", false);
                return;
            }
            int j = this.StartOfNonRegisterDataIndex;

            // The loop advances through the data only for set mask bits, so record k belongs to
            // the k-th enabled channel and stores that channel's 1-based number.
            for (int i = 0, k = 0; i < 8 && k < NumberOfRecordsReturned; i++)
            {
                if (ChannelsBitMask[i])
                {
                    TotalEnergyDataRecords[k] = new CB2TotalEnergyDataRecord(
                        i + 1,
                        (CBEnergyType)data[j],
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 1))
                        );
                    k++;
                    j += NumberOfBytesInEachRecord;
                }
            }
        }

    }
}
