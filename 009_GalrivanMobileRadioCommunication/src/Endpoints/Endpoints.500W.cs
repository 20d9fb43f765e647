using System.Linq;
using Galrivan.Mobile.Radio.Communication.SRead.Properties;
using Galrivan.Mobile.Radio.SRead;
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Represents an ACE 4000 Water endpoint.
    /// </summary>
    public class Endpoint500W : ChoiceConnectEndpoint, ISupportConsumption, ISupportExtendedTypes
    {
        internal Endpoint500W(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime) { }

        /// <summary>
        /// Returns the endpoint type of this packet instance.
        /// </summary>
        public override EndpointType EndpointType
        {
            get { return EndpointType.Endpoint500W; }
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
            get { return Resources.Endpoint500W_TypeName; }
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
            Reading = new EndpointReading500W(packet, collectionTime);
            return Reading;
        }

        internal override TwoWayResponse BuildTwoWayResponse(SReadPacket packet)
        {
            // If this packet is a response to a Cosem request, then create an EndpointReading to return.
            if (packet is CosemResponsePacket cosemResponse)
            {
                var cosem = new CosemResponse(cosemResponse);

                // If a reading of this type has already been parsed, don't create a new one.
                // Only create an EndpointReading for the response to a query of a CplusCosemDataSetReadRequest
                if ((Reading is null || Reading.Read == 0) &&
                    cosem.RequestType == CosemRequestType.GET_Request_Normal &&
                    !cosem.CosemObject.IsEncrypted)
                {
                    Reading = new EndpointReading500W(cosemResponse, cosemResponse.CollectionTimeUTC);
                }

                return cosem;
            }
            else
            {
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
                var cosem = new CosemResponse(cosemResponse);

                // Only create an EndpointReading for the response to a query of a CplusCosemDataSetReadRequest
                if (cosem.RequestType == CosemRequestType.GET_Request_Normal && !cosem.CosemObject.IsEncrypted)
                {
                    // Overwrites any existing reading, unlike the guarded path in
                    // BuildTwoWayResponse.
                    Reading = new EndpointReading500W(cosemResponse, cosemResponse.CollectionTimeUTC);
                }
            }
        }
    }

    /// <summary>
    /// <seealso cref="EndpointReading"/>
    /// </summary>
    public class EndpointReading500W : EndpointReading
    {
        /// <summary>
        /// Instantiates a new instance of the <see cref="EndpointReading500W"/> class.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <param name="collectionTime">The UTC collection time of the packet.</param>
        public EndpointReading500W(SReadPacket packet, DateTime? collectionTime) 
            : base(packet, collectionTime)
        {
        }

        /// <summary>
        /// Read is taken from the first result when it is a uint, and is 0 otherwise. Unlike the
        /// 500G, the remaining data results are not processed.
        /// </summary>
        public EndpointReading500W(CosemResponsePacket packet, DateTime? collectionTime)
            : base(packet, collectionTime)
        {
            var result = packet.CosemPayload?.DataResults.FirstOrDefault();

            Read = (result as CosemDataResult<uint>)?.Value ?? 0;
        }
    }
}
