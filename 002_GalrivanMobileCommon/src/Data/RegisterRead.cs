/*
 * A data record of route and session identifiers, firmware versions, demand, energy and
 * load-profile configuration slots, and event counters. Each public property wraps a private
 * backing field, and every setter except UpdatedAtTicksForTransport passes that field by reference
 * to Set with the property's name, so writes share one path. RouteId, MeterSessionId and
 * MeterSessionAdvAMRId carry non-unique SQLite indexes. The request-received time is stored only
 * as a tick-count string, with a nullable DateTime view over it that SQLite skips. No member
 * derives one value from another, so the caller must set each related value itself.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Radio.SRead;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Under sqlite-net mapping, each public read/write property below becomes a column unless it
    /// is marked [Ignore]. Only RequestReceivedDateTimeUTC and UpdatedAtTicksForTransport are
    /// excluded that way.
    /// </summary>
    public class RegisterRead : AzureTableEntityBase, ITwoWayRequest, IRouteTableExtended
    {
        /// <summary>
        /// Backing fields for the three indexed identifiers. They start as null, and nothing in
        /// this class fills them.
        /// </summary>
        private string m_RouteId;
        private string m_meterSessionId;
        private string m_meterSessionAdvAMRId;

        /// <summary>
        /// Each numeric firmware version sits next to a separate string field, such as
        /// m_CommunicationsFirmwareVersionString. Setting the number never updates the string, and
        /// setting the string never updates the number.
        /// </summary>
        private uint m_ChoiceConnectCommsFWVersion;

        private string m_CommunicationsFirmwareVersionString;

        private ushort m_CoincidentDemandPowerFactor;

        private uint m_CommsBootloaderFWVersion;

        private string m_BootLoaderVersionString;

        private uint m_CommsModuleManagerFWVersion;

        private string m_CommsModuleManagerFWVersionString;

        private uint m_DemandConfiguration;

        /// <summary>
        /// Three demand slots of type CBEnergyType, kept apart from the uint m_DemandConfiguration.
        /// Writing one does not change the others.
        /// </summary>
        private CBEnergyType m_DemandConfigurations1;

        private CBEnergyType m_DemandConfigurations2;

        private CBEnergyType m_DemandConfigurations3;

        /// <summary>
        /// The string form and the eight numbered CBEnergyType slots are stored independently. A
        /// change to one needs an explicit write to the others if they must agree.
        /// </summary>
        private string m_EnergyConfiguration;

        private CBEnergyType m_EnergyConfiguration1;

        private CBEnergyType m_EnergyConfiguration2;

        private CBEnergyType m_EnergyConfiguration3;

        private CBEnergyType m_EnergyConfiguration4;

        private CBEnergyType m_EnergyConfiguration5;

        private CBEnergyType m_EnergyConfiguration6;

        private CBEnergyType m_EnergyConfiguration7;

        private CBEnergyType m_EnergyConfiguration8;

        /// <summary>
        /// The int and DateTime forms of the last outage time are two unrelated fields. Neither
        /// property converts into the other, so they can disagree unless the caller sets both.
        /// </summary>
        private int m_LastPowerOutageDateTime;

        private DateTime m_LastPowerOutageDateTimeformat;

        /// <summary>
        /// Load-profile settings follow the energy layout: one string plus eight numbered
        /// CBEnergyType slots, none derived from another.
        /// </summary>
        private string m_LoadProfileConfiguration;

        private CBEnergyType m_LoadProfileConfiguration1;

        private CBEnergyType m_LoadProfileConfiguration2;

        private CBEnergyType m_LoadProfileConfiguration3;

        private CBEnergyType m_LoadProfileConfiguration4;

        private CBEnergyType m_LoadProfileConfiguration5;

        private CBEnergyType m_LoadProfileConfiguration6;

        private CBEnergyType m_LoadProfileConfiguration7;

        private CBEnergyType m_LoadProfileConfiguration8;

        /// <summary>
        /// Counters stored as byte can only hold 0 to 255. Any clamping or wrapping of larger
        /// counts happens before the setter, not here.
        /// </summary>
        private byte m_NumberOfInversionTampers;

        private byte m_NumberOfMagneticTampers;

        private int m_NumberOfMinutesOnBattery;

        private byte m_NumberOfPowerOutages;

        private byte m_NumberOfRemovalTampers;

        private byte m_NumberOfResetDemands;

        private string m_ReadItemListID;

        private uint m_RegisterFWVersion;

        private string m_RegisterFWVersionString;

        private uint m_RFLANFWVersion;

        private string m_RFLANFWVersionString;
        /// <summary>
        /// These threshold counters and m_NumberOfMinutesOnBattery are int, so their range is that
        /// of a signed 32-bit value, unlike the byte counters.
        /// </summary>
        private int m_RMSAboveHighThresholdCount;
        private int m_RMSBelowLowThresholdCount;
        private byte m_ServiceSwitchStatus;
        private int m_VoltHourAboveHighThresholdCount;
        private int m_VoltHourBelowLowThresholdCount;

        /// <summary>
        /// Non-unique index: many records may share one RouteId. The index speeds filtering by
        /// route without forbidding duplicates.
        /// </summary>
        [Indexed(Unique = false)]
        public string RouteId
        {
            get { return m_RouteId; }
            set
            {
                // The name passed to Set is a literal string and must equal the property name.
                // Renaming the property without editing this string leaves them mismatched.
                Set(ref m_RouteId, value, "RouteId");
            }
        }

        /// <summary>
        /// Also non-unique, so several records may belong to the same meter session.
        /// </summary>
        [Indexed(Unique = false)]
        public string MeterSessionId
        {
            get { return m_meterSessionId; }
            set
            {
                Set(ref m_meterSessionId, value, "MeterSessionId");
            }
        }

        /// <summary>
        /// Third indexed identifier, also allowing duplicates. Nothing here links it to
        /// MeterSessionId.
        /// </summary>
        [Indexed(Unique = false)]
        public string MeterSessionAdvAMRId
        {
            get { return m_meterSessionAdvAMRId; }
            set
            {
                Set(ref m_meterSessionAdvAMRId, value, "MeterSessionAdvAMRId");
            }
        }

        /// <summary>
        /// Numeric version with no string counterpart of matching name in this class.
        /// CommunicationsFirmwareVersionString below is stored separately.
        /// </summary>
        public uint ChoiceConnectCommsFWVersion
        {
            get { return m_ChoiceConnectCommsFWVersion; }
            set
            {
                Set(ref m_ChoiceConnectCommsFWVersion, value, "ChoiceConnectCommsFWVersion");
            }
        }

        public string CommunicationsFirmwareVersionString
        {
            get { return m_CommunicationsFirmwareVersionString; }
            set
            {
                Set(ref m_CommunicationsFirmwareVersionString, value, "CommunicationsFirmwareVersionString");
            }
        }

        /// <summary>
        /// Stored as ushort, so the accepted range is 0 to 65535 with no scaling applied here.
        /// </summary>
        public ushort CoincidentDemandPowerFactor
        {
            get { return m_CoincidentDemandPowerFactor; }
            set
            {
                Set(ref m_CoincidentDemandPowerFactor, value, "CoincidentDemandPowerFactor");
            }
        }

        public uint CommsBootloaderFWVersion
        {
            get { return m_CommsBootloaderFWVersion; }
            set
            {
                Set(ref m_CommsBootloaderFWVersion, value, "CommsBootloaderFWVersion");
            }
        }

        public string BootLoaderVersionString
        {
            get { return m_BootLoaderVersionString; }
            set
            {
                Set(ref m_BootLoaderVersionString, value, "BootLoaderVersionString");
            }
        }

        public uint CommsModuleManagerFWVersion
        {
            get { return m_CommsModuleManagerFWVersion; }
            set
            {
                Set(ref m_CommsModuleManagerFWVersion, value, "CommsModuleManagerFWVersion");
            }
        }

        public string CommsModuleManagerFWVersionString
        {
            get { return m_CommsModuleManagerFWVersionString; }
            set
            {
                Set(ref m_CommsModuleManagerFWVersionString, value, "CommsModuleManagerFWVersionString");
            }
        }

        /// <summary>
        /// A single uint, independent of the three DemandConfigurations slots that follow.
        /// </summary>
        public uint DemandConfiguration
        {
            get { return m_DemandConfiguration; }
            set
            {
                Set(ref m_DemandConfiguration, value, "DemandConfiguration");
            }
        }

        public CBEnergyType DemandConfigurations1
        {
            get { return m_DemandConfigurations1; }
            set
            {
                Set(ref m_DemandConfigurations1, value, "DemandConfigurations1");
            }
        }

        public CBEnergyType DemandConfigurations2
        {
            get { return m_DemandConfigurations2; }
            set
            {
                Set(ref m_DemandConfigurations2, value, "DemandConfigurations2");
            }
        }

        public CBEnergyType DemandConfigurations3
        {
            get { return m_DemandConfigurations3; }
            set
            {
                Set(ref m_DemandConfigurations3, value, "DemandConfigurations3");
            }
        }

        public string EnergyConfiguration
        {
            get { return m_EnergyConfiguration; }
            set
            {
                Set(ref m_EnergyConfiguration, value, "EnergyConfiguration");
            }
        }

        public CBEnergyType EnergyConfiguration1
        {
            get { return m_EnergyConfiguration1; }
            set
            {
                Set(ref m_EnergyConfiguration1, value, "EnergyConfiguration1");
            }
        }

        public CBEnergyType EnergyConfiguration2
        {
            get { return m_EnergyConfiguration2; }
            set
            {
                Set(ref m_EnergyConfiguration2, value, "EnergyConfiguration2");
            }
        }

        public CBEnergyType EnergyConfiguration3
        {
            get { return m_EnergyConfiguration3; }
            set
            {
                Set(ref m_EnergyConfiguration3, value, "EnergyConfiguration3");
            }
        }

        public CBEnergyType EnergyConfiguration4
        {
            get { return m_EnergyConfiguration4; }
            set
            {
                Set(ref m_EnergyConfiguration4, value, "EnergyConfiguration4");
            }
        }

        public CBEnergyType EnergyConfiguration5
        {
            get { return m_EnergyConfiguration5; }
            set
            {
                Set(ref m_EnergyConfiguration5, value, "EnergyConfiguration5");
            }
        }

        public CBEnergyType EnergyConfiguration6
        {
            get { return m_EnergyConfiguration6; }
            set
            {
                Set(ref m_EnergyConfiguration6, value, "EnergyConfiguration6");
            }
        }

        public CBEnergyType EnergyConfiguration7
        {
            get { return m_EnergyConfiguration7; }
            set
            {
                Set(ref m_EnergyConfiguration7, value, "EnergyConfiguration7");
            }
        }

        public CBEnergyType EnergyConfiguration8
        {
            get { return m_EnergyConfiguration8; }
            set
            {
                Set(ref m_EnergyConfiguration8, value, "EnergyConfiguration8");
            }
        }

        /// <summary>
        /// Int form of the outage time. Assigning it leaves LastPowerOutageDateTimeformat
        /// unchanged.
        /// </summary>
        public int LastPowerOutageDateTime
        {
            get { return m_LastPowerOutageDateTime; }
            set
            {
                Set(ref m_LastPowerOutageDateTime, value, "LastPowerOutageDateTime");
            }
        }

        /// <summary>
        /// DateTime form of the outage time, set separately from the int above.
        /// </summary>
        public DateTime LastPowerOutageDateTimeformat
        {
            get { return m_LastPowerOutageDateTimeformat; }
            set
            {
                Set(ref m_LastPowerOutageDateTimeformat, value, "LastPowerOutageDateTimeformat");
            }
        }

        public string LoadProfileConfiguration
        {
            get { return m_LoadProfileConfiguration; }
            set
            {
                Set(ref m_LoadProfileConfiguration, value, "LoadProfileConfiguration");
            }
        }

        public CBEnergyType LoadProfileConfiguration1
        {
            get { return m_LoadProfileConfiguration1; }
            set
            {
                Set(ref m_LoadProfileConfiguration1, value, "LoadProfileConfiguration1");
            }
        }

        public CBEnergyType LoadProfileConfiguration2
        {
            get { return m_LoadProfileConfiguration2; }
            set
            {
                Set(ref m_LoadProfileConfiguration2, value, "LoadProfileConfiguration2");
            }
        }

        public CBEnergyType LoadProfileConfiguration3
        {
            get { return m_LoadProfileConfiguration3; }
            set
            {
                Set(ref m_LoadProfileConfiguration3, value, "LoadProfileConfiguration3");
            }
        }

        public CBEnergyType LoadProfileConfiguration4
        {
            get { return m_LoadProfileConfiguration4; }
            set
            {
                Set(ref m_LoadProfileConfiguration4, value, "LoadProfileConfiguration4");
            }
        }

        public CBEnergyType LoadProfileConfiguration5
        {
            get { return m_LoadProfileConfiguration5; }
            set
            {
                Set(ref m_LoadProfileConfiguration5, value, "LoadProfileConfiguration5");
            }
        }

        public CBEnergyType LoadProfileConfiguration6
        {
            get { return m_LoadProfileConfiguration6; }
            set
            {
                Set(ref m_LoadProfileConfiguration6, value, "LoadProfileConfiguration6");
            }
        }

        public CBEnergyType LoadProfileConfiguration7
        {
            get { return m_LoadProfileConfiguration7; }
            set
            {
                Set(ref m_LoadProfileConfiguration7, value, "LoadProfileConfiguration7");
            }
        }

        public CBEnergyType LoadProfileConfiguration8
        {
            get { return m_LoadProfileConfiguration8; }
            set
            {
                Set(ref m_LoadProfileConfiguration8, value, "LoadProfileConfiguration8");
            }
        }

        /// <summary>
        /// Byte-typed like the other tamper, outage and reset counters, so values above 255 cannot
        /// be stored.
        /// </summary>
        public byte NumberOfInversionTampers
        {
            get { return m_NumberOfInversionTampers; }
            set
            {
                Set(ref m_NumberOfInversionTampers, value, "NumberOfInversionTampers");
            }
        }

        public byte NumberOfMagneticTampers
        {
            get { return m_NumberOfMagneticTampers; }
            set
            {
                Set(ref m_NumberOfMagneticTampers, value, "NumberOfMagneticTampers");
            }
        }

        /// <summary>
        /// Unlike the neighbouring counters this one is int, so it is not limited to 255.
        /// </summary>
        public int NumberOfMinutesOnBattery
        {
            get { return m_NumberOfMinutesOnBattery; }
            set
            {
                Set(ref m_NumberOfMinutesOnBattery, value, "NumberOfMinutesOnBattery");
            }
        }

        public byte NumberOfPowerOutages
        {
            get { return m_NumberOfPowerOutages; }
            set
            {
                Set(ref m_NumberOfPowerOutages, value, "NumberOfPowerOutages");
            }
        }

        public byte NumberOfRemovalTampers
        {
            get { return m_NumberOfRemovalTampers; }
            set
            {
                Set(ref m_NumberOfRemovalTampers, value, "NumberOfRemovalTampers");
            }
        }

        public byte NumberOfResetDemands
        {
            get { return m_NumberOfResetDemands; }
            set
            {
                Set(ref m_NumberOfResetDemands, value, "NumberOfResetDemands");
            }
        }

        public string ReadItemListID
        {
            get { return m_ReadItemListID; }
            set
            {
                Set(ref m_ReadItemListID, value, "ReadItemListID");
            }
        }

        public uint RegisterFWVersion
        {
            get { return m_RegisterFWVersion; }
            set
            {
                Set(ref m_RegisterFWVersion, value, "RegisterFWVersion");
            }
        }

        /// <summary>
        /// The property name differs from its field, m_RegisterFWVersionString. Set receives the
        /// property name, not the field name.
        /// </summary>
        public string RegisterFirmwareVersionString
        {
            get { return m_RegisterFWVersionString; }
            set
            {
                Set(ref m_RegisterFWVersionString, value, "RegisterFirmwareVersionString");
            }
        }

        public uint RFLANFWVersion
        {
            get { return m_RFLANFWVersion; }
            set
            {
                Set(ref m_RFLANFWVersion, value, "RFLANFWVersion");
            }
        }

        /// <summary>
        /// Same pattern: the field is m_RFLANFWVersionString, but the name passed to Set is the
        /// longer property name.
        /// </summary>
        public string RadioFrequencyLANFirmwareVersionString
        {
            get { return m_RFLANFWVersionString; }
            set
            {
                Set(ref m_RFLANFWVersionString, value, "RadioFrequencyLANFirmwareVersionString");
            }
        }

        public int RMSAboveHighThresholdCount
        {
            get { return m_RMSAboveHighThresholdCount; }
            set
            {
                Set(ref m_RMSAboveHighThresholdCount, value, "RMSAboveHighThresholdCount");
            }
        }

        public int RMSBelowLowThresholdCount
        {
            get { return m_RMSBelowLowThresholdCount; }
            set
            {
                Set(ref m_RMSBelowLowThresholdCount, value, "RMSBelowLowThresholdCount");
            }
        }

        /// <summary>
        /// Raw byte status. No values are interpreted or validated in this class.
        /// </summary>
        public byte ServiceSwitchStatus
        {
            get { return m_ServiceSwitchStatus; }
            set
            {
                Set(ref m_ServiceSwitchStatus, value, "ServiceSwitchStatus");
            }
        }

        public int VoltHourAboveHighThresholdCount
        {
            get { return m_VoltHourAboveHighThresholdCount; }
            set
            {
                Set(ref m_VoltHourAboveHighThresholdCount, value, "VoltHourAboveHighThresholdCount");
            }
        }
        /// <summary>
        /// Last of the Set-backed counters. The members after it handle the request time and the
        /// transport ticks string.
        /// </summary>
        public int VoltHourBelowLowThresholdCount
        {
            get { return m_VoltHourBelowLowThresholdCount; }
            set
            {
                Set(ref m_VoltHourBelowLowThresholdCount, value, "VoltHourBelowLowThresholdCount");
            }
        }

        /// <summary>
        /// Excluded from the SQLite table. This is a computed view, and the stored column is
        /// RequestReceivedDateTimeTicks.
        /// </summary>
        [Ignore]
        public DateTime? RequestReceivedDateTimeUTC
        {
            get
            {

                // Reads are converted fresh from the stored tick string on every access. No
                // DateTime is cached.
                return TickStringToDateTime(RequestReceivedDateTimeTicks);
            }
            set
            {
                // Assigning null does nothing: the previous tick string stays, so this property
                // cannot clear the stored time.
                if(value.HasValue)
                {
                    // Stores DateTime.Ticks as a decimal string. For example, a value whose Ticks
                    // is 630000000000000000 becomes the string "630000000000000000". Writing
                    // through the property, not the field, sends the change through Set.
                    RequestReceivedDateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }

        /// <summary>
        /// The persisted column for the request time. It is a string, so any text assigned directly
        /// is stored as-is and only interpreted when read back through RequestReceivedDateTimeUTC.
        /// </summary>
        public string RequestReceivedDateTimeTicks
        {
            get
            {
                return m_RequestReceivedDateTimeTicks;
            }
            set
            {
                // Uses nameof, so this name stays in step with the property if it is renamed,
                // unlike the string literals above.
                Set(ref m_RequestReceivedDateTimeTicks, value, nameof(RequestReceivedDateTimeTicks));
            }
        }

        private string m_RequestReceivedDateTimeTicks;
        /// <summary>
        /// Excluded from the SQLite table, so its value is not persisted with the record.
        /// </summary>
        [Ignore]
        public string UpdatedAtTicksForTransport
        {
            get
            {
                return m_UpdatedAtTicksForTransport;
            }
            set
            {
                // Assigns the field directly and skips Set, so writes here take a different path
                // from every other setter.
                m_UpdatedAtTicksForTransport = value;
            }
        }

        private string m_UpdatedAtTicksForTransport;
    }
}
