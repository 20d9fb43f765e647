using Galrivan.Mobile.Common.Data;
using SQLite;
using System;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Extensions;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Manage the advanced AMR reads, request and responses for the meter session.
    /// </summary>
    public class MeterSessionAdvancedAMR : AzureTableEntityBase, IRouteTable
    {
        /// <summary>
        /// Backing member for the RouteId property.
        /// </summary>
        private string m_RouteId;

        /// <summary>
        /// Backing member for the MeterSessionId property.
        /// </summary>
        private string m_meterSessionId;

        /// <summary>
        /// Backing member for the RequestType property.
        /// </summary>
        private AdvancedAMRRequestTypes m_RequestType;

        /// <summary>
        /// Backing member for the RequestedDateTimeTicks property. This should be set to a UTC local stored version of the request date time.
        /// The ticks are stored so that UTC times can be passed and converted.
        /// </summary>
        private string m_RequestedDateTimeTicks;

        /// <summary>
        /// Backing member for the RequestedLocalDateTimeTicks property.
        /// The ticks are stored so that local times can be passed and converted.
        /// </summary>
        private string m_RequestedLocalDateTimeTicks;

        /// <summary>
        /// Backing field for the RequiredFlag property. This flag represents whether this command is required to complete route.
        /// </summary>
        private bool m_RequiredFlag;

        /// <summary>
        /// Backing ResetEndpointDateTimeFlag for the ResetEndpointDateTimeFlag property.
        /// </summary>
        private bool m_ResetEndpointDateTimeFlag;

        /// <summary>
        /// Backing field for the AssociatedEndpointId property.
        /// </summary>
        private uint m_AssociatedEndpointId;

        /// <summary>
        /// Backing member for the SequenceNumber property.
        /// </summary>
        private byte m_SequenceNumber;

        /// <summary>
        /// Backing member for the RequestOrigin property.
        /// </summary>
        private AdvAMRRequestOrigin m_RequestOrigin;

        /// <summary>
        /// Backing member for the UpdatedAtTicksForTransport property.
        /// </summary>
        private string m_UpdatedAtTicksForTransport;

        /// <summary>
        /// Indicates if the command should be auto process or not.
        /// </summary>
        private bool m_IsAutoProcess;

        /// <summary>
        /// Backing member for the SecureRequest property.
        /// </summary>
        private byte[] m_SecureRequest;

        /// <summary>
        /// Backing member for the IntervalSize property.
        /// </summary>
        private int m_IntervalSize;

        /// <summary>
        /// Backing member for the RequestedChannel property.
        /// </summary>
        private int m_RequestedChannel;

        /// <summary>
        /// Backing member for the CommandFormat property.
        /// </summary>
        private AdvAMRCommandFormat m_CommandFormat;

        /// <summary>
        /// Backing member for the DeviceClass property.
        /// </summary>
        private FCSDeviceClass m_DeviceClass;

        /// <summary>
        /// Backing member for the RequestModeType property.
        /// </summary>
        private RequestModeType m_RequestModeType;

        /// <summary>
        /// Backing member for the EndpointTypeResponse property.
        /// </summary>
        private int m_EndpointTypeResponse;

        /// <summary>
        /// Backing member of the RawRead property.
        /// </summary>
        private string m_RawRead;

        /// <summary>
        /// Backing member of the RawSecondaryRead property.
        /// </summary>
        private string m_RawSecondaryRead;

        /// <summary>
        /// Backing member of the FormattedIntervalStartRead property.
        /// </summary>
        private string m_FormattedIntervalStartRead;

        /// <summary>
        /// Backing member of the RawIntervalStartRead property.
        /// </summary>
        private string m_RawIntervalStartRead;

        /// <summary>
        /// Backing member for the StartingDateTimeTicks property. This should be set to a UTC local stored version of the start date time.
        /// </summary>
        private string m_StartingDateTimeTicks;

        /// <summary>
        /// Backing member for the ReadingDateTimeTicks property. This should be set to a UTC local stored version of the reading date time.
        /// </summary>
        private string m_ReadingDateTimeTicks;

        /// <summary>
        /// Backing member for the BcdReading property.
        /// </summary>
        private string m_BcdReading;

        /// <summary>
        /// Backing member for the Tamper1 property.
        /// </summary>
        private int m_Tamper1;

        /// <summary>
        /// Backing member for the Tamper2 property.
        /// </summary>
        private int m_Tamper2;

        /// <summary>
        /// Backing member for the CollectionDateTimeTicks property. This holds the UTC ticks of the collection date time.
        /// </summary>
        private long? m_CollectionDateTimeTicks;

        /// <summary>
        /// Backing member for the CollectionDateTimeOffsetForTransport property. This is the time offset in TimeSpan format
        /// </summary>
        private TimeSpan? m_CollectionDateTimeOffset;
      

        /// <summary>
        /// Backing member for the ResponseCommandType property.
        /// </summary>
        private AdvancedAMRCommandIdType m_ResponseCommandType;

        /// <summary>
        /// Backing member for the StatusCode property.
        /// </summary>
        private AdvAMRStatusCode m_StatusCode;

        /// <summary>
        /// Backing member for the MSReadCode property.
        /// </summary>
        private ReadCodeType m_MSReadCode;

        /// <summary>
        /// Backing member for the PressureCompensation property.
        /// </summary>
        private uint m_PressureCompensation;

        /// <summary>
        /// Backing member for the RolloverDials property.
        /// </summary>
        private int m_RolloverDials;

        /// <summary>
        /// Backing member for the CommandStatusCode property.
        /// </summary>
        private PassFailErrorCode m_CommandStatusCode;

        /// <summary>
        /// Backing member for the ErrorInfoData property.
        /// </summary>
        private byte[] m_ErrorInfoData;

        /// <summary>
        /// Backing member for the EnergyType property.
        /// </summary>
        private CBEnergyType m_EnergyType;

        /// <summary>
        /// Binding member for the ServerID property.
        /// </summary>
        private string m_ServerID;

        /// <summary>
        /// Backing member for the ServerRequestType property.
        /// </summary>
        private int m_ServerRequestType;

        /// <summary>
        /// Backing member for the MultiplierPulseCount property
        /// </summary>
        private double m_MultiplierPulseCount;

        /// <summary>
        /// Backing member for our ReadItemListName property.
        /// </summary>
        private string m_ReadItemListName;

        /// <summary>
        /// Backing member for our RequestedDataConfiguration property.
        /// </summary>
        private byte m_RequestedDataConfiguration;

        /// <summary>
        /// Backing member for the RequestSubCommand property
        /// </summary>
        private AdvAMRRequestSubCommandTypes m_RequestSubCommand;

        /// <summary>
        /// Backing member for the EndpointSubtype property.
        /// </summary>
        private byte m_EndpointSubtype;

        /// <summary>
        /// Used to track whether or not a service switch was issued by a request mode.
        /// </summary>
        private bool m_IsArmServiceSwitch;

        /// <summary>
        /// Backing member for the SkipCodeForPromptedRequest property.
        /// </summary>
        private string m_SkipCodeForPromptedRequest;

        /// <summary>
        /// Backing member for the EndpointType property.
        /// </summary>
        private int m_EndpointType;

        /// <summary>
        /// Backing member for the LastReadPointer property
        /// </summary>
        private DateTime? m_LastReadPointer;

        #region Properties

        /// <summary>
        /// Gets or sets RouteId.
        /// </summary>
        [Indexed(Unique = false)]
        public string RouteId
        {
            // Indexed but not unique, so many request and response rows can share one route and be
            // looked up by it.
            get => m_RouteId;

            set => Set(ref m_RouteId, value);
        }

        /// <summary>
        /// Gets or sets MeterSessionId.
        /// </summary>
        [Indexed(Unique = false)]
        public string MeterSessionId
        {
            // Indexed but not unique: one meter session holds several requests and responses,
            // which are fetched by this id.
            get => m_meterSessionId;

            set => Set(ref m_meterSessionId, value);
        }

        /// <summary>
        /// Gets or sets RequestType.
        /// </summary>
        public AdvancedAMRRequestTypes RequestType
        {
            get => m_RequestType; 

            set => Set(ref m_RequestType, value);
        }

        /// <summary>
        /// Gets the requested date time in UTC.
        /// </summary>
        [Ignore]
        public DateTime? RequestedDateTimeUTC => this.RequestedDateTimeTicks.TickStringToDateTime();

        /// <summary>
        /// Gets or sets RequestedDateTimeTicks
        /// </summary>
        public string RequestedDateTimeTicks
        {
            // Kept as a string of DateTime ticks rather than a DateTime, so the value passes
            // through storage and transport unchanged and is turned back into a DateTime only by
            // RequestedDateTimeUTC.
            get => this.m_RequestedDateTimeTicks;

            set => Set(ref m_RequestedDateTimeTicks, value);
        }

        /// <summary>
        /// Gets the requested local date time.
        /// </summary>
        [Ignore]
        public DateTime? RequestedLocalDateTime => this.RequestedLocalDateTimeTicks.TickStringToDateTime();

        /// <summary>
        /// Gets or sets RequestedLocalDateTimeTicks
        /// </summary>
        public string RequestedLocalDateTimeTicks
        {
            // Same tick-string form as RequestedDateTimeTicks, but holding the local clock time of
            // the request, read back through RequestedLocalDateTime.
            get => this.m_RequestedLocalDateTimeTicks;
            set => Set(ref m_RequestedLocalDateTimeTicks, value);
        }

        /// <summary>
        /// Gets or sets a flag indicating whether this request is required.
        /// </summary>
        [Indexed(Unique = false)]
        public bool RequiredFlag
        {
            // Indexed so that the required commands of a route can be queried when checking
            // whether the route is complete.
            get => m_RequiredFlag;

            set => Set(ref m_RequiredFlag, value);
        }

        /// <summary>
        /// Gets or sets a flag indicating if the endpoint date/time should be updated to meter sessions date/time.
        /// </summary>
        public bool ResetEndpointDateTimeFlag
        {
            get => m_ResetEndpointDateTimeFlag;

            set => Set(ref m_ResetEndpointDateTimeFlag, value);
        }

        /// <summary>
        /// Gets or sets AssociatedEndpointId.
        /// </summary>
        public uint AssociatedEndpointId
        {
            get => m_AssociatedEndpointId;

            // Assigned directly rather than through Set, so a change here raises no
            // property-changed notification and bound views do not refresh.
            set => m_AssociatedEndpointId = value;
        }

        /// <summary>
        /// Gets or sets SequenceNumber.
        /// </summary>
        public byte SequenceNumber
        {
            get => m_SequenceNumber;
            set => Set(ref this.m_SequenceNumber, value);
        }

        /// <summary>
        /// Gets or sets RequestOrigin.
        /// </summary>
        public AdvAMRRequestOrigin RequestOrigin
        {
            get => m_RequestOrigin;

            set => Set(ref m_RequestOrigin, value);
        }

        /// <summary>
        /// Gets or sets UpdatedAtTicksForTransport.
        /// </summary>
        [Ignore]
        public string UpdatedAtTicksForTransport
        {
            // Marked Ignore, so it is not stored in the local table; it only carries an update
            // stamp while the record is in transport.
            get => m_UpdatedAtTicksForTransport;

            set => m_UpdatedAtTicksForTransport = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this record should be auto processed or not.
        /// </summary>
        public bool IsAutoProcess
        {
            // Assigned directly with no change notification, unlike most properties of this class.
            get => m_IsAutoProcess;

            set => m_IsAutoProcess = value;
        }

        /// <summary>
        /// Gets or sets the Secure Request command dataInfo
        /// </summary>
        public byte[] SecureRequest
        {
            // Assigned directly, so replacing the array raises no change notification; changes
            // made inside the existing array raise none either.
            get => m_SecureRequest;

            set => m_SecureRequest = value;
        }

        /// <summary>
        /// Gets or sets IntervalSize.
        /// </summary>
        public int IntervalSize
        {
            get => m_IntervalSize;
            set => Set(ref this.m_IntervalSize, value);
        }

        /// <summary>
        /// Gets or sets RequestedChannel.
        /// </summary>
        public int RequestedChannel
        {
            get => m_RequestedChannel;

            set => Set(ref m_RequestedChannel, value);
        }

        /// <summary>
        /// Gets or sets CommandFormat.
        /// </summary>
        public AdvAMRCommandFormat CommandFormat
        {
            get => m_CommandFormat;
            set => Set(ref this.m_CommandFormat, value);
        }

        /// <summary>
        /// Gets or sets the device class associated with this meter-endpoint
        /// </summary>
        public FCSDeviceClass DeviceClass
        {
            get => m_DeviceClass;

            set => Set(ref m_DeviceClass, value);
        }

        /// <summary>
        /// Gets or sets RequestModeType.
        /// </summary>
        public RequestModeType RequestModeType
        {
            get => m_RequestModeType;
            set => Set(ref this.m_RequestModeType, value);
        }

        /// <summary>
        /// Gets or sets EndpointTypeResponse.
        /// </summary>
        public int EndpointTypeResponse
        {
            get => this.m_EndpointTypeResponse;
            // Response-side value, kept apart from EndpointType so the type the endpoint reports
            // can differ from the type that was expected.
            set => Set(ref this.m_EndpointTypeResponse, value);
        }

        /// <summary>
        /// Gets or sets RawRead.
        /// </summary>
        public string RawRead
        {
            get => m_RawRead;

            set => Set(ref m_RawRead, value);
        }

        /// <summary>
        /// Gets or sets RawSecondaryRead.
        /// </summary>
        public string RawSecondaryRead
        {
            get => m_RawSecondaryRead;
            set => Set(ref this.m_RawSecondaryRead, value);
        }

        /// <summary>
        /// Gets or sets the formatted interval start read value
        /// </summary>
        public string FormattedIntervalStartRead
        {
            get => m_FormattedIntervalStartRead;

            set => Set(ref m_FormattedIntervalStartRead, value);
        }

        /// <summary>
        /// Gets or sets the raw interval start read value
        /// </summary>
        public string RawIntervalStartRead
        {
            get => m_RawIntervalStartRead;

            set => Set(ref m_RawIntervalStartRead, value);
        }

        /// <summary>
        /// Gets or sets StartingDateTime when it is for SetDemand command. GMT local string version of the Date time
        /// </summary>
        [Ignore]
        public DateTime? StartingDateTimeUTC
        {
            get => this.StartingDateTimeTicks.TickStringToDateTime();

            // A null value is ignored, so assigning null leaves the stored StartingDateTimeTicks
            // unchanged rather than clearing it. To clear the value, set StartingDateTimeTicks
            // itself.
            set
            {
                if (value != null)
                {
                    // Only the raw ticks are stored; DateTime.Kind is lost, so a value read back
                    // does not carry its Kind from when it was set.
                    this.StartingDateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets StartingDateTimeTicks.
        /// </summary>
        public string StartingDateTimeTicks
        {
            get => this.m_StartingDateTimeTicks;

            set => Set(ref m_StartingDateTimeTicks, value);
        }

        /// <summary>
        /// Gets or sets ReadingDateTime when it is for SetBilling command. GMT local string version of the Date time
        /// </summary>
        [Ignore]
        public DateTime? ReadingDateTimeUTC
        {
            get => this.ReadingDateTimeTicks.TickStringToDateTime();

            // As with StartingDateTimeUTC, null is ignored and the ticks keep their old value.
            set
            {
                if (value != null)
                {
                    // Only DateTime.Ticks are written, so the Kind is not kept, the same as
                    // StartingDateTimeUTC.
                    this.ReadingDateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }

        /// <summary>
        /// Tick-string store behind ReadingDateTimeUTC; this, not ReadingDateTimeUTC, is the column
        /// that is persisted.
        /// </summary>
        public string ReadingDateTimeTicks
        {
            get => this.m_ReadingDateTimeTicks;

            set => Set(ref m_ReadingDateTimeTicks, value);
        }

        /// <summary>
        /// Gets or sets BcdReading.
        /// </summary>
        public string BcdReading
        {
            get => m_BcdReading;

            set => Set(ref m_BcdReading, value);
        }

        /// <summary>
        /// Gets or sets Tamper1.
        /// </summary>
        public int Tamper1
        {
            get => this.m_Tamper1;

            set => Set(ref this.m_Tamper1, value);
        }

        /// <summary>
        /// Gets or sets Tamper2.
        /// </summary>
        public int Tamper2
        {
            get => this.m_Tamper2;

            set => Set(ref this.m_Tamper2, value);
        }

        /// <summary>
        /// Gets or sets CollectionDateTimeOffset, which is really just a DateTimeOffset for the collectiondatetime.
        /// Just to keep it organized this value is not persisted, but the 2 fields that store the value are
        /// CollectionDateTimeTicks
        /// CollectionDateTimeOffsetForTransport
        /// </summary>
        [Ignore]
        public DateTimeOffset? CollectionDateTimeOffset
        {
            // Rebuilt from two stored columns: UTC ticks and an offset. DateTimeOffset takes clock
            // ticks in its own offset, so the offset is added back. Example: 10:00 UTC stored with
            // a +02:00 offset gives 12:00 +02:00, the same instant.
            get
            {
                // When no offset is stored, the ticks are read as UTC with a zero offset.
                if (CollectionDateTimeTicks.HasValue && CollectionDateTimeOffsetForTransport.HasValue)
                    return new DateTimeOffset(CollectionDateTimeTicks.Value + CollectionDateTimeOffsetForTransport.Value.Ticks, CollectionDateTimeOffsetForTransport.Value);
                else if (CollectionDateTimeTicks.HasValue)
                    return new DateTimeOffset(CollectionDateTimeTicks.Value, TimeSpan.Zero);

                // With no ticks there is no collection time, even if an offset is stored.
                return null;
            }
            set
            {
                // Stores UtcTicks, not the clock ticks, so the column stays comparable across
                // offsets. A null value clears both columns.
                this.CollectionDateTimeTicks = value?.UtcTicks;
                this.CollectionDateTimeOffsetForTransport = value?.Offset;
            }
        }

        /// <summary>
        /// Persisted UTC ticks of the collection time, with the offset kept apart in
        /// CollectionDateTimeOffsetForTransport.
        /// </summary>
        public long? CollectionDateTimeTicks
        {
            get => this.m_CollectionDateTimeTicks;
            set => Set(ref m_CollectionDateTimeTicks, value);
        }

        /// <summary>
        /// Persisted offset that goes with CollectionDateTimeTicks; on its own it is not used by
        /// CollectionDateTimeOffset.
        /// </summary>
        public TimeSpan? CollectionDateTimeOffsetForTransport
        {
            get => this.m_CollectionDateTimeOffset;
            set => Set(ref this.m_CollectionDateTimeOffset, value);
        }
        /// <summary>
        /// Gets or sets ResponseCommandType.
        /// </summary>
        [Indexed(Unique = false)]
        public AdvancedAMRCommandIdType ResponseCommandType
        {
            // Indexed so that rows can be filtered by response type. NoResponse, together with a
            // SignedAuthorization request, marks an outstanding SA request.
            get => m_ResponseCommandType;

            set => Set(ref m_ResponseCommandType, value);
        }

        /// <summary>
        /// Gets or sets StatusCode.
        /// </summary>
        public AdvAMRStatusCode StatusCode
        {
            get => m_StatusCode;

            set => Set(ref m_StatusCode, value);
        }

        /// <summary>
        /// Gets or sets MSReadCode.
        /// </summary>
        [Indexed(Unique = false)]
        public ReadCodeType MSReadCode
        {
            // Indexed so that rows can be queried by read code.
            get => m_MSReadCode;

            set => Set(ref m_MSReadCode, value);
        }

        /// <summary>
        /// Gets or sets PressureCompensation.
        /// </summary>
        public uint PressureCompensation
        {
            get => this.m_PressureCompensation;

            set => Set(ref this.m_PressureCompensation, value);
        }

        /// <summary>
        /// Gets or sets RolloverDials.
        /// </summary>
        public int RolloverDials
        {
            get => m_RolloverDials;

            set => Set(ref m_RolloverDials, value);
        }

        /// <summary>
        /// Gets or sets CommandStatusCode.
        /// </summary>
        public PassFailErrorCode CommandStatusCode
        {
            get => m_CommandStatusCode;
            set => Set(ref this.m_CommandStatusCode, value);
        }

        /// <summary>
        /// Gets or sets ErrorInfoData.
        /// </summary>
        public byte[] ErrorInfoData
        {
            get => m_ErrorInfoData;

            // Set compares array references, so filling the same array in place does not notify.
            set => Set(ref m_ErrorInfoData, value);
        }

        /// <summary>
        /// Gets or sets EnergyType.
        /// </summary>
        public CBEnergyType EnergyType
        {
            get => this.m_EnergyType;

            set => Set(ref this.m_EnergyType, value);
        }

        /// <summary>
        /// Gets or sets the server’s ID for the command
        /// </summary>
        public string ServerID
        {
            get => m_ServerID;

            set => Set(ref m_ServerID, value);
        }

        /// <summary>
        /// Gets or sets the server’s request type
        /// </summary>
        public int ServerRequestType
        {
            get => m_ServerRequestType;
            set => Set(ref m_ServerRequestType, value);
        }

        /// <summary>
        /// Gets or sets the pulse count for the multiplier
        /// </summary>
        public double MultiplierPulseCount
        {
            get => m_MultiplierPulseCount;

            set => Set(ref m_MultiplierPulseCount, value);
        }

        /// <summary>
        /// Gets or sets the read item list name
        /// </summary>
        public string ReadItemListName
        {
            get => m_ReadItemListName;

            set => Set(ref m_ReadItemListName, value);
        }

        /// <summary>
        /// Gets or sets the requested data configuration
        /// </summary>
        public byte RequestedDataConfiguration
        {
            get => m_RequestedDataConfiguration;

            set => Set(ref m_RequestedDataConfiguration, value);
        }
        
        /// <summary>
        /// Gets or sets RequestSubCommand.
        /// </summary>
        public AdvAMRRequestSubCommandTypes RequestSubCommand
        {
            get => m_RequestSubCommand;
            set => Set(ref this.m_RequestSubCommand, value);
        }

        /// <summary>
        /// Gets or sets EndpointSubType for EndpointSettings.
        /// </summary>
        public byte EndpointSubtype
        {
            get => this.m_EndpointSubtype;
            set => Set(ref this.m_EndpointSubtype, value);
        }

        /// <summary>
        /// Gets a value indicating whether this command has SA request and Radio is waiting for the SA response from server.
        /// </summary>
        [Ignore]
        public bool IsOutstandingSARequest => this.RequestType == AdvancedAMRRequestTypes.SignedAuthorization && this.ResponseCommandType == AdvancedAMRCommandIdType.NoResponse;

        /// <summary>
        /// Gets or sets a value indicating if the request mode was configured to send a service switch command this allows us to determine if we should also restore
        /// </summary>
        public bool IsArmServiceSwitch
        {
            get => this.m_IsArmServiceSwitch;

            set => Set(ref m_IsArmServiceSwitch, value);
        }

        /// <summary>
        /// Gets or sets SkipCodeForPromptedRequest.
        /// </summary>
        public string SkipCodeForPromptedRequest
        {
            get => m_SkipCodeForPromptedRequest;

            set => Set(ref m_SkipCodeForPromptedRequest, value);
        }

        /// <summary>
        /// Gets or sets EndpointType.
        /// </summary>
        public int EndpointType
        {
            get => m_EndpointType;

            set => Set(ref m_EndpointType, value);
        }

        /// <summary>
        /// Gets or sets the reading time change pointer
        /// </summary>
        public DateTime? LastReadPointer
        {
            get => m_LastReadPointer;

            set => Set(ref m_LastReadPointer, value);
        }

        #endregion

        /// <summary>
        /// Sets a response.  
        /// FSU 
        /// </summary>
        /// <param name="statusCode">Was the command successful.</param>
        /// <param name="aMRStatus">A value that indicates success or failure of the AMR status.</param>
        public void SetFSUResponse(bool statusCode = true, bool aMRStatus = true)
        {
            // Get the time now.  It will not be exact to us, but simulate a response to the server.
            this.CollectionDateTimeOffset = DateTime.Now;

            // Check if the request was successful or not
            if (statusCode)
            {
                // The pass or fail of the command itself, recorded apart from the AMR status set
                // below.
                this.CommandStatusCode = PassFailErrorCode.Success;
            }
            else
            {
                this.CommandStatusCode = PassFailErrorCode.GeneralFailure;
            }
            
            // Set separately from statusCode, so a response can pass as a command yet still report
            // an AMR failure, and the other way round.
            if (aMRStatus)
            {
                this.StatusCode = AdvAMRStatusCode.Success;
            }
            else
            {
                this.StatusCode = AdvAMRStatusCode.Failure;
            }

            // Marks the row as answered with a pass/fail response. After this it no longer counts
            // as an outstanding SA request, because its response type is no longer NoResponse.
            this.ResponseCommandType = AdvancedAMRCommandIdType.PassFail;
        }
    }
}
