/*
 * Runs the change-meter flow as a two-step state machine shown in one content view. Step one
 * validates the new meter's data and read settings. If the old meter has no read yet, it also asks
 * for and stores a final read, and only then does the view switch to the read item step. Step two
 * validates the read data again, and SaveChangeMeter then updates the old meter, inserts the new
 * meter and its session, adds them to the model manager and navigates. The old meter is captured
 * once, at construction, and every later step works on that same object.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers.NewService;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// View Model for ChangeMeterView, the change of the current meter: the old meter's final read,
    /// then the new meter's data (ChangeMeterDataControl) and read data (ChangeMeterReadItemControl).
    /// The old meter keeps its session with the final read; the new meter is stored with its own
    /// session, ready to be read, and becomes the current meter.
    /// </summary>
    public class ChangeMeterViewModel : ViewModelBase
    {
        /// <summary>
        /// The two steps run in this order; NextAsync moves from MeterData to ReadItem and never
        /// back.
        /// </summary>
        enum WorkFlowStateMachine
        {
            MeterData,
            ReadItem
        }

        readonly Galrivan.Mobile.Common.Repository.IRepository m_Repo;
        readonly ICurrentModelManager m_currMM;
        readonly IViewControlFactory m_viewFactory;
        readonly MeterSessionInfoProxy m_OldMeterInfo;
        WorkFlowStateMachine m_WorkFlowCurrentState = WorkFlowStateMachine.MeterData;

        public ChangeMeterViewModel(Galrivan.Mobile.Common.Repository.IRepository repo, ICurrentModelManager currMM, IMobileNavigationService navigationService,
            IViewControlFactory viewFactory, ITelemetryManager telemetryManager, IDialogs dialogs)
            : base(navigationService, telemetryManager, dialogs)
        {
            m_Repo = repo;
            m_currMM = currMM;
            m_viewFactory = viewFactory;
            // The current meter session is read once here and dereferenced below, so one must be
            // set before this class is built.
            m_OldMeterInfo = currMM.CurrentMeterSessionInfo;

            ChangeMeterTitle = Resources.ChangeMeterViewModel_Label_Text;
            MeterSession oldSession = m_OldMeterInfo.MeterSession;
            SelectedChangeMeterMeterType = m_OldMeterInfo.Meter.MeterType;
            SelectedChangeMeterMeterCategory = m_OldMeterInfo.Meter.MeterCategory;
            // The dials, decimals, read type and read method start from the old session's values,
            // and the multiplier starts at 1, so the read item fields begin filled in from the old
            // meter.
            ChangeMeterReadItemDials = oldSession.NumberDials.ToString();
            ChangeMeterReadItemDecimals = oldSession.NumberDecimals.ToString();
            ChangeMeterReadItemConstantMultiplier = "1";
            ReadTypeCodes = m_Repo.CodesCache.ReadTypeCodes;
            SelectedChangeMeterReadItemReadTypeCode = ReadTypeCodes?.FirstOrDefault(code => code.Code == oldSession.ReadType);
            ReadItemsMeterTypeSource = m_Repo.CodesCache.ReadItemLists;
            // Only manual and walk-by are offered. An old read method that is neither falls back
            // to the first entry, which is manual.
            ReadMethodList = new List<ReadMethodsNSHelper> { new ReadMethodsNSHelper(ReadMethod.Manual), new ReadMethodsNSHelper(ReadMethod.WalkBy) };
            SelectedChangeMeterReadMethod = ReadMethodList.FirstOrDefault(method => method.RMethod == oldSession.ReadMethod) ?? ReadMethodList[0];

            ChangeMeterOkCommand = new RelayCommand(async () => await NextAsync());
            ChangeMeterCancelCommand = new RelayCommand(async () => await CancelAsync());
            // This is the first step's control; the property setter also binds the control to this
            // class.
            ContentViewContent = m_viewFactory.GetSimpleNavigationControlByName(ViewControlFactory.METER_DATA_CONTROL);
        }

        #region · UX Properties ·
        public string ChangeMeterTitle { get; }

        /// <summary>
        /// The model manager, whose current meter session (the old meter) the steps' header shows.
        /// </summary>
        public ICurrentModelManager CurrentModelManager => m_currMM;

        public ICommand ChangeMeterOkCommand { get; }

        public ICommand ChangeMeterCancelCommand { get; }

        bool m_ButtonEnabled = true;
        /// <summary>
        /// OK is disabled while a step is being checked and stored.
        /// </summary>
        public bool ButtonEnabled
        {
            get => m_ButtonEnabled;
            set => Set(ref m_ButtonEnabled, value);
        }

        ISimpleNavigationControl m_ContentView;
        public ISimpleNavigationControl ContentViewContent
        {
            get => m_ContentView;
            private set
            {
                m_ContentView = value;
                RaisePropertyChanged(nameof(ContentViewContent));
                // Every step's control binds to this class, so the swap in NextAsync needs no
                // other wiring. The value must not be null, because it is dereferenced here.
                m_ContentView.BindingContext = this;
            }
        }

        string m_ChangeMeterMeterNumber;
        public string ChangeMeterMeterNumber
        {
            get => m_ChangeMeterMeterNumber;
            set => Set(ref m_ChangeMeterMeterNumber, value);
        }

        string m_SelectedChangeMeterMeterType;
        public string SelectedChangeMeterMeterType
        {
            get => m_SelectedChangeMeterMeterType;
            set => Set(ref m_SelectedChangeMeterMeterType, value);
        }

        MeterCategoryType m_SelectedChangeMeterMeterCategory;
        public MeterCategoryType SelectedChangeMeterMeterCategory
        {
            get => m_SelectedChangeMeterMeterCategory;
            set => Set(ref m_SelectedChangeMeterMeterCategory, value);
        }

        /// <summary>
        /// The read methods a new meter can have (the page's picker binds them both ways).
        /// </summary>
        public List<ReadMethodsNSHelper> ReadMethodList { get; set; }

        ReadMethodsNSHelper m_SelectedChangeMeterReadMethod;
        public ReadMethodsNSHelper SelectedChangeMeterReadMethod
        {
            get => m_SelectedChangeMeterReadMethod;
            set
            {
                // Set returns true only on a real change, and only then does the walk-by/RIL flag
                // notify, since that flag depends on the read method.
                if (Set(ref m_SelectedChangeMeterReadMethod, value))
                    RaisePropertyChanged(nameof(IsWalkbyAndRILDisable));
            }
        }

        /// <summary>
        /// The new meter's read items come from a read item list when the handheld uses them.
        /// </summary>
        public bool IsRILVisible => m_Repo.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.NewService_UseRIL, false);

        /// <summary>
        /// The endpoint ID is asked for walk-by reads without a read item list.
        /// </summary>
        public bool IsWalkbyAndRILDisable => SelectedChangeMeterReadMethod?.RMethod == ReadMethod.WalkBy && !IsRILVisible;

        /// <summary>
        /// Like the read item list flag, this is read from the handheld parameters on every access
        /// and is false when the parameter is unset. When it is false, the multiplier is neither
        /// validated nor used, and the new session gets 1.0.
        /// </summary>
        public bool IsConstantMultiplierEnabled => m_Repo.DataCollectorCache.GetHandheldParameterValue<bool>(DataCollectorParameterNames.NewService_CollectConstantMuliplier, false);

        public List<ReadItemList> ReadItemsMeterTypeSource { get; }

        ReadItemList m_SelectedReadItemList;
        public ReadItemList SelectedReadItemList
        {
            get => m_SelectedReadItemList;
            set => Set(ref m_SelectedReadItemList, value);
        }

        public List<ReadTypeCode> ReadTypeCodes { get; }

        ReadTypeCode m_SelectedChangeMeterReadItemReadTypeCode;
        public ReadTypeCode SelectedChangeMeterReadItemReadTypeCode
        {
            get => m_SelectedChangeMeterReadItemReadTypeCode;
            set => Set(ref m_SelectedChangeMeterReadItemReadTypeCode, value);
        }

        string m_ChangeMeterReadItemDials;
        public string ChangeMeterReadItemDials
        {
            get => m_ChangeMeterReadItemDials;
            set => Set(ref m_ChangeMeterReadItemDials, value);
        }

        string m_ChangeMeterReadItemDecimals;
        public string ChangeMeterReadItemDecimals
        {
            get => m_ChangeMeterReadItemDecimals;
            set => Set(ref m_ChangeMeterReadItemDecimals, value);
        }

        string m_ChangeMeterReadItemConstantMultiplier;
        public string ChangeMeterReadItemConstantMultiplier
        {
            get => m_ChangeMeterReadItemConstantMultiplier;
            set => Set(ref m_ChangeMeterReadItemConstantMultiplier, value);
        }

        string m_ChangeMeterChangeEndpointID;
        public string ChangeMeterChangeEndpointID
        {
            get => m_ChangeMeterChangeEndpointID;
            set => Set(ref m_ChangeMeterChangeEndpointID, value);
        }
        #endregion

        #region · Group Meter Types ·
        bool m_GroupedButtonControl = true;
        public bool GroupedButtonControl
        {
            get => m_GroupedButtonControl;
            set => Set(ref m_GroupedButtonControl, value);
        }

        public ImageSource GroupedItemsIcon => ImageSourceHelper.FromFile("Grouped.png");

        public void GoToGroupedMeterTypes()
        {
            // When meter type codes exist, the grouped picker opens and its choice returns through
            // the model manager's ChangedMeterType, which OnAppearing picks up. When there are
            // none, an alert is shown and GroupedButtonControl is set back to true.
            if (m_Repo.CodesCache.MeterTypeCodes.Count != 0)
            {
                m_NavigationService.NavigateTo(ViewConstants.MeterTypeCodesView);
            }
            else
            {
                GroupedButtonControl = true;
                Dialogs.AlertAsync(Resources.MeterType_Not_Setup_Alert, null, "Ok", true, false, true);
            }
        }
        #endregion

        #region · Work flow ·
        async Task NextAsync()
        {
            // OK is disabled for the whole step, including any dialog. The finally block enables
            // it again even when validation, storing or saving throws.
            ButtonEnabled = false;
            try
            {
                // The meter data step runs ValidateMeterData, which also runs ValidateReadItem, so
                // both steps check the read data. The first error message found is shown, and the
                // step does not advance.
                string error = m_WorkFlowCurrentState == WorkFlowStateMachine.MeterData ? ValidateMeterData() : ValidateReadItem();
                if (error != null)
                {
                    await Dialogs.AlertAsync(error, ChangeMeterTitle, "Ok");
                }
                else if (m_WorkFlowCurrentState == WorkFlowStateMachine.MeterData)
                {
                    // The view advances only when a final read is already present or was keyed and
                    // stored. A cancelled or invalid final read keeps the meter data step.
                    if (await TakeFinalReadAsync())
                    {
                        m_WorkFlowCurrentState = WorkFlowStateMachine.ReadItem;
                        ContentViewContent = m_viewFactory.GetSimpleNavigationControlByName(ViewControlFactory.CHANGE_METER_READITEM_CONTROL);
                    }
                }
                else
                {
                    // SaveChangeMeter parses the dials, decimals, multiplier and endpoint fields
                    // directly, relying on the validation just passed.
                    SaveChangeMeter();
                }
            }
            finally
            {
                ButtonEnabled = true;
            }
        }

        async Task CancelAsync()
        {
            // The flow is left only when the user answers Yes. A final read stored in step one is
            // not undone.
            if (await Dialogs.ConfirmAsync(string.Format(Resources.NewServiceSpotReadView_ExitWorkFlow_Message, ChangeMeterTitle, Environment.NewLine),
                ChangeMeterTitle, Resources.Yes, Resources.No))
            {
                m_NavigationService.GoBack();
            }
        }

        /// <summary>
        /// The new meter's number and data: a number, a whole number of dials with fewer decimals,
        /// a multiplier when one is collected, and an endpoint ID for a walk-by read.
        /// </summary>
        public string ValidateMeterData()
        {
            if (string.IsNullOrWhiteSpace(ChangeMeterMeterNumber))
                return Resources.NewServiceSpotReadView_MeterNumberError_Message;
            // The numbers are compared trimmed and ignoring case, so "ab12 " is rejected when the
            // old number is AB12.
            if (string.Equals(ChangeMeterMeterNumber.Trim(), m_OldMeterInfo.Meter.MeterNumber, StringComparison.OrdinalIgnoreCase))
                return "The new meter number is the old meter's.";
            if (IsRILVisible && SelectedReadItemList == null)
                return string.Format(Resources.NewServiceSpotReadView_ReadItemListError_Message, string.Empty);
            // The multiplier must parse as a number above zero, so "0" and "abc" are both
            // rejected. It is not checked at all when multipliers are not collected.
            if (IsConstantMultiplierEnabled && !(double.TryParse(ChangeMeterReadItemConstantMultiplier, out double multiplier) && multiplier > 0))
                return "Enter a constant multiplier greater than 0.";
            return ValidateReadItem();
        }

        /// <summary>
        /// The new meter's read data: dials and decimals, and the endpoint ID of a walk-by read.
        /// </summary>
        public string ValidateReadItem()
        {
            if (!int.TryParse(ChangeMeterReadItemDials, out int dials) || dials <= 0)
                return "Enter the number of dials.";
            // Decimals must lie between 0 and dials minus one; with 5 dials, 4 decimals pass and 5
            // fail.
            if (!int.TryParse(ChangeMeterReadItemDecimals, out int decimals) || decimals < 0 || decimals >= dials)
                return "Enter fewer decimals than dials.";
            // Only walk-by reads need an endpoint ID, which must parse as an unsigned number above
            // zero, so "0" and "-3" fail.
            if (SelectedChangeMeterReadMethod?.RMethod == ReadMethod.WalkBy && !(uint.TryParse(ChangeMeterChangeEndpointID, out uint endpointId) && endpointId > 0))
                return string.Format(Resources.NewServiceSpotReadView_EndpointIDError_Message, string.Empty);
            // Null means every check passed; callers treat any other value as the message to show.
            return null;
        }

        /// <summary>
        /// The old meter's final read: the read already taken on it, or else the one keyed now, of
        /// digits only and no more of them than its dials.
        /// </summary>
        async Task<bool> TakeFinalReadAsync()
        {
            MeterSession oldSession = m_OldMeterInfo.MeterSession;
            // A session that already has a read that is neither missed nor skipped needs no final
            // read, and the step succeeds without a prompt.
            if (oldSession.ReadCode != ReadCodeType.Missed && !oldSession.IsSkipped)
                return true;

            Tuple<bool, string> answer = await Dialogs.ShowTextDialogAsync(
                string.Format("Final read of meter {0}", m_OldMeterInfo.Meter.MeterNumber), null, "Final read");
            // When the dialog's first result is false, this returns false and the meter data step
            // stays shown.
            if (!answer.Item1)
                return false;
            string error = ValidateFinalRead(answer.Item2);
            if (error != null)
            {
                await Dialogs.AlertAsync(error, ChangeMeterTitle, "Ok");
                return false;
            }
            StoreFinalRead(answer.Item2);
            return true;
        }

        public string ValidateFinalRead(string read)
        {
            // Only ASCII digits are accepted, so "12.5", "-3" and an empty entry are all rejected.
            if (string.IsNullOrEmpty(read) || !Regex.IsMatch(read, "^[0-9]+$"))
                return "Enter the old meter's final read (digits only).";
            // The length limit applies only when the old session has dials set. With 4 dials,
            // "12345" is rejected and "0123" passes; with 0 dials, any length passes.
            if (m_OldMeterInfo.MeterSession.NumberDials > 0 && read.Length > m_OldMeterInfo.MeterSession.NumberDials)
                return string.Format("The final read has more digits than the old meter's {0} dials.", m_OldMeterInfo.MeterSession.NumberDials);
            return null;
        }

        /// <summary>
        /// Stores the final read as a keyed read of the old meter's session.
        /// </summary>
        public void StoreFinalRead(string read)
        {
            MeterSession oldSession = m_OldMeterInfo.MeterSession;
            // The keyed value, the read code and the current local time are written to the old
            // session object itself before the model manager's UpdateMeterInformation receives the
            // meter and session.
            oldSession.MeterValue = read;
            oldSession.ReadCode = ReadCodeType.Keyed;
            oldSession.ReadDateTime = DateTimeOffset.Now;
            m_currMM.UpdateMeterInformation(m_OldMeterInfo.Meter, oldSession);
        }

        /// <summary>
        /// Stores the change: the old meter is marked changed (to the new number, type and
        /// category), the new meter and its session (marked as added by the change) are inserted
        /// for the same customer and route, and the new meter becomes the current one.
        /// </summary>
        public void SaveChangeMeter()
        {
            Meter oldMeter = m_OldMeterInfo.Meter;
            MeterSession oldSession = m_OldMeterInfo.MeterSession;
            // The trimmed number is used both as the old meter's changed number and as the new
            // meter's number.
            string meterNumber = ChangeMeterMeterNumber.Trim();

            // The old meter keeps its own number and records the new number, type and category in
            // its Changed fields; the category is stored as the enum's name.
            oldMeter.ChangedMeterNumber = meterNumber;
            oldMeter.ChangedMeterType = SelectedChangeMeterMeterType;
            oldMeter.ChangedMeterCategory = SelectedChangeMeterMeterCategory.ToString();
            oldMeter.IsMeterDataChangedByChangeMeter = true;
            m_Repo.UpdateMeter(oldMeter);

            // The new meter takes the customer, route, sequence numbers and coordinates from the
            // old one, and starts with empty utility data.
            Meter newMeter = new Meter
            {
                CustomerId = oldMeter.CustomerId,
                RouteId = oldMeter.RouteId,
                MeterNumber = meterNumber,
                MeterType = SelectedChangeMeterMeterType,
                MeterCategory = SelectedChangeMeterMeterCategory,
                SequenceWithinCustomer = oldMeter.SequenceWithinCustomer,
                GalrivanSequenceNumber = oldMeter.GalrivanSequenceNumber,
                Latitude = oldMeter.Latitude,
                Longitude = oldMeter.Longitude,
                UtilityData1 = string.Empty,
                UtilityData2 = string.Empty,
                UtilityData3 = string.Empty
            };
            // The new meter is inserted before its session is built because the session's MeterId
            // is read from newMeter.Id after this call.
            m_Repo.InsertMeter(newMeter);

            // The read settings come from the validated fields, with fallbacks: a multiplier of
            // 1.0 when none is collected, the old read type when none is picked, the old read item
            // list when lists are not used, and endpoint 0 for manual reads. ReadCode Missed
            // leaves the new meter still to be read.
            MeterSession newSession = new MeterSession
            {
                MeterId = newMeter.Id,
                RouteId = oldSession.RouteId,
                NumberDials = int.Parse(ChangeMeterReadItemDials),
                NumberDecimals = int.Parse(ChangeMeterReadItemDecimals),
                ConstantMultiplier = IsConstantMultiplierEnabled ? double.Parse(ChangeMeterReadItemConstantMultiplier) : 1.0,
                ReadMethod = SelectedChangeMeterReadMethod.RMethod,
                ReadType = SelectedChangeMeterReadItemReadTypeCode?.Code ?? oldSession.ReadType,
                ReadItemListID = IsRILVisible ? SelectedReadItemList.ReadItemListID : oldSession.ReadItemListID,
                Prompt = oldSession.Prompt,
                SequenceNumber = oldSession.SequenceNumber,
                GalrivanSequenceNumber = oldSession.GalrivanSequenceNumber,
                EndpointId = SelectedChangeMeterReadMethod.RMethod == ReadMethod.WalkBy ? uint.Parse(ChangeMeterChangeEndpointID) : 0,
                ReadCode = ReadCodeType.Missed,
                IsChangeMeterSessionDataAdd = true
            };
            m_Repo.InsertMeterSession(newSession);

            // The new meter's proxy is fetched from the repository and added to the model
            // manager's records.
            m_currMM.AddNewMeterSessionRecords(m_Repo.GetNewMeterSessionInfoProxy<MeterSessionInfoProxy>(m_OldMeterInfo.RouteId, oldMeter.CustomerId, newMeter.Id));
            // If the current filter keeps the new meter in the filtered list, it becomes current
            // and its reading screen opens; otherwise the route list view is shown instead.
            if (m_currMM.FilteredMeterSessionInfoProxyList.Any(x => x.MeterId == newMeter.Id))
            {
                m_currMM.SetCurrentMeterSession(newMeter.Id);
                m_NavigationService.UpdateDetail(ViewConstants.RouteDetailView, null);
            }
            else
            {
                m_NavigationService.UpdateDetail(ViewConstants.RouteDetailListView, null);
            }
        }
        #endregion

        public async override Task OnAppearing()
        {
            // A messenger event asks for the back button to be hidden while this view shows.
            Messenger.Default.Send(new HideBackButtonEvent(true));
            if (!string.IsNullOrEmpty(m_currMM.ChangedMeterType))
            {
                // A meter type picked on the grouped meter types screen comes back through the
                // model manager.
                SelectedChangeMeterMeterType = m_currMM.ChangedMeterType;
                // The value is cleared after use so that a later appearing does not apply the same
                // pick again.
                m_currMM.ChangedMeterType = string.Empty;
            }
            // GroupedButtonControl is set back to true on every appearing, including the return
            // from the grouped picker.
            GroupedButtonControl = true;
            await base.OnAppearing();
        }
    }
}
