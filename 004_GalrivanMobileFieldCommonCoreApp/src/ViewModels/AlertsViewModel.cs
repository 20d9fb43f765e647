/*
 * Drives the alerts screen. On appearing it rebuilds the route, tamper and validation check lists
 * with every item ticked, and asks the model manager to filter its alert sessions. The filter
 * panel sends the ticked alerts, the category and the relationship back to the model manager.
 * Every change ends in ApplySearch, which copies the model manager's filtered list into
 * MetersToDisplay, limited to the ticked routes and the search text. The model manager owns the
 * filtered list; this class only reads it after each SetAlertsFilter call has completed.
 */
using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// Meters in alert: the model manager's alerts list (sessions with a tamper or an alert),
    /// filtered by tamper and validation alerts, meter category and their relation, then shown for
    /// the routes ticked and the search. A tapped meter becomes the current one on the reading
    /// screen.
    /// </summary>
    public class AlertsViewModel : ViewModelBase
    {
        /// <summary>
        /// Key of the alerts filter in the model manager's filters.
        /// </summary>
        public const string ALERTS_FILTER_NAME = "AlertsFilter";

        public AlertsViewModel(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialogs,
            ICurrentModelManager currentModelManager, IAppSettings appSettings, IDriveByState driveByState, IRadioHelper radioHelper)
            : base(navigationService, telemetryManager, dialogs)
        {
            CurrentModelManager = currentModelManager;
            AppSettings = appSettings;
            DrivebyState = driveByState;
            Title = "Alerts";
            MetersToDisplay = new DisplayCollection();
            ApplyFilterCommand = new RelayCommand(async () => await ApplyFilterAsync());
            ClearFilterCommand = new RelayCommand(async () => await ClearFilterAsync());
            ApplySearchCommand = new RelayCommand(() => { ApplySearch(); SearchPanelOpen = false; });
            // Clearing the search resets both the field and the text, then runs the search again,
            // so the list returns to the filtered list limited only by route.
            ClearSearchCommand = new RelayCommand(() => { SearchByField = AlertsSearchFields.All; SearchByFieldValue = string.Empty; ApplySearch(); });
            // The filter panel's open state is read and written through the app settings, unlike
            // the other panel flags, which are held in this class.
            AlertsFilterExpandCommand = new RelayCommand(() => AppSettings.AlertsFilterPanelOpen = !AppSettings.AlertsFilterPanelOpen);
            AlertsSearchExpandCommand = new RelayCommand(() => SearchPanelOpen = !SearchPanelOpen);
            RouteTamperExpandCommand = new RelayCommand(() => RouteTamperPanelOpen = !RouteTamperPanelOpen);
            ValidationExpandCommand = new RelayCommand(() => ValidationPanelOpen = !ValidationPanelOpen);
            TamperExpandCommand = new RelayCommand(() => TamperPanelOpen = !TamperPanelOpen);
            ReadContinuousCommand = RadioHelper.DriveByCommand(radioHelper);
        }

        public ICurrentModelManager CurrentModelManager { get; }
        public IAppSettings AppSettings { get; }
        public IDriveByState DrivebyState { get; }

        public ICommand ApplyFilterCommand { get; }
        public ICommand ClearFilterCommand { get; }
        public ICommand ReadContinuousCommand { get; }
        public ICommand ApplySearchCommand { get; }
        public ICommand ClearSearchCommand { get; }
        public ICommand AlertsFilterExpandCommand { get; }
        public ICommand AlertsSearchExpandCommand { get; }
        public ICommand RouteTamperExpandCommand { get; }
        public ICommand ValidationExpandCommand { get; }
        public ICommand TamperExpandCommand { get; }

        string m_Title;
        public string Title { get => m_Title; set => Set(ref m_Title, value); }

        public DisplayCollection MetersToDisplay { get; }

        public ObservableCollection<CheckBoxItemWrapper<string>> RouteAlertsList { get; } = new ObservableCollection<CheckBoxItemWrapper<string>>();
        public ObservableCollection<CheckBoxItemWrapper<string>> ValidationList { get; } = new ObservableCollection<CheckBoxItemWrapper<string>>();
        public ObservableCollection<CheckBoxItemWrapper<string>> TamperList { get; } = new ObservableCollection<CheckBoxItemWrapper<string>>();

        /// <summary>
        /// The select-all flags start ticked because Fill ticks every item it adds.
        /// </summary>
        bool m_RouteSelectAllChecked = true, m_ValidationSelectAllChecked = true, m_TamperSelectAllChecked = true;
        public bool RouteSelectAllChecked { get => m_RouteSelectAllChecked; set => Set(ref m_RouteSelectAllChecked, value); }
        public bool ValidationSelectAllChecked { get => m_ValidationSelectAllChecked; set => Set(ref m_ValidationSelectAllChecked, value); }
        public bool TamperSelectAllChecked { get => m_TamperSelectAllChecked; set => Set(ref m_TamperSelectAllChecked, value); }

        bool m_RouteTamperPanelOpen, m_ValidationPanelOpen, m_TamperPanelOpen, m_SearchPanelOpen, m_IsLoading, m_IsSettingsViewVisible;
        public bool RouteTamperPanelOpen { get => m_RouteTamperPanelOpen; set => Set(ref m_RouteTamperPanelOpen, value); }
        public bool ValidationPanelOpen { get => m_ValidationPanelOpen; set => Set(ref m_ValidationPanelOpen, value); }
        public bool TamperPanelOpen { get => m_TamperPanelOpen; set => Set(ref m_TamperPanelOpen, value); }
        public bool SearchPanelOpen { get => m_SearchPanelOpen; set => Set(ref m_SearchPanelOpen, value); }
        public bool IsLoading { get => m_IsLoading; set => Set(ref m_IsLoading, value); }
        public bool IsSettingsViewVisible { get => m_IsSettingsViewVisible; set => Set(ref m_IsSettingsViewVisible, value); }

        MeterCategoryFilter m_AlertsMeterCategoryFilter = MeterCategoryFilter.All;
        public MeterCategoryFilter AlertsMeterCategoryFilter { get => m_AlertsMeterCategoryFilter; set => Set(ref m_AlertsMeterCategoryFilter, value); }

        AlertsRelationship m_AlertsRelationship = AlertsRelationship.Or;
        public AlertsRelationship AlertsRelationship { get => m_AlertsRelationship; set => Set(ref m_AlertsRelationship, value); }

        AlertsSearchFields m_SearchByField = AlertsSearchFields.All;
        public AlertsSearchFields SearchByField { get => m_SearchByField; set => Set(ref m_SearchByField, value); }

        string m_SearchByFieldValue = string.Empty;
        public string SearchByFieldValue
        {
            get => m_SearchByFieldValue;
            set
            {
                Set(ref m_SearchByFieldValue, value);
                // The failure message depends on the search text as well as on the result count,
                // so it is raised again here. The count is current only after ApplySearch runs,
                // and ApplySearch raises the message once more.
                RaisePropertyChanged(nameof(DisplaySearchFailedMessage));
            }
        }

        /// <summary>
        /// This is true only when there is search text and nothing matched; an empty search never
        /// shows the failure message.
        /// </summary>
        public bool DisplaySearchFailedMessage => !string.IsNullOrEmpty(SearchByFieldValue) && MetersToDisplay.MainMeterList.Count == 0;

        public string NoAlertsText => "Loading alerts...";

        public string NoSearchResultsText => "No meters match the search.";

        /// <summary>
        /// Counts the list as shown, after the route and search limits; three shown meters give
        /// "Alerts (3)".
        /// </summary>
        public string FilterTitle => string.Format("Alerts ({0})", MetersToDisplay.MainMeterList.Count);

        public ImageSource ToggleArrow => ImageSourceHelper.FromFile("upArrowBig.png");

        /// <summary>
        /// The route, validation and tamper lists are made from the active routes and the alerts of
        /// the meters in alert, then the alerts filter is applied.
        /// </summary>
        public override async Task OnAppearing()
        {
            await base.OnAppearing();
            IsLoading = true;
            // Each appearing rebuilds the route list from the active routes' IDs with every route
            // ticked, so earlier route choices are not kept.
            Fill(RouteAlertsList, CurrentModelManager.ActiveRoutes.Select(route => route.Id));
            // Only the category and the relationship are passed here. The tamper and validation
            // lists are built after this call, from the meters it leaves in the filtered list.
            await CurrentModelManager.SetAlertsFilter(ALERTS_FILTER_NAME, meterCategory: AlertsMeterCategoryFilter, alertsRelationship: AlertsRelationship);
            var alerting = CurrentModelManager.FilteredAlertsMeterSessionInfoProxyList.MainMeterList.ToList();
            // Sessions are split by HasTamper: the alerts of tampered sessions fill the tamper
            // list, and the alerts of all other sessions fill the validation list.
            Fill(TamperList, AlertNames(alerting.Where(item => item.HasTamper)));
            Fill(ValidationList, AlertNames(alerting.Where(item => !item.HasTamper)));
            ApplySearch();
            IsLoading = false;
        }

        static IEnumerable<string> AlertNames(IEnumerable<MeterSessionInfoProxy> meters)
        {
            // Each meter's ListOfAlerts holds one alert per line, and blank lines are dropped. For
            // example, "Leak\r\nReverse flow\n" yields Leak and Reverse flow. Trimming before
            // Distinct merges " Leak" with "Leak" across meters.
            return meters.Where(item => !string.IsNullOrEmpty(item.ListOfAlerts))
                .SelectMany(item => item.ListOfAlerts.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                .Select(alert => alert.Trim()).Distinct();
        }

        static void Fill(ObservableCollection<CheckBoxItemWrapper<string>> list, IEnumerable<string> descriptions)
        {
            // The list is cleared and refilled in place because views bind to these get-only
            // collections.
            list.Clear();
            foreach (var description in descriptions)
            {
                list.Add(new CheckBoxItemWrapper<string>(description, true));
            }
        }

        /// <summary>
        /// The filter goes to the model manager (the unticked tamper and validation alerts are left
        /// out unless all are ticked), then the list is shown again.
        /// </summary>
        internal async Task ApplyFilterAsync()
        {
            // For both tamper and validation, this sends whether every item is ticked and a JSON
            // array of the ticked descriptions. For example, it sends ["Leak"] when only Leak is
            // ticked.
            await CurrentModelManager.SetAlertsFilter(ALERTS_FILTER_NAME,
                TamperList.All(item => item.Checked), Newtonsoft.Json.JsonConvert.SerializeObject(TamperList.Where(item => item.Checked).Select(item => item.Description).ToList()),
                ValidationList.All(item => item.Checked), Newtonsoft.Json.JsonConvert.SerializeObject(ValidationList.Where(item => item.Checked).Select(item => item.Description).ToList()),
                AlertsMeterCategoryFilter, AlertsRelationship);
            // The panel is closed and the list rebuilt only after the model manager has applied
            // the filter, so ApplySearch reads the new filtered list.
            AppSettings.AlertsFilterPanelOpen = false;
            ApplySearch();
        }

        /// <summary>
        /// Resets every check list, the select-all flags, the category and the relationship to
        /// their starting values, then applies that filter. The search text is left as it is.
        /// </summary>
        internal async Task ClearFilterAsync()
        {
            foreach (var item in RouteAlertsList.Concat(ValidationList).Concat(TamperList))
            {
                item.Checked = true;
            }
            RouteSelectAllChecked = ValidationSelectAllChecked = TamperSelectAllChecked = true;
            AlertsMeterCategoryFilter = MeterCategoryFilter.All;
            AlertsRelationship = AlertsRelationship.Or;
            await ApplyFilterAsync();
        }

        /// <summary>
        /// The meters in alert of the ticked routes that match the search.
        /// </summary>
        internal void ApplySearch()
        {
            // Routes limit the list as follows: an empty route list lets every meter through,
            // while a non-empty list with nothing ticked shows no meters at all.
            var routes = RouteAlertsList.Where(item => item.Checked).Select(item => item.Description).ToList();
            // ToList takes a snapshot of the model manager's list, so the search helper and the
            // display loop both work on that copy.
            IEnumerable<MeterSessionInfoProxy> meters = CurrentModelManager.FilteredAlertsMeterSessionInfoProxyList.MainMeterList
                .Where(item => RouteAlertsList.Count == 0 || routes.Contains(item.RouteId)).ToList();
            if (!string.IsNullOrEmpty(SearchByFieldValue))
            {
                // The helper receives the sequence by ref, and the meters shown are whatever it
                // holds when the call returns.
                SearchHelper.SetSearchFilter(SearchByField, SearchByFieldValue, ref meters);
            }
            // MetersToDisplay is get-only, so its list is cleared and refilled rather than
            // replaced. The computed title and the failure message are raised afterwards because
            // both depend on its count.
            MetersToDisplay.MainMeterList.Clear();
            foreach (var item in meters)
            {
                MetersToDisplay.MainMeterList.Add(item);
            }
            RaisePropertyChanged(nameof(FilterTitle));
            RaisePropertyChanged(nameof(DisplaySearchFailedMessage));
        }

        public void AlertsSearchTextChanged()
        {
            ApplySearch();
        }

        /// <summary>
        /// Each toggle copies the select-all flag's current value to every item in its list, so the
        /// flag must already hold its new value when the toggle is called.
        /// </summary>
        public void ToggleRouteSelectCheckBox() => Toggle(RouteAlertsList, RouteSelectAllChecked);

        public void ToggleValidationSelectCheckBox() => Toggle(ValidationList, ValidationSelectAllChecked);

        public void ToggleTamperSelectCheckBox() => Toggle(TamperList, TamperSelectAllChecked);

        static void Toggle(IEnumerable<CheckBoxItemWrapper<string>> list, bool isChecked)
        {
            foreach (var item in list)
            {
                item.Checked = isChecked;
            }
        }

        /// <summary>
        /// The meter tapped becomes the current one and the reading screen shows it.
        /// </summary>
        public Task DisplayDetailsPageAsync(MeterSessionInfoProxy meter)
        {
            // A null meter is ignored, and no navigation happens.
            if (meter != null)
            {
                // Both the alerts-current meter and the general current meter are set before
                // navigating, so the reading screen finds the tapped meter as current.
                CurrentModelManager.CurrentMeterSessionInfoAlerts = meter;
                CurrentModelManager.CurrentMeterSessionInfo = meter;
                m_NavigationService.UpdateDetail(ViewConstants.RouteDetailView);
            }
            return Task.CompletedTask;
        }
    }
}
