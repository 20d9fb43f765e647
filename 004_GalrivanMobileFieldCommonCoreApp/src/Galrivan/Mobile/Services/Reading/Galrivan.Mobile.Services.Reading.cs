using System;

namespace Galrivan.Mobile.Services.Reading
{

	//------------------------------------------------------------------------------------------
	/// <summary>
	/// Class OpticalProbeParameters.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Mobile owned code")]
	[System.Runtime.Serialization.DataContract]
	public class OpticalProbeParameters
	{

		#region Members
		/// <summary>
		/// Every field below is exposed through a DataMember property. Adding, renaming or removing
		/// one changes the serialized contract that the other side exchanges.
		/// </summary>
		private string m_RecorderID;
		private string m_DeviceID;
		private string m_MeterConfigID;
		private string m_TIMName;
		private string m_PasswordID;
		/// <summary>
		/// The constructor sets this to 'P', which the property's own comment gives as the honor
		/// setting; 'I' means ignore.
		/// </summary>
		private char m_MeterIDMismatchIndicator;

		private bool m_DaisyChainFlag;
		private bool m_DaylightSavingTimeFlag;
		private string m_CommunicationAddress;
		private int m_TimeZoneAdjust;
		/// <summary>
		/// The constructor sets this to 'N'.
		/// </summary>
		private char m_ReadLoadProfileIndicator;

		private bool m_VisualReadFlag;
		private bool m_TOURegisterReadFlag;
		private bool m_ResetDemandFlag;
		private bool m_DaylightSavingTimeUpdateFlag;
		private bool m_StatusCheckFlag;
		private bool m_AutoSetTimeFlag;


		private bool m_EncoderFlag;
		private string m_EncoderType;
		private string m_TIMConfigFileName;
		private string m_CustomerID;
		private int m_NumberOfChannels;
		/// <summary>
		/// Never set in the constructor, so it stays at DateTime.MinValue until something assigns
		/// it. The same is true of the other DateTime fields here.
		/// </summary>
		private System.DateTime m_LastLoadProfileReadDateTime;
		private System.Char m_RelayControl;

		/// <summary>
		/// Left null by the constructor, unlike the string fields; code that reads it must allow
		/// for null.
		/// </summary>
		private byte[] m_TIMLocal;
		private string m_ExpectedDeviceID;
		private DateTime m_DeviceDateTime;
		private DateTime m_ReaderDateTime;


		/// <summary>
		/// Every return code string starts out empty, so an empty value means that step has not
		/// reported yet.
		/// </summary>
		private string m_LocalSetupReturnCode;


		private string m_OpenReturnCode;
		private string m_StatusCheckReturnCode;
		private string m_ReadLoadProfileReturnCode;
		private string m_TOURegisterReadReturnCode;
		private string m_RelayControlReturnCode;
		private string m_DSTUpdateReturnCode;
		private string m_ResetDemandReturnCode;
		private string m_AutoTimeSetReturnCode;

		private string m_SetupReturnCode;
		private string m_CloseReturnCode;

		/// <summary>
		/// Starts out empty, like the return codes.
		/// </summary>
		private string m_StatusCodes;

		private DateTime m_DateLastProgrammed;
		private int m_IntervalsPerHour;
		private Int32 m_DaysOnBattery;
		private Int32 m_MinutesOnBattery;

        /// <summary>
        /// Initialized here and again in the constructor; the value is the same either way.
        /// </summary>
        private string m_OpticalReprogResultCode = "";
		private string m_RelayState;
		private string m_MeterModelCode;
		/// <summary>
		/// Starts at zero, which means no capability bits are set.
		/// </summary>
		private System.Int16 m_MeterCapabilities;
		/// <summary>
		/// The char fields that the constructor sets are given a space rather than '\0', so that a
		/// value that was never set still prints as a character.
		/// </summary>
		private System.Char m_Environment;
		private System.Char m_BDialIn;
		private Int16 m_DaisyFlag;
		private string m_Comport;
		private string m_LoadProfileFileName;
		private string m_DebugFileExtension;
		private string m_InitializationDate;
		private string m_RecorderTime;
		private System.Char m_Cart;
		private Int16 m_PrdScaleFactor;
		private Int16 m_ChOffset;
		private string m_MemorySize;
		private string m_IntervalSize;
		private string m_MeterForm;
		private string m_RecordAddress;

		/// <summary>
		/// The fields from here on are marked as external settings. Most of them are never set in
		/// the constructor and keep their type's default.
		/// </summary>
		private int m_AllReadDays;
		private System.Char m_UserLevel;
		private bool m_TimeReset;
		/// <summary>
		/// The tolerances are kept as strings and no parsing happens in this class.
		/// </summary>
		private string m_TimeResetTollerance;
		private string m_UpperTimeResetTollerance;
		private System.Char m_SystemDST;
		private System.DateTime m_StartDST;
		private System.DateTime m_StopDST;
		private System.Char m_Hemisphere;
		private string m_CustomerName;


		/// <summary>
		/// The constructor sets this to "00", while every other string starts out empty.
		/// </summary>
		private string m_ErrorCode;
		private string m_ErrorFunctionRequest;
		private bool m_ErrorFromSession;
		private bool m_ErrorContinueOnErrorFlag;

		#endregion Members



		/// <summary>
		/// The used to communicate with the optical service
		/// </summary>
		/// <value>The recorder id.</value>
		[System.Runtime.Serialization.DataMember()]
		public string RecorderID { get { return m_RecorderID; } set { m_RecorderID = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The device id.</value>
		[System.Runtime.Serialization.DataMember()]
		public string DeviceID { get { return m_DeviceID; } set { m_DeviceID = value; } }

		/// <summary>
		/// The ID of the meter config file
		/// </summary>
		/// <value>The meter config ID.</value>
		[System.Runtime.Serialization.DataMember()]
		public string MeterConfigID { get { return m_MeterConfigID; } set { m_MeterConfigID = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The name of the TIM.</value>
		[System.Runtime.Serialization.DataMember()]
		public string TIMName { get { return m_TIMName; } set { m_TIMName = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The password ID.</value>
		[System.Runtime.Serialization.DataMember()]
		public string PasswordID { get { return m_PasswordID; } set { m_PasswordID = value; } }

		/// <summary>
		/// Setting to ignore or honor meter ID mismatch reporting.
		/// P = honor, I = ignore
		/// </summary>
		/// <value>The meter ID mismatch indicator.</value>
		[System.Runtime.Serialization.DataMember()]
		public char MeterIDMismatchIndicator { get { return m_MeterIDMismatchIndicator; } set { m_MeterIDMismatchIndicator = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The daisy chain flag.</value>
		[System.Runtime.Serialization.DataMember()]
		public bool DaisyChainFlag { get { return m_DaisyChainFlag; } set { m_DaisyChainFlag = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The day light saving time flag.</value>
		[System.Runtime.Serialization.DataMember()]
		public bool DaylightSavingTimeFlag { get { return m_DaylightSavingTimeFlag; } set { m_DaylightSavingTimeFlag = value; } }


		/// <summary>
		/// 
		/// </summary>
		/// <value>The communication address.</value>
		[System.Runtime.Serialization.DataMember()]
		public string CommunicationAddress { get { return m_CommunicationAddress; } set { m_CommunicationAddress = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The time zone adjust.</value>
		[System.Runtime.Serialization.DataMember()]
		public int TimeZoneAdjust { get { return m_TimeZoneAdjust; } set { m_TimeZoneAdjust = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The read load profile indicator.</value>
		[System.Runtime.Serialization.DataMember()]
		public char ReadLoadProfileIndicator { get { return m_ReadLoadProfileIndicator; } set { m_ReadLoadProfileIndicator = value; } }

		/// <summary>
		/// Should we do a visual read of the meter
		/// </summary>
		/// <value><c>true</c> if [visual read flag]; otherwise, <c>false</c>.</value>
		[System.Runtime.Serialization.DataMember()]
		public bool VisualReadFlag { get { return m_VisualReadFlag; } set { m_VisualReadFlag = value; } }

		/// <summary>
		/// Should we read the TOU Registers.
		/// </summary>
		/// <value><c>true</c> if [TOU register read flag]; otherwise, <c>false</c>.</value>
		[System.Runtime.Serialization.DataMember()]
		public bool TOURegisterReadFlag { get { return m_TOURegisterReadFlag; } set { m_TOURegisterReadFlag = value; } }

		/// <summary>
		/// Should we do a demand reset on the meter.
		/// </summary>
		/// <value><c>true</c> if [reset demand flag]; otherwise, <c>false</c>.</value>
		[System.Runtime.Serialization.DataMember()]
		public bool ResetDemandFlag { get { return m_ResetDemandFlag; } set { m_ResetDemandFlag = value; } }

		/// <summary>
		/// Should we do a DST Update of the meter
		/// </summary>
		/// <value><c>true</c> if [day light saving time update flag]; otherwise, <c>false</c>.</value>
		[System.Runtime.Serialization.DataMember()]
		public bool DaylightSavingTimeUpdateFlag { get { return m_DaylightSavingTimeUpdateFlag; } set { m_DaylightSavingTimeUpdateFlag = value; } }

		/// <summary>
		/// determines whether to perform a status check
		/// </summary>
		/// <value><c>true</c> if [status check flag]; otherwise, <c>false</c>.</value>
		[System.Runtime.Serialization.DataMember()]
		public bool StatusCheckFlag { get { return m_StatusCheckFlag; } set { m_StatusCheckFlag = value; } }



		/// <summary>
		/// Should we attempt to correct time errors?
		/// </summary>
		/// <value><c>true</c> if [auto set time flag]; otherwise, <c>false</c>.</value>
		[System.Runtime.Serialization.DataMember()]
		public bool AutoSetTimeFlag { get { return m_AutoSetTimeFlag; } set { m_AutoSetTimeFlag = value; } }

		/// <summary>
		/// Are we using encoder mode.
		/// </summary>
		/// <value><c>true</c> if [encoder flag]; otherwise, <c>false</c>.</value>
		[System.Runtime.Serialization.DataMember()]
		public bool EncoderFlag { get { return m_EncoderFlag; } set { m_EncoderFlag = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The type of the encoder.</value>
		[System.Runtime.Serialization.DataMember()]
		public string EncoderType { get { return m_EncoderType; } set { m_EncoderType = value; } }


		/// <summary>
		/// 
		/// </summary>
		/// <value>Name of the TIM config file.</value>
		[System.Runtime.Serialization.DataMember()]
		public string TIMConfigFileName { get { return m_TIMConfigFileName; } set { m_TIMConfigFileName = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The customer ID.</value>
		[System.Runtime.Serialization.DataMember()]
		public string CustomerID { get { return m_CustomerID; } set { m_CustomerID = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The number of channels.</value>
		[System.Runtime.Serialization.DataMember()]
		public int NumberOfChannels { get { return m_NumberOfChannels; } set { m_NumberOfChannels = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The last load profile read date time.</value>
		[System.Runtime.Serialization.DataMember()]
		public System.DateTime LastLoadProfileReadDateTime { get { return m_LastLoadProfileReadDateTime; } set { m_LastLoadProfileReadDateTime = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The relay control.</value>
		[System.Runtime.Serialization.DataMember()]
		public char RelayControl { get { return m_RelayControl; } set { m_RelayControl = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The TIM local.</value>
		[System.Runtime.Serialization.DataMember()]
		public byte[] TIMLocal { get { return m_TIMLocal; } set { m_TIMLocal = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The expected device ID.</value>
		[System.Runtime.Serialization.DataMember()]
		public string ExpectedDeviceID { get { return m_ExpectedDeviceID; } set { m_ExpectedDeviceID = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The device date time.</value>
		[System.Runtime.Serialization.DataMember()]
		public DateTime DeviceDateTime { get { return m_DeviceDateTime; } set { m_DeviceDateTime = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The reader date time.</value>
		[System.Runtime.Serialization.DataMember()]
		public DateTime ReaderDateTime { get { return m_ReaderDateTime; } set { m_ReaderDateTime = value; } }

		/// <summary>
		/// Local Setup Function Return Code
		/// </summary>
		/// <value>The local setup return code.</value>
		[System.Runtime.Serialization.DataMember()]
		public string LocalSetupReturnCode { get { return m_LocalSetupReturnCode; } set { m_LocalSetupReturnCode = value; } }

		/// <summary>
		/// A return code (from the Open Session Function call) indicating the overall results of the function call.
		/// </summary>
		/// <value>The open return code.</value>
		[System.Runtime.Serialization.DataMember()]
		public string OpenReturnCode { get { return m_OpenReturnCode; } set { m_OpenReturnCode = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The status check return code.</value>
		[System.Runtime.Serialization.DataMember()]
		public string StatusCheckReturnCode { get { return m_StatusCheckReturnCode; } set { m_StatusCheckReturnCode = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The read load profile return code.</value>
		[System.Runtime.Serialization.DataMember()]
		public string ReadLoadProfileReturnCode { get { return m_ReadLoadProfileReturnCode; } set { m_ReadLoadProfileReturnCode = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The TOU register read return code.</value>
		[System.Runtime.Serialization.DataMember()]
		public string TOURegisterReadReturnCode { get { return m_TOURegisterReadReturnCode; } set { m_TOURegisterReadReturnCode = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The relay control return code.</value>
		[System.Runtime.Serialization.DataMember()]
		public string RelayControlReturnCode { get { return m_RelayControlReturnCode; } set { m_RelayControlReturnCode = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The DST update return code.</value>
		[System.Runtime.Serialization.DataMember()]
		public string DSTUpdateReturnCode { get { return m_DSTUpdateReturnCode; } set { m_DSTUpdateReturnCode = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The reset demand return code.</value>
		[System.Runtime.Serialization.DataMember()]
		public string ResetDemandReturnCode { get { return m_ResetDemandReturnCode; } set { m_ResetDemandReturnCode = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The automatic time set return code.</value>
		[System.Runtime.Serialization.DataMember()]
		public string AutoTimeSetReturnCode { get { return m_AutoTimeSetReturnCode; } set { m_AutoTimeSetReturnCode = value; } }

		/// <summary>
		/// Setup Function Return Code
		/// </summary>
		/// <value>The setup return code.</value>
		[System.Runtime.Serialization.DataMember()]
		public string SetupReturnCode { get { return m_SetupReturnCode; } set { m_SetupReturnCode = value; } }

		/// <summary>
		/// Close Function Return Code
		/// </summary>
		/// <value>The close return code.</value>
		[System.Runtime.Serialization.DataMember()]
		public string CloseReturnCode { get { return m_CloseReturnCode; } set { m_CloseReturnCode = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The status codes.</value>
		[System.Runtime.Serialization.DataMember()]
		public string StatusCodes { get { return m_StatusCodes; } set { m_StatusCodes = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The date last programmed.</value>
		[System.Runtime.Serialization.DataMember()]
		public DateTime DateLastProgrammed { get { return m_DateLastProgrammed; } set { m_DateLastProgrammed = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The intervals per hour.</value>
		[System.Runtime.Serialization.DataMember()]
		public int IntervalsPerHour { get { return m_IntervalsPerHour; } set { m_IntervalsPerHour = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The days on battery.</value>
		[System.Runtime.Serialization.DataMember()]
		public Int32 DaysOnBattery { get { return m_DaysOnBattery; } set { m_DaysOnBattery = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The minutes on battery.</value>
		[System.Runtime.Serialization.DataMember()]
		public Int32 MinutesOnBattery { get { return m_MinutesOnBattery; } set { m_MinutesOnBattery = value; } }

		/// <summary>
		/// Optical Reprogramming Result Code
		/// </summary>
		/// <value>The optical reprog result code.</value>
		[System.Runtime.Serialization.DataMember()]
		public string OpticalReprogResultCode { get { return m_OpticalReprogResultCode; } set { m_OpticalReprogResultCode = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>State of the relay.</value>
		[System.Runtime.Serialization.DataMember()]
		public string RelayState { get { return m_RelayState; } set { m_RelayState = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The meter model code.</value>
		[System.Runtime.Serialization.DataMember()]
		public string MeterModelCode { get { return m_MeterModelCode; } set { m_MeterModelCode = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The meter capabilities.</value>
		[System.Runtime.Serialization.DataMember()]
		public System.Int16 MeterCapabilities { get { return m_MeterCapabilities; } set { m_MeterCapabilities = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The environment.</value>
		[System.Runtime.Serialization.DataMember()]
		public System.Char Environment { get { return m_Environment; } set { m_Environment = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The b dial in.</value>
		[System.Runtime.Serialization.DataMember()]
		public System.Char BDialIn { get { return m_BDialIn; } set { m_BDialIn = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The daisy flag.</value>
		[System.Runtime.Serialization.DataMember()]
		public Int16 DaisyFlag { get { return m_DaisyFlag; } set { m_DaisyFlag = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The comport.</value>
		[System.Runtime.Serialization.DataMember()]
		public string Comport { get { return m_Comport; } set { m_Comport = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>Name of the load profile file.</value>
		[System.Runtime.Serialization.DataMember()]
		public string LoadProfileFileName { get { return m_LoadProfileFileName; } set { m_LoadProfileFileName = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The debug file extension.</value>
		[System.Runtime.Serialization.DataMember()]
		public string DebugFileExtension { get { return m_DebugFileExtension; } set { m_DebugFileExtension = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The initialization date.</value>
		[System.Runtime.Serialization.DataMember()]
		public string InitializationDate { get { return m_InitializationDate; } set { m_InitializationDate = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The recorder time.</value>
		[System.Runtime.Serialization.DataMember()]
		public string RecorderTime { get { return m_RecorderTime; } set { m_RecorderTime = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The cart.</value>
		[System.Runtime.Serialization.DataMember()]
		public System.Char Cart { get { return m_Cart; } set { m_Cart = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The PRD scale factor.</value>
		[System.Runtime.Serialization.DataMember()]
		public Int16 PrdScaleFactor { get { return m_PrdScaleFactor; } set { m_PrdScaleFactor = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The ch offset.</value>
		[System.Runtime.Serialization.DataMember()]
		public Int16 ChOffset { get { return m_ChOffset; } set { m_ChOffset = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>Size of the memory.</value>
		[System.Runtime.Serialization.DataMember()]
		public string MemorySize { get { return m_MemorySize; } set { m_MemorySize = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>Size of the interval.</value>
		[System.Runtime.Serialization.DataMember()]
		public string IntervalSize { get { return m_IntervalSize; } set { m_IntervalSize = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The meter form.</value>
		[System.Runtime.Serialization.DataMember()]
		public string MeterForm { get { return m_MeterForm; } set { m_MeterForm = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The record address.</value>
		[System.Runtime.Serialization.DataMember()]
		public string RecordAddress { get { return m_RecordAddress; } set { m_RecordAddress = value; } }




		//'EXTERNAL SETTINGS
		/// <summary>
		/// 
		/// </summary>
		/// <value>All read days.</value>
		[System.Runtime.Serialization.DataMember()]
		public int AllReadDays { get { return m_AllReadDays; } set { m_AllReadDays = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The level of the user.</value>
		[System.Runtime.Serialization.DataMember()]
		public System.Char UserLevel { get { return m_UserLevel; } set { m_UserLevel = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value><c>true</c> if [time reset]; otherwise, <c>false</c>.</value>
		[System.Runtime.Serialization.DataMember()]
		public bool TimeReset { get { return m_TimeReset; } set { m_TimeReset = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The time reset tollerance.</value>
		[System.Runtime.Serialization.DataMember()]
		public string TimeResetTollerance { get { return m_TimeResetTollerance; } set { m_TimeResetTollerance = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The upper time reset tollerance.</value>
		[System.Runtime.Serialization.DataMember()]
		public string UpperTimeResetTollerance { get { return m_UpperTimeResetTollerance; } set { m_UpperTimeResetTollerance = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The system DST.</value>
		[System.Runtime.Serialization.DataMember()]
		public System.Char SystemDST { get { return m_SystemDST; } set { m_SystemDST = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The start DST.</value>
		[System.Runtime.Serialization.DataMember()]
		public System.DateTime StartDST { get { return m_StartDST; } set { m_StartDST = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The stop DST.</value>
		[System.Runtime.Serialization.DataMember()]
		public System.DateTime StopDST { get { return m_StopDST; } set { m_StopDST = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>The hemisphere.</value>
		[System.Runtime.Serialization.DataMember()]
		public System.Char Hemisphere { get { return m_Hemisphere; } set { m_Hemisphere = value; } }

		/// <summary>
		/// 
		/// </summary>
		/// <value>Name of the customer.</value>
		[System.Runtime.Serialization.DataMember()]
		public string CustomerName { get { return m_CustomerName; } set { m_CustomerName = value; } }

        /// <summary>
        /// 
        /// </summary>
        /// <value>The error code.</value>
        [System.Runtime.Serialization.DataMember()]
        public string ErrorCode { get { return m_ErrorCode; } set { m_ErrorCode = value; } }


        /// <summary>
        /// 
        /// </summary>
        /// <value>The error function request.</value>
        [System.Runtime.Serialization.DataMember()]
        public string ErrorFunctionRequest { get { return m_ErrorFunctionRequest; } set { m_ErrorFunctionRequest = value; } }

        /// <summary>
        /// 
        /// </summary>
        /// <value><c>true</c> if [error from session]; otherwise, <c>false</c>.</value>
        [System.Runtime.Serialization.DataMember()]
        public bool ErrorFromSession { get { return m_ErrorFromSession; } set { m_ErrorFromSession = value; } }

        /// <summary>
        /// 
        /// </summary>
        /// <value><c>true</c> if [error continue on error flag]; otherwise, <c>false</c>.</value>
        [System.Runtime.Serialization.DataMember()]
        public bool ErrorContinueOnErrorFlag { get { return m_ErrorContinueOnErrorFlag; } set { m_ErrorContinueOnErrorFlag = value; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="OpticalProbeParameters"/> class.
		/// </summary>
		public OpticalProbeParameters()
		{
			// The strings are set to empty rather than left null, so that callers can compare or
			// concatenate them without null checks. This holds only for objects built through this
			// constructor.
			m_TIMConfigFileName = "";
            m_OpticalReprogResultCode = "";
			m_StatusCodes = "";
			m_AutoTimeSetReturnCode = "";
			m_ResetDemandReturnCode = "";
			m_DSTUpdateReturnCode = "";
			m_TOURegisterReadReturnCode = "";
			m_ReadLoadProfileReturnCode = "";
			m_StatusCheckReturnCode = "";
			m_OpenReturnCode = "";

			m_LocalSetupReturnCode = "";
			m_ExpectedDeviceID = "";
			m_CustomerID = "";
			m_EncoderType = "";

			// The values here are the defaults for a fresh request; the 'N' and 'P' indicators are
			// the only non-blank characters.
			m_ReadLoadProfileIndicator = 'N';
			m_CommunicationAddress = "";
			m_MeterIDMismatchIndicator = 'P';
			m_PasswordID = "";
			m_TIMName = "";
			m_MeterConfigID = "";
			m_DeviceID = "";
			m_RecorderID = "";
			m_Environment = ' ';
			m_BDialIn = ' ';
			m_Comport = "";
			m_LoadProfileFileName = "";
			m_DebugFileExtension = "";
			m_InitializationDate = "";
			m_RecorderTime = "";
			m_Cart = ' ';
			m_MemorySize = "";
			m_IntervalSize = "";
			m_MeterForm = "";
			m_RecordAddress = "";
			m_ErrorFromSession = false;
			// "00" is the starting error code, not an empty string; code that checks for a code
			// being present must take this into account.
			m_ErrorCode = "00";
			m_ErrorContinueOnErrorFlag = false;
			m_MeterCapabilities = 0;
			m_MeterModelCode = "";
			// Set to null on purpose, in contrast to the string fields above.
			m_TIMLocal = null;
		}
	}

	
	/// <summary>
	/// Class OpticalProbeResult.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1035:ICollectionImplementationsHaveStronglyTypedMembers", Justification = "This is intended to be serialized and can't be with strongly typed memb" +
	 "ers")]
	[System.Runtime.Serialization.DataContract]
	public class OpticalProbeResult
	{

		/// <summary>
		/// Gets or sets the parameters.
		/// </summary>
		/// <value>The parameters.</value>
		[System.Runtime.Serialization.DataMember()]
		public OpticalProbeParameters Parameters { get; set; }

		/// <summary>
		/// Gets or sets the code.
		/// </summary>
		/// <value>The code.</value>
		[System.Runtime.Serialization.DataMember()]
		public int Code { get; set; }

	} // Class OpticalProbeResult

	/// <summary>
	/// Class TIMVersion.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "This is intended to be serialized and can't be with strongly typed memb" +
	 "ers")]
	[System.Runtime.Serialization.DataContract]
	public class TimVersion
	{

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		[System.Runtime.Serialization.DataMember()]
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the version.
		/// </summary>
		/// <value>The version.</value>
		[System.Runtime.Serialization.DataMember()]
		public string Version { get; set; }
	} // Class TIMVersion


} // Galrivan.Mobile.Services.Reading namespace

namespace Galrivan.Mobile.Services.Optical
{
	/// <summary>
	/// Class OpticalServiceConnectionException.
	/// </summary>
	public class OpticalServiceConnectionException : Exception
	{

		/// <summary>
		/// Gets a value indicating whether [reset service].
		/// </summary>
		/// <value><c>true</c> if [reset service]; otherwise, <c>false</c>.</value>
		public bool ResetService { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="OpticalServiceConnectionException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="resetService">if set to <c>true</c> [reset service].</param>
		public OpticalServiceConnectionException(string message, bool resetService) : base(message)
		{
			// Tells the catcher whether the optical service should be reset, as well as reporting
			// the failure.
			ResetService = resetService;
		}
	} // Class OpticalServiceConnectionException
}
