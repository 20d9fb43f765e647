/*
 * Configuration record that pairs a numeric endpoint id with the list of packet builders used for
 * it.
 */
using Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders;
using System.Collections.Generic;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator
{
    public class Endpoint
    {
        public uint EndpointId { get; set; }
        public List<PacketBuilder> Packets { get; set; }
    }
}
