using System.Linq;
using Galrivan.Mobile.Radio.Communication.SRead.Properties;
using Galrivan.Mobile.Radio.SRead;
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Represents an ACE 4000 Electric endpoint.
    /// </summary>
    public class Endpoint500G : ChoiceConnectEndpoint, ISupportConsumption, ISupportExtendedTypes
    {
        internal Endpoint500G(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime) { }

        /// <summary>
        /// Returns the endpoint type of this packet instance.
        /// </summary>
        public override EndpointType EndpointType
        {
            get { return EndpointType.Endpoint500G; }
        }

        /// <summary>
        /// Gets the EXTENDED TYPE.
        /// </summary>
        public byte ExtendedType { get; private set; }

        /// <summary>
        /// Gets the name of this endpoint type.
        /// </summary>
        /// <value>The name of the endpoint type.</value>
        public override string EndpointTypeName
        {
            get { return Resources.Endpoint500G_TypeName; }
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
            // The extended type is set only through Parse. Until then it stays 0.
            ExtendedType = packet.EndpointType;
            Reading = new EndpointReading500G(packet, collectionTime);
            return Reading;
        }

        internal override TwoWayResponse BuildTwoWayResponse(SReadPacket packet)
        {
            // If this packet is a response to a Cosem request, then create an EndpointReading to return.
            if (packet is CosemResponsePacket cosemResponse)
            {
                // A COSEM response is always returned here, whether or not a reading gets built
                // from it.
                var cosem = new CosemResponse(cosemResponse);

                // If a reading of this type has already been parsed, don't create a new one.
                // Only create an EndpointReading for the response to a query of a CplusCosemDataSetReadRequest
                if ((Reading is null || Reading.Read == 0) &&
                    cosem.RequestType == CosemRequestType.GET_Request_Normal &&
                    !cosem.CosemObject.IsEncrypted)
                {
                    Reading = new EndpointReading500G(cosemResponse, cosemResponse.CollectionTimeUTC);
                }

                return cosem;
            }
            else
            {
                // Packets that are not COSEM responses get the base class handling.
                return base.BuildTwoWayResponse(packet);
            }
        }

        /// <summary>
        /// Updates the reading data if this packet is a RANT response to this endpoint's Id.
        /// </summary>
        /// <param name="packet"></param>
        internal override void SetReading(SReadPacket packet)
        {
            if (packet is CosemResponsePacket cosemResponse)
            {
                // Unlike BuildTwoWayResponse, this overwrites any existing reading when the
                // request type and encryption checks pass.
                var cosem = new CosemResponse(cosemResponse);

                // Only create an EndpointReading for the response to a query of a CplusCosemDataSetReadRequest
                if (cosem.RequestType == CosemRequestType.GET_Request_Normal && !cosem.CosemObject.IsEncrypted)
                {
                    Reading = new EndpointReading500G(cosemResponse, cosemResponse.CollectionTimeUTC);
                }
            }
        }
    }

    /// <summary>
    /// <seealso cref="EndpointReading"/>
    /// </summary>
    public class EndpointReading500G : EndpointReading
    {
        /// <summary>
        /// Instantiates a new instance of the <see cref="EndpointReading500G"/> class.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <param name="collectionTime">The UTC collection time of the packet.</param>
        public EndpointReading500G(SReadPacket packet, DateTime? collectionTime) 
            : base(packet, collectionTime)
        {
        }

        /// <summary>
        /// Read comes from the first data result only when it is a uint result. A null payload, no
        /// results or another result type leave Read at 0.
        /// </summary>
        public EndpointReading500G(CosemResponsePacket packet, DateTime? collectionTime)
            : base(packet, collectionTime)
        {
            var result = packet.CosemPayload?.DataResults.FirstOrDefault();

            Read = (result as CosemDataResult<uint>)?.Value ?? 0;

            // All data results are processed in addition to the first one used for Read. A null
            // payload passes null here.
            ProcessDataResults(packet.CosemPayload?.DataResults);
        }
    }
}
