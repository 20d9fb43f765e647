/*
 * Drives a step-by-step screen that adds a new-service or spot-read meter to one of the active
 * routes. The steps are a start screen, customer details, meter details, an optional GPS step and
 * a read-entry step, each shown by putting a new control into ContentViewContent, which binds it
 * back to this view model. The first two buttons start the flow and afterwards act as Previous and
 * Next; SetWorkFlowState picks the next screen, and each Show method changes
 * m_WorkFlowCurrentState only after ValidateEntries passes. Starting the flow fills one customer,
 * the meter made in the constructor and one main meter session with its Advanced AMR request; with
 * RIL on, AddRILMeterSessions adds a session, a request and possibly a TOU row per read item, kept
 * in parallel lists. SaveNewServiceSpotReadRecords writes all of these to the repository, hands
 * the new rows to the current model manager and navigates to the route detail or list view.
 */
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers.NewService;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Plugins;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using Galrivan.Mobile.Radio.SRead;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Galrivan.Mobile.Common.Interfaces;
using GalaSoft.MvvmLight.Messaging;
using System.Text.RegularExpressions;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// Holds the whole state of one pass through the flow. NewCustomer is null and NewMeterSessions
    /// is null or empty until a start button runs CreateAndInitalizeNewRecords, so properties that
    /// read the main session or the customer depend on the flow having started.
    /// </summary>
    public class NewServiceSpotReadViewModel : ViewModelBase
    {
        private const int DEFAULT_CUST_MESSAGE_LENGTH = 160; //The default width of the customer Message field on the display
        private const int DEFAULT_FULL_ADDRESS_LENGTH = 60; //The default width of the Full Address field on the display
        private const int DEFAULT_METER_MSG_MAX_LENGTH = 160; //The default width of the Meter Message field on the display
        private const int DEFAULT_METER_NUMBER_LENGTH = 14; //The default number of characters for the meter number 
        /// <summary>
        /// Serves both as the most characters a dials or decimals entry may have and, multiplied by
        /// 5, as the largest value ValidateDialsDecimals allows, which is 10.
        /// </summary>
        private const int DEFAULT_DIALS_DECIMALS_LENGTH = 2;
        private const int DEFAULT_NEW_ADD_CUST_METER_INFO_LENGTH = 21; //MDC standard of width for New Service user entered utility custom data on Customer and Meter
        /// <summary>
        /// Both message limits are read once in the constructor, with 160 passed as the default;
        /// the other limits and flags are read from the cache each time they are used.
        /// </summary>
        private int m_CustMessageMaxLength;
        private int m_MeterMsgMaxLength;      
        /// <summary>
        /// Current step of the flow. The Show methods change it only after the checks for the step
        /// being left pass, and RestartWorkFlow puts it back to Initial.
        /// </summary>
        private WorkFlowStateMachine m_WorkFlowCurrentState;
        private ICurrentModelManager m_currMM;
        private Galrivan.Mobile.Common.Repository.IRepository m_Repo;
        private IViewControlFactory m_viewFactory;
        /// <summary>
        /// Role permissions for the two start buttons, read from the role manager at construction
        /// and again on restart. ExecuteWorkFlowAction sets both to Enabled once the flow leaves
        /// the start screen, so Previous and Next are never refused.
        /// </summary>
        private RoleAuthorizationType m_CanExecuteFirstButtonCommand;
        private RoleAuthorizationType m_CanExecuteSecondButtonCommand;
        /// <summary>
        /// Index into NewMeterSessions, NewMeterSessionAdvAMRs and AllReadItems used by
        /// NewMeterSession, NewMeterSessionAdvAMR and CurrentReadItem. It is 0 except while
        /// AddRILMeterSessions runs, which puts it back, so those properties refer to the main
        /// session.
        /// </summary>
        private int m_meterSessionOffset;
        /// <summary>
        /// Next value for MeterSession.SequenceNumber, post-incremented for each session: the main
        /// session gets 1 and RIL sessions follow as 2, 3 and so on.
        /// </summary>
        private int m_meterSessionSequenceNum;
        /// <summary>
        /// Every read item list in the codes cache; ReadItemLists filters it by the meter's current
        /// type on each read.
        /// </summary>
        private List<ReadItemList> m_ReadItemLists;
        private ReadItemList m_SelectedReadItemList;
        /// <summary>
        /// One helper per read method that can be offered; the Used flag, set by ReadMethodSetUsage
        /// from the selected list, decides which ones ReadMethodsCurrent shows.
        /// </summary>
        private List<ReadMethodsNSHelper> m_ReadMethodsCurrent;
        private ISimpleNavigationControl m_ContentView;
        private ICommand m_FirstButtonCommand;
        private ICommand m_SecondButtonCommand;
        private ICommand m_ThirdButtonCommand;
        /// <summary>
        /// Highest value of the customers' second sequence field seen on the selected route, raised
        /// in CreateAndInitalizeNewRecords; the new customer, meter and sessions all take this
        /// value plus one. It is never lowered, so a later pass keeps a higher value found earlier.
        /// </summary>
        private int nextGalrivanSequenceNumber;
        /// <summary>
        /// Workflow Direction that defines the a workflow state is to go forward or backward
        /// </summary>
        enum WorkFlowDirection
        {
            /// <summary>
            /// Fore is Next and runs the entry checks of the current step; Back skips them, and
            /// from the customer step it offers a restart.
            /// </summary>
            Fore,
            Back
        }
        /// <summary>
        /// Describes the workflow state machine. This enumeration is used to control the screen that is to be displayed to the user when the 
        /// Next and Previous buttons are selected.
        /// </summary>
        enum WorkFlowStateMachine
        {
            /// <summary>
            /// Forward moves walk Initial, CustomerInfo, MeterDataInfo, then MeterGPSInfo when GPS
            /// capture is on, then Final; with RIL on and a main session that is not walk-by, the
            /// flow saves from MeterDataInfo or MeterGPSInfo without reaching Final.
            /// </summary>
            Initial,
            CustomerInfo,
            MeterDataInfo,
            MeterGPSInfo,
            ReadInfoLoop,
            Final
        }
        /// <summary>
        /// Order matters here: the repository is stored before CreateCurrentReadMethods, which
        /// reads the RIL parameter through it, and ActiveRoutes[0] needs at least one active route.
        /// The start control is built last, so the page opens on the route choice with the first
        /// active route preselected.
        /// </summary>
        [PreferredConstructor]
        public NewServiceSpotReadViewModel(ICurrentLocationManager currentLocationManager, 
                                           ISettingsNavigator settingsNavigator,
                                           Galrivan.Mobile.Common.Repository.IRepository repo, 
                                           ICurrentModelManager currMM,
                                           IMobileNavigationService navigationService,
                                           IViewControlFactory viewFactory,
                                           ITelemetryManager telemetryManager,
                                           IDialogs dialogs)
            : base(navigationService, telemetryManager, dialogs)
        {
            m_WorkFlowCurrentState = WorkFlowStateMachine.Initial;
            Title = Resources.RouteDetailListView_NewService_MainTitle;
            // Opens the grouped meter type picker; the code chosen there comes back through
            // m_currMM.ChangedMeterType and is applied in OnAppearing.
            NavigatetoGroupedMeterTypes = new GalaSoft.MvvmLight.Command.RelayCommand(() => GotoGroupedMeterTypes());

            ButtonOneText = Resources.NewServiceSpotReadView_Label_NewService;
            ButtonTwoText = Resources.NewServiceSpotReadView_Label_SpotRead;
            ButtonThreeText = Resources.Cancel;
            // These permissions are checked when a button is pressed rather than bound to the
            // button's enabled state; a refused press shows an alert and leaves the flow where it
            // is.
            m_CanExecuteFirstButtonCommand = DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.EnableCreateNewService);
            m_CanExecuteSecondButtonCommand = DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.EnableCreateAdHoc);

            m_currMM = currMM;
            m_Repo = repo;
            m_viewFactory = viewFactory;
            
            // The same Meter instance is kept for the life of the view model, including after a
            // restart; CreateAndInitalizeNewRecords writes its defaults into it each time the flow
            // starts.
            NewMeter = new Meter();
            // Meter types, read item lists and read type codes are taken from the codes cache once
            // here and back the pickers on the meter and read screens.
            MeterTypes = m_Repo.CodesCache.MeterTypeCodes;
            m_ReadItemLists = m_Repo.CodesCache.ReadItemLists;
            ReadTypeCodes = m_Repo.CodesCache.ReadTypeCodes;
            // The endpoint functionality table is loaded once and searched by CheckEndpointType
            // when a gas walk-by session needs its endpoint type.
            EndpointFunctionalities = m_Repo.GetEndpointFunctionalities();
            CreateCurrentReadMethods();
            // CreateAndInitalizeNewRecords and the save both look the route up by this display id,
            // so whatever route is chosen on the start screen decides where the records go.
            CurrentRouteSelection = m_currMM.ActiveRoutes[0].DisplayId;
            ContentViewContent = InternalContentFactory(m_WorkFlowCurrentState);
            m_meterSessionOffset = 0;
            m_meterSessionSequenceNum = 1;
            // The GPS manager is made once; its capture target is set to NewMeter when the records
            // are created, and it is stopped on cancel and whenever the GPS step is left.
            GPSCaptureMgr = new GPSCaptureManager(currentLocationManager, settingsNavigator, dialogs);

            // The customer and meter message setters compare input length against these values.
            m_CustMessageMaxLength = m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_CustomerMsgLength, DEFAULT_CUST_MESSAGE_LENGTH);
            m_MeterMsgMaxLength = m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_MeterMsgLength, DEFAULT_METER_MSG_MAX_LENGTH); 
        }

        #region · UX Properties ·

        string m_Title;
        public string Title
        {
            get { return m_Title; }
            set { Set(ref m_Title, value); }
        }

        string m_ButtonOneText;
        public string ButtonOneText
        {
            get { return m_ButtonOneText; }
            set { Set(ref m_ButtonOneText, value); }
        }
        string m_ButtonTwoText;
        public string ButtonTwoText
        {
            get { return m_ButtonTwoText; }
            set { Set(ref m_ButtonTwoText, value); }
        }

        string m_ButtonThreeText;
        public string ButtonThreeText
        {
            get { return m_ButtonThreeText; }
            set { Set(ref m_ButtonThreeText, value); }
        }

        /// <summary>
        /// Bound flags for optional fields; each read queries the cache again, so the value
        /// reflects the parameter at the moment the binding reads it.
        /// </summary>
        public bool IsCustomerMessageEnabled
        {
            get
            {
               return m_Repo.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.NewService_CollectCustomerMessage, true);
            }
        }
        public bool IsMeterMessageEnabled
        {
            get
            {
               return m_Repo.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.NewService_CollectMeterMessage, true);
            }
        }
        public bool IsRILEnabled
        {
            get
            {
               return m_Repo.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.NewService_UseRIL, false);
            }
        }
        public bool IsConstantMultiplierEnabled
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.NewService_CollectConstantMuliplier, false);
            }
        }
        /// <summary>
        /// True when the main session reads by walk-by; it reads NewMeterSession, so it needs the
        /// flow to have created the main session.
        /// </summary>
        public bool IsWalkByReading
        {
            get
            {
                return NewMeterSession.ReadMethod == ReadMethod.WalkBy;

            }
        }
        public bool IsDataloggingEnabled
        {
            get
            {
                // Datalog fields are offered only for walk-by reads with the datalog parameter on;
                // the request flag below narrows this to a chosen request type, and the channel
                // flag further to electric meters.
                return IsWalkByReading && m_Repo.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.NewService_CollectDatalogReads, false);

            }
        }
        public bool IsDataloggingRequestEnabled
        {
            get
            {
                return IsDataloggingEnabled && NewMeterSessionAdvAMR.RequestType != AdvancedAMRRequestTypes.None;

            }
        }
        public bool IsDataloggingChannelEnabled
        {
            get
            {
                return IsDataloggingRequestEnabled && NewMeter.MeterCategory == MeterCategoryType.Electric;

            }
        }
        public bool IsGPSCaptureEnabled
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.NewService_CollectGPSCoordinates, false);
            }
        }
        /// <summary>
        /// Time entry is hidden only for GetData27DayAssignmentData; the date option below is also
        /// hidden for GetPreAssignmentSetData.
        /// </summary>
        public bool AdvAMRTimeOption
        {
            get
            {
                return NewMeterSessionAdvAMR.RequestType != AdvancedAMRRequestTypes.GetData27DayAssignmentData;
            }
        }
        public bool AdvAMRDateOption
        {
            get
            {
                return NewMeterSessionAdvAMR.RequestType != AdvancedAMRRequestTypes.GetData27DayAssignmentData &&
                       NewMeterSessionAdvAMR.RequestType != AdvancedAMRRequestTypes.GetPreAssignmentSetData;
            }
        }
        public Customer NewCustomer { get; private set; }
        public string NewCustomerMessage
        {
            get
            {
                return NewCustomer.Message;
            }
            set
            {
                // Text longer than the limit is not stored: NotificationHelper.Stop is called and
                // the change event still fires, so the bound entry reads back and shows the kept
                // text. Example with a limit of 160: a 161-character paste leaves the previous
                // message in place. Null or empty input is always accepted and clears the message.
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.Length > m_CustMessageMaxLength)
                        NotificationHelper.Stop();
                    else
                        NewCustomer.Message = value;
                }
                else
                    NewCustomer.Message = value;

                RaisePropertyChanged("NewCustomerMessage");
            }
        }
        public string NewCustomerFullAddress
        {
            get
            {
                return NewCustomer.FullAddress;
            }

            set
            {
                // Same rule as the customer message, against the fixed 60-character address limit.
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.Length > DEFAULT_FULL_ADDRESS_LENGTH)
                        NotificationHelper.Stop();
                    else
                        NewCustomer.FullAddress = value;
                }
                else
                    NewCustomer.FullAddress = value;

                RaisePropertyChanged("NewCustomerFullAddress");
            }
        }
        public Meter NewMeter { get; private set; }
        public string NewMeterMessage
        {
            get
            {
                return NewMeter.Message;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Same rule as the customer message, against the meter message limit read in
                    // the constructor.
                    if (value.Length > m_MeterMsgMaxLength)
                        NotificationHelper.Stop();
                    else
                        NewMeter.Message = value;
                }
                else
                    NewMeter.Message = value;
                RaisePropertyChanged("NewMeterMessage");
            }
        }
        public string NewMeterMeterNumber
        {
            get
            {
                return NewMeter.MeterNumber;
            }
            set
            {
                // Numbers of up to 14 characters are accepted; a 15-character entry is refused and
                // the old number shown again.
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.Length > DEFAULT_METER_NUMBER_LENGTH)
                        NotificationHelper.Stop();
                    else
                    {
                        // Both fields get the accepted value, so they start equal; TOU rows built
                        // later copy MeterNumber as it stands when they are created.
                        NewMeter.MeterNumber = value;
                        NewMeter.OriginalMeterNumber = value;
                    }
                }
                else
                {
                    NewMeter.MeterNumber = value;
                    NewMeter.OriginalMeterNumber = value;
                }

                RaisePropertyChanged("NewMeterMeterNumber");
            }
        }
        public List<MeterTypeCode> MeterTypes { get; private set; }
        public List<EndpointFunctionality> EndpointFunctionalities { get; private set; }


        /// <summary>
        /// Finds the meter type code whose description equals the text; unknown text gives null,
        /// which the setter below then stores as the meter type.
        /// </summary>
        private string GetMeterTypeCode(string description)
        {
            return MeterTypes.Where(m => m.Description == description)
                            .Select(m => m.Code).FirstOrDefault()?.ToString();
        }
        public string MeterTypeNewService
        {
            // The getter reports the ToString() of the matching code entry, and the setter looks
            // its value up by description, so a round trip through the binding needs those two
            // texts to agree.
            get { return MeterTypes.Where(m => m.Code == NewMeter.MeterType).FirstOrDefault()?.ToString(); }
            set
            {
                // The meter type is written only when the looked-up code differs, and
                // ReadItemLists is raised so the list picker filters again for the new type.
                if (NewMeter.MeterType != GetMeterTypeCode (value))
                {
                    NewMeter.MeterType = GetMeterTypeCode(value);
                    RaisePropertyChanged("ReadItemLists");
                    RaisePropertyChanged("MeterTypeNewService");
                }
               
            }
        }
        /// <summary>
        /// Built again on every read, holding only the lists whose MeterType equals the meter's
        /// current code; with no type set it is empty unless lists carry the same value.
        /// </summary>
        public List<ReadItemList> ReadItemLists
        {
            get
            {
                return m_ReadItemLists
                    .Where(m => m.MeterType == NewMeter.MeterType)
                    .ToList();
            }
        }



        public ReadItemList SelectedReadItemList
        {
            get { return m_SelectedReadItemList; }
            set
            {
                // Picking a different list first resets the sessions to one fresh main session, so
                // values taken from the old list do not carry over;
                // ClearPreviousMeterSessionRecords also nulls the backing field, which is set
                // again just after.
                if (m_SelectedReadItemList != value)
                {
                    if (m_SelectedReadItemList != null)
                    {
                        ClearPreviousMeterSessionRecords(true);
                    }
                    m_SelectedReadItemList = value;
                    // ReadMethodSetUsage must run after the field is assigned, because it reads
                    // SelectedReadItemList to decide which methods are offered.
                    ReadMethodSetUsage();
                    if (m_SelectedReadItemList != null)
                    {
                        // The list's read items are loaded here and kept in AllReadItems;
                        // AddRILMeterSessions later turns them into sessions.
                        AllReadItems = m_Repo.GetReadItems(m_SelectedReadItemList.ReadItemListID);                      
                        NewMeterSession.ReadItemListID = m_SelectedReadItemList.ReadItemListID;
                        if (AllReadItems.Count > 0)
                        {
                            // The main session's read type starts as the first read item's type,
                            // or empty when the list has no items.
                            NewMeterSession.ReadType = AllReadItems?.First()?.ReadType;
                        }
                        else
                        {
                            NewMeterSession.ReadType = string.Empty;
                        }
                    }
                    else
                        NewMeterSession.ReadItemListID = "";

                    // ReadMethodOnNewService is raised because the offered methods may have
                    // changed; if the session's stored method is no longer offered, its getter
                    // returns null.
                    RaisePropertyChanged("ReadMethodsCurrent");
                    RaisePropertyChanged("ReadMethodOnNewService");
                    RaisePropertyChanged("CurrentReadItem");
                }
            }
        }
        /// <summary>
        /// Built again on every read from the methods ReadMethodSetUsage marked as used.
        /// </summary>
        public List<ReadMethodsNSHelper> ReadMethodsCurrent
        {
            get
            {
                return m_ReadMethodsCurrent
                    .Where(m => m.Used)
                    .ToList();
            }
        }

        public ReadMethodsNSHelper ReadMethodOnNewService
        {
            get
            {
                // The session's stored method is reported as the current one, when it is offered.
                return m_ReadMethodsCurrent.Where(m => m.Used).FirstOrDefault(m => m.RMethod == NewMeterSession.ReadMethod);
            }
            set
            {
                // A null choice falls back to Manual. The method is stored before the request type
                // is reset because IsDataloggingEnabled reads it through IsWalkByReading: choosing
                // WalkBy with datalogging on loads the default request type parameter, with 0
                // passed as default, and any other method sets None.
                if (value != null)
                {
                    NewMeterSession.ReadMethod = value.RMethod;
                }
                else
                    NewMeterSession.ReadMethod = ReadMethod.Manual;


                if(NewMeterSessionAdvAMR!=null)
                {
                    if (IsDataloggingEnabled)
                    {
                        NewMeterSessionAdvAMR.RequestType = (AdvancedAMRRequestTypes)m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.NewService_DefaultDatalogRequestType, 0);
                    }
                    else
                        NewMeterSessionAdvAMR.RequestType = AdvancedAMRRequestTypes.None;
                }
            }
        }

        public MeterCategoryType MeterCategoryNewService
        {
            get
            {
                return NewMeter.MeterCategory;
            }
            set
            {
                NewMeter.MeterCategory = value;
            }
        }
        /// <summary>
        /// Changing the request type raises the three dependent flags so the channel, time and date
        /// fields show or hide at once.
        /// </summary>
        public AdvancedAMRRequestTypes AdvAMRRequestTypeOnNewService
        {
            get
            {
                return NewMeterSessionAdvAMR.RequestType;
            }
            set
            {
                NewMeterSessionAdvAMR.RequestType = value;
                RaisePropertyChanged("IsDataloggingRequestEnabled");
                RaisePropertyChanged("AdvAMRTimeOption");
                RaisePropertyChanged("AdvAMRDateOption");
            }
        }
        /// <summary>
        /// The channel is kept as an int on the request and exposed here as the enum;
        /// CreateNewMeterSessionAdvAMR starts every request on channel 1.
        /// </summary>
        public AdvancedAMRRequestChannel AdvAMRRequestChannelNewService
        {
            get
            {
                return (AdvancedAMRRequestChannel)NewMeterSessionAdvAMR.RequestedChannel;
            }
            set
            {
                NewMeterSessionAdvAMR.RequestedChannel = (int)value;
            }
        }
        public List<ReadTypeCode> ReadTypeCodes { get; private set; }
        /// <summary>
        /// The getter returns null when the stored read type code is not in ReadTypeCodes; the
        /// setter needs a non-null value because it reads value.Code.
        /// </summary>
        public ReadTypeCode ReadTypeNewService
        {
            get
            {
                return ReadTypeCodes.Where(m => m.Code == NewMeterSession.ReadType).FirstOrDefault();
            }
            set
            {
                NewMeterSession.ReadType = value.Code;
            }
        }
        public string EndpointIDNewService
        {
            get
            {
                // An endpoint id of 0 means none has been entered and is shown as empty text.
                if (NewMeterSession.EndpointId == 0)
                    return "";
                else
                    return NewMeterSession.EndpointId.ToString();
            }
            set
            {
                uint originalValue = NewMeterSession.EndpointId;

                // Text that parses as a uint is stored. Anything Convert.ToUInt32 rejects, such as
                // letters, a minus sign or a value above uint.MaxValue, lands in the catch and
                // keeps the previous id, except empty text, which clears it to 0. Example:
                // previous id 1234, input "12a" keeps 1234; input "" sets 0.
                try
                {
                    uint temp = Convert.ToUInt32(value);
                    NewMeterSession.EndpointId = temp;
                }
                catch
                {
                    if (string.IsNullOrEmpty(value))
                        NewMeterSession.EndpointId = 0;
                    else
                        NewMeterSession.EndpointId = originalValue;

                }
            }
        }
        /// <summary>
        /// Reads NewMeterSessions at the offset, which is 0 outside AddRILMeterSessions, so this is
        /// the main session; it needs at least one session to exist.
        /// </summary>
        public MeterSession NewMeterSession
        {
            get
            {
                return NewMeterSessions[m_meterSessionOffset];
            }
        }
        public int NewMeterSessionNumberDials
        {
            get
            {
                return NewMeterSession.NumberDials;
            }
            set
            {
                // The typed number goes through ValidateDialsDecimals as text; a refused value is
                // not stored and the change event lets the entry show the kept value.
                if (ValidateDialsDecimals(value.ToString(), false))
                    NewMeterSession.NumberDials = value;
                else
                    NotificationHelper.Stop();

                RaisePropertyChanged("NewMeterSessionNumberDials");
            }
        }

        public int NewMeterSessionNumberDecimals
        {
            get
            {
                return NewMeterSession.NumberDecimals;
            }
            set
            {
                // Decimals are checked against the current dials count, so 5 decimals with 4 dials
                // is refused while 4 is accepted.
                if (ValidateDialsDecimals(value.ToString(), true))
                    NewMeterSession.NumberDecimals = value;

                else
                    NotificationHelper.Stop();
                RaisePropertyChanged("NewMeterSessionNumberDecimals");
            }
        }

        /// <summary>
        /// Like NewMeterSession, this is the main session's request while the offset is 0.
        /// </summary>
        public MeterSessionAdvancedAMR NewMeterSessionAdvAMR
        {
            get
            {
                return NewMeterSessionAdvAMRs[m_meterSessionOffset];
            }
        }
        /// <summary>
        /// Parallel lists: a request is added whenever a session is added and both are trimmed
        /// together, so entries at the same index belong together; the save still matches them by
        /// MeterSessionId.
        /// </summary>
        public List<MeterSession> NewMeterSessions { get; private set; }
        public List<MeterSessionAdvancedAMR> NewMeterSessionAdvAMRs { get; private set; }

        public DateTime NewMeterSessionAdvAMRRequestDate
        {
            get
            {
                return NewMeterSessionAdvAMR.RequestedDateTimeUTC.Value;
            }
            set
            {
                // Keeps the stored hour, minute and second and takes only the picked day;
                // fractions of a second are dropped. Example: stored 14:30:15 and a newly picked
                // day give that day at 14:30:15. Both tick fields receive the same unconverted
                // value, which the save later reads as local time.
                DateTime newRequestDateTimeUTC = new DateTime(value.Year, value.Month, value.Day, 
                                                    NewMeterSessionAdvAMR.RequestedDateTimeUTC.Value.Hour,
                                                    NewMeterSessionAdvAMR.RequestedDateTimeUTC.Value.Minute,
                                                    NewMeterSessionAdvAMR.RequestedDateTimeUTC.Value.Second);
                NewMeterSessionAdvAMR.RequestedDateTimeTicks = (newRequestDateTimeUTC).Ticks.ToString();
                NewMeterSessionAdvAMR.RequestedLocalDateTimeTicks = (newRequestDateTimeUTC).Ticks.ToString();
            }
        }
        public TimeSpan NewMeterSessionAdvAMRRequestTime
        {
            get
            {
                return NewMeterSessionAdvAMR.RequestedDateTimeUTC.Value.TimeOfDay;
            }
            set
            {

                // Keeps the stored day and replaces the time of day with the picked hours, minutes
                // and seconds; milliseconds in the TimeSpan are dropped and both tick fields again
                // get the same value.
                DateTime newRequestDateTimeUTC = new DateTime(NewMeterSessionAdvAMR.RequestedDateTimeUTC.Value.Year, NewMeterSessionAdvAMR.RequestedDateTimeUTC.Value.Month, NewMeterSessionAdvAMR.RequestedDateTimeUTC.Value.Day,
                                                    value.Hours, value.Minutes, value.Seconds);
                NewMeterSessionAdvAMR.RequestedDateTimeTicks = (newRequestDateTimeUTC).Ticks.ToString();
                NewMeterSessionAdvAMR.RequestedLocalDateTimeTicks = (newRequestDateTimeUTC).Ticks.ToString();
            }

        }
        /// <summary>
        /// Filled only by AddRILMeterSessions while the main session is optical; in other flows it
        /// stays null or empty, and the save inserts TOU rows only when there are some.
        /// </summary>
        public List<MeterSessionTOU> NewMeterSessionTOUs { get; private set; }
        /// <summary>
        /// Built by CreateOpticalRead right before every call to the save, for the first session.
        /// </summary>
        public OpticalRead NewOpticalRead { get; private set; }

        //new customer route ID selection
        public List<string> RouteIDList
        {
            get
            {
                // Route choices are the display ids of the active routes, in the manager's order.
                return m_currMM.ActiveRoutes.Select(m => m.DisplayId).ToList();
            }
        }
        /// <summary>
        /// Set from the start screen's route picker; it must name one of the active routes, since
        /// later lookups read Id from the match.
        /// </summary>
        public string CurrentRouteSelection { get; set; }
        /// <summary>
        /// Fixed earliest date offered by the request date picker.
        /// </summary>
        public DateTime AdvAMRMinimumDate
        {
            get
            {
                return new DateTime(2018, 01, 01);
            }
        }

        public ISimpleNavigationControl ContentViewContent
        {
            get
            {
                return m_ContentView;
            }
            private set
            {
                // The change is raised before BindingContext is set, and each new control is bound
                // to this view model so its bindings read the properties of this class.
                m_ContentView = value;
                RaisePropertyChanged("ContentViewContent");
                m_ContentView.BindingContext = this;
            }
        }
        public ICommand FirstButtonCommand
        {
            get
            {
                // Each command is created on first use and then reused; none has a can-execute
                // check, so permission is decided inside the Execute methods.
                return m_FirstButtonCommand ?? (m_FirstButtonCommand = new Command(m =>
                {
                    ExecuteFirstButtonCommand();
                }));
            }
        }
        public ICommand SecondButtonCommand
        {
            get
            {
                return m_SecondButtonCommand ?? (m_SecondButtonCommand = new Command(m =>
                {
                    ExecuteSecondButtonCommand();
                }));
            }
        }
        public ICommand ThirdButtonCommand
        {
            get
            {
                return m_ThirdButtonCommand ?? (m_ThirdButtonCommand = new Command(m =>
                {
                    ExecuteThirdButtonCommand();
                }));
            }
        }

        List<ReadItem> AllReadItems { get; set; }
        /// <summary>
        /// The read item at the session offset, which is the first item while the offset is 0; null
        /// when no list is selected or it has no items.
        /// </summary>
        public ReadItem CurrentReadItem
        {
            get
            {
                if (AllReadItems != null && AllReadItems.Count > 0)
                    return AllReadItems[m_meterSessionOffset];
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets the GPS capture manager.
        /// </summary>
        /// <value>The GPS capture manager.</value>
        public GPSCaptureManager GPSCaptureMgr { get; private set; }

        #endregion

        #region · Methods ·

        /// <summary>
        /// Validates the dials and decimals. This is used to validate text box in the control. The OnTextChanged event of the control calls this method to validate the
        /// contents of the text box. This method returns true if the textToValidate passes validation. The number of dials must be between 1..10. The decimals must be greater
        /// than or eqto 0 and less than or eqto the number of dials. If the validation fails, the method returns false. In this case it will still allow the data to be 
        /// entered in the text box, but since there is a false return value, the method allows for processing to occur by notifying the user with practical message.
        /// <para>
        /// If the user inputs incorrect data, the code sets the text box to the original value.
        /// </para>
        /// </summary>
        /// <param name="textToValidate">The contents of the text box to be validated.</param>
        private bool ValidateDialsDecimals(string textToValidate, bool isValidatingDecimals)
        {
            bool retVal = true;
            int minValue;


            // Dials must be at least 1 while decimals may be 0; both are capped at 10 by the range
            // check below.
            if (isValidatingDecimals)
                minValue = 0;
            else
                minValue = 1;
            //If null is passed or empty string is passed, do not force the default value. of 2 for Dials, and 0 for Decimals.
            if (string.IsNullOrEmpty(textToValidate) || string.IsNullOrWhiteSpace(textToValidate))
                return retVal;

            //Double check for valid dials. Length must be 2 chars
            if (textToValidate.Length > DEFAULT_DIALS_DECIMALS_LENGTH)
                retVal = false;

            // A decimal point makes the entry invalid outright.
            if (textToValidate.Contains("."))
                retVal = false;

            try
            {
                // Convert.ToInt16 throws on non-numeric text or values outside the 16-bit range,
                // and the catch turns that into false. Example: "1a" fails in the conversion, "-1"
                // converts but falls below the minimum, and "11" is above 10.
                int nValue = Convert.ToInt16(textToValidate);

                if (nValue < minValue || nValue > DEFAULT_DIALS_DECIMALS_LENGTH * 5)
                    retVal = false;

                if (isValidatingDecimals)
                {
                    // With 4 dials, decimals 5 fails and decimals 4 passes.
                    if (nValue > NewMeterSessionNumberDials)
                    {
                        retVal = false;
                    }
                }
                else
                {
                    // Lowering dials below the current decimals pulls decimals down to match
                    // before dials are stored. Example: dials 4, decimals 3, new dials 2: decimals
                    // is set to 2, which passes its own check against the old 4 dials, and then
                    // dials becomes 2.
                    if (NewMeterSessionNumberDecimals > nValue)
                    {
                        NewMeterSessionNumberDecimals = nValue;

                        RaisePropertyChanged("NewMeterSessionNumberDecimals");
                    }
                }
            }

            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Builds the main session from handheld parameters, with 4 dials, 0 decimals and read type
        /// "00" passed as defaults, read method Manual and multiplier 1.0. It reads NewMeter.Id and
        /// NewCustomer.RouteId, so the customer must already exist, and it always adds a matching
        /// Advanced AMR request.
        /// </summary>
        private void CreateNewMeterSessions()
        {
            MeterSession newMeterSession = new MeterSession();
            newMeterSession.MeterId = NewMeter.Id;
            newMeterSession.RouteId = NewCustomer.RouteId;
            newMeterSession.NumberDials = m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.NewService_DefaultNumDials, 4);
            newMeterSession.NumberDecimals = m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.NewService_DefaultNumDecimals, 0);
            newMeterSession.ReadMethod = ReadMethod.Manual;
            newMeterSession.ReadType = m_Repo.DataCollectorCache.GetHandheldParameterValue<string>(DataCollectorParameterNames.NewService_DefaultReadType, "00");
            // Post-increment: the session takes the current number and the counter moves on, so
            // after a reset to 1 the main session is 1 and the next session 2.
            newMeterSession.SequenceNumber = m_meterSessionSequenceNum++;
            newMeterSession.ConstantMultiplier = 1.0;
            // Relies on CreateAndInitalizeNewRecords having set nextGalrivanSequenceNumber first.
            // Sessions built before that would take 1.
            newMeterSession.GalrivanSequenceNumber = nextGalrivanSequenceNumber+1;

            // The list is created on first use; ClearPreviousMeterSessionRecords empties it but
            // keeps the instance.
            if (NewMeterSessions == null)
                NewMeterSessions = new List<MeterSession>();
            NewMeterSessions.Add(newMeterSession);

            CreateNewMeterSessionAdvAMR(newMeterSession);

        }
        /// <summary>
        /// Expands the main session into one session per read item of the selected list, taking
        /// dials, decimals, read type and prompt from each item and copying the main session's
        /// multiplier. With three read items: an optical main session without load profile, whose
        /// first item is Manual, takes item 0 itself and gains sessions for items 1 and 2, giving
        /// three sessions and three TOU rows; with load profile it copies item 0's values yet still
        /// gains three sessions, giving four sessions and three TOU rows; any other main method
        /// gains three sessions and no TOU rows.
        /// </summary>
        private void AddRILMeterSessions()
        {
            // Saved so the offset can move with each added session and be put back at the end,
            // leaving NewMeterSession on the main session.
            int cachedOffset = m_meterSessionOffset;
            bool hasMainRead = false;
            int headerSequence = 0;
            MeterSession mainMeterSession = null;

            // No list selected means nothing to expand, and the main session is left unchanged.
            if (AllReadItems == null)
                return;

            //Get the MeterSession that was created in CreateNewMeterSessions(); 
            //there is only one MeterSession record created at that point.
            mainMeterSession = NewMeterSessions.First();
            // What an earlier pass added (Next again after an alert, or after going back) is
            // dropped first, so its sessions, requests and TOU rows are not added twice.
            NewMeterSessions.RemoveRange(1, NewMeterSessions.Count - 1);
            NewMeterSessionAdvAMRs.RemoveRange(1, NewMeterSessionAdvAMRs.Count - 1);
            NewMeterSessionTOUs?.Clear();
            // Numbering restarts right after the main session, so repeated passes number the added
            // sessions 2, 3 and so on again.
            m_meterSessionSequenceNum = mainMeterSession.SequenceNumber + 1;

            //We have established that we are at the MeterSessionTable Record level. 
            //On RIL, there is no way to determine what level of Meter Session we are at yet 
            //in regards to MeterSessionTable and MeterSessionTOU tables.
            if (mainMeterSession != null && mainMeterSession.ReadMethod == ReadMethod.Optical)
            {
                // hasMainRead is true only for an optical main session whose list does not read
                // load profile; only then does the main session take the first item as its own
                // read.
                hasMainRead = !SelectedReadItemList.ReadLoadProfile;

                // There is only one way to have a probe. That would be RIL with no Load Profile, with
                //a Read Item List that has one read item with 99 in the InterrogationFlag
                mainMeterSession.Prompt = "PROBE";

                //No multiple Meter Reads for RIL if there is Load Profile
                if (hasMainRead)
                {
                    ReadItem readItem = AllReadItems.First();
                    mainMeterSession.Prompt = readItem.TextPrompt;
                    mainMeterSession.ReadType = readItem?.ReadType;
                    mainMeterSession.NumberDecimals = readItem.Decimals;
                    mainMeterSession.NumberDials = readItem.Dials;
                    CreateNewMeterSessionTOU(mainMeterSession, readItem);

                    // A first item with a method other than Manual replaces Optical on the main
                    // session; the loop below then assigns methods and skips TOU rows as it does
                    // for a main session that is not optical.
                    if (readItem.ReadMethod != (int)Galrivan.Mobile.Common.Enumerations.ReadMethod.Manual)
                        mainMeterSession.ReadMethod = (ReadMethod)readItem.ReadMethod;

                    //One of the entries has been used for the meter session. Need to offset
                    //so not one too many items will be used in the second for loop.
                    headerSequence = 1;


                }
                else
                {
                    if (AllReadItems.Count > 0)
                    {
                        ReadItem readItem = AllReadItems.First();
                        // In the load-profile case the main session takes the first item's dials,
                        // decimals and read type but keeps the PROBE prompt and gets no TOU row;
                        // headerSequence stays 0, so the loop also adds a session for that first
                        // item.
                        mainMeterSession.MeterId = NewMeter.Id;
                        mainMeterSession.RouteId = NewCustomer.RouteId;
                        mainMeterSession.NumberDials = readItem.Dials;
                        mainMeterSession.NumberDecimals = readItem.Decimals;
                        mainMeterSession.ReadType = readItem.ReadType;
                        mainMeterSession.ReadMethod = ReadMethod.Optical;
                        mainMeterSession.ReadType = readItem.ReadType;
                        mainMeterSession.TypeOfReadValidation = ReadValidationType.TryAllReadItemsInList;
                        headerSequence =  0;
                    }
                }
            }


            //Get the constant multiplier from the first load of the MeterSession array
            //It is possible that Load Profile is processed and there is no Main Read being
            //used. In that case, we still want to get the constatn multiplier

            double multi = 1.0;

            // The multiplier copied to each added session is the main session's value, 1.0 as
            // CreateNewMeterSessions made it unless the meter step changed it.
            if (!string.IsNullOrEmpty(mainMeterSession.ConstantMultiplier.ToString()))
                multi = mainMeterSession.ConstantMultiplier;

            //We don't have a main read, we need to use the second element of the ReadItem array.
            //by setting i = 0 and then adding one to i in every loop if doing a probe or if
            //doing first read in the header

            for (int i = headerSequence; i < (AllReadItems.Count); i++)
            {
                MeterSession meterSession;

                if ((i == 0 && mainMeterSession?.ReadMethod != ReadMethod.Optical) && hasMainRead)
                {
                    meterSession = NewMeterSession;
                    multi = NewMeterSession.ConstantMultiplier;
                }
                else
                {
                    // Each added session is appended and the offset moved to its index, so the
                    // offset keeps pointing at the session just created.
                    meterSession = new MeterSession();
                    NewMeterSessions.Add(meterSession);
                    ++m_meterSessionOffset;

                    //First element in ReadItem array will be used for the Main file
                    meterSession.SequenceNumber = m_meterSessionSequenceNum++;
                    // Added sessions share the main session's customer sequence value plus one and
                    // get their own Advanced AMR request straight away, keeping the two lists the
                    // same length.
                    meterSession.GalrivanSequenceNumber = nextGalrivanSequenceNumber + 1;
                    CreateNewMeterSessionAdvAMR(meterSession);
                }
                // Identity, dials, decimals and multiplier are written for every item, whether or
                // not a session was just created.
                meterSession.MeterId = NewMeter.Id;
                meterSession.RouteId = NewCustomer.RouteId;
                meterSession.NumberDials = AllReadItems[i].Dials;
                meterSession.NumberDecimals = AllReadItems[i].Decimals;
                meterSession.ConstantMultiplier = multi;


                // Method rule per item: with an optical main session a Manual item stays Manual;
                // otherwise an item with a non-Manual method keeps it, except Optical, which
                // becomes Manual; a Manual item under a main session that is not optical takes the
                // main session's method. Example: main WalkBy with items Manual and ScannedRemote
                // gives WalkBy and ScannedRemote.
                if (mainMeterSession?.ReadMethod == ReadMethod.Optical &&
                    AllReadItems[i].ReadMethod == (int)ReadMethod.Manual)
                    meterSession.ReadMethod = ReadMethod.Manual;
                else if (AllReadItems[i].ReadMethod != (int)ReadMethod.Manual)
                {
                    if (AllReadItems[i].ReadMethod == (int)ReadMethod.Optical)
                        meterSession.ReadMethod = ReadMethod.Manual;
                    else
                    meterSession.ReadMethod = (ReadMethod)(AllReadItems[i].ReadMethod);
                }
                else
                    meterSession.ReadMethod = mainMeterSession.ReadMethod;

                meterSession.ReadType = AllReadItems[i].ReadType;
                // Every RIL session, and the main one above, is given the TryAllReadItemsInList
                // validation type.
                meterSession.TypeOfReadValidation = ReadValidationType.TryAllReadItemsInList;

                //Every lien needs to have a MeterSessionTOU attached. We'll need one if we are on RIL without
                //Load profile,or RIL with Load Profile. We don't need to capture MeterSessionTOU for LP only
                
                if (NewMeterSessions == null)
                    NewMeterSessions = new List<MeterSession>();

                //NewMeterSessions is the parent of NewMeterSessionTOUs
                if (mainMeterSession?.ReadMethod == ReadMethod.Optical)
                    CreateNewMeterSessionTOU(meterSession, AllReadItems[i]);


                //assign prompt here so that prompt is proper in the code at CreateMeterSessionTOU
                //the Meter  Session Prompt is the first MeterSessionTOU prompt. 
                meterSession.Prompt = AllReadItems[i].TextPrompt;
            }

            // The meter's reset demand flag follows the selected list.
            NewMeter.IsResetDemand = SelectedReadItemList.ResetDemandFlag;
            // Putting the offset back makes NewMeterSession and NewMeterSessionAdvAMR refer to the
            // main session again.
            m_meterSessionOffset = cachedOffset;

        }

        /// <summary>
        /// Builds the single request every session carries, linked by MeterSessionId and route. Its
        /// RequestType is set later by the read method and datalog settings, and only requests
        /// whose type is not None are saved.
        /// </summary>
        private void CreateNewMeterSessionAdvAMR(MeterSession meterSession)
        {
            //This is the only place where Advanced AMR is intialized for the new meter session
            MeterSessionAdvancedAMR meterSessionAdvAMR = new MeterSessionAdvancedAMR();
            meterSessionAdvAMR.MeterSessionId = meterSession.Id;
            meterSessionAdvAMR.RouteId = NewCustomer.RouteId;
            meterSessionAdvAMR.AssociatedEndpointId = meterSession.EndpointId;
            // Defaults: channel 1, interval 60, required, sequence 1; the command format starts as
            // ANSI and the save clears it for meters that are not electric.
            meterSessionAdvAMR.RequestedChannel = 1;
            meterSessionAdvAMR.IntervalSize = 60;
            meterSessionAdvAMR.RequiredFlag = true;
            // The regex takes the first time of day, with optional seconds, fraction and AM/PM,
            // out of the time parameter, so text around it is ignored; the match is parsed with
            // the invariant culture. If nothing matches, the empty text makes DateTime.Parse throw
            // a FormatException.
            Regex rex = new Regex(@"[0-9]{1,2}:[0-9]{2}(:[0-9]{2})?(\.[0-9]{1,3})?(([ ,-,/])?[AaPp][Mm])?", RegexOptions.IgnoreCase);
            DateTime param_time = DateTime.Parse(rex.Match(m_Repo.DataCollectorCache.GetHandheldParameterValue<string>(DataCollectorParameterNames.NewService_DefaultDatalogTimeOfDay, "12:00 PM")).ToString(), CultureInfo.InvariantCulture);
            // The day is today's local date minus the day-offset parameter, with 0 passed as
            // default.
            DateTime todayMinusOffset = DateTime.Now.Date.AddDays(-m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.NewService_DefaultDatalogDayOffset, 0));
            // Example: time "12:00 PM" and offset 1 give yesterday at 12:00:00. Both tick fields
            // hold this local wall-clock value until the save converts them.
            DateTime sentDate = new DateTime(todayMinusOffset.Year, todayMinusOffset.Month, todayMinusOffset.Day, param_time.Hour,param_time.Minute,param_time.Second);
            meterSessionAdvAMR.RequestedDateTimeTicks = sentDate.Ticks.ToString();
            meterSessionAdvAMR.RequestedLocalDateTimeTicks = sentDate.Ticks.ToString();
            meterSessionAdvAMR.ResetEndpointDateTimeFlag = false;
            meterSessionAdvAMR.SequenceNumber = 1;
            //Do not change above "Ticks.ToString()"

            meterSessionAdvAMR.CommandFormat = AdvAMRCommandFormat.ANSI;
            meterSessionAdvAMR.RequestSubCommand = AdvAMRRequestSubCommandTypes.Undefined;

            // The list is created on first use and then grows in step with NewMeterSessions.
            if (NewMeterSessionAdvAMRs == null)
                NewMeterSessionAdvAMRs = new List<MeterSessionAdvancedAMR>();

            NewMeterSessionAdvAMRs.Add(meterSessionAdvAMR);

        }
        /// <summary>
        /// Copies channel, field position, dials, decimals and flags from the read item and links
        /// the row to its session through MeterSessionInputId. MeterNumber is taken from NewMeter
        /// at this moment, so it is whatever number was entered when the meter step was left.
        /// </summary>
        private void CreateNewMeterSessionTOU(MeterSession meterSession, ReadItem readItem)
        {

            MeterSessionTOU meterSessionTOU = new MeterSessionTOU
            {
                MeterSessionInputId = meterSession.Id,
                RouteId = NewCustomer.RouteId,
                MeterId = meterSession.MeterId,
                CollectManuallyIfProbeFails = readItem.CollectManuallyIfProbeFails,
                ChannelNumber = readItem.ChannelNumber,
                HHFFieldPosition = readItem.HHFFieldPosition,
                DateTimeIndicator = readItem.DateTimeIndicator,
                RequiredReadItem = readItem.RequiredReadItem,
                MeterNumber = NewMeter.MeterNumber,
                NumberDials = readItem.Dials,
                NumberDecimals = readItem.Decimals,
                IsMainReading = readItem.IsMainReading,
                Deleted = readItem.Deleted,
                UpdatedAtTicks = readItem.UpdatedAtTicks,
                TIMTagNumber = readItem.TIMTagNumber
            };

            if (NewMeterSessionTOUs == null)
                NewMeterSessionTOUs = new List<MeterSessionTOU>();

            // The list is created on first use; AddRILMeterSessions clears it before each rebuild.
            NewMeterSessionTOUs.Add(meterSessionTOU);
        }

        /// <summary>
        /// Builds the single optical read saved with the new meter for the given session, replacing
        /// any earlier one. Full load profile is requested, and the session flagged for all load
        /// profile data, only when the selected list reads load profile; TOURegisterReadFlag is
        /// true whenever the list has read items. The remaining fields are fixed values or empty
        /// strings.
        /// </summary>
        private void CreateOpticalRead(MeterSession meterSession)
        {
            Galrivan.Mobile.Common.Enumerations.LoadProfileType lp = Galrivan.Mobile.Common.Enumerations.LoadProfileType.None;
            bool hasMainRead = false;

            if (SelectedReadItemList?.ReadLoadProfile == true)
            {

                lp = Galrivan.Mobile.Common.Enumerations.LoadProfileType.Complete;
                meterSession.ReadLoadProfileFlag = ReadLoadProfileType.AllLoadProfileData;
            }

            if (AllReadItems?.Count > 0)
            {
                hasMainRead = true;
            }


            NewOpticalRead = new OpticalRead()
            {
                //These are common in all workflows
                StatusCheckFlag = true,
                TOUReadItemListId = meterSession.ReadItemListID,
                TOURegisterReadFlag = hasMainRead,
                VisualReadFlag = false,  

                ReadLoadProfieIndicator = lp,
                DaylightSavingTimeFlag = m_Repo.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.OpticalProbe_NSSRDSTFlag, true),
                MeterIdMismatchIndicator = 1, //This need to be set to the Id of the text (which have also existe,) to improve perf.
                                              //Using "ANY" to that it doesnt do a lookup in file during comm setup in MID
                TIMName = "ANY",
                InputRecorderId = "",

                //Not in DB file but needs to be set.
                MeterSessionId = meterSession.Id,
                MeterId = meterSession.MeterId,
                RouteId = meterSession.RouteId,

                InputDeviceId = string.Empty,
                EncoderType = string.Empty,
                EncoderFlag = false,
                MeterConfigId = string.Empty,
                CommunicationAddress = string.Empty,
                TIMConfigFileName = string.Empty,
                RateId = string.Empty,
                NumberOfChannels = 0
            };
        }

        /// <summary>
        /// Creates and initializes the new customer, meter and meter session records.
        /// </summary>
        /// <param name="newServiceType"></param>
        private void CreateAndInitalizeNewRecords(NewServiceType newServiceType)
        {
            // Scans the chosen route's customers for the two highest sequence values. Example:
            // SequenceNumber values 3, 7 and 5 give the new customer 8; the second sequence value
            // works the same way, except its maximum is kept in the field across passes.
            int maxCustSeqNumber = 0;

            // CurrentRouteSelection must name an active route, since the match's Id is read
            // directly.
            List<Customer> ActiveCustomers = m_Repo.GetCustomersByRoute(m_currMM.ActiveRoutes.Where(m => m.DisplayId == CurrentRouteSelection).FirstOrDefault().Id);
            foreach (Customer cust in ActiveCustomers)
            {
                if (cust.GalrivanSequenceNumber >= nextGalrivanSequenceNumber)
                    nextGalrivanSequenceNumber = cust.GalrivanSequenceNumber;

                if (cust.SequenceNumber >= maxCustSeqNumber)
                    maxCustSeqNumber = cust.SequenceNumber;
            }

            NewCustomer = new Customer();
            NewCustomer.RouteId = m_currMM.ActiveRoutes.Where(m => m.DisplayId == CurrentRouteSelection).FirstOrDefault().Id;
            // Name and account number both start as the upper-cased title, which
            // ExecuteWorkFlowAction has just set to the label of the chosen flow.
            NewCustomer.FullName = Title.ToUpper();
            NewCustomer.AccountNumber = Title.ToUpper();
            NewCustomer.SequenceWithinWork = 1;
            NewCustomer.NewServiceType = newServiceType;
            NewCustomer.GalrivanSequenceNumber = nextGalrivanSequenceNumber+1;
            NewCustomer.SequenceNumber = maxCustSeqNumber + 1;
            NewCustomer.UtilityData1 = string.Empty;
            NewCustomer.UtilityData2 = string.Empty;
            NewCustomer.UtilityData3 = string.Empty;

            // The meter takes the new customer's id and route, so the customer and meter rows
            // saved later refer to each other.
            NewMeter.CustomerId = NewCustomer.Id;
            NewMeter.RouteId = NewCustomer.RouteId;
            // Meter category and type come from handheld parameters, with 4 and "00" passed as
            // defaults.
            NewMeter.MeterCategory = (MeterCategoryType)m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.NewService_DefaultMeterCategory, 4);
            NewMeter.MeterType = m_Repo.DataCollectorCache.GetHandheldParameterValue<string>(DataCollectorParameterNames.NewService_DefaultMeterType, "00");
            NewMeter.NewServiceFlag = true;
            NewMeter.SequenceWithinCustomer = 1;
            NewMeter.GalrivanSequenceNumber = nextGalrivanSequenceNumber+1;
            NewMeter.UtilityData1 = string.Empty;
            NewMeter.UtilityData2 = string.Empty;
            NewMeter.UtilityData3 = string.Empty;
            // Pole number, seal and key fields are cleared because the meter object is reused from
            // earlier passes.
            NewMeter.PoleNumber = string.Empty;
            //This is done for when utilities override positions of certain data in the
            //utility data fields, so we don't have anything previously set in these fields.
            NewMeter.SealColor = string.Empty;
            NewMeter.KeyNumber = string.Empty;
            NewMeter.SealNumber = string.Empty;

            // GPS capture writes into the meter, so captured coordinates go to the save with
            // NewMeter.
            GPSCaptureMgr.GPSCaptureObject = NewMeter;
            // The main session is made last because it reads NewMeter.Id and NewCustomer.RouteId
            // set just above.
            CreateNewMeterSessions();
        }

        /// <summary>
        /// Clears the previous meter session records. This is when user changes route in New Service Start Screen (first screen)
        /// </summary>
        /// <param name="andCreateNew">if set to <c>true</c> [and create new].</param>
        private void ClearPreviousMeterSessionRecords(bool andCreateNew)
        {
            // Called when the read item list changes, when going back from the GPS step and on
            // restart. It drops all sessions, requests and loaded read items and resets numbering
            // to 1; with andCreateNew one fresh main session and request are made at once,
            // otherwise the lists stay empty until the flow starts again.
            m_meterSessionSequenceNum = 1;
            // Setting the backing field avoids the SelectedReadItemList setter, which itself calls
            // this method.
            m_SelectedReadItemList = null;
            NewMeterSessions.Clear();
            if (AllReadItems != null)
            {
                AllReadItems.Clear();
                AllReadItems = null;
            }

            // The request list is only emptied while the main request can still be read at the
            // current offset.
            if (NewMeterSessionAdvAMR != null)
                NewMeterSessionAdvAMRs.Clear();

            if (andCreateNew)
                CreateNewMeterSessions();

        }

        /// <summary>
        /// Cancel: on the start screen it leaves at once; later it asks first, and a No answer
        /// keeps the flow as it is. Leaving stops the GPS manager either way.
        /// </summary>
        private async void ExecuteThirdButtonCommand()
        {
            if (m_WorkFlowCurrentState == WorkFlowStateMachine.Initial)
            {
                m_NavigationService.GoBack();
                GPSCaptureMgr.StopGPSManager();
            }
            else
            {
                if (await Dialogs.ConfirmAsync(String.Format
                                   (Resources.NewServiceSpotReadView_ExitWorkFlow_Message, Title, Environment.NewLine),
                                    Title ?? "", Resources.Yes, Resources.No))
                {
                    m_NavigationService.GoBack();
                    GPSCaptureMgr.StopGPSManager();
                }
            }
        }

        /// <summary>
        /// Spot Read on the start screen, Next afterwards; the role check can only refuse on the
        /// start screen, since starting the flow sets both flags to Enabled.
        /// </summary>
        private async void ExecuteSecondButtonCommand()
        {
            if (m_CanExecuteSecondButtonCommand == RoleAuthorizationType.Enabled)
            {
                await ExecuteWorkFlowAction(NewServiceType.SpotRead, WorkFlowDirection.Fore);
            }
            else
            {
                await Dialogs.AlertAsync(Resources.NewServiceSpotReadView_SpotRead_NoPermission_Message, Resources.RouteDetailListView_NewService_MainTitle, "Ok");
                return;
            }
        }

        /// <summary>
        /// New Service on the start screen, Previous afterwards. Back is passed because
        /// ExecuteWorkFlowAction ignores the direction on the start screen and always moves forward
        /// from there.
        /// </summary>
        private async void ExecuteFirstButtonCommand()
        {
            if (m_CanExecuteFirstButtonCommand == RoleAuthorizationType.Enabled)
            {
                await ExecuteWorkFlowAction(NewServiceType.NewService, WorkFlowDirection.Back);
            }
            else
            {
                await Dialogs.AlertAsync(Resources.NewServiceSpotReadView_NewService_NoPermission_Message, Resources.RouteDetailListView_NewService_MainTitle, "Ok");
                return;
            }
        }

        /// <summary>
        /// On the start screen the chosen type sets the title, relabels the buttons, lifts the role
        /// checks and creates the records before moving to the customer step; later presses only
        /// step in the given direction.
        /// </summary>
        private async Task ExecuteWorkFlowAction(NewServiceType newServiceType, WorkFlowDirection flowDirection)
        {
            if (m_WorkFlowCurrentState == WorkFlowStateMachine.Initial)
            {
                if (newServiceType == NewServiceType.NewService)
                    Title = Resources.NewServiceSpotReadView_Label_NewService;
                else if (newServiceType == NewServiceType.SpotRead)
                    Title = Resources.NewServiceSpotReadView_Label_SpotRead;
                else
                    Title = "";
                ButtonOneText = Resources.NewServiceSpotReadView_ButtonPrevious_Text;
                ButtonTwoText = Resources.NewServiceSpotReadView_ButtonNext_Text;


                m_CanExecuteFirstButtonCommand = RoleAuthorizationType.Enabled;
                m_CanExecuteSecondButtonCommand = RoleAuthorizationType.Enabled;

                // Records are created before the move so the customer screen binds to a customer
                // that already exists.
                CreateAndInitalizeNewRecords(newServiceType);
                await SetWorkFlowState(WorkFlowDirection.Fore);

            }
            else
            {
                await SetWorkFlowState(flowDirection);
            }
        }

        /// <summary>
        /// Cleans up the current control before fetching the next one, so it must run while
        /// ContentViewContent still holds the old control. States without a case give null.
        /// </summary>
        private ISimpleNavigationControl InternalContentFactory(WorkFlowStateMachine currentState)
        {
            ISimpleNavigationControl retVal = null;

            CleanupContentView();

            switch (currentState)
            {
                case WorkFlowStateMachine.Initial:
                    retVal = m_viewFactory.GetSimpleNavigationControlByName(Controls.ViewControlFactory.SIMPLE_START_NS_CONTROL);
                    break;
                case WorkFlowStateMachine.CustomerInfo:
                    retVal = m_viewFactory.GetSimpleNavigationControlByName(Controls.ViewControlFactory.SIMPLE_CUSTOMER_INFO_NS_CONTROL);
                    break;
                case WorkFlowStateMachine.MeterDataInfo:
                    retVal = m_viewFactory.GetSimpleNavigationControlByName(Controls.ViewControlFactory.SIMPLE_METER_INFO_NS_CONTROL);
                    break;
                case WorkFlowStateMachine.MeterGPSInfo:
                    retVal = m_viewFactory.GetSimpleNavigationControlByName(Controls.ViewControlFactory.SIMPLE_GPS_CAPTURE_CONTROL);
                    break;
                case WorkFlowStateMachine.Final:
                    retVal = m_viewFactory.GetSimpleNavigationControlByName(Controls.ViewControlFactory.SIMPLE_READ_INFO_CONTROL);
                    break;
            }


            return retVal;
        }

        /// <summary>
        /// Only forward moves are checked, and going back always passes. All failures of the
        /// current step are joined into one message shown in a single alert titled with the flow
        /// name. Example: on the meter step with RIL on, an empty meter number and no selected list
        /// give both messages in one alert.
        /// </summary>
        private async Task<bool> ValidateEntries(WorkFlowDirection flowDirection)
        {
            bool retVal = true;
            string validationMessage = "";

            if (flowDirection == WorkFlowDirection.Fore)
            {
                {
                    switch (m_WorkFlowCurrentState)
                    {
                        case WorkFlowStateMachine.Initial:
                            retVal = true;
                            break;

                        case WorkFlowStateMachine.CustomerInfo:
                            retVal = true;
                            break;

                        case WorkFlowStateMachine.MeterDataInfo:
                            retVal = true;

                            // A meter number made only of spaces counts as empty.
                            if (string.IsNullOrEmpty(NewMeter.MeterNumber) || string.IsNullOrEmpty(NewMeter.MeterNumber.Trim()))
                            {
                                validationMessage = Resources.NewServiceSpotReadView_MeterNumberError_Message;
                                retVal = false;
                            }

                            // With RIL on, both a meter type and a read item list are required,
                            // because AddRILMeterSessions builds the sessions from the list.
                            if(IsRILEnabled && (MeterTypeNewService == null))
                            {
                                validationMessage += string.Format(Resources.NewServiceSpotReadView_MeterTypeError_Message, Environment.NewLine);
                                retVal = false;
                            }  
                            if(IsRILEnabled && (SelectedReadItemList == null))
                            {
                                validationMessage += string.Format(Resources.NewServiceSpotReadView_ReadItemListError_Message, Environment.NewLine);
                                retVal = false;
                            }
                            break;

                        case WorkFlowStateMachine.MeterGPSInfo:
                            retVal = true;
                            break;

                        case WorkFlowStateMachine.Final:
                            // A walk-by read needs an endpoint id; EndpointId is unsigned, so this
                            // test is true only for 0.
                            if (NewMeterSession.ReadMethod == ReadMethod.WalkBy && NewMeterSession.EndpointId <= 0)
                            {
                                validationMessage += string.Format(Resources.NewServiceSpotReadView_EndpointIDError_Message, Environment.NewLine);
                                retVal = false;
                            }
                            else
                            retVal = true;
                            break;

                        case WorkFlowStateMachine.ReadInfoLoop:
                            break;

                        default:
                            break;
                    }
                }
            }

            if (!retVal)
            {
                await Dialogs.AlertAsync(validationMessage, Title, "Ok");
            }
            return retVal;
        }

        /// <summary>
        /// Shows the customer info control.
        /// </summary>
        /// <param name="flowDirection">The flow direction.</param>
        private async Task ShowCustomerInfoControl(WorkFlowDirection flowDirection)
        {
            if (await ValidateEntries(flowDirection))
            {
                // The state changes only after the checks for the step being left pass, so a
                // failed check keeps the user on the same screen.
                m_WorkFlowCurrentState = WorkFlowStateMachine.CustomerInfo;
                ContentViewContent = InternalContentFactory(m_WorkFlowCurrentState);
            }
        }

        /// <summary>
        /// Shows the meter data info control.
        /// </summary>
        /// <param name="flowDirection">The flow direction.</param>
        private async Task ShowMeterInfoControl(WorkFlowDirection flowDirection)
        {
            if (await ValidateEntries(flowDirection))
            {
                m_WorkFlowCurrentState = WorkFlowStateMachine.MeterDataInfo;
                ContentViewContent = InternalContentFactory(m_WorkFlowCurrentState);
            }
        }

        /// <summary>
        /// Shows the GPS info control.
        /// </summary>
        /// <param name="flowDirection">The flow direction.</param>
        private async Task ShowGPSInfoControl(WorkFlowDirection flowDirection)
        {
            //Ask permission - do it before ValifateEntries so there is no screen change until 
            //GPS permission is acquired
            if (await Permissions.RequestDevicePermissions(Plugin.Permissions.Abstractions.Permission.Location))
            {
                // The GPS manager is customized with the entered address and meter number and
                // started before the screen changes; StartCapture is awaited after the GPS control
                // is shown.
                if (await ValidateEntries(flowDirection))
                {
                    GPSCaptureMgr.CustomizeControl(true, true, NewCustomerFullAddress, NewMeterMeterNumber, false, false);
                    GPSCaptureMgr.StartGPSManager();
                    m_WorkFlowCurrentState = WorkFlowStateMachine.MeterGPSInfo;
                    ContentViewContent = InternalContentFactory(m_WorkFlowCurrentState);
                    await GPSCaptureMgr.StartCapture();
                }

            }
            else
            {
                // Without location permission the GPS step is not entered; the user may open the
                // app settings, and the flow stays on the current screen.
                if (await Dialogs.ConfirmAsync(Resources.Permissions_LocationToCaptureGPS,
                    Resources.Permissions_InsufficientPermissionsDialogTitle,
                    Resources.Settings, Resources.Cancel))
                {
                    Permissions.OpenAppSettings();
                }
            }
        }

        private async Task ShowReadEntryControl(WorkFlowDirection flowDirection)
        {
            if (await ValidateEntries(flowDirection))
            {
                // Final is the read-entry screen, where the read type, endpoint id and any datalog
                // request are entered.
                m_WorkFlowCurrentState = WorkFlowStateMachine.Final;
                ContentViewContent = InternalContentFactory(m_WorkFlowCurrentState);
            }
        }

        private void UserReadItemValues()
        {
            NewMeterSession.NumberDecimals = CurrentReadItem.Decimals;
            NewMeterSession.NumberDials = CurrentReadItem.Dials;

            if (CurrentReadItem.ReadMethod != (int)Galrivan.Mobile.Common.Enumerations.ReadMethod.Manual)
                NewMeterSession.ReadMethod = (ReadMethod)CurrentReadItem.ReadMethod;

            NewMeterSession.Prompt = CurrentReadItem.TextPrompt;
            NewMeterSession.TypeOfReadValidation = ReadValidationType.TryAllReadItemsInList;


            //Auto create Base Advanced AMR Request
            if (IsDataloggingEnabled)
            {
                NewMeterSessionAdvAMR.RequestType = (AdvancedAMRRequestTypes)m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.NewService_DefaultDatalogRequestType, 0);
            }
            else
                NewMeterSessionAdvAMR.RequestType = AdvancedAMRRequestTypes.None;
        }

        /// <summary>
        /// Sets the state of the work flow.
        /// </summary>
        /// <param name="flowDirection">The flow direction.</param>
        private async Task SetWorkFlowState(WorkFlowDirection flowDirection)
        {
            // Picks the next screen from the current state and direction; forward checks run
            // inside each Show method, and saves run their own checks inside
            // SaveNewServiceSpotReadRecords.
            switch (m_WorkFlowCurrentState)
            {
                case WorkFlowStateMachine.Initial:
                    //One of the cases even when navigating backwards
                    await ShowCustomerInfoControl(flowDirection);
                    break;
                case WorkFlowStateMachine.CustomerInfo:
                    if (flowDirection == WorkFlowDirection.Fore)
                    {
                        await ShowMeterInfoControl(flowDirection);
                    }
                    else
                    {
                        //Clear all entries and go back to start of workflow
                        await RestartWorkFlow();
                    }
                    break;

                case WorkFlowStateMachine.MeterDataInfo:
                    if (flowDirection == WorkFlowDirection.Fore)
                    {
                        if (IsRILEnabled)
                        {
                            // RIL sessions are rebuilt before the meter step's checks run, so Next
                            // rebuilds them even when the checks then fail; AddRILMeterSessions
                            // clears earlier additions first, so repeating this does not duplicate
                            // sessions, requests or TOU rows.
                            AddRILMeterSessions();
                        }

                        if (IsGPSCaptureEnabled)
                        {
                            await ShowGPSInfoControl(flowDirection);
                        }
                        else if (IsRILEnabled)
                        {
                            // With RIL and no GPS step, a walk-by main session still needs the
                            // read entry screen for its endpoint id; any other method builds the
                            // optical read and saves straight from the meter step.
                            if (NewMeterSessions.Count>0 && NewMeterSessions.First().ReadMethod == ReadMethod.WalkBy)
                            {
                                await ShowReadEntryControl(flowDirection);
                            }
                            else
                            {
                                CreateOpticalRead(NewMeterSessions.First());
                                await SaveNewServiceSpotReadRecords(flowDirection);
                            }
                        }
                        else
                            //non rid continue
                            await ShowReadEntryControl(flowDirection);
                    }
                    else
                        await ShowCustomerInfoControl(flowDirection);
                    break;

                case WorkFlowStateMachine.MeterGPSInfo:
                    if (flowDirection == WorkFlowDirection.Fore)
                    {

                        // Leaving the GPS step forward follows the same RIL rule as the meter
                        // step.
                        if (IsRILEnabled)
                        {
                            if (NewMeterSessions.Count > 0 && NewMeterSessions.First().ReadMethod == ReadMethod.WalkBy)
                            {
                                await ShowReadEntryControl(flowDirection);
                            }
                            else
                            {
                                CreateOpticalRead(NewMeterSessions.First());
                                await SaveNewServiceSpotReadRecords(flowDirection);
                            }
                        }
                        else
                            await ShowReadEntryControl(flowDirection);
                    }
                    else
                    {
                        // Going back from the GPS step starts the sessions again from one fresh
                        // session.
                        ClearPreviousMeterSessionRecords(true);
                        await ShowMeterInfoControl(flowDirection);
                    }
                    // The GPS manager is stopped whichever direction the user leaves this step in.
                    GPSCaptureMgr.StopGPSManager();
                    break;

                case WorkFlowStateMachine.Final:
                    if (flowDirection == WorkFlowDirection.Fore)
                    {
                        // The Final step's checks run here and again inside the save with the same
                        // state, so both give the same answer.
                        if (await ValidateEntries(flowDirection))
                        {
                            CreateOpticalRead(NewMeterSessions.First());
                            await SaveNewServiceSpotReadRecords(flowDirection);
                        }
                    }
                    else
                    {
                        // Going back from read entry returns to the GPS step when it is enabled,
                        // which asks for permission and restarts capture.
                        if (IsGPSCaptureEnabled)
                        {
                            await ShowGPSInfoControl(flowDirection);
                        }
                        else
                            await ShowMeterInfoControl(flowDirection);
                    }
                    break;
            }
        }

        /// <summary>
        /// Reached by Previous on the customer step. After a Yes it restores the start labels,
        /// title and role permissions, clears all sessions without making a new one and shows the
        /// start control; the next start builds fresh records, and a No leaves everything as it
        /// was.
        /// </summary>
        private async Task RestartWorkFlow()
        {
            if (await Dialogs.ConfirmAsync(String.Format
                                   (Resources.NewServiceSpotReadView_ExitWorkFlow_Message, Title, Environment.NewLine),
                                    Title ?? "", Resources.Yes, Resources.No))
            {
                ButtonOneText = Resources.NewServiceSpotReadView_Label_NewService;
                ButtonTwoText = Resources.NewServiceSpotReadView_Label_SpotRead;
                Title = Resources.RouteDetailListView_NewService_MainTitle;

                m_CanExecuteFirstButtonCommand = DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.EnableCreateNewService);
                m_CanExecuteSecondButtonCommand = DataCollectorRoleManager.Default.GetCurrentUserRolePermissionByName(RoleOperationType.EnableCreateAdHoc);
                m_WorkFlowCurrentState = WorkFlowStateMachine.Initial;
                ClearPreviousMeterSessionRecords(false);
                ContentViewContent = InternalContentFactory(m_WorkFlowCurrentState);
            }
        }
        /// <summary>
        /// Writes the whole new service in a fixed order, each child carrying the id of the record
        /// it belongs to, then registers the new rows with the current model manager and navigates.
        /// Nothing is written unless the current step's checks pass.
        /// </summary>
        private async Task SaveNewServiceSpotReadRecords(WorkFlowDirection flowDirection)
        {
            if (await ValidateEntries(flowDirection))
            {
                bool isAMRRequested = false, walkByIsPresent = false;

                Route route = m_currMM.ActiveRoutes.Where(m => m.DisplayId == CurrentRouteSelection).FirstOrDefault();

                //New Service Utility Custom Data Meter
                //Concatenate the strings from the new service string fields of AdditionalInfo1, 2, and 3
                string concatenatedNSStringMeter = NewMeterAdditionalInfo1 + NewMeterAdditionalInfo2 +
                        NewMeterAdditionalInfo3;

                //Put the concatenatedNSString fields into the correct positions
                //on the Utility Data Custom for the new meter, based on the starting position parameters
                NewMeter.UtilityCustomData =
                    GetNewServiceMeterUtilityData(concatenatedNSStringMeter);

                //New Service Utility Custom Data Customer
                //Concatenate the strings from the new service string fields of AdditionalInfo1, 2, and 3
                string concatenatedNSStringCustomer = NewCustomerAdditionalInfo1 + NewCustomerAdditionalInfo2 +
                        NewCustomerAdditionalInfo3;
                //Put the concatenatedNSString fields into the correct positions
                //on the Utility Data Custom for the new customer, based on the starting position parameters
                NewCustomer.UtilityCustomData =
                    GetNewServiceCustomerUtilityData(concatenatedNSStringCustomer);

                // Route, customer and meter are written first; sessions, requests, TOU rows and
                // the optical read follow once their own fields are complete.
                m_Repo.UpdateRoute(route);
                m_Repo.InsertCustomer(NewCustomer);
                m_Repo.InsertMeter(NewMeter);

                //Locating eapId to be attached to all Meter Sessions that is not RIL
                uint savedEndpoint = 0;  
                // For a RIL walk-by main session its endpoint id is copied to every session, so
                // all reads use the endpoint entered on the read screen.
                if (IsRILEnabled && NewMeterSessions.Count>0 && NewMeterSessions.First().ReadMethod == ReadMethod.WalkBy)
                    savedEndpoint = NewMeterSessions.First().EndpointId;

                //Set the endpointId of records saved from the first meter session
                foreach (MeterSession ms in NewMeterSessions)
                {
                    if (ms.ReadMethod == ReadMethod.WalkBy)
                        walkByIsPresent = true;

                    if (IsRILEnabled && NewMeterSessions.Count > 0 && NewMeterSessions.First().ReadMethod == ReadMethod.WalkBy)
                        ms.EndpointId = savedEndpoint;

                    //Resolving NS/SR issue related to Advanced AMR

                    if (NewMeterSessionAdvAMRs.Count > 0)
                    {
                        // SingleOrDefault throws if two requests share a session id; each session
                        // is given one request when it is created.
                        MeterSessionAdvancedAMR currentMeterSessionAdvAMR = NewMeterSessionAdvAMRs.Where(item => item.MeterSessionId == ms.Id).SingleOrDefault();
                        // Only requests with a type set mark their session with one Advanced AMR
                        // request and take its endpoint id.
                        if (currentMeterSessionAdvAMR!=null && currentMeterSessionAdvAMR.RequestType != AdvancedAMRRequestTypes.None)
                        {
                            ms.NumberOfAdvancedAMR = 1;
                            currentMeterSessionAdvAMR.AssociatedEndpointId = ms.EndpointId;

                            // The stored ticks were written from a DateTime with unspecified kind.
                            // This reads them back as a plain wall-clock value: the device's local
                            // time, as the request was made and picked.
                            DateTime requestedDateWithOffset = new DateTime(Convert.ToInt64(currentMeterSessionAdvAMR.RequestedDateTimeTicks));
                            // A request time now or in the future becomes the current UTC hour
                            // with minutes and seconds zeroed, plus its local form; a past time is
                            // converted from local to UTC. Example at UTC-5 with local time 14:37:
                            // a request for 16:00 becomes 19:00 UTC and 14:00 local, and a request
                            // for 12:00 becomes 17:00 UTC and stays 12:00 local.
                            if (requestedDateWithOffset >= DateTime.Now)
                            {
                                // This DateTime has no kind, so ToLocalTime treats it as UTC when
                                // making the local value.
                                DateTime currentHourUTC = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, DateTime.UtcNow.Hour, 0, 0);
                                currentMeterSessionAdvAMR.RequestedDateTimeTicks = currentHourUTC.Ticks.ToString();
                                currentMeterSessionAdvAMR.RequestedLocalDateTimeTicks = currentHourUTC.ToLocalTime().Ticks.ToString();

                            }
                            else
                            {
                                // requestedDateWithOffset has no kind, so ToUniversalTime treats
                                // it as local time.
                                currentMeterSessionAdvAMR.RequestedDateTimeTicks = requestedDateWithOffset.ToUniversalTime().Ticks.ToString();
                                currentMeterSessionAdvAMR.RequestedLocalDateTimeTicks = requestedDateWithOffset.Ticks.ToString();
							}
                        }
                    }

                    // Sessions without a prompt get one from the meter category. Walk-by sessions
                    // also get an endpoint type: SRead1 for electric, a range lookup for gas and
                    // SiteScan for water, irrigation, steam or sewer and thermal; any other
                    // category gets KWH with neither endpoint type nor associated category set.
                    if (string.IsNullOrEmpty(ms.Prompt))
                    {
                        if (NewMeter.MeterCategory == MeterCategoryType.Electric)
                        {
                            ms.Prompt = "KWH";
                            if (ms.ReadMethod == ReadMethod.WalkBy)
                                ms.TypeOfEndpoint = EndpointType.SRead1;

                            ms.AssociatedMeterCategory = MeterCategoryType.Electric;
                        }
                        else if (NewMeter.MeterCategory == MeterCategoryType.Water)
                        {
                            ms.Prompt = "WTR";
                            if (ms.ReadMethod == ReadMethod.WalkBy)
                                ms.TypeOfEndpoint = EndpointType.SiteScan;
                            ms.AssociatedMeterCategory = MeterCategoryType.Water;

                        }
                        else if (NewMeter.MeterCategory == MeterCategoryType.Gas)
                        {
                            ms.Prompt = "GAS";
                            if (ms.ReadMethod == ReadMethod.WalkBy)
                                ms.TypeOfEndpoint = CheckEndpointType(NewMeter.MeterCategory, (int)ms.EndpointId);
                            ms.AssociatedMeterCategory = MeterCategoryType.Gas;
                        }
                        else if (NewMeter.MeterCategory == MeterCategoryType.Irrigation)
                        {
                            ms.Prompt = "IRG";

                            if (ms.ReadMethod == ReadMethod.WalkBy)
                                ms.TypeOfEndpoint = EndpointType.SiteScan;
                            ms.AssociatedMeterCategory = MeterCategoryType.Irrigation;
                        }
                        else if (NewMeter.MeterCategory == MeterCategoryType.SteamOrSewer)
                        {
                            ms.Prompt = "STM";
                            if (ms.ReadMethod == ReadMethod.WalkBy)
                                ms.TypeOfEndpoint = EndpointType.SiteScan;
                            ms.AssociatedMeterCategory = MeterCategoryType.SteamOrSewer;
                        }
                        else if (NewMeter.MeterCategory == MeterCategoryType.Thermal)
                        {
                            ms.Prompt = "TML";
                            if (ms.ReadMethod == ReadMethod.WalkBy)
                                ms.TypeOfEndpoint = EndpointType.SiteScan;
                            ms.AssociatedMeterCategory = MeterCategoryType.Thermal;
                        }
                        else
                            ms.Prompt = "KWH";
                        
                    }
                }
                // Sessions are inserted after the loop so the endpoint ids, request counts,
                // prompts and endpoint types set above are saved with them.
                m_Repo.InsertMeterSessions(NewMeterSessions);
                if (NewMeterSessionAdvAMRs.Count > 0)
                {
                    foreach (MeterSessionAdvancedAMR mSAmr in NewMeterSessionAdvAMRs)
                    {

                        // Requests left at None are not written at all.
                        if (mSAmr.RequestType != AdvancedAMRRequestTypes.None)
                        {
                            // Command format is kept only for electric meters and device class
                            // only for GasTR; ServerRequestType then mirrors the request type.
                            if (NewMeter.MeterCategory != MeterCategoryType.Electric)
                                mSAmr.CommandFormat = AdvAMRCommandFormat.None;

                            if (NewMeter.MeterCategory != MeterCategoryType.GasTR)
                                mSAmr.DeviceClass = FCSDeviceClass.None;

                            mSAmr.ServerRequestType = (int)mSAmr.RequestType;

                            m_Repo.InsertMeterSessionAdvancedAMR(mSAmr);
                            isAMRRequested = true;                            
                        }
                    }
                }

                // TOU rows exist only for optical RIL flows; the optical read is always built
                // before the save is reached.
                if(NewMeterSessionTOUs?.Count>0)
                    m_Repo.InsertMeterSessionTOUs(NewMeterSessionTOUs);
                if (NewOpticalRead != null)
                    m_Repo.InsertOpticalRead(NewOpticalRead);

                // Reads the saved rows back as proxies for this customer and meter; the first
                // proxy returned is marked Missed with no read condition before the model manager
                // takes them.
                var result = m_Repo.GetNewMeterSessionInfoProxy<MeterSessionInfoProxy>(NewCustomer.RouteId, NewCustomer.Id, NewMeter.Id).ToList();
                            result[0].MeterSession.ReadCode = ReadCodeType.Missed;
                result[0].MeterSession.ReadCondition = ReadConditionType.None;

                m_currMM.AddNewMeterSessionRecords(result);

                // The workflow is switched to processing here, which OnDisappearing then leaves in
                // place.
                m_currMM.CurrentWorkFlow = WorkFlowType.NewServiceSpotReadProcessing;

                // The Advanced AMR helper is rebuilt before the route details below are refreshed,
                // since that refresh reads AllActiveMeterSessionAdvancedAMR.
                if (isAMRRequested)
                {
                    AMRTwoWayHelper.Instance.ResetInstance();
                    AMRTwoWayHelper.Instance.IntializeDataManager(m_currMM.ActiveRouteIds);
                }

                if (walkByIsPresent)
                {
                    // For walk-by reads every active route refreshes its RF reads flag, and only
                    // the new customer's route updates its details with the new proxies and that
                    // route's Advanced AMR requests.
                    foreach (Route rvm in m_currMM.ActiveRoutes)
                    {
                        RouteHelper route_ = m_currMM.RouteHelpers.Find(x => x.Model.Id == rvm.Id);
                        rvm.UpdateRFReadsFlag(rvm.Id);

                        if (rvm.RouteId == NewCustomer.RouteId)
                        {
                            route_.UpdateRouteDetails(result, AMRTwoWayHelper.Instance.AllActiveMeterSessionAdvancedAMR.Where(aamr => aamr.RouteId == rvm.RouteId));
                        }
                    }

                }
                // If the new meter appears under the current filter it becomes the current session
                // and the detail view opens; otherwise the route list opens with no current
                // session.
                if (m_currMM.FilteredMeterSessionInfoProxyList.FirstOrDefault(x => x.MeterId == NewMeter.Id) != null)
                {
                    m_currMM.SetCurrentMeterSession(NewMeter.Id);
                    m_NavigationService.UpdateDetail("RouteDetailView", null);
                }
                else
                {
                    m_currMM.SetCurrentMeterSession(null);
                    m_NavigationService.UpdateDetail("RouteDetailListView", null);

                }

			}

        }

        /// <summary>
        /// Finds the first endpoint functionality whose numeric id range, inclusive at both ends,
        /// contains the endpoint and whose category matches, and keeps only the low four bits of
        /// its type. Example: a stored type of 0x23 gives 3. With no match the result is the enum
        /// value -1, and range or category text that is not numeric makes the parse throw.
        /// </summary>
        private EndpointType CheckEndpointType(MeterCategoryType meterCategoryType, int endpointId)
        {
            EndpointType endpointType = (EndpointType)Enum.ToObject(typeof(EndpointType), -1);
            foreach (EndpointFunctionality endpointFunction in EndpointFunctionalities)
            {
                if (endpointId >= Int32.Parse(endpointFunction.MinRangeEndpointID) && endpointId <= Int32.Parse(endpointFunction.MaxRangeEndpointID) && meterCategoryType == (MeterCategoryType)Convert.ToInt32(endpointFunction.MeterCategory))
                {
                    endpointType = (EndpointType)Convert.ToInt32(endpointFunction.EndpointType);
                    // The masked number is turned back into the enum through its text; TryParse
                    // accepts a numeric string even when no named member has that value.
                    Enum.TryParse((((Byte)endpointType) & 0x0F).ToString(), out endpointType);
                    break;
                }
            }
            return endpointType;
        }

        /// <summary>
        /// Gets the new service customer utility data.
        /// </summary>
        /// <param name="existingData">The existing data.</param>
        /// <returns>System.String.</returns>
        private string GetNewServiceCustomerUtilityData(string existingData)
        {
            // Empty input gives an empty result, which is what happens with default parameters:
            // every field length has 0 passed as default, so the setters refuse any text and the
            // fields stay empty. Otherwise the joined text is padded to at least 21 characters and
            // each field is rewritten at its own start position; each start must be at least 0 and
            // start plus length must fit in the string, or String.Remove throws.
            string retVal = "";

            if (!string.IsNullOrEmpty(existingData))
            {
                retVal = existingData.PadRight(DEFAULT_NEW_ADD_CUST_METER_INFO_LENGTH); //MDC standard of width for New Service user entered: utility custom data on Customer and Meter
                AdjustUtilityData(ref retVal, CustomerStartPosition1, Length_CustomerInfoField1, NewCustomerAdditionalInfo1);
                AdjustUtilityData(ref retVal, CustomerStartPosition2, Length_CustomerInfoField2, NewCustomerAdditionalInfo2);
                AdjustUtilityData(ref retVal, CustomerStartPosition3, Length_CustomerInfoField3, NewCustomerAdditionalInfo3);
            }

            return retVal;
        }

        /// <summary>
        /// Gets the new service meter utility data.
        /// </summary>
        /// <param name="existingData">The existing data.</param>
        /// <returns>System.String.</returns>
        private string GetNewServiceMeterUtilityData(string existingData)
        {
            string retVal = "";

            if (!string.IsNullOrEmpty(existingData))
            {
                // Example with meter fields of lengths 5, 6 and 4 at start parameters 1, 6 and 12
                // (0, 5 and 11 after the minus one): entries "AB", "CDEF" and "G" join to
                // "ABCDEFG", which is padded to 21 characters and rewritten field by field to "AB
                // CDEF  G" followed by spaces up to 21.
                retVal = existingData.PadRight(DEFAULT_NEW_ADD_CUST_METER_INFO_LENGTH); //MDC standard of width for New Service user entered: utility custom data on Customer and Meter
                AdjustUtilityData(ref retVal, MeterStartPosition1, Length_MeterInfoField1, NewMeterAdditionalInfo1);
                AdjustUtilityData(ref retVal, MeterStartPosition2, Length_MeterInfoField2, NewMeterAdditionalInfo2);
                AdjustUtilityData(ref retVal, MeterStartPosition3, Length_MeterInfoField3, NewMeterAdditionalInfo3);
            }

            return retVal;
        }

        /// <summary>
        /// Adjusts the utility data. The method adjust the subString so that the length of the subString does not exceed that of the length parameter. Subsequently it stuffs the proper value at the correct starting characters position
        /// and updates the dataToModify. When all the adjustments are complete, the string data.ToModify gets passed back to the calling method. 
        /// </summary>
        /// <param name="dataToModify">The data to modify.</param>
        /// <param name="startPosition">The start position.</param>
        /// <param name="length">The length.</param>
        /// <param name="subString">The sub string.</param>
        private void AdjustUtilityData(ref string dataToModify, int startPosition, int length, string subString)
        {
            // Fits the field to exactly its length before splicing, so the total length never
            // changes. Example: with length 6, "CDEF" becomes "CDEF  " and "ABCDEFGH" becomes
            // "ABCDEF".
            if (!string.IsNullOrEmpty(dataToModify)) //When the data passed in as a parameter is valid proceed, otherwise just return;
            {
                if (subString.Length < length)
                {
                    subString = subString.PadRight(length);
                }
                else if (subString.Length > length)
                {
                    subString = subString.Substring(0, length);
                }

                // Remove then Insert at the same position replaces exactly length characters,
                // leaving the rest of the string where it was.
                dataToModify = dataToModify.Remove(startPosition, length);
                dataToModify = dataToModify.Insert(startPosition, subString);
            }
        }


        /// <summary>
        /// Turns every method off, then on again for each read kind the selected list supports:
        /// keyed read maps to Manual, walk-by to WalkBy, wand to ScannedRemote and optical to
        /// Optical. With no list selected nothing is offered.
        /// </summary>
        private void ReadMethodSetUsage()
        {
            foreach (ReadMethodsNSHelper myReadMethod in m_ReadMethodsCurrent)
            {
                myReadMethod.Used = false;
            }


            if (SelectedReadItemList != null)
            {
                if (SelectedReadItemList.SupportKeyedRead)
                {
                    m_ReadMethodsCurrent
                        .Where(m => m.RMethod == ReadMethod.Manual)
                        .FirstOrDefault()
                        .Used = true;
                }
                if (SelectedReadItemList.SupportWalkByRead)
                {
                    m_ReadMethodsCurrent
                        .Where(m => m.RMethod == ReadMethod.WalkBy)
                        .FirstOrDefault()
                        .Used = true;
                }
                if (SelectedReadItemList.SupportWandRead)
                {
                    m_ReadMethodsCurrent
                        .Where(m => m.RMethod == ReadMethod.ScannedRemote)
                        .FirstOrDefault()
                        .Used = true;
                }
                if (SelectedReadItemList.SupportOpticalRead)
                {
                    m_ReadMethodsCurrent
                        .Where(m => m.RMethod == ReadMethod.Optical)
                        .FirstOrDefault()
                        .Used = true;
                }
            }
        }

        /// <summary>
        /// Builds the method list: Manual, WalkBy and ScannedRemote always, Optical only if RIL is
        /// enabled at that moment. It is called once, from the constructor, so a later change to
        /// the RIL parameter does not add or remove Optical.
        /// </summary>
        private void CreateCurrentReadMethods()
        {
            if (m_ReadMethodsCurrent == null)
            {
                m_ReadMethodsCurrent = new List<ReadMethodsNSHelper>();
            }
            m_ReadMethodsCurrent.Clear();

            ReadMethodsNSHelper myMethod = new ReadMethodsNSHelper(ReadMethod.Manual);
            m_ReadMethodsCurrent.Add(myMethod);

            myMethod = new ReadMethodsNSHelper(ReadMethod.WalkBy);
            m_ReadMethodsCurrent.Add(myMethod);

            myMethod = new ReadMethodsNSHelper(ReadMethod.ScannedRemote);
            m_ReadMethodsCurrent.Add(myMethod);

            if (IsRILEnabled)
            {
                myMethod = new ReadMethodsNSHelper(ReadMethod.Optical);
                m_ReadMethodsCurrent.Add(myMethod);
            }
        }

        /// <summary>
        /// Returns the ToString() of the matching meter type code entry, or null when the code is
        /// unknown.
        /// </summary>
        private string GetMeterTypeDescription(string code)
        {
            var result = m_Repo.CodesCache.MeterTypeCodes
                .Where(item => item.Code == code)
                .FirstOrDefault();

            return result?.ToString();
        }

        /// <summary>
        /// Marks the workflow and hides the back button each time the page appears. A meter type
        /// picked on the grouped meter types page arrives in ChangedMeterType and is applied once,
        /// then cleared so a later return does not apply it again.
        /// </summary>
        public async override Task OnAppearing()
        {
            m_currMM.CurrentWorkFlow = WorkFlowType.NewServiceSpotReadWorkFlow;
            Messenger.Default.Send(new HideBackButtonEvent(true));
            if (!string.IsNullOrEmpty(m_currMM.ChangedMeterType))
            {
                MeterTypeNewService = GetMeterTypeDescription(m_currMM.ChangedMeterType);
                m_currMM.ChangedMeterType = string.Empty;
            }
            await base.OnAppearing();
        }

        public async override Task OnDisappearing()
        {
            // The workflow is reset only if it is still this one, so the processing workflow set
            // by a save survives leaving the page. The current control is cleaned up and any
            // pending meter type choice dropped.
            if (m_currMM.CurrentWorkFlow == WorkFlowType.NewServiceSpotReadWorkFlow)
            {
                m_currMM.CurrentWorkFlow = WorkFlowType.None;
            }
            CleanupContentView();
            m_currMM.ChangedMeterType = string.Empty;
            await base.OnDisappearing();
        }


        #region · Localization Properties

        public string CustomerAddressLabel
        {
            get { return Resources.CustomerInfoControl_AddressLabel; }
        }
        public string CustomerMessageLabel
        {
            get { return Resources.CustomerInfoControl_MessageLabel; }
        }
        public string CustomerMessageDisplayLabel
        {
            get { return Resources.CustomerInfoControl_MessageDisplayLabel; }
        }
        public string StartRouteSelectionLabel
        {
            get { return Resources.StartControl_RouteSelectionLabel; }
        }
        public string MeterControlMeterNumberLabel
        {
            get { return Resources.MeterInfoControl_MeterNumberLabel; }
        }
        /// <summary>
        /// The meter type label switches to its required form when RIL is on, in line with the
        /// check in ValidateEntries.
        /// </summary>
        public string MeterControlMeterTypeLabel
        {
            get
            {
                if (IsRILEnabled)
                    return Resources.MeterInfoControl_MeterTypeLabelRequired;
                else
                    return Resources.MeterInfoControl_MeterTypeLabel;
            }
        }
        public string MeterReadItemListLabel
        {
            get { return Resources.MeterInfoControl_ReadItemListLabel; }
        }
        public string MeterReadMethodLabel
        {
            get { return Resources.MeterInfoControl_ReadMethodLabel; }
        }
        public string MeterMeterCategoryLabel
        {
            get { return Resources.MeterInfoControl_MeterCategoryLabel; }
        }
        public string MeterConstantMultiplierLabel
        {
            get { return Resources.MeterInfoControl_ConstantMultiplierLabel; }
        }
        public string MeterControlMeterMessageLabel
        {
            get { return Resources.MeterInfoControl_MeterMessageLabel; }
        }
        public string ReadInfoControlCustomerLabel
        {
            get { return Resources.ReadInfoControl_CustomerLabel; }
        }
        public string ReadInfoControlMeterNumLabel
        {
            get { return Resources.ReadInfoControl_MeterNumberLabel; }
        }
        public string ReadInfoControlReadItemPromptLabel
        {
            get { return Resources.ReadInfoControl_ReadItemPromptLabel; }
        }
        public string ReadInfoControlDialsLabel
        {
            get { return Resources.ReadInfoControl_DialsLabel; }
        }
        public string ReadInfoControlDecimalsLabel
        {
            get { return Resources.ReadInfoControl_DecimalsLabel; }
        }
        public string ReadInfoControlReadTypeLabel
        {
            get { return Resources.ReadInfoControl_ReadTypeCodeLabel; }
        }
        public string ReadInfoControlEndpointIDLabel
        {
            get { return Resources.ReadInfoControl_EndpointIDLabel; }
        }
        public string ReadInfoControlRequestLabel
        {
            get { return Resources.ReadInfoControl_RequestLabel; }
        }
        public string ReadInfoControlDateLabel
        {
            get { return Resources.ReadInfoControl_DateLabel; }
        }
        public string ReadInfoControlTimeLabel
        {
            get { return Resources.ReadInfoControl_TimeLabel; }
        }
        public string ReadInfoControlChannelLabel
        {
            get { return Resources.ReadInfoControl_ChannelLabel; }
        }
        public string MeterInfoControlMeterAdditionalInformationLabel
        {
            get { return Resources.MeterInfoControl_MeterAdditionalInformationLabel; }
        }

        public string CustomerInfoControlCustomerAdditionalInformationLabel
        {
            get { return Resources.CustomerInfoControl_CustomerAdditionalInformationLabel; }
        }

        /// <summary>
        /// Both additional-info flags have false passed as default, so the extra customer and meter
        /// fields stay hidden unless the parameters turn them on.
        /// </summary>
        public bool IsCollectCustomerAdditionalInfo
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.NewService_CollectCustomerAdditionalInfo, false);
            }
        }

        public bool IsCollectMeterAdditionalInfo
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.NewService_CollectMeterAdditionalInfo, false);
            }
        }

        public string Description_MeterInfoField1
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<string>(DataCollectorParameterNames.AdditionalInfo_TextDescriptionMeterInfoField1, null);
            }
        }
        /// <summary>
        /// Field lengths have 0 passed as default, and the setters below refuse any text longer
        /// than the length, so a field takes no text until its length parameter is set.
        /// </summary>
        public int Length_MeterInfoField1
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_LengthOfMeterInfoField1, 0);
            }
        }
        public string Description_MeterInfoField2
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<string>(DataCollectorParameterNames.AdditionalInfo_TextDescriptionMeterInfoField2, null);
            }
        }
        public int Length_MeterInfoField2
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_LengthOfMeterInfoField2, 0);
            }
        }
        public string Description_MeterInfoField3
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<string>(DataCollectorParameterNames.AdditionalInfo_TextDescriptionMeterInfoField3, null);
            }
        }
        public int Length_MeterInfoField3
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_LengthOfMeterInfoField3, 0);
            }
        }
        public string Description_CustomerInfoField1
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<string>(DataCollectorParameterNames.AdditionalInfo_TextDescriptionCustomerInfoField1, null);
            }
        }
        public int Length_CustomerInfoField1
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_LengthOfCustomerInfoField1, 0);
            }
        }
        public string Description_CustomerInfoField2
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<string>(DataCollectorParameterNames.AdditionalInfo_TextDescriptionCustomerInfoField2, null);
            }
        }
        public int Length_CustomerInfoField2
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_LengthOfCustomerInfoField2, 0);
            }
        }
        public string Description_CustomerInfoField3
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<string>(DataCollectorParameterNames.AdditionalInfo_TextDescriptionCustomerInfoField3, null);
            }
        }

        public int Length_CustomerInfoField3
        {
            get
            {
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_LengthOfCustomerInfoField3, 0);
            }
        }


        public string NewMeterAdditionalInfo1
        {
            get { return NewMeter.UtilityData1; }
            set
            {
                // Same rule as the message fields: text longer than meter field 1's configured
                // length is refused and the old value shown again; null or empty input clears the
                // field.
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.Length > Length_MeterInfoField1)
                        NotificationHelper.Stop();
                    else
                        NewMeter.UtilityData1 = value;
                }
                else
                    NewMeter.UtilityData1 = value;

                RaisePropertyChanged("NewMeterAdditionalInfo1");
            }
        }

        public string NewMeterAdditionalInfo2
        {
            get { return NewMeter.UtilityData2; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.Length > Length_MeterInfoField2)
                        NotificationHelper.Stop();
                    else
                        NewMeter.UtilityData2 = value;
                }
                else
                    NewMeter.UtilityData2 = value;

                RaisePropertyChanged("NewMeterAdditionalInfo2");
            }
        }
        public string NewMeterAdditionalInfo3
        {
            get { return NewMeter.UtilityData3; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.Length > Length_MeterInfoField3)
                        NotificationHelper.Stop();
                    else
                        NewMeter.UtilityData3 = value;
                }
                else
                    NewMeter.UtilityData3 = value;

                RaisePropertyChanged("NewMeterAdditionalInfo3");
            }
        }

        public string NewCustomerAdditionalInfo1
        {
            get { return NewCustomer.UtilityData1; }
            set
            {
                // Same rule, against customer field 1's configured length; the three customer
                // fields are joined and placed by GetNewServiceCustomerUtilityData at save time.
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.Length > Length_CustomerInfoField1)
                        NotificationHelper.Stop();
                    else
                        NewCustomer.UtilityData1 = value;
                }
                else
                    NewCustomer.UtilityData1 = value;

                RaisePropertyChanged("NewCustomerAdditionalInfo1");
            }
        }

        public string NewCustomerAdditionalInfo2
        {
            get { return NewCustomer.UtilityData2; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.Length > Length_CustomerInfoField2)
                        NotificationHelper.Stop();
                    else
                        NewCustomer.UtilityData2 = value;
                }
                else
                    NewCustomer.UtilityData2 = value;

                RaisePropertyChanged("NewCustomerAdditionalInfo2");
            }
        }
        public string NewCustomerAdditionalInfo3
        {
            get { return NewCustomer.UtilityData3; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.Length > Length_CustomerInfoField3)
                        NotificationHelper.Stop();
                    else
                        NewCustomer.UtilityData3 = value;
                }
                else
                    NewCustomer.UtilityData3 = value;

                RaisePropertyChanged("NewCustomerAdditionalInfo3");
            }
        }

        /// <summary>
        /// With the parameter unset, 0 is passed as default and the result is -1.
        /// </summary>
        public int CustomerStartPosition1
        {
            get
            {
                //the parameter value need to be subtracted by 1 as parameter values are zero based while the calling methods assume one based
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_StartPositionCustomerInfoField1, 0) - 1;
            }
        }

        public int CustomerStartPosition2
        {
            get
            {
                //the parameter value need to be subtracted by 1 as parameter values are zero based while the calling methods assume one based
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_StartPositionCustomerInfoField2, 0) - 1;
            }
        }
        public int CustomerStartPosition3
        {
            get
            {
                //the parameter value need to be subtracted by 1 as parameter values are zero based while the calling methods assume one based
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_StartPositionCustomerInfoField3, 0) - 1;
            }
        }

        /// <summary>
        /// Meter start positions follow the same minus-one rule and are used by
        /// GetNewServiceMeterUtilityData.
        /// </summary>
        public int MeterStartPosition1
        {
            get
            {
                //the parameter value need to be subtracted by 1 as parameter values are zero based while the calling methods assume one based
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_StartPositionMeterInfoField1, 0) - 1;
            }
        }

        public int MeterStartPosition2
        {
            get
            {
                //the parameter value need to be subtracted by 1 as parameter values are zero based while the calling methods assume one based
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_StartPositionMeterInfoField2, 0) - 1;
            }
        }
        public int MeterStartPosition3
        {
            get
            {
                //the parameter value need to be subtracted by 1 as parameter values are zero based while the calling methods assume one based
                return m_Repo.DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.AdditionalInfo_StartPositionMeterInfoField3, 0) - 1;
            }
        }

        #endregion

        /// <summary>
        /// Only controls that implement IReadingDialog have cleanup to run; others are left as they
        /// are.
        /// </summary>
        private void CleanupContentView()
        {
            var cV = ContentViewContent as IReadingDialog;
            if (cV != null)
                cV.Cleanup();
        }

        #region ·  Group Meter Types ·
        public ICommand NavigatetoGroupedMeterTypes { get; }

        public ImageSource GroupedItemsIcon
        {
            get
            {
                return ImageSourceHelper.FromFile("Grouped.png");
            }
        }

        /// <summary>
        /// Opens the picker only when meter type codes exist; otherwise shows an alert without
        /// waiting for it to close.
        /// </summary>
        private void GotoGroupedMeterTypes()
        {
            if (m_Repo.CodesCache.MeterTypeCodes.Count != 0)
            {
                m_NavigationService.NavigateTo("MeterTypeCodesView");
            }
            else
            {
                Dialogs.AlertAsync(Resources.MeterType_Not_Setup_Alert, null, "Ok", true, false, true);
            }
        }

        #endregion
    }
}
#endregion
