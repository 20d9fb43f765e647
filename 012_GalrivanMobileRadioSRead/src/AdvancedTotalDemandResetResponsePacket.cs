using Galrivan.Mobile.Radio.Diagnostics;
using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Represents an Advanced Total Demand Reset (Command 49) response from the endpoint
    /// </summary>
    /// <remarks>
    /// Follows the 'Option Byte' to determine the payload format
    /// </remarks>
    public sealed class AdvancedTotalDemandResetResponsePacket : ResponsePacketBase
    {
        #region Public Interface

        /// <summary>
        /// Gets the Pass Fail Code of the response packet
        /// </summary>
        public PassFailErrorCode PassFailCode { get; private set; }
        /// <summary>
        /// Gets the Tracking Id of the response packet
        /// </summary>
        public uint TrackingID { get; private set; }
        /// <summary>
        /// Gets the Device Class code of the response packet
        /// </summary>
        public DeviceClass EndpointDeviceClass { get; private set; }
        /// <summary>
        /// Gets the Sub-command byte of the response packet
        /// </summary>
        /// <remarks>
        /// Used to determine the format of the payload
        /// </remarks>
        public CB2AdvanceDemandResetSubCommand SubCommand { get; private set; }
        /// <summary>
        /// Gets the Data Indicator byte of the response packet
        /// </summary>
        /// <remarks>
        /// Used to determine is the Unscaled Values are valid.
        /// <para>True = Unscaled values are valid.</para>
        /// <para>False = Unscaled values are not valid.</para>
        /// </remarks>
        public bool DataAreValid { get; private set; }
        /// <summary>
        /// Gets the number of Demand Resets performed on the endpoint
        /// </summary>
        public int NumDemandResets { get; private set; }
        /// <summary>
        /// Gets the Demand Reset (UTC) Date & Time
        /// </summary>
        public DateTime DemandResetDateTime { get; private set; }
        /// <summary>
        /// Gets the Previous Demand Reset (UTC) Date & Time
        /// </summary>
        public DateTime PrevDemandResetDateTime { get; private set; }
        /// <summary>
        /// Gets the Total Demand Data Record array of information returned in the response packet
        /// </summary>
        public CB2TotalDemandDataRecord[] TotalDemandData { get; private set; }

        #endregion

        #region Private Interface

        /// <summary>
        /// Constructs a new AdvancedTotalDemandResetResponsePacket
        /// </summary>
        /// <param name="data">A (deframed) byte array of the response packet</param>
        internal AdvancedTotalDemandResetResponsePacket(byte[] data)
            : base(data)
        {
            int payloadIndex;

            // In the non-secure format one extra byte comes ahead of the tracking ID and is
            // skipped here; the secure format starts the tracking ID right at PayloadStartIndex.
            if (IsSecureFormat)
            {
                payloadIndex = PayloadStartIndex;
            }
            else
            {
                payloadIndex = PayloadStartIndex + 1;
            }

            // The fixed header is read strictly in wire order: tracking ID (4), device class (1),
            // subcommand (1), channel mask (1), pass/fail (1), reset time (4), data indicator (1),
            // previous reset time (4), reset count (1), which makes 18 bytes.
            TrackingID = T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
            payloadIndex += 4;
            EndpointDeviceClass = (DeviceClass)data[payloadIndex++];
            SubCommand = (CB2AdvanceDemandResetSubCommand)data[payloadIndex++];
            byte dataChannelMask = data[payloadIndex++];
            PassFailCode = (PassFailErrorCode)data[payloadIndex++];
            uint endpointTime32Raw = T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
            DemandResetDateTime = T25ParsingMethods.UtcTimeFromEndpointTime32(endpointTime32Raw);
            payloadIndex += 4;
            // Any nonzero indicator byte counts as valid; only 0 marks the unscaled values as not
            // valid.
            if (data[payloadIndex++] == 0)
            {
                DataAreValid = false;
            }
            else
            {
                DataAreValid = true;
            }
            endpointTime32Raw = T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
            PrevDemandResetDateTime = T25ParsingMethods.UtcTimeFromEndpointTime32(endpointTime32Raw);
            payloadIndex += 4;
            NumDemandResets = data[payloadIndex++];

            // Count the set bits of the channel mask to size the array; for example, mask 0x05
            // gives two records, for channels 1 and 3.
            int numInterTypes = 0;
            byte currMask = 1;
            // An empty mask (0) produces a zero-length array, and no record bytes are read after
            // the header.
            for (int x = 0; x < 8; x++)
            {
                if ((dataChannelMask & currMask) != 0)
                {
                    numInterTypes++;
                }
                currMask <<= 1;
            }

            TotalDemandData = new CB2TotalDemandDataRecord[numInterTypes];

            int dataChannelIndex = 0;
            currMask = 1;
            // Records appear on the wire in ascending bit order, with bit 0 as channel 1, so this
            // loop has to walk the bits in the same order as the counting loop above.
            for (int x = 0; x < 8; x++)
            {
                if ((dataChannelMask & currMask) != 0)
                {
                    int channel = x + 1;
                    // Each record is 17 bytes: energy type (1), max demand time (4), max demand
                    // (4), unscaled max demand (4), continuous demand (4).
                    CBEnergyType currEnergyType = (CBEnergyType)data[payloadIndex++];

                    endpointTime32Raw = T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    DateTime currMaxDemandTimeUTC = T25ParsingMethods.UtcTimeFromEndpointTime32(endpointTime32Raw);
                    payloadIndex += 4;

                    // These unsigned 32-bit fields are cast to int, so any wire value above
                    // 0x7FFFFFFF comes out negative.
                    int currMaxDemand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currUnscaledMaxDemand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currContDemand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    // Only this subcommand appends 5 more bytes per record, a consumption energy
                    // type and a consumption value, which makes the record 22 bytes; with any
                    // other subcommand those two fields are null.
                    if (SubCommand == CB2AdvanceDemandResetSubCommand.TotalDemandDataAndEnergyData)
                    {

                        CBEnergyType currConsumptionEnergyType = (CBEnergyType)data[payloadIndex++];

                        int currConsumption = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                        payloadIndex += 4;

                        TotalDemandData[dataChannelIndex++] = new CB2TotalDemandDataRecord(channel, currEnergyType, currMaxDemandTimeUTC, currMaxDemand, currUnscaledMaxDemand, currContDemand, currConsumptionEnergyType, currConsumption);
                    }
                    else
                    {
                        TotalDemandData[dataChannelIndex++] = new CB2TotalDemandDataRecord(channel, currEnergyType, currMaxDemandTimeUTC, currMaxDemand, currUnscaledMaxDemand, currContDemand, null, null);
                    }
                }
                // The shift runs for every bit, set or not, so the mask bit stays matched to x and
                // to the channel number.
                currMask <<= 1;
            }
        }

        #endregion
    }
}
