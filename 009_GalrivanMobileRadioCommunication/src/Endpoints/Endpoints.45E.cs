using System;
using Galrivan.Mobile.Radio.Communication.SRead.Properties;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Represents a ChoiceConnect I210c+CP endpoint.
    /// </summary>
    public class Endpoint45E : EndpointReadOnlyElectric
    {
        /// <summary>
        /// Constructor. Reads the specified packet to build a Endpoint45E.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <param name="collectionTime">The UTC collection time of the packet.</param>
        internal Endpoint45E(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime) { }

        /// <summary>
        /// Returns the endpoint type of this packet instance.
        /// </summary>
        public override EndpointType EndpointType
        {
            // Adds no parsing of its own. Only the type and display name differ from the base.
            get { return EndpointType.Endpoint45E; }
        }

        /// <summary>
        /// Gets the name of this endpoint type.
        /// </summary>
        /// <value>The name of the endpoint type.</value>
        public override string EndpointTypeName
        {
            get { return Resources.Endpoint45E_TypeName; }
        }
    }
}
