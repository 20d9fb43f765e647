using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Class that represents the API representation of a ValveStatus 100TGGRD response
    /// </summary>
    public class ValveStatus100TGGRDResponse : TwoWayResponse
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="packet">The packet to parse</param>
        internal ValveStatus100TGGRDResponse(SReadPacket packet)
            : base(packet)
        {
            // The builder passes a valve-status packet here, so the cast is expected to succeed.
            Response = packet as GGRDValveStatusResponsePacket;
        }

        /// <summary>
        /// Response object
        /// </summary>
        private GGRDValveStatusResponsePacket Response { get; set; }

        /// <summary>
        /// The sequence number associated with the device sending the response.
        /// </summary>
        public override byte SequenceNumber => Response.CommandSeqNum;

        /// <summary>
        /// The type of peripheral
        /// </summary>
        public byte PeripheralType => Response.PeripheralType;

        /// <summary>
        /// The last action command
        /// </summary>
        public GGRDActionSubcommands LastActionCommand => Response.LastActionCommand;

        /// <summary>
        /// The last GGRD subcommand
        /// </summary>
        public FlowSettingsSubcommandRequest LastSubcommand => Response.LastSubCommandID;

        /// <summary>
        /// The last response code
        /// </summary>
        public PassFailErrorCode LastResponseCode => Response.LastResponseCode;

        /// <summary>
        /// The valve status
        /// </summary>
        public GGRDValveStatus ValveStatus => Response.ValveStatus;

        /// <summary>
        /// The last command executed (utc in encoder)
        /// </summary>
        public System.DateTime LastCommandDateTime => Response.LastCommandDateTime;

        /// <summary>
        /// First tamper byte
        /// </summary>
        public byte Tamper1 => (byte)(Response.TamperWord >> 8);

        /// <summary>
        /// Second tamper byte
        /// </summary>
        public byte Tamper2 => (byte)(Response.TamperWord & 0xff);
    }
}
