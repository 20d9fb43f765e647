/*
 * Wraps an endpoint's rejection of a command. The only field read is the downlink message number
 * from the first payload byte.
 */
namespace Galrivan.Mobile.Radio.SRead
{
    using System;

    /// <summary>
    /// Represents a NoncomplianceResponse from an ERT
    /// Indicating device rejection of the issued command
    ///     a NAK (no record)
    /// </summary>
    [CLSCompliant(false)]
    public sealed class UnsupportedCmdResponsePacket
        :
        ResponsePacketBase
    {
        
        /// <summary>
        /// Gets the DownlinkMessageNum.
        /// </summary>
        public byte DownlinkMessageNum { get; private set; }

        internal UnsupportedCmdResponsePacket(byte[] data)
            : base(data)
        {
            // The first payload byte identifies which downlink message the endpoint rejected.
            this.DownlinkMessageNum = data[this.PayloadStartIndex];
        }
	}
}
