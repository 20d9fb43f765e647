using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// The response from the endpoint to a command it does not support.
    /// </summary>
    public class UnsupportedCommandResponse : TwoWayResponse
    {
        /// <summary>
        /// Constructor for Unsupported Command Response.
        /// </summary>
        /// <param name="packet">Packet that contains the information for the Unsupported Command Response.</param>
        public UnsupportedCommandResponse(SReadPacket packet) : base(packet) { }

        private UnsupportedCmdResponsePacket Response
        {
            // The "as" cast returns null for any other packet type, so this class must only wrap
            // an UnsupportedCmdResponsePacket.
            get { return Packet as UnsupportedCmdResponsePacket; }
        }

        /// <summary>
        /// Command sequence number for the command that initiated this packet.
        /// </summary>
        public override byte SequenceNumber
        {
            // Only the sequence number and downlink message number are exposed; this packet
            // carries no pass/fail code.
            get { return Response.CommandSeqNum; }
        }

        #region Added for Transmission of SRead 21 command only ACN3RD-85
        /// <summary>
        /// Communication Storage Bucket Number from which the 
        /// SinglePassData is stored for the particular endpoint.
        /// </summary>
        public byte DownlinkMessageNum { get { return Response.DownlinkMessageNum; } }

        /// <summary>
        /// Command sequence number for the command that initiated this packet.
        /// </summary>
        public byte CommandSeqNum { get { return Response.CommandSeqNum; } }
        #endregion
    }
}
