/*
 * Serializes a register read-meter-data response. It writes a header chosen by IsSecureFormat and
 * the packed endpoint type and id. Then comes a long fixed-order block of counters, statuses,
 * 24-bit firmware versions and configuration bytes taken from the public fields. The zero
 * integrity fields and the diagnostic trailer close it. The secure header also carries a 32-bit
 * time reference and a 16-bit 2 after the id. The field order in BuildPacketData is the wire
 * order, so reordering or resizing a field shifts every later byte.
 */
using System;

using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class RegisterCB2ReadMeterDataPacketBuilder :
        PacketBuilder<RegisterCB2ReadMeterDataResponsePacket>
    {
        const UInt16 UndefinedValue = 0xFFFF;

        public RegisterCB2ReadMeterDataPacketBuilder()
        {
        }

        public RegisterCB2ReadMeterDataPacketBuilder(EndpointType endpointType, byte subtype)
            : base(endpointType, subtype) { }

        #region Properties
        public DeviceClass EndpointDeviceClass;

        public CB2ReadMeterDataSubCommand SubCommand;

        public Byte NumberOfDemandResets;

        public Byte NumberOfPowerOutages;

        public Byte NumberOfRemovalTampers;

        public Byte NumberOfInversionTampers;

        public Byte NumberOfMagneticTampers;

        public UInt16 CoincidentDemandPowerFactor;

        public Byte ServiceSwitchStatus;

        /// <summary>
        /// Written as a raw big-endian 32-bit value, not through the time-reference helpers, so
        /// DateTime conversion does not apply.
        /// </summary>
        public UInt32 LastPowerOutageDateTime;

        public UInt16 NumberOfRMSBelowLow;

        public UInt16 NumberOfRMSAboveHigh;

        public UInt16 NumberOfLowVoltHours;

        public UInt16 NumberOfHighVoltHours;

        public UInt32 NumberOfMinutesOnBattery;

        /// <summary>
        /// Only the low 24 bits are written, as for the other four version fields.
        /// </summary>
        public UInt32 RegisterFirmwareVersion;

        public UInt32 RadioFrequencyLANFirmwareVersion;

        public UInt32 CommunicationsFirmwareVersion;

        public UInt32 BootLoaderVersion;

        public UInt32 ModuleManagerVersion;

        /// <summary>
        /// The three configuration arrays are written in full, one byte per entry, in the order
        /// energy, demand, load profile (8 + 3 + 8 = 19 bytes by default). Assigning an array of
        /// another length changes the packet size.
        /// </summary>
        public CBEnergyType[] EnergyConfigurations = new CBEnergyType[8];

        public CBEnergyType[] DemandConfigurations = new CBEnergyType[3];

        public CBEnergyType[] LoadProfileConfigurations = new CBEnergyType[8];
        #endregion

        protected override void BuildPacketData(PacketBuilder<RegisterCB2ReadMeterDataResponsePacket> builder)
        {
            // build packet body
            if (IsSecureFormat)
            {
                builder.Append(new byte[] { 0x64, 0x98, 0x5D, 0x54, 0xCB, 0x34 }).
                    AppendEndpointType(EndpointType, Subtype).
                    AppendEndpointId(EndpointId).AppendTimeReference32(EndpointTime).
                    Append((UInt16)2);
            }
            else
            {
                builder.Append(new byte[] { 0x5A, 0x82, 0x1D, 0x4A, 0xB3, 0x34 }).
                    AppendEndpointType(EndpointType, Subtype).
                    AppendEndpointId(EndpointId);
            }
            // The sub-command byte is always 6 here, and coincident demand is a 16-bit zero. The
            // multi-byte counters, power factor and minutes on battery go out big-endian. Each
            // firmware version is written as bits 16-23 followed by its low 16 bits, so 0x010203
            // gives 01 02 03.
            builder.Append((byte)EndpointDeviceClass). // EndpointDeviceClass
                Append((byte)6). // SubCommand
                Append(NumberOfDemandResets).
                Append(NumberOfPowerOutages).
                Append(NumberOfRemovalTampers).
                Append(NumberOfInversionTampers).
                Append((UInt16)0). // CoincidentDemandPower
                Append(CoincidentDemandPowerFactor).
                Append(ServiceSwitchStatus).
                Append(LastPowerOutageDateTime).
                Append(NumberOfRMSBelowLow).
                Append(NumberOfRMSAboveHigh).
                Append(NumberOfLowVoltHours).
                Append(NumberOfHighVoltHours).
                Append(NumberOfMinutesOnBattery).
                Append((byte)(RegisterFirmwareVersion >> 16)).
                Append((UInt16)RegisterFirmwareVersion).
                Append((byte)(RadioFrequencyLANFirmwareVersion >> 16)).
                Append((UInt16)RadioFrequencyLANFirmwareVersion).
                Append((byte)(CommunicationsFirmwareVersion >> 16)).
                Append((UInt16)CommunicationsFirmwareVersion).
                Append((byte)(BootLoaderVersion >> 16)).
                Append((UInt16)BootLoaderVersion).
                Append((byte)(ModuleManagerVersion >> 16)).
                Append((UInt16)ModuleManagerVersion);
            for (int i = 0; i < EnergyConfigurations.Length; i++)
            {
                builder.Append((byte)EnergyConfigurations[i]);
            }
            for (int i = 0; i < DemandConfigurations.Length; i++)
            {
                builder.Append((byte)DemandConfigurations[i]);
            }
            for (int i = 0; i < LoadProfileConfigurations.Length; i++)
            {
                builder.Append((byte)LoadProfileConfigurations[i]);
            }
            // The magnetic tamper count comes after the configuration bytes rather than alongside
            // the other tamper counters.
            builder.Append((byte)NumberOfMagneticTampers);


            if (IsSecureFormat)
            {
                // The secure layout carries the 4-byte CBC-MAC placeholder ahead of the CRCs.
                builder.AppendCbcMac();
            }


            // Both layouts end with four zero bytes for the CRC-32, two for the CRC-16 and the
            // 12-byte diagnostic trailer.
            builder.AppendCrc32().AppendCrc16().AppendDiagnosticData();
        }

        protected override RegisterCB2ReadMeterDataResponsePacket BuildPacket(Byte[] packetData)
        {
            return new RegisterCB2ReadMeterDataResponsePacket(packetData);
        }
    }
}
