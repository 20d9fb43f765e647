/*
 * Decodes a CB2 time-of-use energy response into one record per channel whose bit is set in
 * ChannelsBitMask. Each record holds an energy type byte and ten 32-bit values read in channel
 * order from StartOfNonRegisterDataIndex. NumberOfRecordsReturned, ChannelsBitMask and
 * PayLoadLength come from CB2ReadMeterDataResponsePacketBase.
 */
namespace Galrivan.Mobile.Radio.SRead
{
	using System;
	/// <summary>
	/// TimeOfUse Energy Data response for CB2 protocol
	/// </summary>
    [CLSCompliant(false)]
    public class TimeOfUseEnergyCB2ReadMeterDataResponsePacket
        :
        CB2ReadMeterDataResponsePacketBase
    {
        /// <summary>
        /// TOU Energy consumption for channel 1-8
        /// </summary>
        public CB2TimeOfUseEnergyDataRecord[] TimeOfUseEnergyDataRecords { get; private set; }

        /// <summary>
        /// One energy-type byte plus ten big-endian 32-bit values makes 41 bytes per record.
        /// </summary>
        private const int NumberOfBytesInEachRecord = 41;

        /// <summary>
        /// Constructor for TimeOfUse Energy Data response for CB2 protocol
        /// </summary>
        /// <param name="data"></param>
        internal TimeOfUseEnergyCB2ReadMeterDataResponsePacket(byte[] data)
            : base(data)
        {
            TimeOfUseEnergyDataRecords = new CB2TimeOfUseEnergyDataRecord[this.NumberOfRecordsReturned];
            // If the payload cannot hold every record, the error is logged and the array is left
            // allocated with null entries.
            if (PayLoadLength < (3 + (NumberOfRecordsReturned * NumberOfBytesInEachRecord)))
            {
                Diagnostics.Log.Error("TimeOfUseCB2ReadMeterDataResponse", "Message 52/1 is too short", false);
                return;
            }
            int j = this.StartOfNonRegisterDataIndex;

            // Scans channels 1 to 8 and packs one record per set bit, stopping once
            // NumberOfRecordsReturned records are filled; clear bits consume no data bytes.
            // Example: a mask with bits 0 and 2 set gives records for channels 1 and 3 at offsets
            // j and j+41.
            for (int i = 0, k = 0; i < 8 && k < NumberOfRecordsReturned; i++)
            {
                if (ChannelsBitMask[i])
                {
                    TimeOfUseEnergyDataRecords[k] = new CB2TimeOfUseEnergyDataRecord(
                        i + 1,
                        (CBEnergyType)data[j],
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 1)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 5)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 9)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 13)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 17)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 21)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 25)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 29)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 33)),
                        (int)(T25ParsingMethods.UInt32FromBigEndianBytes(data, j + 37))
                        );
                    k++;
                    j += NumberOfBytesInEachRecord;
                }
            }
        }

    }
}
