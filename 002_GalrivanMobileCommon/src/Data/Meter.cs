using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using SQLite;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Stored as a SQLite row and sent as a table entity. Property changes go through Set so bound
    /// views update.
    /// </summary>
    public class Meter : AzureTableEntityBase, IRouteTable, IGPSCaptureObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="Galrivan.Mobile.Common.Data.Meter"/> class.
        /// </summary>
        public Meter()
        {
            // The survey model is only created when both services are registered in the container.
            // Instances created without them, such as ones materialised by SQLite-net before
            // registration, get theirs on first read of SurveyModel.
            SurveyModel = NewSurveyModel();
        }

        /// <summary>
        /// A survey list for this meter, or null while the survey helper or the repository is not
        /// registered.
        /// </summary>
        private SurveyList NewSurveyModel()
        {
            if (SimpleIoc.Default.IsRegistered<ISurveyHelper>() && SimpleIoc.Default.IsRegistered<IRepository>())
            {
                return new SurveyList(this, SimpleIoc.Default.GetInstance<ISurveyHelper>(), SimpleIoc.Default.GetInstance<IRepository>());
            }
            return null;
        }

        #region Fields
        private string m_customerId;
        private string m_RouteId;
        private int m_sequenceNumber;
        private int m_UtilitySequenceNumber;
        private bool m_UtilitySequenceNumberChanged;

        private string m_meterNumber;
        private string m_originalMeterNumber;
        private string m_Segment;
        private string m_FirstReadInstructionCode;
        private string m_SecondReadInstructionCode;
        private DisplayIndicator m_messageDisplayIndicator;
        private PromptIndicator m_PhotoPromptIndicator;
        private MeterActiveIndicator m_activeIndicator;
        private BillingCodeType m_BillCode;
        private MeterCategoryType m_MeterCategory;
        private string m_MeterType;
        private bool m_NewServiceFlag;
        private string m_PoleNumber;
        private string m_KeyNumber;
        /// <summary>
        /// Altitude is nullable so a missing altitude is not confused with sea level. Latitude and
        /// longitude use 0 as their "not set" value instead.
        /// </summary>
        private double? m_Altitude;
        private double m_Latitude;
        private double m_Longitude;
        private GPSCapture m_GPSCapturePrompt;
        private string m_SealColor;
        private string m_SealNumber;
        private string m_UtilityCustomData;
        private DisplayIndicator m_UtilityCustomDataDisplayIndicator;
        private string m_FirstLocationCode;
        private string m_SecondLocationCode;
        private int m_EstimatedTime;
        private string m_Message;
        private bool m_MessageBeep;
        /// <summary>
        /// The change-meter strings start empty rather than null, so a new meter has no pending
        /// change values.
        /// </summary>
        private string m_ChangedMeterNumber = string.Empty;
        private string m_ChangedMeterType = string.Empty;
        private string m_ChangedMeterCategory = string.Empty;
        private string m_ChangedMeterMessage;
        private bool m_IsMeterDataChangedByChangeMeter;
        private bool m_IsMeterDataChanged;
        private double m_ChangedMeterLatitude;
        private double m_ChangedMeterLongitude;
        private string m_ChangeMessageDisplayIndicator;
        private bool m_ChangeMeterBeep;
        private bool m_ChangeMeterVibrate;
        private bool m_MessageVibrate;
        private string m_UpdatedAtTicksForTransport;
        private int m_ServiceSwitchIndicator;
        private int m_ServiceSwitchMethod;
        private bool m_IsResetDemand;
        private bool m_IsOpticalReadManualMeter;
        private string m_UtilityData1;
        private string m_UtilityData2;
        private string m_UtilityData3;
        private List<MeterSession> m_MeterSessions;
        private SurveyList m_SurveyModel;
        #endregion


        #region Property Members

        /// <summary>
        /// Gets or sets the customer id.
        /// </summary>
        /// <value>The customer id.</value>
        [Indexed(Unique = false)]
        public string CustomerId
        {
            get
            {
                return m_customerId;
            }
            set
            {
                // The index is non-unique because one customer can own several meters.
                Set(ref m_customerId, value, "CustomerId");
            }
        }



        /// <summary>
        /// Gets or sets the route id.
        /// </summary>
        /// <value>The route id.</value>
        [Indexed(Unique = false)]
        public string RouteId
        {
            get
            {
                return m_RouteId;
            }
            set
            {
                // The index is non-unique because a route holds many meters; it speeds loading a
                // route's meters.
                Set(ref m_RouteId, value, "RouteId");
            }
        }

        /// <summary>
        /// Gets or sets the sequence number.
        /// </summary>
        /// <value>The sequence number.</value>
        public int SequenceNumber
        {
            get
            {
                return m_sequenceNumber;
            }
            set
            {
                Set(ref m_sequenceNumber, value, "SequenceNumber");
            }
        }

        /// <summary>
        /// Gets or sets the utility sequence number.
        /// </summary>
        /// <value>The utility sequence number.</value>
        public int UtilitySequenceNumber
        {
            get
            {
                return m_UtilitySequenceNumber;
            }
            set
            {
                Set(ref m_UtilitySequenceNumber, value, "UtilitySequenceNumber");
            }
        }

        /// <summary>
        /// A flag kept alongside the utility sequence number; setting the number does not set this
        /// flag.
        /// </summary>
        public bool UtilitySequenceNumberChanged
        {
            get
            {
                return m_UtilitySequenceNumberChanged;
            }
            set
            {
                Set(ref m_UtilitySequenceNumberChanged, value, "UtilitySequenceNumberChanged");
            }
        }
        /// <summary>
        /// Meter sequence within a Customer. Only populated when meter is imported.
        /// </summary>
        /// <value>The sequence within customer.</value>
        public int SequenceWithinCustomer { get; set; }

        /// <summary>
        /// Galrivan sequence number. Only populated when meter is imported. Used to order unassigned meters.
        /// </summary>
        /// <value>The galrivan sequence number.</value>
        public int GalrivanSequenceNumber { get; set; }

        /// <summary>
        /// Gets or sets the meter number.
        /// </summary>
        /// <value>The meter number.</value>
        [Collation("nocase")]
        public string MeterNumber
        {
            get
            {
                return m_meterNumber;
            }
            set
            {
                // Nocase collation makes SQLite comparisons on this column ignore letter case, so
                // lookups by meter number match regardless of case.
                Set<string>(ref m_meterNumber, value, "MeterNumber");
            }
        }


        /// <summary>
        /// Gets or sets the original meter number.
        /// </summary>
        /// <value>The original meter number.</value>
        [Collation("nocase")]
        public string OriginalMeterNumber
        {
            get
            {
                return m_originalMeterNumber;
            }
            set
            {
                // Nocase collation means comparisons on this column in SQLite ignore case.
                Set(ref m_originalMeterNumber, value, "OriginalMeterNumber");
            }
        }

        /// <summary>
        /// Gets or sets the segment.
        /// </summary>
        /// <value>The segment.</value>
        public string Segment
        {
            get
            {
                return m_Segment;
            }
            set
            {
                Set(ref m_Segment, value, "Segment");
            }
        }

        /// <summary>
        /// Gets or sets the first read instruction code.  This is the raw code as it is sent from the
        /// server.
        /// </summary>
        /// <value>The first read instruction code.</value>
        public string FirstReadInstructionCode
        {
            get
            {
                return m_FirstReadInstructionCode;
            }
            set
            {
                Set(ref m_FirstReadInstructionCode, value, "FirstReadInstructionCode");
                // The translation property is derived from this code, so bindings to it must be
                // told to re-read it.
                RaisePropertyChanged("FirstReadInstructionCodeTranslation");
            }
        }

        /// <summary>
        /// Gets or sets the second read instruction code.  This is the raw code as it is sent from the
        /// server.
        /// </summary>
        /// <value>The second read instruction code.</value>
        public string SecondReadInstructionCode
        {
            get
            {
                return m_SecondReadInstructionCode;
            }
            set
            {
                Set(ref m_SecondReadInstructionCode, value, "SecondReadInstructionCode");
                // Keeps the bound translation in step with the raw code.
                RaisePropertyChanged("SecondReadInstructionCodeTranslation");
            }
        }

        /// <summary>
        /// Gets or sets the idicator for the visual message display.
        /// </summary>
        /// <value>The message display indicator.</value>
        public DisplayIndicator MessageDisplayIndicator
        {
            get
            {
                return m_messageDisplayIndicator;
            }
            set
            {
                Set(ref m_messageDisplayIndicator, value, "MessageDisplayIndicator");
            }
        }

        /// <summary>
        /// Gets or sets Indicate whether an as found or as left photo
        /// should be taken before this meter is processed.
        /// </summary>
        public PromptIndicator PhotoPromptIndicator
        {
            get
            {
                return m_PhotoPromptIndicator;
            }
            set
            {
                Set(ref m_PhotoPromptIndicator, value, "PhotoPromptIndicator");
            }
        }

        /// <summary>
        /// Gets or sets the active message indicator. This is the raw code as it is sent from
        /// the server.
        /// </summary>
        /// <value>The active indicator.</value>
        public MeterActiveIndicator ActiveIndicator
        {
            get
            {
                return m_activeIndicator;
            }
            set
            {
                Set(ref m_activeIndicator, value, "ActiveIndicator");
            }
        }

        public BillingCodeType BillCode
        {
            get
            {
                return m_BillCode;
            }
            set
            {
                Set(ref m_BillCode, value, "BillCode");
            }
        }

        /// <summary>
        /// Gets or sets the meter category.
        /// </summary>
        /// <value>The meter category.</value>
        public MeterCategoryType MeterCategory
        {
            get
            {
                return m_MeterCategory;
            }
            set
            {
                Set(ref m_MeterCategory, value, "MeterCategory");
            }
        }

        /// <summary>
        /// Gets or sets the type of the meter.
        /// </summary>
        /// <value>The type of the meter.</value>
        public string MeterType
        {
            get
            {
                return m_MeterType;
            }
            set
            {
                Set(ref m_MeterType, value, "MeterType");
            }
        }

        /// <summary>
        /// Gets or sets whether this meter is a new service. This is the raw code as it is sent from the
        /// server.
        /// </summary>
        /// <value>The new service flag.</value>
        public bool NewServiceFlag
        {
            get
            {
                return m_NewServiceFlag;
            }
            set
            {
                Set(ref m_NewServiceFlag, value, "NewServiceFlag");
            }
        }

        /// <summary>
        /// Gets or sets the pole number.
        /// </summary>
        /// <value>The pole number.</value>
        public string PoleNumber
        {
            get
            {
                return m_PoleNumber;
            }
            set
            {
                Set(ref m_PoleNumber, value, "PoleNumber");
            }
        }

        /// <summary>
        /// Gets or sets the key number.
        /// </summary>
        /// <value>The key number.</value>
        public string KeyNumber
        {
            get
            {
                return m_KeyNumber;
            }
            set
            {
                Set(ref m_KeyNumber, value, "KeyNumber");
            }
        }


        /// <summary>
        /// Gets or sets the altitude.
        /// </summary>
        /// <value>The altitude.</value>
        public double? Altitude
        {
            get
            {
                return m_Altitude;
            }
            set
            {
                Set(ref m_Altitude, value, "Altitude");
            }
        }

        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        /// <value>The latitude.</value>
        public double Latitude
        {
            get
            {
                return m_Latitude;
            }
            set
            {
                Set(ref m_Latitude, value, "Latitude");
            }
        }


        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        /// <value>The longitude.</value>
        public double Longitude
        {
            get
            {
                return m_Longitude;
            }
            set
            {
                Set(ref m_Longitude, value, "Longitude");
            }
        }

        /// <summary>
        /// Holds the GPS capture setting used by the capture interface.
        /// </summary>
        public GPSCapture GPSCapturePrompt
        {
            get
            {
                return m_GPSCapturePrompt;
            }
            set
            {
                Set(ref m_GPSCapturePrompt, value, "GPSCapturePrompt");
            }
        }

        /// <summary>
        /// Gets or sets the seal color. This is the raw code as it is sent from
        /// the server.
        /// </summary>
        /// <value>The seal color.</value>
        public string SealColor
        {
            get
            {
                return m_SealColor;
            }
            set
            {
                Set(ref m_SealColor, value, "SealColor");
            }
        }

        /// <summary>
        /// Gets or sets the seal number.
        /// </summary>
        /// <value>The seal number.</value>
        public string SealNumber
        {
            get
            {
                return m_SealNumber;
            }
            set
            {
                Set(ref m_SealNumber, value, "SealNumber");
            }
        }

        /// <summary>
        /// Gets or sets the utility custom data.
        /// </summary>
        /// <value>The utility custom data.</value>
        public string UtilityCustomData
        {
            get
            {
                return m_UtilityCustomData;
            }
            set
            {
                Set(ref m_UtilityCustomData, value, "UtilityCustomData");
            }
        }

        /// <summary>
        /// Gets or sets the display indicator for the utility custom data. This is the raw code as it is sent from
        /// the server.
        /// </summary>
        /// <value>The utility custom data display indicator.</value>
        public DisplayIndicator UtilityCustomDataDisplayIndicator
        {
            get
            {
                return m_UtilityCustomDataDisplayIndicator;
            }
            set
            {
                Set(ref m_UtilityCustomDataDisplayIndicator, value, "UtilityCustomDataDisplayIndicator");
            }
        }

        /// <summary>
        /// Gets or sets the first location code.  This is the raw code as it is sent from the
        /// server.
        /// </summary>
        /// <value>The first location code.</value>
        public string FirstLocationCode
        {
            get
            {
                return m_FirstLocationCode;
            }
            set
            {
                Set(ref m_FirstLocationCode, value, "FirstLocationCode");
                // Keeps the bound location translation in step with the raw code.
                RaisePropertyChanged("FirstLocationCodeTranslation");
            }
        }

        /// <summary>
        /// Gets or sets the second location code.  This is the raw code as it is sent from the
        /// server.
        /// </summary>
        /// <value>The second location code.</value>
        public string SecondLocationCode
        {
            get
            {
                return m_SecondLocationCode;
            }
            set
            {
                Set(ref m_SecondLocationCode, value, "SecondLocationCode");
                // Keeps the bound location translation in step with the raw code.
                RaisePropertyChanged("SecondLocationCodeTranslation");
            }
        }

        /// <summary>
        /// Gets or sets the estimated time for the meter
        /// </summary>
        /// <value>The estimated time.</value>
        public int EstimatedTime
        {
            get
            {
                return m_EstimatedTime;
            }
            set
            {
                Set(ref m_EstimatedTime, value, "EstimatedTime");
            }
        }

        /// <summary>
        /// A meter message
        /// </summary>
        public string Message
        {
            get
            {
                return m_Message;
            }
            set
            {
                Set(ref m_Message, value, "Message");
            }
        }

        /// <summary>
        /// Gets or sets the message beep indicator.
        /// </summary>
        public bool MessageBeep
        {
            get
            {
                return m_MessageBeep;
            }
            set
            {
                Set(ref m_MessageBeep, value, "MessageBeep");
            }
        }

        /// <summary>
        /// Gets or sets the changed meter number.
        /// </summary>
        /// <value>The changed meter number.</value>
        public string ChangedMeterNumber
        {
            get
            {
                return m_ChangedMeterNumber;
            }
            set
            {
                Set(ref m_ChangedMeterNumber, value, "ChangedMeterNumber");
            }
        }

        /// <summary>
        /// Gets or sets the type of the changed meter.
        /// </summary>
        /// <value>The type of the changed meter.</value>
        public string ChangedMeterType
        {
            get
            {
                return m_ChangedMeterType;
            }
            set
            {
                Set(ref m_ChangedMeterType, value, "ChangedMeterType");
            }
        }

        /// <summary>
        /// Gets or sets the changed meter category.
        /// </summary>
        /// <value>The changed meter category.</value>
        public string ChangedMeterCategory
        {
            get
            {
                return m_ChangedMeterCategory;
            }
            set
            {
                Set(ref m_ChangedMeterCategory, value, "ChangedMeterCategory");
            }
        }

        /// <summary>
        /// Gets or sets the changed meter message.
        /// </summary>
        /// <value>The changed meter message.</value>
        public string ChangedMeterMessage
        {
            get
            {
                return m_ChangedMeterMessage;
            }
            set
            {
                Set(ref m_ChangedMeterMessage, value, "ChangedMeterMessage");
            }
        }

        /// <summary>
        /// Gets or sets the is meter data changed by change meter.
        /// </summary>
        /// <value>The is meter data changed by change meter.</value>
        public bool IsMeterDataChangedByChangeMeter
        {
            get
            {
                return m_IsMeterDataChangedByChangeMeter;
            }
            set
            {
                Set(ref m_IsMeterDataChangedByChangeMeter, value, "IsMeterDataChangedByChangeMeter");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is meter data changed.
        /// </summary>
        /// <value><c>true</c> if this instance is meter data changed; otherwise, <c>false</c>.</value>
        public bool IsMeterDataChanged
        {
            get
            {
                return m_IsMeterDataChanged;
            }
            set
            {
                Set(ref m_IsMeterDataChanged, value, "IsMeterDataChanged");
            }
        }

        /// <summary>
        /// Gets or sets the changed meter latitude.
        /// </summary>
        /// <value>The changed meter latitude.</value>
        public double ChangedMeterLatitude
        {
            get
            {
                return m_ChangedMeterLatitude;
            }
            set
            {
                Set(ref m_ChangedMeterLatitude, value, "ChangedMeterLatitude");
            }
        }

        /// <summary>
        /// Gets or sets the changed meter longitude.
        /// </summary>
        /// <value>The changed meter longitude.</value>
        public double ChangedMeterLongitude
        {
            get
            {
                return m_ChangedMeterLongitude;
            }
            set
            {
                Set(ref m_ChangedMeterLongitude, value, "ChangedMeterLongitude");
            }
        }

        /// <summary>
        /// Gets or sets the changed message display indicator.
        /// </summary>
        /// <value>The changed message display indicator.</value>
        public string ChangedMessageDisplayIndicator
        {
            get
            {
                return m_ChangeMessageDisplayIndicator;
            }
            set
            {
                Set(ref m_ChangeMessageDisplayIndicator, value, "ChangedMessageDisplayIndicator");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [change meter beep].
        /// </summary>
        /// <value><c>true</c> if [change meter beep]; otherwise, <c>false</c>.</value>
        public bool ChangeMeterBeep
        {
            get
            {
                return m_ChangeMeterBeep;
            }
            set
            {
                Set(ref m_ChangeMeterBeep, value, "ChangeMeterBeep");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [change meter vibrate].
        /// </summary>
        /// <value><c>true</c> if [change meter vibrate]; otherwise, <c>false</c>.</value>
        public bool ChangeMeterVibrate
        {
            get
            {
                return m_ChangeMeterVibrate;
            }
            set
            {
                Set(ref m_ChangeMeterVibrate, value, "ChangeMeterVibrate");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [message vibrate].
        /// </summary>
        /// <value><c>true</c> if [message vibrate]; otherwise, <c>false</c>.</value>
        public bool MessageVibrate
        {
            get
            {
                return m_MessageVibrate;
            }
            set
            {
                Set(ref m_MessageVibrate, value, "MessageVibrate");
            }

        }

        /// <summary>
        /// Gets or sets the updated at ticks for transport.
        /// </summary>
        /// <value>The updated at ticks for transport.</value>
        [Ignore]
        public string UpdatedAtTicksForTransport
        {
            get
            {
                return m_UpdatedAtTicksForTransport;
            }
            set
            {
                // Assigned directly without a change notice. The Ignore attribute keeps it out of
                // the SQLite table, so it only lives on this instance.
                m_UpdatedAtTicksForTransport = value;
            }
        }

        /// <summary>
        /// Gets or sets the service switch indicator.
        /// </summary>
        /// <value>The service switch indicator.</value>
        public int ServiceSwitchIndicator
        {
            get
            {
                return m_ServiceSwitchIndicator;
            }
            set
            {
                Set(ref m_ServiceSwitchIndicator, value, "ServiceSwitchIndicator");
            }
        }

        /// <summary>
        /// Gets or sets the service switch method.
        /// </summary>
        /// <value>The service switch method.</value>
        public int ServiceSwitchMethod
        {
            get
            {
                return m_ServiceSwitchMethod;
            }
            set
            {
                Set(ref m_ServiceSwitchMethod, value, "ServiceSwitchMethod");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is reset demand.
        /// </summary>
        /// <value><c>true</c> if this instance is reset demand; otherwise, <c>false</c>.</value>
        public bool IsResetDemand
        {
            get
            {
                return m_IsResetDemand;
            }
            set
            {
                Set(ref m_IsResetDemand, value, "IsResetDemand");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is optical read manual required.
        /// </summary>
        /// <value><c>true</c> if this instance is optical read manual required; otherwise, <c>false</c>.</value>
        public bool IsOpticalReadManualMeter
        {
            get
            {
                return m_IsOpticalReadManualMeter;
            }
            set
            {
                Set(ref m_IsOpticalReadManualMeter, value, "IsOpticalReadManualMeter");
            }
        }
        /// <summary>
        /// Refreshes Location and Instruction Codes..
        /// </summary>
        public void Refresh()
        {
            // Raises change notices without changing any value. Because the setters are bypassed,
            // the Translation properties are not notified here.
            RaisePropertyChanged("FirstLocationCode");
            RaisePropertyChanged("FirstReadInstructionCode");
            RaisePropertyChanged("SecondLocationCode");
            RaisePropertyChanged("SecondReadInstructionCode");
        }


        /// <summary>
        /// Gets or sets the utility data1.
        /// </summary>
        /// <value>The utility data1.</value>
        [Ignore]
        public string UtilityData1
        {
            // Marked Ignore, so this value is not stored in the local table and is lost when the
            // meter is reloaded.
            get
            {
                return m_UtilityData1;
            }
            set
            {
                Set(ref m_UtilityData1, value, "UtilityData1");
            }
        }

        /// <summary>
        /// Gets or sets the utility data2.
        /// </summary>
        /// <value>The utility data2.</value>
        [Ignore]
        public string UtilityData2
        {
            // Marked Ignore, so this value is not stored in the local table.
            get
            {
                return m_UtilityData2;
            }
            set
            {
                Set(ref m_UtilityData2, value, "UtilityData2");
            }

        }

        /// <summary>
        /// Gets or sets the utility data3.
        /// </summary>
        /// <value>The utility data3.</value>
        [Ignore]
        public string UtilityData3
        {
            // Marked Ignore, so this value is not stored in the local table.
            get
            {
                return m_UtilityData3;
            }
            set
            {
                Set(ref m_UtilityData3, value, "UtilityData3");
            }
        }
        /// <summary>
        /// Read-only; the list is filled from the repository by meter Id on first use.
        /// </summary>
        public List<MeterSession> MeterMeterSessions
        {
            get
            {
                // The sessions are loaded from the repository on first access and then cached for
                // the life of this instance. Later repository changes are not seen here.
                if (m_MeterSessions == null)
                {
                    m_MeterSessions = m_Repository.GetMeterSessionsByMeterId(this.Id);

                    // Normalises a null repository result to an empty list, so the Any and All
                    // calls in the members below never receive null.
                    if (m_MeterSessions == null)
                    {
                        m_MeterSessions = new List<MeterSession>();
                    }
                }
                // The same cached list instance is returned on every call, so callers that change
                // it change this meter's view of its sessions.
                return m_MeterSessions;
            }
        }

        public bool IsProcessed
        {
            get
            {
                // True when no session is Missed. This includes a meter with no sessions at all,
                // and sessions whose ReadCode is still None.
                return !MeterMeterSessions.Any(ms => ms.ReadCode == ReadCodeType.Missed);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has any MeterSession that is processed.
        /// </summary>
        /// <value><c>true</c> if this instance is processed; otherwise, <c>false</c>.</value>
        public bool IsAtleastPartiallyProcessed
        {
            get
            {
                // False for a meter with no sessions. True as soon as any session has a ReadCode
                // other than None, including Missed.
                return MeterMeterSessions.Any(ms => ms.ReadCode != ReadCodeType.Missed);
            }
        }

        /// <summary>
        /// Save the current Meter and Survey Data changes to the database.
        /// </summary>
        public void Save()
        {
            // Survey data is saved before the meter row is updated, and both go through the same
            // repository.
            SurveyModel?.SaveSurveyData();
            m_Repository.UpdateMeter(this);
        }

        /// <summary>
        /// Gets the translated value for the first read instruction code
        /// </summary>
        /// <value>The first read instruction code translation.</value>
        public string FirstReadInstructionCodeTranslation => m_Repository.CodesCache.TranslateInstructionLocationCode
    (FirstReadInstructionCode, InstructionLocationCodeType.Instruction);

        /// <summary>
        /// Gets the translated value for the second read instruction code
        /// </summary>
        /// <value>The second read instruction code translation.</value>
        public string SecondReadInstructionCodeTranslation => m_Repository.CodesCache.TranslateInstructionLocationCode
    (SecondReadInstructionCode, InstructionLocationCodeType.Instruction);
        /// <summary>
        /// Gets the translated value for the first location code
        /// </summary>
        /// <value>The first location code translation.</value>
        public string FirstLocationCodeTranslation => m_Repository.CodesCache.TranslateInstructionLocationCode
    (FirstLocationCode, InstructionLocationCodeType.Location);

        /// <summary>
        /// Gets the translated value for the second location code
        /// </summary>
        /// <value>The second location code translation.</value>
        public string SecondLocationCodeTranslation => m_Repository.CodesCache.TranslateInstructionLocationCode
    (SecondLocationCode, InstructionLocationCodeType.Location);
        /// <summary>
        /// Determines whether this instance has messages.
        /// </summary>
        /// <returns><c>true</c> if this instance has messages; otherwise, <c>false</c>.</returns>
        public bool HasMessages()
        {
            // Defaults to false when neither the message nor the custom data qualifies.
            var result = false;
            // A message counts only when its text is non-empty and its indicator is not NoDisplay.
            // Either the meter message or the utility custom data is enough; text under NoDisplay
            // alone gives false.
            if (((Message != null) && (Message != string.Empty) &&
                 (MessageDisplayIndicator != DisplayIndicator.NoMessage)) ||
                ((UtilityCustomData != null) && (UtilityCustomData != string.Empty) &&
                 (UtilityCustomDataDisplayIndicator != DisplayIndicator.NoMessage)))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Determines whether this instance has gps.
        /// </summary>
        /// <returns><c>true</c> if this instance has GPS related to the serice point; otherwise, <c>false</c>.</returns>
        public bool HasGPS()
        {
            // GPS is assumed present unless both coordinates are exactly zero.
            var result = true;
            // Only an exact 0,0 pair counts as missing GPS. A point with just one coordinate at
            // zero, such as latitude 0 and longitude 12.5, still counts as having GPS.
            if (Latitude == 0 && Longitude == 0)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns if meter has any photos associated with it.
        /// 
        /// </summary>
        /// <returns><c>true</c>, if photos was heased, <c>false</c> otherwise.</returns>
        public bool HasPhotos
        {
            get
            {
                // Runs the repository lookup on a thread-pool thread and blocks the caller until
                // it completes. Every read of this property queries the repository again.
                return Task.Run(() => m_Repository.MeterHasPhotos(Id)).Result;
            }
        }


        /// <summary>
        /// Returns True if a meter can be skipped.  The only time a meter can be skippd is when it is a dual meter
        /// and both meters are missed. 
        /// 
        /// </summary>
        /// <returns><c>true</c>, if skip meter was caned, <c>false</c> otherwise.</returns>
        public bool CanSkipMeter()
        {
            // Defaults to false for a meter with zero or one session.
            bool canSkipMeter = false;
            // A single-session meter can never be skipped, even if that session is missed. With
            // two sessions, both must be Missed; one Missed and one read gives false.
            if (MeterMeterSessions.Count > 1)
            {
                canSkipMeter = MeterMeterSessions.All(meterSession => meterSession.ReadCode == ReadCodeType.Missed);
            }
            return canSkipMeter;
        }

        /// <summary>
        /// The setter is private; the model is assigned in the constructor, or on first read once both services are registered.
        /// </summary>
        public SurveyList SurveyModel
        {
            get
            {
                // The survey list is built lazily on first read, so every meter a page loads does
                // not pay for survey setup.
                if (m_SurveyModel == null)
                {
                    m_SurveyModel = NewSurveyModel();
                }
                if (m_SurveyModel != null && m_SurveyModel.m_AllMeterSurveys == null)
                {
                    m_SurveyModel.SetupAllMeterSurveys();
                }

                return m_SurveyModel;
            }
            private set
            {
                m_SurveyModel = value;
            }
        }

        /// <summary>
        /// Checks if any of the MeterSession is optical and is associated with information to Collect a Manual Read incase Probe Fails.
        /// Checks for any MSIs that has not be processed and is Optical if so if the MSITOU has the CollectManuallyIfProbeFails flag set to Manually
        /// </summary>
        /// <returns><c>true</c>, Checks if any of the MeterSession is optical and is associated with information to Collect a Manual Read incase Probe Fails., <c>false</c> otherwise.</returns>
        public bool OpticalCanReadManual()
        {
            // Returns false when there are no sessions or no optical sessions.
            bool returnVal = false;

            // Sessions are visited in list order; an optical session already processed is passed
            // over, so a later unprocessed one is still checked.
            foreach (MeterSession x in MeterMeterSessions)
            {
                if (x.ReadMethod == ReadMethod.Optical || x.ReadMethod == ReadMethod.OpticalTOU)
                {
                    // Only optical sessions still waiting for a read can allow a manual fallback.
                    if (x.IsMSINotProcessed)
                    {
                        // Only the first TOU record of the session is consulted. A session with no
                        // TOU record does not allow a manual read.
                        MeterSessionTOU msiTou = m_Repository.GetMeterSessionTOUsByMeterSessionId(x.Id).FirstOrDefault();
                        if (msiTou != null && msiTou.CollectManuallyIfProbeFails)
                        {
                            // One qualifying session is enough, so the search ends here.
                            returnVal = true;
                            break;
                        }
                    } 
                    else
                    {
                        // A processed optical session does not end the search.
                        continue;
                    }
                }

            }


            return returnVal;
        }

        /// <summary>
        /// Checks if any of the instruction location codes has values
        /// </summary>
        public bool HasInstructionLocationCodes
        {
            get
            {
                // True if any one of the four raw codes is non-empty; whitespace-only codes count
                // as present.
                return !string.IsNullOrEmpty(FirstReadInstructionCode) ||
                    !string.IsNullOrEmpty(FirstLocationCode) ||
                    !string.IsNullOrEmpty(SecondReadInstructionCode) ||
                    !string.IsNullOrEmpty(SecondLocationCode);
            }
        }

        /// <summary>
        /// Checks if the photo that has the prompted indicator already exists
        /// </summary>
        public bool PromptedPhotoExists(PromptIndicator promptIndicator)
        {
            // Photos are fetched fresh on every call; nothing is cached.
            var photos = m_Repository.GetMeterPhotos(Id);
            // Before maps to the "As Found Meter" description; every other indicator value maps to
            // "As Left Meter". The comparison ignores case.
            var expectedDesctiption = promptIndicator == PromptIndicator.Before ? "As Found Meter" : "As Left Meter";
            // A null photo list from the repository is treated as no matching photo.
            return photos?.Any(x => string.Equals(expectedDesctiption, x.Description, StringComparison.OrdinalIgnoreCase)) ?? false;
        }
        #endregion

    }
}
