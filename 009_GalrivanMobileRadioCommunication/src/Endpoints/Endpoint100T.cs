using Galrivan.Mobile.Radio.SRead;
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Class that represent an 100T endpoint.
    /// </summary>
    public class Endpoint100T : ChoiceConnectEndpoint, ISupportConsumption, ISupportExtendedTypes
    {
        /// <summary>
        /// Constructor for Endpoint100T
        /// </summary>
        /// <param name="packet">The packet</param>
        /// <param name="collectionTime">The collection time, can be null</param>
        internal Endpoint100T(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime)
        { }

        /// <summary>
        /// The Endpoint Type
        /// </summary>
        public override EndpointType EndpointType => EndpointType.ChoiceConnect100T;

        /// <summary>
        /// Represents the extended type of the endpoint, which provides more information to be used in conjunction with the EndpointSubtype to determine the endpoint capabilities
        /// </summary>
        public byte ExtendedType { get; private set; }

        /// <summary>
        /// Represents the Subtype of the endpoint which provides more information to be used in conjunction with the ExtendedType to determine the endpoint capabilities
        /// </summary>
        public Endpoint100TSubtype Subtype { get; private set; }

        /// <summary>
        /// Returns a string describing the endpoint type based on timing. Used in ToString functions.
        /// </summary>
        public override string EndpointTypeName => (Reading as EndpointReading100T)?.EndpointTypeName;

        /// <summary>
        /// The reading read from the endpoint
        /// </summary>
        public EndpointReading Reading { get; private set; }

        /// <summary>
        /// Returns the device class of the endpoint.
        /// </summary>
        public override DeviceClass DeviceClass => ((EndpointReading100T)Reading).DeviceClass;

        /// <summary>
        /// Common parse method - This method is also called from subclass 100T objects!
        /// </summary>
        /// <param name="packet">The packet</param>
        /// <param name="collectionTime">The collection time, can be null</param>
        public EndpointReading Parse(SReadPacket packet, DateTime? collectionTime)
        {
            // Both type fields are recorded before the reading is built, so they match whichever
            // packet was parsed last.
            ExtendedType = packet.EndpointType;
            Subtype = (Endpoint100TSubtype)packet.EndpointSubtype;

            // Gas packets get the valve and tamper decoder, and electric packets get the voltage
            // decoder. Any other class falls back to the plain 100T reading.
            switch (packet.DeviceClass)
            {
                case DeviceClass.GGRD:
                    Reading = new EndpointReading100TGGRD(packet, collectionTime);
                    break;
                case DeviceClass.CP:
                    Reading = new EndpointReading100TCP(packet, collectionTime);
                    break;
                default:
                    Reading = new EndpointReading100T(packet, collectionTime);
                    break;
            }

            return Reading;
        }

        /// <summary>
        /// Common build response method - This method is also called from subclass 100T objects!
        /// </summary>
        internal override TwoWayResponse BuildTwoWayResponse(SReadPacket packet)
        {
            // Packet-specific replies are checked before the base builder, which only handles the
            // packet types shared by all endpoints.
            if (packet is GGRDValveStatusResponsePacket val)
            {
                return new ValveStatus100TGGRDResponse(val);
            }
            if (packet is CPAllIntervalsResponsePacket allIntervals)
            {
                return new AllIntervals100TCPResponse(allIntervals);
            }
            if (packet is CPReadNDailyResponsePacket readDaily)
            {
                // A request for exactly one daily read is exposed as a single-reading response.
                // Any other count, zero included, becomes the multi-day form.
                if (readDaily.NumDailyReads == 1)
                {
                    return new ReadDaily100TCPResponse(readDaily);
                }
                else
                {
                    return new TwentyDaily100TCPResponse(readDaily);
                }
            }
            if (packet is CPReadImmediateResponsePacket readImmediate)
            {
                return new ReadImmediate100TCPResponse(readImmediate);
            }

            return base.BuildTwoWayResponse(packet);
        }
    }
}
