using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Comms.Messages;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// View model of MainView, the slide-out menu: the user, device and licence level in its
    /// header, one item for each page that is a root of the detail, and the app's version.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        private readonly ILicenseCheck m_LicenseCheck;
        private readonly IKeyboardManager m_KeyboardManager;
        private bool m_IsPresented;
        private string m_LicenseLevel;
        private MenuItem m_SelectedMenuItem;

        public MainViewModel(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialog,
            IAppSettings appSettings, IApplicationVersion appVersion, ILicenseCheck licenseCheck, IKeyboardManager keyboardManager, IUserManager userManager)
            : base(navigationService, telemetryManager, dialog)
        {
            AppSettings = appSettings;
            AppVersion = appVersion;
            m_LicenseCheck = licenseCheck;
            m_KeyboardManager = keyboardManager;

            RoutesMenuItem = NewDetailItem(Resources.MainView_Menu_Routes, "Grouped.png", ViewConstants.RouteListView);
            MeterListMenuItem = NewDetailItem(Resources.MainView_Menu_MeterList, "Unread_Meter.png", ViewConstants.RouteDetailListView);
            MapMenuItem = NewDetailItem(Resources.MainView_Menu_Map, "GPS_Coordinates.png", ViewConstants.MeterMapView);

            MenuItems = new ObservableCollection<MenuItem>
            {
                RoutesMenuItem,
                MeterListMenuItem,
                MapMenuItem,
                NewDetailItem(Resources.MainView_Menu_Alerts, "Alarms.png", "AlertsView"),
                NewDetailItem(Resources.MainView_Menu_IncomingReads, "Drive_by_Running.png", "IncomingReadsView"),
                NewDetailItem(Resources.MainView_Menu_RadioReads, "Connect.png", ViewConstants.ReadResultsView),
                NewDetailItem(Resources.MainView_Menu_EndpointTracking, "navigate.png", ViewConstants.EndpointTrackingView),
                NewDetailItem(Resources.MainView_Menu_RouteStatistics, "Read_Meter.png", "RouteStatisticsView"),
                NewDetailItem(Resources.MainView_Menu_Messages, "Message.png", "MessageListView"),
                NewDetailItem(Resources.MainView_Menu_Sync, "Refresh.png", ViewConstants.SyncDataView),
                NewDetailItem(Resources.Settings, "Settings.png", ViewConstants.SettingsView),
                new MenuItem
                {
                    Text = Resources.MainView_Menu_LogOut,
                    Icon = "Disconnect.png",
                    Command = new RelayCommand(async () => await userManager.LogOut(), keepTargetAlive: true),
                },
            };

            GetLicenseType();
        }

        public IAppSettings AppSettings { get; }

        public IApplicationVersion AppVersion { get; }

        public ObservableCollection<MenuItem> MenuItems { get; }

        public MenuItem RoutesMenuItem { get; }

        public MenuItem MeterListMenuItem { get; }

        public MenuItem MapMenuItem { get; }

        public MenuItem SelectedMenuItem
        {
            get => m_SelectedMenuItem;
            set => Set(ref m_SelectedMenuItem, value);
        }

        /// <summary>
        /// Whether the menu is open.
        /// </summary>
        public bool IsPresented
        {
            get => m_IsPresented;
            set => Set(ref m_IsPresented, value);
        }

        /// <summary>
        /// The licence level the device works at, as the licence check found it.
        /// </summary>
        public string LicenseLevel
        {
            get => m_LicenseLevel;
            set => Set(ref m_LicenseLevel, value);
        }

        /// <summary>
        /// Reads the licence level from the licence check: drive-by with active reads is Drive-by
        /// Plus; without a drive-by or optical licence the device reads walk-by only.
        /// </summary>
        public void GetLicenseType()
        {
            var license = LicenseType.WalkBy;
            if (m_LicenseCheck.DriveByCheck)
            {
                license = m_LicenseCheck.ActiveReadCheck ? LicenseType.DriveByPlus : LicenseType.DriveBy;
            }
            else if (m_LicenseCheck.OpticalCheck)
            {
                license = LicenseType.Optical;
            }
            LicenseLevel = EnumHelper.GetEnumDescription<LicenseType>(license);
        }

        public void DismissKeyboard()
        {
            m_KeyboardManager.DismissSoftKeyboard();
        }

        /// <summary>
        /// A menu item that shows its page as the new root of the detail.
        /// </summary>
        private MenuItem NewDetailItem(string text, string icon, string pageKey)
        {
            return new MenuItem
            {
                Text = text,
                Icon = icon,
                Command = new RelayCommand(() =>
                {
                    m_TelemetryManager.TrackEvent("Menu " + pageKey);
                    m_NavigationService.UpdateDetail(pageKey);
                }, keepTargetAlive: true),
            };
        }
    }
}
