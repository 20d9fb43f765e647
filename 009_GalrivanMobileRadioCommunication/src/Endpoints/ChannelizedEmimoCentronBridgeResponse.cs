using System;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Wraps a channelized EMIMO reply with consumption, reading time, device class and a split
    /// tamper word.
    /// </summary>
    public class ChannelizedEmimoCentronBridgeResponse : TwoWayResponse
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="ChannelizedEmimoCentronBridgeResponse"/> class.
        /// </summary>
        /// <param name="packet">The <see cref="SReadPacket"/> that contains the response.</param>
        internal ChannelizedEmimoCentronBridgeResponse(SReadPacket packet)
            : base(packet)
        {
            // Null if the packet is of another type; every getter would then throw.
            Response = packet as ChannelizedEmimoResponsePacket;
        }
        #endregion

        /// <summary>
        /// The channelized EMIMO response packet
        /// </summary>
        private ChannelizedEmimoResponsePacket Response { get; set; }

        /// <summary>
        /// The current total registration on the endpoint.
        /// </summary>
        public uint ChannelizedEmimoReading
        {
            get { return Response.Consumption; }
        }

        /// <summary>
        /// The <see cref="DateTime"/> when the initial consumption was recorded.
        /// </summary>
        public DateTime ChannelizedEmimoReadingDateTime
        {
            get { return Response.RequestedReadingDateTime; }
        }

        /// <summary>
        /// The sequence number of the response.
        /// </summary>
        public override byte SequenceNumber
        {
            get { return Response.CommandSeqNum; }
        }

        /// <summary>
        /// Gets the energy type of the endpoint.
        /// </summary>
        public CBEnergyType EnergyType
        {
            get { return Response.EnergyUnitCode; }
        }

        /// <summary>
        /// The endpoint class of the responding endpoint.
        /// </summary>
        public DeviceClass DeviceClass
        {
            get { return Response.DeviceClass; }
        }

        /// <summary>
        /// Byte 1 of the tamper word, referenced in the COMMAND scan tree
        /// </summary>
        public byte Tamper1
        {
            // High byte of the tamper word, for example 0x1234 gives 0x12.
            get { return (byte)(Response.TamperWord >> 8); }
        }

        /// <summary>
        /// Byte 2 of the tamper word, referenced in the COMMAND scan tree
        /// </summary>
        public byte Tamper2
        {
            // Low byte of the tamper word, for example 0x1234 gives 0x34.
            get { return (byte)(Response.TamperWord & 0xFF); }
        }
    }
}
