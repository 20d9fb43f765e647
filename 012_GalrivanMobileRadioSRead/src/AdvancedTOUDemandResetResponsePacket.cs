/*
 * Turns a deframed Advanced TOU Demand Reset response into read-only properties in one constructor
 * pass. Once the base class has set the payload start and secure format, one cursor reads a fixed
 * 18-byte header: tracking ID, device class, sub-command, channel mask, pass/fail code, reset
 * time, data indicator, previous reset time and reset count. It then reads one demand record for
 * each set bit of the channel mask. The sub-command decides whether each record carries a trailing
 * consumption energy type and value. Multi-byte fields are big-endian, and times go from 32-bit
 * endpoint time to UTC through T25ParsingMethods.
 */
using Galrivan.Mobile.Radio.Diagnostics;
using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Represents an Advanced TOU Demand Reset (Command 50) response from the endpoint
    /// </summary>
    /// <remarks>
    /// Follows the 'Option Byte' to determine the payload format
    /// </remarks>
    public sealed class AdvancedTOUDemandResetResponsePacket : ResponsePacketBase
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
        /// Gets the number of Demand resets performed on the endpoint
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
        /// Gets TOU Demand Data Record array of information returned in the response packet
        /// </summary>
        public CB2TimeOfUseDemandDataRecord[] TOUDemandData { get; private set; }

        #endregion

        #region Private Interface

        /// <summary>
        /// Constructs a new AdvancedTOUDemandResetResponsePacket
        /// </summary>
        /// <param name="data">A (deframed) byte array of the response packet</param>
        internal AdvancedTOUDemandResetResponsePacket(byte[] data)
            : base(data)
        {
            // A single running cursor; every read below advances it by exactly the field width, so
            // the field order here must match the wire order.
            int payloadIndex;

            // In secure format the tracking ID starts right at PayloadStartIndex.
            if (IsSecureFormat)
            {
                payloadIndex = PayloadStartIndex;
            }
            else
            {
                // In the non-secure layout one byte at PayloadStartIndex comes before the tracking
                // ID and is skipped unread.
                payloadIndex = PayloadStartIndex + 1;
            }

            // Tracking ID occupies the first four bytes; the cursor is advanced separately on the
            // next line because the helper takes an index and does not move it.
            TrackingID = T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
            payloadIndex += 4;
            EndpointDeviceClass = (DeviceClass)data[payloadIndex++];
            SubCommand = (CB2AdvanceDemandResetSubCommand)data[payloadIndex++];
            // Kept local, and read before the pass/fail code so that code lands on the right byte;
            // bit n set means channel n+1 has a record in the payload.
            byte dataChannelMask = data[payloadIndex++];
            PassFailCode = (PassFailErrorCode)data[payloadIndex++];
            uint endpointTime32Raw = T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
            DemandResetDateTime = T25ParsingMethods.UtcTimeFromEndpointTime32(endpointTime32Raw);
            payloadIndex += 4;
            // Any nonzero indicator byte counts as valid, so 0x01 and 0xFF both give true.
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
            // One byte, so the reset count ranges 0 to 255.
            NumDemandResets = data[payloadIndex++];

            // Counts the set bits to size the record array, e.g. mask 0x05 gives 2 records; mask 0
            // gives an empty array and no record bytes are read.
            int numInterTypes = 0;
            byte currMask = 1;
            for (int x = 0; x < 8; x++)
            {
                if ((dataChannelMask & currMask) != 0)
                {
                    numInterTypes++;
                }
                currMask <<= 1;
            }
            TOUDemandData = new CB2TimeOfUseDemandDataRecord[numInterTypes];

            // Second pass over the same bits fills the array in ascending channel order, matching
            // the order the records follow one another in the payload.
            int dataChannelIndex = 0;
            currMask = 1;
            for (int x = 0; x < 8; x++)
            {
                if ((dataChannelMask & currMask) != 0)
                {
                    // Bit position is zero-based while channels are one-based, so bit 2 (mask
                    // 0x04) is channel 3.
                    int channel = x + 1;
                    // Each record is 65 bytes: this energy type byte plus sixteen 4-byte fields
                    // (max demand time, then fifteen demand values).
                    CBEnergyType currEnergyType = (CBEnergyType)data[payloadIndex++];

                    endpointTime32Raw = T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    DateTime currMaxDemandTimeUTC = T25ParsingMethods.UtcTimeFromEndpointTime32(endpointTime32Raw);
                    payloadIndex += 4;

                    // The uint-to-int casts wrap in the default unchecked context, so a raw value
                    // above int.MaxValue becomes negative.
                    int currMaxDemand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currUnscaledMaxDemand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currContDemand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currMaxTOU1Demand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currMaxTOU1UnscaledDemand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currMaxTOU2Demand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currMaxTOU2UnscaledDemand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currMaxTOU3Demand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currMaxTOU3UnscaledDemand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currMaxTOU4Demand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currMaxTOU4UnscaledDemand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currContTOU1Demand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currContTOU2Demand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currContTOU3Demand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    int currContTOU4Demand = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                    payloadIndex += 4;

                    // Checked per channel, but SubCommand is fixed for the packet, so either every
                    // record has the extra 5 bytes (70 bytes each) or none do; reading them for
                    // the wrong sub-command would shift every later record.
                    if (SubCommand == CB2AdvanceDemandResetSubCommand.TimeOfUseDemandDataAndEnergyData)
                    {

                        // Consumption energy type is one byte, followed by a 4-byte consumption
                        // value.
                        CBEnergyType currConsumptionEnergyType = (CBEnergyType)data[payloadIndex++];

                        int currConsumption = (int)T25ParsingMethods.UInt32FromBigEndianBytes(data, payloadIndex);
                        payloadIndex += 4;

                        TOUDemandData[dataChannelIndex++] = new CB2TimeOfUseDemandDataRecord(channel, currEnergyType, currMaxDemandTimeUTC, currMaxDemand, currUnscaledMaxDemand, currContDemand,
                                                                                             currMaxTOU1Demand, currMaxTOU1UnscaledDemand, currMaxTOU2Demand, currMaxTOU2UnscaledDemand, currMaxTOU3Demand, currMaxTOU3UnscaledDemand,
                                                                                             currMaxTOU4Demand, currMaxTOU4UnscaledDemand, currContTOU1Demand, currContTOU2Demand, currContTOU3Demand,
                                                                                             currContTOU4Demand, currConsumptionEnergyType, currConsumption);
                    }
                    else
                    {
                        // Without energy data the consumption type and value are passed as null
                        // and the cursor stays at the next record.
                        TOUDemandData[dataChannelIndex++] = new CB2TimeOfUseDemandDataRecord(channel, currEnergyType, currMaxDemandTimeUTC, currMaxDemand, currUnscaledMaxDemand, currContDemand,
                                                                                             currMaxTOU1Demand, currMaxTOU1UnscaledDemand, currMaxTOU2Demand, currMaxTOU2UnscaledDemand, currMaxTOU3Demand, currMaxTOU3UnscaledDemand,
                                                                                             currMaxTOU4Demand, currMaxTOU4UnscaledDemand, currContTOU1Demand, currContTOU2Demand, currContTOU3Demand,
                                                                                             currContTOU4Demand, null, null);
                    }
                }
                // Shifted on every iteration, set bit or not, so the mask bit stays aligned with
                // x; after eight shifts the byte overflows to 0, which the loop never uses.
                currMask <<= 1;
            }
        }

        #endregion
    }
}
