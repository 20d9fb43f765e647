using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// The response from the endpoint for the Set PassFail Response command.
    /// </summary>
    public class PassFailResponse : TwoWayResponse
    {
        /// <summary>
        /// Constructor for Pass Fail Response.
        /// </summary>
        /// <param name="packet">Packet that contains the information for the PassFailResponse.</param>
        public PassFailResponse(SReadPacket packet) : base(packet) { }

        /// <summary>
        /// The "as" cast yields null when the packet is of another type, and every property below
        /// then throws on access.
        /// </summary>
        private PassFailResponsePacket Response
        {
            get { return Packet as PassFailResponsePacket; }
        }

        /// <summary>
        /// Command sequence number for the command that initiated this packet.
        /// </summary>
        public override byte SequenceNumber
        {
            // SequenceNumber and CommandSeqNum return the same field, so a response pairs with its
            // command by either one.
            get { return Response.CommandSeqNum; }
        }

        /// <summary>
        /// The passFail Code for the packet.
        /// </summary>
        public PassFailErrorCode PassFailCode
        {
            get { return Response.PassFailCode; }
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
