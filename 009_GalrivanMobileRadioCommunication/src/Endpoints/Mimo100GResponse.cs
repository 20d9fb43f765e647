using Galrivan.Mobile.Radio.SRead;
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// The MIMO response for the Mimo command.
    /// </summary>
    public class Mimo100GResponse : TwoWayResponse
    {
        internal Mimo100GResponse(SReadPacket packet) : base(packet)
        {
            // Null if the packet is not a MimoResponsePacket, and every getter below then throws.
            Response = packet as MimoResponsePacket;
        }

        private MimoResponsePacket Response { get; set; }

        /// <summary>
        /// Returns the MIMO Read Value
        /// </summary>
        public uint MimoReading
        {
            get { return Response.MimoReading; }
        }

        /// <summary>
        /// A datetime struct of when the read occurred.
        /// </summary>
        public DateTime MimoReadingDateTime
        {
            get { return Response.MimoReadingDateTime; }
        }

        ///  <summary>
        /// Command sequence number for the command that was used to generate this response.
        /// </summary>
        public override byte SequenceNumber
        {
            get { return Response.CommandSeqNum; }
        }

        /// <summary>
        /// Tamper 1 value from the MIMO packet.
        /// </summary>
        public byte Tamper1 { get { return (byte)(Response.TamperWord >> 0x08); } }

        /// <summary>
        /// Tamper 2 value from the MIMO packet.
        /// </summary>
        public byte Tamper2 { get { return (byte)(Response.TamperWord & 0xFF); } }
    }
}
