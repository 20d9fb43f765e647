using System;
using Galrivan.Mobile.Radio.Communication.SRead.Properties;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Represents a ChoiceConnect I210c+CP endpoint.
    /// </summary>
    public class Endpoint40E : EndpointReadOnlyElectric
    {
        /// <summary>
        /// Constructor. Reads the specified packet to build a Endpoint40E.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <param name="collectionTime">The UTC collection time of the packet.</param>
        internal Endpoint40E(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime) { }

        /// <summary>
        /// Returns the endpoint type of this packet instance.
        /// </summary>
        public override EndpointType EndpointType
        {
            // Adds no parsing of its own. Only the type and display name differ from the read-only
            // electric base.
            get { return EndpointType.Endpoint40E; }
        }

        /// <summary>
        /// Gets the name of this endpoint type.
        /// </summary>
        /// <value>The name of the endpoint type.</value>
        public override string EndpointTypeName
        {
            get { return Resources.Endpoint40E_TypeName; }
        }
    }

    /// <summary>
    /// Represents a ChoiceConnect I210c+CP endpoint OEM (nonadvertised) endpoint.
    /// </summary>
    public class Endpoint40E_OEM : EndpointReadOnlyElectric
    {
        /// <summary>
        /// Constructor. Reads the specified packet to build a Endpoint40E_OEM.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <param name="collectionTime">The UTC collection time of the packet.</param>
        internal Endpoint40E_OEM(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime) { }

        /// <summary>
        /// Returns the endpoint type of this packet instance.
        /// </summary>
        public override EndpointType EndpointType
        {
            // The OEM variant gets its own type value and resource name so it can be reported
            // separately.
            get { return EndpointType.Endpoint40E_OEM; }
        }

        /// <summary>
        /// Gets the name of this endpoint type.
        /// </summary>
        /// <value>The name of the endpoint type.</value>
        public override string EndpointTypeName
        {
            get { return Resources.Endpoint40E_OEM_TypeName; }
        }
    }
}
