using System;
using Galrivan.Mobile.Radio.Communication.SRead.Properties;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Represents a ChoiceConnect I210c+E endpoint.
    /// </summary>
    public class Endpoint40G : ChoiceConnectEndpoint, ISupportConsumption
    {
        /// <summary>
        /// Constructor. Reads the specified packet to build a Endpoint40G.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <param name="collectionTime">The UTC collection time of the packet.</param>
        internal Endpoint40G(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime) { }

        /// <summary>
        /// Returns the endpoint type of this packet instance.
        /// </summary>
        public override EndpointType EndpointType
        {
            get { return EndpointType.Endpoint40G; }
        }

        /// <summary>
        /// Gets the name of this endpoint type.
        /// </summary>
        /// <value>The name of the endpoint type.</value>
        public override string EndpointTypeName
        {
            get { return Resources.Endpoint40G_TypeName; }
        }

        /// <summary>
        ///     Gets the current <see cref="EndpointReading" />
        ///     for this <see cref="Endpoint" /> instance.
        /// </summary>
        /// <value>
        ///     Returns the current <see cref="EndpointReading" />.
        /// </value>
        public EndpointReading Reading { get; private set; }

        /// <summary>
        /// Parses the specified packet and returns the appropriate <see cref="EndpointReading" />.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <param name="collectionTime">The UTC collection time of the packet.</param>
        /// <returns>
        /// The updated <see cref="EndpointReading" /> contained herein.
        /// </returns>
        public EndpointReading Parse(SReadPacket packet, DateTime? collectionTime)
        {
            // Each parse replaces Reading, so only the most recent packet's reading is kept.
            Reading = new EndpointReading40G(packet, collectionTime);
            return Reading;
        }
    }

    /// <summary>
    /// <seealso cref="EndpointReading"/>
    /// </summary>
    public class EndpointReading40G : EndpointReading
    {
        /// <summary>
        /// Instantiates a new instance of the <see cref="EndpointReading40G"/> class.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <param name="collectionTime">The UTC collection time of the packet.</param>
        public EndpointReading40G(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime)
        {
        }

        /// <summary>
        /// Gets the magnetic tamper counter.
        /// </summary>
        public int MagneticTamper
        {
            // The magnetic tamper counter is the two low bits of data byte 4, ranging 0 to 3.
            get { return (RawRead.Data[4] & 0x3); }
        }

        /// <summary>
        /// Gets the tilt counter.
        /// </summary>
        public int TiltTamper
        {
            // The tilt counter is the top two bits of data byte 4, shifted down to the range 0 to
            // 3. For example, 0xC1 gives tilt 3 and magnetic 1.
            get { return (RawRead.Data[4] >> 6) & 0x3; }
        }
    }
}
