using System;
using System.Collections.Generic;
using Galrivan.Mobile.Radio.Communication.Endpoints;
using Galrivan.Mobile.Radio.SRead;
using Newtonsoft.Json;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// An endpoint heard by the ChoiceConnect radio. BuildEndpoint picks the endpoint class from the
    /// packet family and the type and subtype in its header, and parses the packet into its reading;
    /// BuildTwoWayResponse turns a two-way response packet from the endpoint into a response object.
    /// </summary>
    public abstract class ChoiceConnectEndpoint : Endpoint
    {
        internal ChoiceConnectEndpoint(SReadPacket packet, DateTime? collectionTime)
        {
            Packet = packet;
            CollectionTime = collectionTime ?? packet.CollectionTimeUTC;
        }

        /// <summary>The packet this endpoint was built from.</summary>
        protected SReadPacket Packet { get; private set; }

        /// <summary>The UTC collection time of the packet.</summary>
        public DateTime CollectionTime { get; private set; }

        public abstract EndpointType EndpointType { get; }

        public abstract string EndpointTypeName { get; }

        public virtual DeviceClass DeviceClass => Packet.DeviceClass.GetValueOrDefault();

        public uint EndpointId => Packet.EndpointID;

        public MarketType MarketType => EndpointType.ToMarketType();

        /// <summary>
        /// The raw packet and its collection time; ChoiceConnectEndpointJson rebuilds the reading from it.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(new ChoiceConnectEndpointJson { Data = Packet.Data, CollectionTime = CollectionTime });
        }

        /// <summary>
        /// Updates the reading from a later packet of this endpoint; endpoints whose readings come
        /// from two-way responses override it.
        /// </summary>
        internal virtual void SetReading(SReadPacket packet)
        {
            (this as ISupportConsumption)?.Parse(packet, packet.CollectionTimeUTC);
        }

        /// <summary>
        /// The responses every endpoint can send (pass/fail, unsupported command, secure command,
        /// the check commands) and the 100W response set; endpoint classes override it for their own.
        /// Null for a packet that is no known response.
        /// </summary>
        internal virtual TwoWayResponse BuildTwoWayResponse(SReadPacket packet)
        {
            switch (packet)
            {
                case PassFailResponsePacket _:
                    return new PassFailResponse(packet);
                case UnsupportedCmdResponsePacket _:
                    return new UnsupportedCommandResponse(packet);
                case SecureCommandResponsePacket _:
                    return new SecureResponse(packet);
                case Check16ResponsePacket _:
                    return new CheckHardFaultResponse(packet);
                case Check0ResponsePacket _:
                    return this is Endpoint100G ? (TwoWayResponse)new CheckLegacyParameters100GResponse(packet) : new CheckLegacyParameters100WResponse(packet);
                case EmimoResponsePacket _:
                    return new Emimo100WResponse(packet);
                case TwentyFourHourlyResponsePacket _:
                    return new TwentyFourHourly100WResponse(packet);
                case FortyDailyResponsePacket _:
                    return new FortyDaily100WResponse(packet);
                case TableReadResponsePacket _:
                    return new TableRead100WResponse(packet);
                case EventLogResponsePacket _:
                    return new EventLog100WResponse(packet);
                case TwentyDayLeakSensorResponsePacket _:
                    return new TwentyDayLeakSensor100WResponse(packet);
                case OpenWayLeakSensorResponsePacket _:
                    return new OpenWayLeakSensor100WResponse(packet);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the endpoint the packet comes from and parses the packet into its reading. Null
        /// when no endpoint class handles the packet's family and type.
        /// </summary>
        public static ChoiceConnectEndpoint BuildEndpoint(SReadPacket packet, DateTime? collectionTime)
        {
            if (packet == null) { throw new ArgumentNullException(nameof(packet)); }
            ChoiceConnectEndpoint endpoint = CreateEndpoint(packet, collectionTime);
            (endpoint as ISupportConsumption)?.Parse(packet, collectionTime ?? packet.CollectionTimeUTC);
            return endpoint;
        }

        private static ChoiceConnectEndpoint CreateEndpoint(SReadPacket packet, DateTime? collectionTime)
        {
            PacketType packetType = packet.PacketType;
            int ertType = packet.EndpointBaseType;

            if (packetType.IsSCM())
            {
                switch (packet.EndpointBaseType)
                {
                    case (byte)EndpointType.Endpoint40E: return new Endpoint40E(packet, collectionTime);
                    case (byte)EndpointType.Endpoint45E: return new Endpoint45E(packet, collectionTime);
                    case (byte)EndpointType.Endpoint50ESS: return new Endpoint50ESS(packet, collectionTime);
                    case (byte)EndpointType.Endpoint40E_OEM: return new Endpoint40E_OEM(packet, collectionTime);
                    case (byte)EndpointType.Endpoint40W: return new Endpoint40W(packet, collectionTime);
                    case (byte)EndpointType.Endpoint40G: return new Endpoint40G(packet, collectionTime);
                    case (byte)EndpointType.Endpoint60W: return new Endpoint60W(packet, collectionTime);
                    case (byte)EndpointType.Endpoint40SeriesErrorType15: return new Endpoint40SeriesErrorType15(packet, collectionTime);
                    default: return null;
                }
            }
            if (packetType.IsTBUP())
            {
                return new Endpoint100T(packet, collectionTime);
            }
            if (packetType.Is500SBeacon())
            {
                return ertType == ((int)EndpointType.Endpoint500W & 0x0F)
                    ? (ChoiceConnectEndpoint)new Endpoint500W(packet, collectionTime)
                    : new Endpoint500G(packet, collectionTime);
            }
            if (packetType.IsSCM_Plus() || packetType.IsT25Packet())
            {
                byte subtype = packet.EndpointSubtype;
                if (ertType == ((int)EndpointType.Endpoint100W & 0x0F))
                {
                    return (subtype == (byte)Endpoint100WSubtype.Mobile500W || subtype == (byte)Endpoint100WSubtype.Mobile500WINS)
                        ? (ChoiceConnectEndpoint)new Endpoint500W(packet, collectionTime)
                        : new Endpoint100W(packet, collectionTime);
                }
                if (ertType == ((int)EndpointType.Gas & 0x0F) || ertType == ((int)EndpointType.AMI & 0x0F))
                {
                    return subtype == (byte)Endpoint100GSubtype.Mobile500G
                        ? (ChoiceConnectEndpoint)new Endpoint500G(packet, collectionTime)
                        : new Endpoint100G(packet, collectionTime);
                }
                if (ertType == ((int)EndpointType.CentronBridge & 0x0F))
                {
                    return new EndpointCentronBridge(packet, collectionTime);
                }
                if (ertType == ((int)EndpointType.ChoiceConnect100T & 0x0F) || ertType == ((int)EndpointType.ChoiceConnect100TCP & 0x0F))
                {
                    return new Endpoint100T(packet, collectionTime);
                }
            }
            return null;
        }

        /// <summary>
        /// Splits the two tamper bytes of a bubble-up into the tampers the endpoint kind sends, with
        /// the bit layouts of the endpoint readings. Kinds whose layout is not known here give an
        /// empty dictionary.
        /// </summary>
        public static Dictionary<TamperType, byte> DecodeBubbleUpTampers(EndpointType endpointType, PacketType packetType, byte tamper1, byte tamper2, DeviceClass deviceClass)
        {
            if (!packetType.IsBubbleUpPacket())
            {
                throw new NotSupportedException("T25 tampers are not supported");
            }
            var tampers = new Dictionary<TamperType, byte>();
            if (packetType.IsTBUP() && deviceClass == DeviceClass.GGRD)
            {
                // tamper1 is the physical tamper byte, tamper2 the encoder tamper byte
                tampers[TamperType.CriticalAlarm] = (byte)(tamper2 & 0x01);
                tampers[TamperType.ValveLifeStatus] = (byte)((tamper2 & 0x02) >> 1);
                tampers[TamperType.LowBattery] = (byte)((tamper2 & 0x04) >> 2);
                tampers[TamperType.ValveStatus] = (byte)((tamper2 & 0x18) >> 3);
                tampers[TamperType.CutCable] = (byte)((tamper2 & 0x20) >> 5);
                tampers[TamperType.TiltTamper] = (byte)(tamper1 & 0x03);
                tampers[TamperType.MagneticTamper] = (byte)((tamper1 & 0x18) >> 3);
                tampers[TamperType.PersistentCriticalAlarm] = (byte)((tamper1 & 0x20) >> 5);
                tampers[TamperType.NonMetrologyProgramCounter] = (byte)((tamper1 & 0xC0) >> 6);
                return tampers;
            }
            switch (endpointType)
            {
                case EndpointType.CentronBridge:
                    tampers[TamperType.InversionTamper] = (byte)(tamper1 & 0x03);
                    tampers[TamperType.LossOfPhase] = (byte)((tamper1 >> 2) & 0x01);
                    tampers[TamperType.MagneticTamper] = (byte)((tamper1 >> 3) & 0x03);
                    tampers[TamperType.RegisterCommunicationError] = (byte)((tamper1 >> 5) & 0x01);
                    tampers[TamperType.NonFatalMeterError] = (byte)((tamper1 >> 6) & 0x01);
                    tampers[TamperType.FatalMeterError] = (byte)((tamper1 >> 7) & 0x01);
                    tampers[TamperType.RemovalTamper] = (byte)(tamper2 & 0x03);
                    tampers[TamperType.ServiceStatus] = (byte)((tamper2 >> 2) & 0x03);
                    tampers[TamperType.MeterConfigurationChangeCounter] = (byte)((tamper2 >> 4) & 0x03);
                    tampers[TamperType.TransitionPending] = (byte)((tamper2 >> 6) & 0x01);
                    tampers[TamperType.ReverseRotation] = (byte)((tamper2 >> 7) & 0x01);
                    break;
                // SCM and SCM+: tamper1 is the physical tamper (the top two bits of an SCM tamper
                // byte), tamper2 the encoder tamper
                case EndpointType.Endpoint40E:
                case EndpointType.Endpoint40E_OEM:
                case EndpointType.Endpoint45E:
                case EndpointType.Endpoint50ESS:
                    tampers[TamperType.InversionTamper] = (byte)(tamper1 & 0x03);
                    tampers[TamperType.RemovalTamper] = (byte)(tamper2 & 0x03);
                    break;
                case EndpointType.Endpoint40G:
                    tampers[TamperType.TiltTamper] = (byte)(tamper1 & 0x03);
                    tampers[TamperType.MagneticTamper] = (byte)(tamper2 & 0x03);
                    break;
                case EndpointType.Endpoint40W:
                    // ERT type 11 sends both counters in the encoder tamper bits
                    tampers[TamperType.TiltTamper] = (byte)((tamper2 >> 6) & 0x03);
                    tampers[TamperType.MagneticTamper] = (byte)(tamper2 & 0x03);
                    break;
                case EndpointType.Endpoint60W:
                    tampers[TamperType.ReverseFlow] = (byte)((tamper1 >> 1) & 0x01);
                    tampers[TamperType.LeakDetected] = (byte)(tamper1 & 0x01);
                    tampers[TamperType.CutCable] = (byte)(tamper2 & 0x03);
                    break;
            }
            return tampers;
        }
    }
}
