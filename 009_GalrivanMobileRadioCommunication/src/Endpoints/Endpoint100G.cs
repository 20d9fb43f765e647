using Galrivan.Mobile.Radio.SRead;
using Newtonsoft.Json;
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    // In the Json, the Endpoint class is going to get serialized in a container class - and the data returned is going to be
    // handled by the EndpointReading classes
    class ChoiceConnectEndpointJson
    {
        /// <summary>
        /// The converter arguments bound the byte values written to and read from the Json data
        /// array.
        /// </summary>
        [JsonConverter(typeof(ByteArrayConverter), 0, 255)]
        public Byte[] Data { get; set; }
        /// <summary>
        /// Stored beside the raw bytes so a reading can be rebuilt from Json with its original
        /// collection time.
        /// </summary>
        public DateTime CollectionTime { get; set; }
    }

    /// <summary>
    /// This class defines a 100G endpoint
    /// </summary>
    public class Endpoint100G : ChoiceConnectEndpoint, ISupportConsumption, ISupportExtendedTypes
    {
        /// <summary>
        /// The constructor for the Endpoint100G class
        /// </summary>
        /// <param name="packet">The packet that will be used to create this endpoint</param>
        /// <param name="collectionTime">the time at which this endpoint was colelcted, in UTC</param>
        internal Endpoint100G(SReadPacket packet, DateTime? collectionTime) : base(packet, collectionTime)
        {
        }

        #region Implementation of Endpoint

        /// <summary>
        /// Returns the Endpoint Type.
        /// </summary>
        public override EndpointType EndpointType
        {
            // Any nonzero low nibble of the extended type marks the endpoint as AMI; a zero nibble
            // keeps it Gas. ExtendedType is only set by Parse, so before that this reports Gas.
            get { return ((ExtendedType & 0x0F) != 0) ? EndpointType.AMI : EndpointType.Gas; }
        }

        #endregion Implementation of Endpoint

        #region Implementation of ISupportExtendedTypes

        /// <summary>
        /// Returns the endpoint's extended type
        /// </summary>
        public Byte ExtendedType { get; private set; }

        #endregion Implementation of ISupportExtendedTypes

        #region Implementation of ISupportExtendedSubtypes

        /// <summary>
        /// Returns the Endpoint's Subtype
        /// </summary>
        public Endpoint100GSubtype Subtype { get; private set; }

        #endregion Implementation of ISupportExtendedSubtypes

        /// <summary>
        /// Returns the 100G's Endpoint Type Name
        /// </summary>
        public override String EndpointTypeName
        {
            get { return Galrivan.Mobile.Radio.Communication.SRead.Properties.Resources.Endpoint100G_TypeName; }
        }

        #region Implementation of ISupportReading
        /// <summary>
        /// Gets the Reading Data for the Endpoint
        /// </summary>
        public new EndpointReading Reading { get; private set; }

        /// <summary>
        /// Parses Reading Data
        /// </summary>
        /// <param name="packet">The packet from the device to scroll through</param>
        /// <param name="collectionTime">the time at which this endpoint was colelcted, in UTC</param>
        /// <returns></returns>
        public new EndpointReading Parse(SReadPacket packet, DateTime? collectionTime)
        {
            // Set before the reading is built so that EndpointType and Subtype match the packet
            // being parsed.
            ExtendedType = packet.EndpointType;
            Subtype = (Endpoint100GSubtype)packet.EndpointSubtype;

            // Replaces any earlier reading, so the latest Parse call always wins.
            Reading = new EndpointReading100G(packet, collectionTime);
            return Reading;
        }
        #endregion

        internal override TwoWayResponse BuildTwoWayResponse(SReadPacket packet)
        {
            // Order matters only if a packet matches several types; the first match wins, and
            // unmatched packets fall through to the base builder.
            if (packet is MimoResponsePacket mimoPacket)
            {
                return new Mimo100GResponse(mimoPacket);
            }

            if (packet is TwentyFourHourlyResponsePacket twentyFourPacket)
            {
                return new TwentyFourHourly100GResponse(twentyFourPacket);
            }

            if (packet is FortyDailyResponsePacket fortyPacket)
            {
                return new FortyDaily100GResponse(fortyPacket);
            }

            if (packet is TableReadResponsePacket tableReadPacket)
            {
                return new TableRead100GResponse(tableReadPacket);
            }

            // Packets not specific to the 100G, such as pass/fail or unsupported-command replies,
            // are left to the base class.
            return base.BuildTwoWayResponse(packet);
        }

    }

    /// <summary>
    /// <seealso cref="EndpointReading"/>
    /// </summary>
    public class EndpointReading100G : EndpointReading
    {
        /// <summary>
        /// Instantiates a new instance of the <see cref="EndpointReading100G"/> class.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <param name="collectionTime">The UTC collection time of the packet.</param>
        public EndpointReading100G(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime)
        {
        }
    }
}
