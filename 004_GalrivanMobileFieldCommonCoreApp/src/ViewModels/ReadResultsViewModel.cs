/*
 * Keeps a newest-first list of the endpoints the radio has reported, with one row for each
 * endpoint and market type, and shows the part of it that passes the market-type boxes and the
 * endpoint-id text. While the page is shown, reads arrive through the radio manager's
 * RadioReadReceived event, and radio state changes arrive through its PropertyChanged event. Both
 * are marshalled to the main thread before the lists or bound properties change. Every change to
 * the list, the boxes or the id text goes through ApplyFilter, which rebuilds FilteredEndpoints
 * from m_Endpoints. The toolbar commands toggle the radio in one of two modes and then refresh the
 * seven state properties derived from the manager.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Radio.SRead;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// Radio Reads: the endpoints the radio has heard since the app started, newest first, one row
    /// per endpoint, filtered by market type and endpoint id. The toolbar starts and stops the radio
    /// (read any), and active reads when the licence allows them.
    /// </summary>
    public class ReadResultsViewModel : ViewModelBase
    {
        readonly IRadioManager m_RadioManager;
        readonly IRadioHelper m_RadioHelper;
        readonly ILicenseCheck m_LicenseCheck;
        /// <summary>
        /// Every row received since the page appeared, newest at index 0, with at most one row per
        /// EndpointID and MarketType pair. FilteredEndpoints is always rebuilt from it and never
        /// edited on its own.
        /// </summary>
        readonly List<EndpointReadViewModel> m_Endpoints = new List<EndpointReadViewModel>();
        /// <summary>
        /// Starts empty, and the setter turns null into empty, so the Contains test in ApplyFilter
        /// always has a string and matches every id until text is typed.
        /// </summary>
        string m_EndpointIdFilter = string.Empty;

        public ReadResultsViewModel(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialogs,
            IRadioManager radioManager, IRadioHelper radioHelper, IAppSettings appSettings, ILicenseCheck licenseCheck)
            : base(navigationService, telemetryManager, dialogs)
        {
            m_RadioManager = radioManager;
            m_RadioHelper = radioHelper;
            m_LicenseCheck = licenseCheck;
            AppSettings = appSettings;
            // All four boxes start checked, so every market type is shown until one is cleared.
            foreach (var marketType in new[] { MarketType.Water, MarketType.Gas, MarketType.Electric, MarketType.Unknown })
            {
                var item = new CheckBoxItemWrapper<MarketType>(marketType, true);
                // Any property change on a box re-runs the filter, not only a change to Checked.
                item.PropertyChanged += (s, e) => ApplyFilter();
                CheckboxItems.Add(item);
            }
            FilterCommand = new RelayCommand(() =>
            {
                // The setting is flipped before the event is sent, so listeners that read it see
                // the new open or closed state.
                AppSettings.EndpointToolsFilterPanelOpen = !AppSettings.EndpointToolsFilterPanelOpen;
                Messenger.Default.Send(new PanelShowHideEvent(PanelType.Filter));
            });
            // Both buttons share SwitchRadioAsync and differ only in the mode that they start or
            // stop.
            RadioSwitchCommand = new RelayCommand(async () => await SwitchRadioAsync(RadioCommandMode.ReadAny));
            ActiveRadioSwitchCommand = new RelayCommand(async () => await SwitchRadioAsync(RadioCommandMode.ActiveReadEndpoints));
        }

        public IAppSettings AppSettings { get; }

        public ICommand FilterCommand { get; }
        public ICommand RadioSwitchCommand { get; }
        public ICommand ActiveRadioSwitchCommand { get; }

        public ObservableCollection<CheckBoxItemWrapper<MarketType>> CheckboxItems { get; } = new ObservableCollection<CheckBoxItemWrapper<MarketType>>();

        public ObservableCollection<EndpointReadViewModel> FilteredEndpoints { get; } = new ObservableCollection<EndpointReadViewModel>();

        public string EndpointIdFilter
        {
            get => m_EndpointIdFilter;
            set
            {
                // Set returns true only when the value really changed, so typing the same text
                // again does not rebuild the list.
                if (Set(ref m_EndpointIdFilter, value ?? string.Empty))
                {
                    ApplyFilter();
                }
            }
        }

        /// <summary>
        /// For example, 10 stored rows with 3 passing the filter gives "Filter (3 of 10)".
        /// </summary>
        public string FilterText => string.Format("Filter ({0} of {1})", FilteredEndpoints.Count, m_Endpoints.Count);

        public ImageSource ToggleArrow => ImageSourceHelper.FromFile("upArrowBig.png");

        /// <summary>
        /// The list shows once a radio is chosen in the settings.
        /// </summary>
        public bool GridEnabled => !string.IsNullOrEmpty(AppSettings.ChoiceConnectRadioName);

        public bool IsLoading => m_RadioManager.IsInRunningState;

        /// <summary>
        /// True only when the radio is running in this exact mode. Running ReadAny therefore shows
        /// "Stop Radio" on the first button but "Start Active" on the second.
        /// </summary>
        bool IsReading(RadioCommandMode mode) => m_RadioManager.IsInRunningState && m_RadioManager.Mode == mode;

        public string RadioStateTitle => IsReading(RadioCommandMode.ReadAny) ? "Stop Radio" : "Start Radio";

        public ImageSource RadioStateIcon => ImageSourceHelper.FromFile(IsReading(RadioCommandMode.ReadAny) ? "Active.png" : "Inactive.png");

        public bool ActiveButtonEnabled => m_LicenseCheck.ActiveReadCheck;

        public string ActiveRadioStateTitle => IsReading(RadioCommandMode.ActiveReadEndpoints) ? "Stop Active" : "Start Active";

        public ImageSource ActiveRadioStateIcon => ImageSourceHelper.FromFile(IsReading(RadioCommandMode.ActiveReadEndpoints) ? "Active.png" : "Inactive.png");

        public override async Task OnAppearing()
        {
            await base.OnAppearing();
            // The handlers are attached before the stored reads are replayed, and they are
            // detached in OnDisappearing so that a hidden page no longer receives reads.
            m_RadioManager.RadioReadReceived += RadioReadReceived;
            m_RadioManager.PropertyChanged += RadioManager_PropertyChanged;
            // The page is made anew each time it opens: the reads heard before come first.
            foreach (var read in m_RadioManager.RadioReads)
            {
                // Each replayed read goes through the same de-duplicating insert, so the last read
                // enumerated ends up at the top.
                RadioReadReceived(this, read);
            }
            RaiseRadioState();
        }

        public override async Task OnDisappearing()
        {
            m_RadioManager.RadioReadReceived -= RadioReadReceived;
            m_RadioManager.PropertyChanged -= RadioManager_PropertyChanged;
            await base.OnDisappearing();
        }

        internal async Task SwitchRadioAsync(RadioCommandMode mode)
        {
            // When the radio runs in the other mode, IsReading is false for this mode, so
            // StartRadio is called with this mode.
            if (IsReading(mode))
            {
                m_RadioHelper.CancelRadio();
            }
            else
            {
                await m_RadioHelper.StartRadio(mode);
            }
            RaiseRadioState();
        }

        void RadioManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The manager's event can be raised off the UI thread, so the bound properties are
            // raised on the main thread.
            ThreadHelper.RunOnMainThread(RaiseRadioState);
        }

        void RaiseRadioState()
        {
            // These properties have no backing fields and are computed from the manager and the
            // licence each time they are read, so every one must be raised by name.
            foreach (var name in new[] { nameof(IsLoading), nameof(GridEnabled), nameof(RadioStateTitle), nameof(RadioStateIcon),
                nameof(ActiveButtonEnabled), nameof(ActiveRadioStateTitle), nameof(ActiveRadioStateIcon) })
            {
                RaisePropertyChanged(name);
            }
        }

        /// <summary>
        /// A one-way read (two-way answers are not listed) replaces the endpoint's earlier row at
        /// the top of the list.
        /// </summary>
        internal void RadioReadReceived(object sender, RadioRead read)
        {
            // Two-way responses and reads without an endpoint are dropped before any row is built.
            if (read.TwoWayResponse != null || read.Endpoint == null)
            {
                return;
            }
            // The row is built on the calling thread. Only the changes to the list run on the main
            // thread, so those changes never interleave.
            var row = new EndpointReadViewModel(m_NavigationService, m_TelemetryManager, Dialogs,
                new EndpointRead(read.Endpoint, AppSettings.UserName, null, null, AppSettings.DeviceId)) { Endpoint = read.Endpoint };
            ThreadHelper.RunOnMainThread(() =>
            {
                // Endpoint 123 read first as Water and again as Water leaves one row at the top. A
                // Gas read of 123 adds a second row instead.
                m_Endpoints.RemoveAll(item => item.EndpointID == row.EndpointID && item.Endpoint.MarketType == row.Endpoint.MarketType);
                m_Endpoints.Insert(0, row);
                ApplyFilter();
            });
        }

        void ApplyFilter()
        {
            // With every box cleared this list is empty, and so is the filtered list.
            var marketTypes = CheckboxItems.Where(item => item.Checked).Select(item => item.Item).ToList();
            FilteredEndpoints.Clear();
            // This is a substring match on the id's text: "12" matches both 123 and 4120.
            foreach (var item in m_Endpoints.Where(item => marketTypes.Contains(item.Endpoint.MarketType) &&
                item.EndpointID.ToString().Contains(EndpointIdFilter)))
            {
                FilteredEndpoints.Add(item);
            }
            // The count text depends on both lists, so it is raised after every rebuild.
            RaisePropertyChanged(nameof(FilterText));
        }
    }
}
