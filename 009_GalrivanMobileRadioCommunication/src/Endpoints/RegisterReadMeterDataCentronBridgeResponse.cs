/*
 * Exposes one Centron Bridge read-meter-data response over a
 * RegisterCB2ReadMeterDataResponsePacket: counters, voltage statistics, firmware versions and
 * energy, demand and load-profile configurations. Most properties read the packet on every access.
 * The three configuration lists are copied once in the constructor. Each version property is
 * paired with a dotted string built from its low three bytes. The Raw configuration properties
 * pack the same lists back into integers.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    public class RegisterReadMeterDataCentronBridgeResponse : TwoWayResponse
    {
        internal RegisterReadMeterDataCentronBridgeResponse(SReadPacket packet)
            : base(packet)
        {
            // The packet must be a RegisterCB2ReadMeterDataResponsePacket; for any other type,
            // `as` yields null and the copies below throw NullReferenceException.
            Response = packet as RegisterCB2ReadMeterDataResponsePacket;
            // ToList snapshots each sequence once, so the read-only collections do not
            // re-enumerate the packet.
            EnergyConfigurations = new ReadOnlyCollection<CBEnergyType>(Response.EnergyConfigurations.ToList());
            DemandConfigurations = new ReadOnlyCollection<CBEnergyType>(Response.DemandConfigurations.ToList());
            LoadProfileConfigurations = new ReadOnlyCollection<CBEnergyType>(Response.LoadProfileConfigurations.ToList());
        }

        RegisterCB2ReadMeterDataResponsePacket Response { get; }

        public DeviceClass DeviceClass { get { return this.Response.DeviceClass; } }
        
        public CB2ReadMeterDataSubCommand SubCommand { get { return this.Response.SubCommand; } }

        public byte DemandResetCount { get { return Response.NumberOfDemandResets; } }

        public byte PowerOutageCount { get { return Response.NumberOfPowerOutages; } }

        public byte RemovalTamperCount { get { return Response.NumberOfRemovalTampers; } }        

        public byte InversionTamperCount { get { return Response.NumberOfInversionTampers; } }        

        public byte MagneticTamperCount { get { return Response.NumberOfMagneticTampers; } }
                
        public byte ServiceSwitchStatus { get { return Response.ServiceSwitchStatus; } }

        public uint LastPowerOutageDateTimeRaw { get { return Response.LastPowerOutageDateTime; } }

        /// <summary>
        /// Same value as LastPowerOutageDateTimeRaw, converted from a 32-bit relative time
        /// reference into a DateTime.
        /// </summary>
        public System.DateTime LastPowerOutageDateTime { get { return Response.LastPowerOutageDateTime.FromRelativeTimeReference32ToDateTime(); } }

        public ushort NumberOfRMSBelowLow { get { return Response.NumberOfRMSBelowLow; } }

        public ushort NumberOfRMSAboveHigh { get { return Response.NumberOfRMSAboveHigh; } }

        public ushort LowVoltHours { get { return Response.NumberOfLowVoltHours; } }

        public ushort HighVoltHours { get { return Response.NumberOfHighVoltHours; } }

        public uint MinutesOnBattery { get { return Response.NumberOfMinutesOnBattery; } }

        public uint RegisterFirmwareVersion { get { return Response.RegisterFirmwareVersion; } }

        public string RegisterFirmwareVersionString
        {
            // Major comes from bits 16–23, minor from bits 8–15 and patch from bits 0–7; the byte
            // cast drops bits 24–31. For example, 0x00020A05 formats as "2.10.5".
            get { return string.Format("{0}.{1}.{2}",
                                       (byte)(Response.RegisterFirmwareVersion >> 16),
                                       (byte)((Response.RegisterFirmwareVersion & 0xFF00) >> 8),
                                       (byte)(Response.RegisterFirmwareVersion & 0xFF)); }
        }

        public uint RadioFrequencyLANFirmwareVersion { get { return Response.RadioFrequencyLANFirmwareVersion; } }

        public string RadioFrequencyLANFirmwareVersionString
		{
			get
			{
				// Without byte casts the masks still limit minor and patch to 0–255, so the output
				// matches the other version strings.
				return string.Format("{0}.{1}.{2}",
				                     (byte)(Response.RadioFrequencyLANFirmwareVersion >> 16),
				                     (uint)(Response.RadioFrequencyLANFirmwareVersion & 0xFF00) >> 8,
				                     Response.RadioFrequencyLANFirmwareVersion & 0xFF);
			}
		}

        public uint CommunicationsFirmwareVersion { get { return Response.CommunicationsFirmwareVersion; } }

		public string CommunicationsFirmwareVersionString
		{
			get
			{
				return string.Format("{0}.{1}.{2}",
				                     (byte)(Response.CommunicationsFirmwareVersion >> 16),
				                     (byte)((Response.CommunicationsFirmwareVersion & 0xFF00) >> 8),
				                     (byte)(Response.CommunicationsFirmwareVersion & 0xFF));
			}
		}

        public uint BootLoaderVersion { get { return Response.BootLoaderVersion; } }

		public string BootLoaderVersionString
		{
			get
			{
				return string.Format("{0}.{1}.{2}",
				                     (byte)(Response.BootLoaderVersion >> 16),
				                     (byte)((Response.BootLoaderVersion & 0xFF00) >> 8),
				                     (byte)(Response.BootLoaderVersion & 0xFF));
			}
		}

		public uint ModuleManagerVersion { get { return Response.ModuleManagerVersion; } }

		public string ModuleManagerVersionString
		{
			get
			{
				return string.Format("{0}.{1}.{2}",
				                     (byte)(Response.ModuleManagerVersion >> 16),
				                     (byte)((Response.ModuleManagerVersion & 0xFF00) >> 8),
				                     (byte)(Response.ModuleManagerVersion & 0xFF));
			}
		}

        [System.Obsolete("This property is provided for FCS posting. Use this.EnergyConfigurations instead.")]
        public ulong EnergyConfigurationsRaw
        {
            get
            {
                // Each configuration becomes one byte and the order is reversed, then bytes 0–3
                // form the high word and bytes 4–7 the low word. The last configuration therefore
                // lands in the most significant byte.
                var uints = Response.EnergyConfigurations.Select(energyConfig => (byte)energyConfig).Reverse().ToArray();
                return ((ulong)uints.UInt32FromBigEndianBytes(0) << 32) | uints.UInt32FromBigEndianBytes(4);
            }
        }

        public ReadOnlyCollection<CBEnergyType> EnergyConfigurations { get; }

        [System.Obsolete("This property is provided for FCS posting. Use this.DemandConfigurations instead.")]
        public uint DemandConfigurationsRaw
        {
            get
            {
                var uints = Response.DemandConfigurations.Select(demandConfig => (byte)demandConfig).Reverse().ToArray();
                // Only the first three bytes of the reversed list are used; configurations [1, 2,
                // 3] become 0x030201.
                return uints.TwentyFourBitUInt32FromBigEndianBytes(0);
            }
        }

        public ReadOnlyCollection<CBEnergyType> DemandConfigurations { get; }

        [System.Obsolete("This property is provided for FCS posting. Use this.LoadProfileConfigurations instead.")]
        public ulong LoadProfileConfigurationsRaw
        {
            get
            {
                var uints = Response.LoadProfileConfigurations.Select(loadProfileConfig => (byte)loadProfileConfig).Reverse().ToArray();
                // Packed like EnergyConfigurationsRaw, with the last configuration in the most
                // significant byte.
                return ((ulong)uints.UInt32FromBigEndianBytes(0) << 32) | uints.UInt32FromBigEndianBytes(4);
            }
        }

        public ReadOnlyCollection<CBEnergyType> LoadProfileConfigurations { get; }

        public int CoincidentDemandPowerFactor { get { return Response.SignedCoincidentDemandPowerFactor; } }

        /// <summary>
        /// Returns the command sequence number carried in the response packet.
        /// </summary>
        public override byte SequenceNumber
        {
            get { return Response.CommandSeqNum; }
        }
    }
}
