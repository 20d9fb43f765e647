using System;
using Galrivan.Mobile.Radio.Communication.SRead.Properties;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Represents a An ACE 3000W endpoint.
    /// </summary>
    public class Endpoint60W : ChoiceConnectEndpoint, ISupportConsumption
    {
        /// <summary>
        /// Constructor. Reads the specified packet to build a Endpoint60W.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <param name="collectionTime">The UTC collection time of the packet.</param>
        internal Endpoint60W(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime) { }

        /// <summary>
        /// Returns the endpoint type of this packet instance.
        /// </summary>
        public override EndpointType EndpointType
        {
            get { return EndpointType.Endpoint60W; }
        }

        /// <summary>
        /// Gets the name of this endpoint type.
        /// </summary>
        /// <value>The name of the endpoint type.</value>
        public override string EndpointTypeName
        {
            get { return Resources.Endpoint60W_TypeName; }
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
            Reading = new EndpointReading60W(packet, collectionTime);
            return Reading;
        }
    }

    /// <summary>
    /// <seealso cref="EndpointReading"/>
    /// </summary>
    public class EndpointReading60W : EndpointReading
    {
        /// <summary>
        /// Instantiates a new instance of the <see cref="EndpointReading60W"/> class.
        /// </summary>
        /// <param name="packet">The packet.</param>
        /// <param name="collectionTime">The UTC collection time of the packet.</param>
        public EndpointReading60W(SReadPacket packet, DateTime? collectionTime) 
            : base(packet, collectionTime)
        {           
        }

        /// <summary>
        /// Gets a value indicating whether reverse flow is detected.
        /// </summary>
        public bool ReverseFlowDetected
        {
            // Reverse flow is the top bit (0x80) of data byte 4.
            get { return ((RawRead.Data[4] & 0x80) == 0x80);}
        }

        /// <summary>
        /// Gets a value indicating whether leak state is detected.
        /// </summary>
        public bool LeakDetected
        {
            // Leak is bit 6 (0x40) of byte 4, so byte 4 can carry leak and reverse flow at the
            // same time.
            get { return ((RawRead.Data[4] & 0x40) == 0x40); }
        }

        /// <summary>
        /// Gets the cut cable counter.
        /// </summary>
        public int CutCable
        {
            // The cut cable counter is the two low bits of byte 4, ranging 0 to 3, and does not
            // overlap the flag bits.
            get { return (RawRead.Data[4] & 0x3); }
        }
    }
}
