using System;
using System.Collections.Generic;
using System.Linq;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// A reading taken from one packet of an endpoint: the consumption and the two tamper bytes
    /// the packet family carries (SReadPacketExtension decodes them).
    /// </summary>
    public class EndpointReading
    {
        public EndpointReading(SReadPacket packet, DateTime? collectionTime)
        {
            RawRead = packet;
            CollectionTime = collectionTime ?? packet.CollectionTimeUTC;
            if (packet.PacketType.IsSCM() || packet.PacketType.IsSCM_Plus())
            {
                Read = packet.GetConsumption();
            }
            if (packet.PacketType.IsTBUP())
            {
                // T-BUP: the physical and encoder tamper bytes follow the device class (after the
                // endpoint time in the secure layouts).
                int tamperIndex = packet.IsSecureFormat ? 17 : 12;
                PhysicalTamper = packet.Data[tamperIndex];
                EncoderTamper = packet.Data[tamperIndex + 1];
            }
            else
            {
                EncoderTamper = packet.GetEncoderTamper();
                PhysicalTamper = packet.GetPhysicalTamper();
            }
        }

        /// <summary>A reading from a COSEM response; Read is filled from its data results.</summary>
        public EndpointReading(CosemResponsePacket packet, DateTime? collectionTime)
            : this((SReadPacket)packet, collectionTime)
        {
        }

        public SReadPacket RawRead { get; private set; }

        public DateTime CollectionTime { get; private set; }

        public PacketType PacketType => RawRead.PacketType;

        public uint Read { get; protected set; }

        public byte EncoderTamper { get; private set; }

        public byte PhysicalTamper { get; private set; }

        /// <summary>The COSEM data results the reading was taken from, if any.</summary>
        public IList<ICosemDataResult> DataResults { get; private set; } = new List<ICosemDataResult>();

        /// <summary>
        /// The endpoint's own time: the 32-bit time reference of the secure SCM+ layout; null for
        /// packets that carry none.
        /// </summary>
        public virtual DateTime? EndpointTime
        {
            get
            {
                if (PacketType == PacketType.Secure_Scm_Plus || PacketType == PacketType.Unauthenticated_Scm_Plus)
                {
                    return T25ParsingMethods.UInt32FromBigEndianBytes(RawRead.Data, 9).FromRelativeTimeReference32ToDateTime();
                }
                return null;
            }
        }

        public void ProcessDataResults(IEnumerable<ICosemDataResult> dataResults)
        {
            DataResults = dataResults?.ToList() ?? new List<ICosemDataResult>();
        }
    }
}
