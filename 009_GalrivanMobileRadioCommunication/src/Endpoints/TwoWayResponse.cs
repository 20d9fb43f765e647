using System;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// The class for the Endpoint to return TwoWay responses. It determines the type of TwoWay Response based on the Packet Type returned from the endpoint.
    /// </summary>
    public abstract class TwoWayResponse
    {
        /// <summary>
        /// Gets the sequence number of the TwoWay Command that generated this response
        /// </summary>
        public abstract Byte SequenceNumber { get; }

        /// <summary>
        /// Subclasses read every header property through Packet, so the packet passed here must not
        /// be null or those getters throw.
        /// </summary>
        internal TwoWayResponse(SReadPacket packet)
        {
            // Kept as the base SReadPacket; each subclass casts it to its own packet type on read.
            Packet = packet;
        }

        /// <summary>
        /// Contains the data sent back from the endpoint with the two-way response.
        /// </summary>
        protected SReadPacket Packet { get; private set; }

        /// <summary>
        /// Gets the TwoWay command that generate this response 
        /// </summary>
        public TwoWayCmdListRec Request { get; internal set; }

        /// <summary>
        /// Contains the time of the reading in true UTC
        /// </summary>
        public DateTime CollectionTimeUTC
        {
            // These header properties are live views of the packet, so they always match the
            // packet the response was built from.
            get { return Packet.CollectionTimeUTC; }
        }

        /// <summary>
        /// The endpoint Id
        /// </summary>
        public UInt32 EndpointID
        {
            get { return Packet.EndpointID; }
        }

        /// <summary>
        /// The endpoint Type
        /// </summary>
        public Byte EndpointType
        {
            get { return Packet.EndpointType; }
        }

        /// <summary>
        /// The endpoint Base Type
        /// </summary>
        public Byte EndpointBaseType
        {
            get { return Packet.EndpointBaseType; }
        }

        /// <summary>
        /// The endpoint Subtype
        /// </summary>
        public Byte EndpointSubtype
        {
            get { return Packet.EndpointSubtype; }
        }

        /// <summary>
        /// Indicates when a bad command authentication has been received
        /// </summary>
        public bool IsBadAuth { get { return Packet.IsBadAuth; } }

        /// <summary>
        /// Returns data that was received but has no parsing available
        /// </summary>
        public Byte[] PacketData
        {
            // PacketData returns the data associated with the packet.
            // This is only returns a value for an unparsed packet type - TwoWayResponsePacket,
            // returns null for all other packet types
            get
            {
                // If this is a TwoWayResponsePacket, return raw data for reprocessing
                if ((int)Packet.PacketType == 156)
                    return Packet.Data;
                else
                    return null;
            }
        }
    }
}
