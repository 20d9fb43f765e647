using System;
using Galrivan.Mobile.Radio.Communication.SRead.Properties;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// A 100W water endpoint (SCM+ bubble-ups); its two-way responses are the 100W set the base
    /// class builds.
    /// </summary>
    public class Endpoint100W : ChoiceConnectEndpoint, ISupportConsumption
    {
        internal Endpoint100W(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime) { }

        public Endpoint100WSubtype Subtype { get; private set; }

        /// <summary>The 100W endpoint type of the subtype.</summary>
        public override EndpointType EndpointType
        {
            get
            {
                switch (Subtype)
                {
                    case Endpoint100WSubtype.Phase2LeakSensorCapable: return EndpointType.Endpoint100W_LEAK;
                    case Endpoint100WSubtype.Phase3: return EndpointType.Endpoint100WPhase3;
                    case Endpoint100WSubtype.Phase3LeakSensorCapable: return EndpointType.Endpoint100WPhase3_LEAK;
                    case Endpoint100WSubtype.Phase4: return EndpointType.Endpoint100WPhase4;
                    case Endpoint100WSubtype.Phase4PeripheralDeviceCapable: return EndpointType.Endpoint100WPhase4_LEAK;
                    default: return EndpointType.Endpoint100W;
                }
            }
        }

        public override string EndpointTypeName => Resources.Endpoint100W_TypeName;

        public EndpointReading Reading { get; private set; }

        public EndpointReading Parse(SReadPacket packet, DateTime? collectionTime)
        {
            Subtype = (Endpoint100WSubtype)packet.EndpointSubtype;
            Reading = new EndpointReading(packet, collectionTime);
            return Reading;
        }
    }

    /// <summary>Subtypes of the 100G family (the high nibble of the type byte).</summary>
    public enum Endpoint100GSubtype
    {
        Phase2 = 0x00,
        Mobile500G = 0x01,
        Phase2RD = 0x02,
        Phase4 = 0x04,
    }
}
