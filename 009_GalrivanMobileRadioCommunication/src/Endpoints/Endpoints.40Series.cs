using System;
using Galrivan.Mobile.Radio.Communication.SRead.Properties;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Represents a ChoiceConnect I210c+E endpoint.
    /// </summary>
    public class Endpoint40SeriesErrorType15 : ChoiceConnectEndpoint, ISupportConsumption
    {
        /// <summary>
        /// Constructor. Reads the specified packet to build a Endpoint40SeriesErrorType15.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <param name="collectionTime">The UTC collection time of the packet.</param>
        internal Endpoint40SeriesErrorType15(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime) { }

        /// <summary>
        /// Returns the endpoint type of this packet instance.
        /// </summary>
        public override EndpointType EndpointType
        {
            get { return EndpointType.Endpoint40SeriesErrorType15; }
        }

        /// <summary>
        /// Gets the name of this endpoint type.
        /// </summary>
        /// <value>The name of the endpoint type.</value>
        public override string EndpointTypeName
        {
            get { return Resources.Endpoint40SType15_TypeName; }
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
            // Replaces the previous reading on every parse.
            Reading = new EndpointReading40SeriesErrorType15(packet, collectionTime);
            return Reading;
        }
    }

    /// <summary>
    /// <seealso cref="EndpointReading"/>
    /// </summary>
    public class EndpointReading40SeriesErrorType15 : EndpointReading
    {
        /// <summary>
        /// Instantiates a new instance of the <see cref="EndpointReading40SeriesErrorType15"/> class.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <param name="collectionTime">The UTC collection time of the packet.</param>
        public EndpointReading40SeriesErrorType15(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime)
        {
        }

        /// <summary>
        /// Gets the TamperB counter.
        /// </summary>
        public int TamperB
        {
            // Same bit layout as the 40G: TamperB is the two low bits of byte 4, ranging 0 to 3.
            get { return (RawRead.Data[4] & 0x3); }
        }

        /// <summary>
        /// Gets the TamperA counter.
        /// </summary>
        public int TamperA
        {
            // TamperA is the top two bits of byte 4. For example, 0x82 gives TamperA 2 and TamperB
            // 2.
            get { return (RawRead.Data[4] >> 6) & 0x3; }
        }
    }
}
