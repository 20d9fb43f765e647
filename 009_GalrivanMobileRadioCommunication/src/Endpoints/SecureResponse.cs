using Galrivan.Mobile.Radio.SRead;
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// The Response class for a Secure Command
    /// </summary>
    public class SecureResponse : TwoWayResponse
    {
        /// <summary>
        /// Creates an instance of the SecureResponse class
        /// </summary>
        /// <param name="packet">The packet that is being setup</param>
        public SecureResponse(SReadPacket packet) : base(packet) { }

        /// <summary>
        /// The "as" cast gives null for a packet that is not a SecureCommandResponsePacket, and
        /// each getter below then throws.
        /// </summary>
        private SecureCommandResponsePacket Response
        {
            get { return Packet as SecureCommandResponsePacket; }
        }

        /// <summary>
        /// The sequence number of the command that was given to get this response
        /// </summary>
        public override byte SequenceNumber
        {
            // Matches the sequence number of the command sent, which pairs this response with its
            // request.
            get { return Response.CommandSeqNum; }
        }

        /// <summary>
        /// Returns data that was received but has no parsing available
        /// </summary>
        public new Byte[] PacketData
        {
            // PacketData returns the data associated with the packet.
            // This is only returns a value for an unparsed packet type - SecuredCmdResponsePacket,
            // returns null for all other packet types
            get { return (int)Response.PacketType == 156 ? this.Packet.Data : null; }
        }

        /// <summary>
        /// The PassFail Code
        /// </summary>
        public PassFailErrorCode PassFailCode
        {
            // Read straight from the secure packet; ErrorInfoData and TrackingID below come from
            // the same packet and hold no state of their own.
            get { return Response.PassFailCode; }
        }

        #region Added for Transmission of SRead 21 command only ACN3RD-85
        /// <summary>
        /// Communication Storage Bucket Number from which the 
        /// SinglePassData is stored for the particular endpoint.
        /// </summary>
        public byte DownlinkMessageNum { get { return Response.DownlinkMessageNum; } }

        /// <summary>
        /// Sequence number of the command that is getting this response packet
        /// </summary>
        public byte CommandSeqNum { get { return Response.CommandSeqNum; } }
        #endregion

        /// <summary>
        /// Gets the error information received from the endpoint.
        /// This is available for all error codes except unsupported commands.
        /// </summary>
        public byte[] ErrorInfoData
        {
            // May be absent when the endpoint reports an unsupported command, so callers should
            // allow for no error data.
            get { return Response.ErrorInfoData; }
        }

        /// <summary>
        /// Tracking Id that received from the endpoint.
        /// This is available only when the endpoint button is pressed.
        /// Else this will be 0xFFFF.
        /// </summary>
        public UInt32 TrackingID
        {
            // Holds the no-button marker value unless the endpoint button was pressed, so check
            // for it before using this as an ID.
            get { return Response.TrackingID; }
        }
    }
}
