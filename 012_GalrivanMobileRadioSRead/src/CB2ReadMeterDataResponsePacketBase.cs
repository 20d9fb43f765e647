using System;
using System.Collections;

using Radio = Galrivan.Mobile.Radio;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Represents the base CB2 Read Meter Data (Command 52) response from the endpoint
    /// </summary>
    /// <remarks>
    /// Specific data classes and derivations are parsed using this base packet.
    /// <para>Follows the 'Option Byte' to determine the payload format</para>
    /// <para>Payload format depends on Subcommand</para>
    /// </remarks>
    public class CB2ReadMeterDataResponsePacketBase : ResponsePacketBase
    {
        #region Public Interface
        
        /// <summary>
        /// Gets the CB2 Read Meter Data Subcommand of the request
        /// </summary>
        public CB2ReadMeterDataSubCommand SubCommand { get; private set; }
        /// <summary>
        /// Gets the device class of the response packet
        /// </summary>
        public DeviceClass DeviceClass { get; private set; }
        /// <summary>
        /// Gets the payload length in the response packet
        /// </summary>
        public int PayLoadLength { get; private set; }
        /// <summary>
        /// Gets the number of records/packets, as dictated by the Channel Mask
        /// </summary>
        public int NumberOfRecordsReturned { get; private set; }
        /// <summary>
        /// Gets the channel bit mask for channels that were requested, but not in the payload section
        /// </summary>
        /// <remarks>
        /// Always exclude missing channels when parsing data
        /// </remarks>
        public BitArray ChannelsBitMask { get; private set; }
        
        #endregion
        
        #region Private

        /// <summary>
        /// This is the count of bytes in the packet that lie outside the payload, and it depends on
        /// the secure and long format flags; PayLoadLength is taken as the data length minus this
        /// value.
        /// </summary>
        private int NumberOfBytesNotInPayload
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
        /// Gets the index where the payload, excluding the three common fields, begins
        /// </summary>
        internal int StartOfNonRegisterDataIndex 
        { 
            get
            {
                return PayloadStartIndex + 3;
            }
        }
        
        /// <summary>
        /// Constructs a new CB2ReadMeterDataResponsePacketBase
        /// </summary>
        /// <param name="data">De-framed ReadMeterData response packet</param>
        internal CB2ReadMeterDataResponsePacketBase(byte[] data)
            : base(data)
        {
            
            // Both branches compute the same thing, since NumberOfBytesNotInPayload already
            // accounts for the secure format.
            if (IsSecureFormat)
            {
                PayLoadLength = data.Length - (NumberOfBytesNotInPayload);
            }
            else
            {
                PayLoadLength = data.Length - (NumberOfBytesNotInPayload);
            }

            // A payload shorter than 2 bytes leaves DeviceClass and SubCommand at their default
            // values, and the checks below then compare against that default subcommand.
            if (PayLoadLength < 2)
            {
               Diagnostics.Log.Error("CB2ReadMeterDataResponse", "Meter response payload too short");
                
            }
            else
            {
                DeviceClass = (DeviceClass)data[PayloadStartIndex];
                SubCommand = (CB2ReadMeterDataSubCommand)data[PayloadStartIndex + 1];
            }
            
            //If and only if it's not the register, there needs to be a bit mask
            if (PayLoadLength < 3 && SubCommand != CB2ReadMeterDataSubCommand.RegisterData)
            {
                Diagnostics.Log.Error("CB2ReadMeterDataResponse", "Message 52 has no bit mask");
                return;
            }
            
            //Only do this on the non-register case
            if (SubCommand != CB2ReadMeterDataSubCommand.RegisterData)
            {
                // BitArray maps bit 0 of the byte to index 0, so index 0 corresponds to the lowest
                // mask bit.
                ChannelsBitMask = new BitArray(new byte[] { data[PayloadStartIndex + 2] });
                
                for (int counter = 0; counter < 8; counter++)
                {
                    if (ChannelsBitMask[counter])
                    {
                        NumberOfRecordsReturned++;
                    }
                }
            }
            
        }
        
        #endregion
    }
}
