using System;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;

namespace Galrivan.Mobile.Common.Data {
    /// <summary>
    /// Optical read.
    /// </summary>
    public class OpticalRead : AzureTableEntityBase, IRouteTable {
        /// <summary>
        /// Starts at -1 rather than the default 0, so a record whose offset was never set can be
        /// told apart from data that starts at offset 0.
        /// </summary>
        long m_IDRDataOffset = -1;

        /// <summary>
        /// Gets or sets the route id.
        /// </summary>
        /// <value>The route id.</value>
        public string RouteId {
            get { return m_RouteId; }
            set { Set(ref m_RouteId, value, "RouteId"); }
        }

        /// <summary>
        /// Gets or sets the meter id.
        /// </summary>
        /// <value>The meter id.</value>
        public string MeterId {
            get { return m_MeterId; }
            set { Set(ref m_MeterId, value, "MeterId"); }
        }

        /// <summary>
        /// Gets or sets the meter session id.
        /// </summary>
        /// <value>The meter session id.</value>
        public string MeterSessionId {
            get { return m_MeterSessionId; }
            set { Set(ref m_MeterSessionId, value, "MeterSessionId"); }
        }

        /// <summary>
        /// Gets or sets the input recorder id.
        /// </summary>
        /// <value>The input recorder id.</value>
        public string InputRecorderId {
            get { return m_InputRecorderId; }
            set { Set(ref m_InputRecorderId, value, "InputRecorderId"); }
        }

        /// <summary>
        /// Gets or sets the input device id.
        /// </summary>
        /// <value>The input device id.</value>
        public string InputDeviceId {
            get { return m_InputDeviceId; }
            set { Set(ref m_InputDeviceId, value, "InputDeviceId"); }
        }

        /// <summary>
        /// Gets or sets the meter config id.
        /// </summary>
        /// <value>The meter config id.</value>
        public string MeterConfigId {
            get { return m_MeterConfigId; }
            set { Set(ref m_MeterConfigId, value, "MeterConfigId"); }
        }

        /// <summary>
        /// Gets or sets the TIM name.
        /// </summary>
        /// <value>The TIM name.</value>
        public string TIMName {
            get { return m_TIMName; }
            set { Set(ref m_TIMName, value, "TIMName"); }
        }

        /// <summary>
        /// Gets or sets the TIM name returned.
        /// </summary>
        /// <value>The TIM name returned.</value>
        public string TIMNameReturned {
            get { return m_TIMNameReturned; }
            set { Set(ref m_TIMNameReturned, value, "TIMNameReturned"); }
        }

        /// <summary>
        /// Gets or sets the MT password.
        /// </summary>
        /// <value>The password.</value>
        public string Password {
            // The value is stored and notified like every other property here; nothing in this
            // class masks or transforms it.
            get { return m_Password; }
            set { Set(ref m_Password, value, "Password"); }
        }

        /// <summary>
        /// Gets or sets the meter Id mismatch indicator.
        /// </summary>
        /// <value>The meter Id mismatch indicator.</value>
        public int MeterIdMismatchIndicator {
            get { return m_MeterIdMismatchIndicator; }
            set { Set(ref m_MeterIdMismatchIndicator, value, "MeterIdMismatchIndicator"); }
        }

        /// <summary>
        /// Gets or sets the daisy chain flag.
        /// </summary>
        /// <value>The daisy chain flag.</value>
        public bool DaisyChainFlag {
            get { return m_DaisyChainFlag; }
            set { Set(ref m_DaisyChainFlag, value, "DaisyChainFlag"); }
        }

        /// <summary>
        /// Gets or sets the daylight saving time flag.
        /// </summary>
        /// <value>The daylight saving time flag.</value>
        public bool DaylightSavingTimeFlag {
            get { return m_DaylightSavingTimeFlag; }
            set { Set(ref m_DaylightSavingTimeFlag, value, "DaylightSavingTimeFlag"); }
        }

        /// <summary>
        /// Gets or sets the communication address.
        /// </summary>
        /// <value>The communication address.</value>
        public string CommunicationAddress {
            get { return m_CommunicationAddress; }
            set { Set(ref m_CommunicationAddress, value, "CommunicationAddress"); }
        }

        /// <summary>
        /// Gets or sets the time zone adjust.
        /// </summary>
        /// <value>The time zone adjust.</value>
        public int TimeZoneAdjust {
            get { return m_TimeZoneAdjust; }
            set { Set(ref m_TimeZoneAdjust, value, "TimeZoneAdjust"); }
        }

        /// <summary>
        /// Gets or sets the read load profile indicator.
        /// </summary>
        /// <value>The read load profie indicator.</value>
        public LoadProfileType ReadLoadProfieIndicator {
            get { return m_ReadLoadProfileIndicator; }
            set { Set(ref m_ReadLoadProfileIndicator, value, "ReadLoadProfieIndicator"); }
        }

        /// <summary>
        /// Gets or sets the visual read flag.
        /// </summary>
        /// <value>The visual read flag.</value>
        public bool VisualReadFlag {
            get { return m_VisualReadFlag; }
            set { Set(ref m_VisualReadFlag, value, "VisualReadFlag"); }
        }

        /// <summary>
        /// Gets or sets the TOU register read flag.
        /// </summary>
        /// <value>The TOU register read flag.</value>
        public bool TOURegisterReadFlag {
            get { return m_TOURegisterReadFlag; }
            set { Set(ref m_TOURegisterReadFlag, value, "TOURegisterReadFlag"); }
        }

        /// <summary>
        /// Gets or sets the TOU read item list id.
        /// </summary>
        /// <value>The TOU read item list id.</value>
        public string TOUReadItemListId {
            get { return m_TOUReadItemListId; }
            set { Set(ref m_TOUReadItemListId, value, "TOUReadItemListId"); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance status check flag.
        /// </summary>
        /// <value><c>true</c> if status check flag; otherwise, <c>false</c>.</value>
        public bool StatusCheckFlag {
            get { return m_StatusCheckFlag; }
            set { Set(ref m_StatusCheckFlag, value, "StatusCheckFlag"); }
        }

        /// <summary>
        /// Gets or sets the auto set time flag.
        /// </summary>
        /// <value>The auto set time flag.</value>
        public bool AutoSetTimeFlag {
            get { return m_AutoSetTimeFlag; }
            set { Set(ref m_AutoSetTimeFlag, value, "AutoSetTimeFlag"); }
        }

        /// <summary>
        /// Gets or sets the encoder flag.
        /// </summary>
        /// <value>The encoder flag.</value>
        public bool EncoderFlag {
            get { return m_EncoderFlag; }
            set { Set(ref m_EncoderFlag, value, "EncoderFlag"); }
        }

        /// <summary>
        /// Gets or sets the type of the encoder.
        /// </summary>
        /// <value>The type of the encoder.</value>
        public string EncoderType {
            get { return m_EncoderType; }
            set { Set(ref m_EncoderType, value, "EncoderType"); }
        }

        /// <summary>
        /// Gets or sets the TIM config file name.
        /// </summary>
        /// <value>The TIM config file name.</value>
        public string TIMConfigFileName {
            get { return m_TIMConfigFileName; }
            set { Set(ref m_TIMConfigFileName, value, "TIMConfigFileName"); }
        }

        /// <summary>
        /// Gets or sets the number of channels.
        /// </summary>
        /// <value>The number of channels.</value>
        public int NumberOfChannels {
            get { return m_NumberOfChannels; }
            set { Set(ref m_NumberOfChannels, value, "NumberOfChannels"); }
        }

        /// <summary>
        /// Gets or sets the number of channels returned.
        /// </summary>
        /// <value>The number of channels returned.</value>
        public int NumberOfChannelsReturned {
            get { return m_NumberOfChannelsReturned; }
            set { Set(ref m_NumberOfChannelsReturned, value, "NumberOfChannelsReturned"); }
        }

        /// <summary>
        /// Gets or sets the last load profile read date time.
        /// </summary>
        /// <value>The last load profile read date time.</value>
        public DateTime? LastLoadProfileReadDateTime {
            get { return m_LastLoadProfileReadDateTime; }
            set { Set(ref m_LastLoadProfileReadDateTime, value, "LastLoadProfileReadDateTime"); }
        }

        /// <summary>
        /// Gets or sets the rate ID mis match flag.
        /// </summary>
        /// <value>The rate ID mis match flag.</value>
        public bool RateIDMisMatchFlag {
            get { return m_RateIDMisMatchFlag; }
            set { Set(ref m_RateIDMisMatchFlag, value, "RateIDMisMatchFlag"); }
        }

        /// <summary>
        /// Gets or sets the rate id.
        /// </summary>
        /// <value>The rate id.</value>
        public string RateId {
            get { return m_RateId; }
            set { Set(ref m_RateId, value, "RateId"); }
        }

        /// <summary>
        /// Gets or sets the TIM local data.
        /// </summary>
        /// <value>The TIM local data.</value>
        public byte[] TIMLocalData {
            get { return m_TIMLocalData; }
            set { Set(ref m_TIMLocalData, value, "TIMLocalData"); }
        }

        /// <summary>
        /// Gets or sets the output recorder id.
        /// </summary>
        /// <value>The output recorder id.</value>
        public string OutputRecorderId {
            get { return m_OutputRecorderId; }
            set { Set(ref m_OutputRecorderId, value, "OutputRecorderId"); }
        }

        /// <summary>
        /// Gets or sets the expected device id.
        /// </summary>
        /// <value>The expected device id.</value>
        public string ExpectedDeviceId {
            get { return m_ExpectedDeviceId; }
            set { Set(ref m_ExpectedDeviceId, value, "ExpectedDeviceId"); }
        }

        /// <summary>
        /// Gets or sets the output device id.
        /// </summary>
        /// <value>The output device id.</value>
        public string OutputDeviceId {
            get { return m_OutputDeviceId; }
            set { Set(ref m_OutputDeviceId, value, "OutputDeviceId"); }
        }

        /// <summary>
        /// Gets or sets the local setup return code.
        /// </summary>
        /// <value>The local setup return code.</value>
        public string LocalSetupReturnCode {
            get { return m_LocalSetupReturnCode; }
            set { Set(ref m_LocalSetupReturnCode, value, "LocalSetupReturnCode"); }
        }

        /// <summary>
        /// Gets or sets the open return code.
        /// </summary>
        /// <value>The open return code.</value>
        public string OpenReturnCode {
            get { return m_OpenReturnCode; }
            set { Set(ref m_OpenReturnCode, value, "OpenReturnCode"); }
        }

        /// <summary>
        /// Gets or sets the status check return code.
        /// </summary>
        /// <value>The status check return code.</value>
        public string StatusCheckReturnCode {
            get { return m_StatusCheckReturnCode; }
            set { Set(ref m_StatusCheckReturnCode, value, "StatusCheckReturnCode"); }
        }

        /// <summary>
        /// Gets or sets the read load profile return code.
        /// </summary>
        /// <value>The read load profile return code.</value>
        public string ReadLoadProfileReturnCode {
            get { return m_ReadLoadProfileReturnCode; }
            set { Set(ref m_ReadLoadProfileReturnCode, value, "ReadLoadProfileReturnCode"); }
        }

        /// <summary>
        /// Gets or sets the TOU register read return code.
        /// </summary>
        /// <value>The TOU register read return code.</value>
        public string TOURegisterReadReturnCode {
            get { return m_TOURegisterReadReturnCode; }
            set { Set(ref m_TOURegisterReadReturnCode, value, "TOURegisterReadReturnCode"); }
        }

        /// <summary>
        /// Gets or sets the reset demand return code.
        /// </summary>
        /// <value>The reset demand return code.</value>
        public string ResetDemandReturnCode {
            get { return m_ResetDemandReturnCode; }
            set { Set(ref m_ResetDemandReturnCode, value, "ResetDemandReturnCode"); }
        }

        /// <summary>
        /// Gets or sets the auto time set return code.
        /// </summary>
        /// <value>
        /// The auto time set return code.
        /// </value>
        public string AutoTimeSetReturnCode {
            get { return m_AutoTimeSetReturnCode; }
            set { Set(ref m_AutoTimeSetReturnCode, value, "AutoTimeSetReturnCode"); }
        }

        /// <summary>
        /// Gets or sets the status codes.
        /// </summary>
        /// <value>The status codes.</value>
        public string StatusCodes {
            get { return m_StatusCodes; }
            set { Set(ref m_StatusCodes, value, "StatusCodes"); }
        }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public string ErrorCode {
            get { return m_ErrorCode; }
            set { Set(ref m_ErrorCode, value, "ErrorCode"); }
        }

        /// <summary>
        /// Gets or sets the device date time.
        /// </summary>
        /// <value>The device date time.</value>
        public DateTime? DeviceDateTime {
            get { return m_DeviceDateTime; }
            set { Set(ref m_DeviceDateTime, value, "DeviceDateTime"); }
        }

        /// <summary>
        /// Gets or sets the reader date time.
        /// </summary>
        /// <value>The reader date time.</value>
        public DateTime? ReaderDateTime {
            get { return m_ReaderDateTime; }
            set { Set(ref m_ReaderDateTime, value, "ReaderDateTime"); }
        }

        /// <summary>
        /// Gets or sets the date last programmed.
        /// </summary>
        /// <value>The date last programmed.</value>
        public DateTime? DateLastProgrammed {
            get { return m_DateLastProgrammed; }
            set { Set(ref m_DateLastProgrammed, value, "DateLastProgrammed"); }
        }

        /// <summary>
        /// Gets or sets the intervals per hour.
        /// </summary>
        /// <value>The intervals per hour.</value>
        public int IntervalsPerHour {
            get { return m_IntervalsPerHour; }
            set { Set(ref m_IntervalsPerHour, value, "IntervalsPerHour"); }
        }

        /// <summary>
        /// Gets or sets the days on battery.
        /// </summary>
        /// <value>The days on battery.</value>
        public int DaysOnBattery {
            get { return m_DaysOnBattery; }
            set { Set(ref m_DaysOnBattery, value, "DaysOnBattery"); }
        }

        /// <summary>
        /// Gets or sets the minutes on battery.
        /// </summary>
        /// <value>The minutes on battery.</value>
        public int MinutesOnBattery {
            get { return m_MinutesOnBattery; }
            set { Set(ref m_MinutesOnBattery, value, "MinutesOnBattery"); }
        }

        /// <summary>
        /// Gets or sets the offset to the start of the meter data.
        /// </summary>
        /// <value>The offset.</value>
        public long IDRDataOffset {
            get { return m_IDRDataOffset; }
            set { Set(ref m_IDRDataOffset, value, "IDRDataOffset"); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [rate id mismatch result flag].
        /// </summary>
        /// <value><c>true</c> if [rate id mismatch result flag]; otherwise, <c>false</c>.</value>
        public bool RateIdMismatchResultFlag {
            get { return m_RateIdMismatchResultFlag; }
            set { Set(ref m_RateIdMismatchResultFlag, value, "RateIdMismatchResultFlag"); }
        }

        /// <summary>
        /// Gets or sets the optical probe attempts.
        /// </summary>
        /// <value>The optical probe attempts.</value>
        public int OpticalProbeAttempts {
            get { return m_OpticalProbeAttempts; }
            set { Set(ref m_OpticalProbeAttempts, value, "OpticalProbeAttempts"); }
        }

        /// <summary>
        /// Gets or sets the relay control return code.
        /// </summary>
        /// <value>
        /// The relay control return code.
        /// </value>
        public string RelayControlReturnCode {
            get { return m_RelayControlReturnCode; }
            set { Set(ref m_RelayControlReturnCode, value, "RelayControlReturnCode"); }
        }

        /// <summary>
        /// Gets or sets the meter capabilities.
        /// </summary>
        /// <value>The meter capabilities.</value>
        public int MeterCapabilities {
            get { return m_MeterCapabilities; }
            set { Set(ref m_MeterCapabilities, value, "MeterCapabilities"); }
        }

        /// <summary>
        /// Gets or sets the meter model code.
        /// </summary>
        /// <value>The meter model code.</value>
        public string MeterModelCode {
            get { return m_MeterModelCode; }
            set { Set(ref m_MeterModelCode, value, "MeterModelCode"); }
        }

        #region Private Fields

        string m_RouteId;
        string m_MeterId;
        string m_MeterSessionId;
        string m_InputRecorderId;
        string m_InputDeviceId;
        string m_MeterConfigId;
        string m_TIMName;
        string m_TIMNameReturned;
        string m_Password;
        int m_MeterIdMismatchIndicator;
        bool m_DaisyChainFlag;
        bool m_DaylightSavingTimeFlag;
        string m_CommunicationAddress;
        int m_TimeZoneAdjust;
        LoadProfileType m_ReadLoadProfileIndicator;
        bool m_VisualReadFlag;
        bool m_TOURegisterReadFlag;
        string m_TOUReadItemListId;
        bool m_StatusCheckFlag;
        bool m_AutoSetTimeFlag;
        bool m_EncoderFlag;
        string m_EncoderType;
        string m_TIMConfigFileName;
        int m_NumberOfChannels;
        int m_NumberOfChannelsReturned;
        DateTime? m_LastLoadProfileReadDateTime;
        bool m_RateIDMisMatchFlag;
        string m_RateId;
        byte[] m_TIMLocalData;
        string m_OutputRecorderId;
        string m_ExpectedDeviceId;
        string m_OutputDeviceId;
        string m_LocalSetupReturnCode;
        string m_OpenReturnCode;
        string m_StatusCheckReturnCode;
        string m_ReadLoadProfileReturnCode;
        string m_TOURegisterReadReturnCode;
        string m_ResetDemandReturnCode;
        string m_AutoTimeSetReturnCode;
        string m_StatusCodes;
        string m_ErrorCode;
        DateTime? m_DeviceDateTime;
        DateTime? m_ReaderDateTime;
        DateTime? m_DateLastProgrammed;
        int m_IntervalsPerHour;
        int m_DaysOnBattery;
        int m_MinutesOnBattery;
        bool m_RateIdMismatchResultFlag;
        int m_OpticalProbeAttempts;
        string m_RelayControlReturnCode;
        int m_MeterCapabilities;
        string m_MeterModelCode;
        #endregion
    }
}
