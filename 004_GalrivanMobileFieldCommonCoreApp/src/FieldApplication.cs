using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Converters;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Optical;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Connectivity;
using Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.DeviceSettings;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.DriveByMissedAlert;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
using Galrivan.Mobile.Field.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Styles;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Common.CoreApplication.Views;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication
{
    /// <summary>
    /// The field app (the Xamarin.Forms Application the platform head loads): its resources, the
    /// composition root of services and view models, and the first page, LogonView, which gives way
    /// to MainView on each log-on.
    /// </summary>
    public partial class FieldApplication : Application
    {
        /// <summary>
        /// Hands each page its view model.
        /// </summary>
        public static ViewModelLocator Locator { get; } = new ViewModelLocator();

        /// <summary>
        /// The platform's telemetry, set when the app is built.
        /// </summary>
        public static ITelemetryManager TelemetryHelper { get; private set; }

        /// <summary>
        /// The colour theme; read when the app is built, which loads its style dictionary.
        /// </summary>
        public static Theme AppTheme { get; set; } = Theme.Light;

        /// <summary>
        /// Builds the app on the platform's services (the head passes its IApplicationObjects).
        /// </summary>
        public FieldApplication(IApplicationObjects applicationObjects)
        {
            TelemetryHelper = applicationObjects.TelemetryManager;

            // One container per app: a head that builds the app again starts from a clean one.
            SimpleIoc.Default.Reset();
            new RegisterOSInterfaces(applicationObjects).Register();
            RegisterServices();
            RegisterViewModels();

            IApplicationManager applicationManager = SimpleIoc.Default.GetInstance<IApplicationManager>();
            applicationManager.Initialize();
            applicationManager.StartApplication();

            LoadResources();
            ConfigurePages();
            // Made now, so that it records the sign-on and the start of each route.
            SimpleIoc.Default.GetInstance<IRouteStatisticsManager>();

            Messenger.Default.Register<ILogonSuccessfulEvent>(this, OnLogonSuccessful);
            ShowLogonPage();
        }

        /// <summary>
        /// Records an exception that was caught and handled.
        /// </summary>
        public static void TrackException(Exception exception)
        {
            TelemetryHelper?.TrackManagedException(exception, true);
        }

        /// <summary>
        /// Returns to the log-on page (UserManager.LogOut calls this after clearing the user).
        /// </summary>
        public Task LogOutAsync()
        {
            return Device.InvokeOnMainThreadAsync(ShowLogonPage);
        }

        /// <summary>
        /// The logged-on user becomes the current user, and the main menu page replaces the log-on
        /// page; the licence is asked for from the server meanwhile (the menu shows its level when
        /// it opens).
        /// </summary>
        private void OnLogonSuccessful(ILogonSuccessfulEvent logon)
        {
            var repository = SimpleIoc.Default.GetInstance<IRepository>();
            SimpleIoc.Default.GetInstance<IUserManager>().CurrentUser = repository.GetUser(logon.GetCurrentUsername(repository));
            Device.BeginInvokeOnMainThread(() => MainPage = new MainView());
            SimpleIoc.Default.GetInstance<ILicenseCheck>().SetLicenseStatus(SimpleIoc.Default.GetInstance<IAuthTokenHelper>(), SimpleIoc.Default.GetInstance<IServerCommunicationController>());
        }

        /// <summary>
        /// The app's own services that are in the build.
        /// </summary>
        private static void RegisterServices()
        {
            SimpleIoc.Default.Register<IApplicationVersion, ApplicationVersion>();
            SimpleIoc.Default.Register<IAppSettings, AppSettings>();
            SimpleIoc.Default.Register<ICurrentLocationManager, CurrentLocationManager>();
            SimpleIoc.Default.Register<ILogFormatter, DefaultLogFormatter>();
            SimpleIoc.Default.Register<ILogger, FileLogger>();
            SimpleIoc.Default.Register<IPerformanceTimingManager, GalrivanPerformanceTimingManager>();
            SimpleIoc.Default.Register<IApplicationManager, ApplicationManager>();
            SimpleIoc.Default.Register<IReadContinuousModeAppManager, ReadContinuousModeAppManager>();
            SimpleIoc.Default.Register<IDatabaseManager, SqliteDatabaseManager>();
            SimpleIoc.Default.Register<IRepository, DataRepository>();
            SimpleIoc.Default.Register<ISurveyHelper, SurveyHelper>();
            SimpleIoc.Default.Register<ICurrentModelManager, CurrentModelManager>();
            SimpleIoc.Default.Register<ILicenseCheck, LicenseCheck>();
            SimpleIoc.Default.Register<IDeviceSettings, DeviceSettings>();
            SimpleIoc.Default.Register<IAuthTokenHelper, AuthTokenHelper>();
            SimpleIoc.Default.Register<IOAuthOIDCHelper, OAuthOIDCHelper>();
            SimpleIoc.Default.Register<IIdentityConnectivityService, IdentityConnectivityService>();
            SimpleIoc.Default.Register<IUserManager, UserManager>();
            SimpleIoc.Default.Register<IIMAServerHttpClient, IMAServerHttpClient>();
            SimpleIoc.Default.Register<IServerCommunicationController, ServerCommunicationController>();
            SimpleIoc.Default.Register<IRouteStatisticsManager, RouteStatisticsManager>();
            SimpleIoc.Default.Register<IMeterSessionHelper, MeterSessionHelper>();
            SimpleIoc.Default.Register<IRadioManager, RadioManager>();
            SimpleIoc.Default.Register<IRadioHelper, RadioHelper>();
            SimpleIoc.Default.Register<IDriveByState, DriveByState>();
            SimpleIoc.Default.Register<IViewControlFactory, ViewControlFactory>();
            SimpleIoc.Default.Register<IMissedAlertService, MissedAlertService>();
            SimpleIoc.Default.Register<IOpticalReadingService, OpticalReadingService>();
        }

        /// <summary>
        /// The view models of the pages that are in the build.
        /// </summary>
        private static void RegisterViewModels()
        {
            SimpleIoc.Default.Register<LogonViewModel>();
            SimpleIoc.Default.Register<MessageListViewModel>();
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<RouteListViewModel>();
            SimpleIoc.Default.Register<MultiRouteSelectViewModel>();
            SimpleIoc.Default.Register<SettingsViewModel>();
            SimpleIoc.Default.Register<SyncDataViewModel>();
            SimpleIoc.Default.Register<ManualLoadDataViewModel>();
            SimpleIoc.Default.Register<DeleteRoutesViewModel>();
            SimpleIoc.Default.Register<RestoreDeletedRoutesViewModel>();
            SimpleIoc.Default.Register<RouteDetailViewModel>();
            SimpleIoc.Default.Register<RouteDetailListViewModel>();
            SimpleIoc.Default.Register<RouteStartupSurveyViewModel>();
            SimpleIoc.Default.Register<BreakViewModel>();
            SimpleIoc.Default.Register<ResequenceViewModel>();
            SimpleIoc.Default.Register<EndpointTrackingViewModel>();
            SimpleIoc.Default.Register<EndpointTrackingDetailViewModel>();
            SimpleIoc.Default.Register<CustomerInfoViewModel>();
            SimpleIoc.Default.Register<CodesViewModel>();
            SimpleIoc.Default.Register<EditCodesViewModel>();
            SimpleIoc.Default.Register<EditTroubleCodesViewModel>();
            SimpleIoc.Default.Register<MeterTypeCodesViewModel>();
            SimpleIoc.Default.Register<SkipCodesViewModel>();
            SimpleIoc.Default.Register<SkipAllMissedReadsViewModel>();
            SimpleIoc.Default.Register<MeterNumberValidationViewModel>();
            SimpleIoc.Default.Register<ReadValidationReEntryViewModel>();
            SimpleIoc.Default.Register<IncomingReadsViewModel>();
            SimpleIoc.Default.Register<ReadResultsViewModel>();
            SimpleIoc.Default.Register<AlertsViewModel>();
            SimpleIoc.Default.Register<AdvancedAMRListViewModel>();
            SimpleIoc.Default.Register<NewServiceSpotReadViewModel>();
            SimpleIoc.Default.Register<MeterInfoViewModel>();
            SimpleIoc.Default.Register<ChangeMeterViewModel>();
            SimpleIoc.Default.Register<CaptureGpsViewModel>();
            SimpleIoc.Default.Register<MeterMapViewModel>();
            SimpleIoc.Default.Register<MapViewModel>();
            SimpleIoc.Default.Register<MissingPinsViewModel>();
            SimpleIoc.Default.Register<RouteStatisticsViewModel>();
            SimpleIoc.Default.Register<ReseqByReadOrderSelectViewModel>();
            SimpleIoc.Default.Register<PhotoGridViewModel>();
            SimpleIoc.Default.Register<PhotoCarouselViewModel>();
        }

        /// <summary>
        /// The theme's styles and the converters the pages look up by key.
        /// </summary>
        private void LoadResources()
        {
            Resources.MergedDictionaries.Add(AppTheme == Theme.Dark ? (ResourceDictionary)new DarkTheme() : new LightTheme());
            Resources.Add(nameof(NegativeBooleanConverter), new NegativeBooleanConverter());
            Resources.Add(nameof(BooleanToOpacityConverter), new BooleanToOpacityConverter());
            Resources.Add(nameof(ObjectToElementIdentifierConverter), new ObjectToElementIdentifierConverter());
            Resources.Add(nameof(ProgressColorConverter), new ProgressColorConverter());
            Resources.Add(nameof(RouteSelectedBoolToImageConverter), new RouteSelectedBoolToImageConverter());
            Resources.Add(nameof(MultiRouteBoolToTextConverter), new MultiRouteBoolToTextConverter());
            Resources.Add(nameof(StatusToColorConverter), new StatusToColorConverter());
            Resources.Add(nameof(MultiRouteBoolToImageConverter), new MultiRouteBoolToImageConverter());
            Resources.Add(nameof(ReadContinuousStateToImageConverter), new ReadContinuousStateToImageConverter());
            Resources.Add(nameof(ReadContinuousStateToTextConverter), new ReadContinuousStateToTextConverter());
            Resources.Add("StateToImage", new StateToImageConverter());
            Resources.Add(nameof(MeterValueToFormattedTextConverter), new MeterValueToFormattedTextConverter());
            Resources.Add(nameof(DateTimeUTCToLocalTimeConverter), new DateTimeUTCToLocalTimeConverter());
            Resources.Add(nameof(LostMeterStateToImageConverter), new LostMeterStateToImageConverter());
            Resources.Add("MarketTypeToImage", new MarketTypeToImageConverter());
            Resources.Add(nameof(DateTimeOffsetConverter), new DateTimeOffsetConverter());
            Resources.Add(nameof(MapOrientationToImageConverter), new MapOrientationToImageConverter());
            Resources.Add(nameof(CurrentFollowGpsToImageConverter), new CurrentFollowGpsToImageConverter());
            Resources.Add(nameof(CurrentMapModeToImageConverter), new CurrentMapModeToImageConverter());
        }

        /// <summary>
        /// Shows the log-on page as the root of a new navigation stack.
        /// </summary>
        private void ShowLogonPage()
        {
            var navigationPage = new NavigationPage(new LogonView());
            InitializeNavigation(navigationPage);
            MainPage = navigationPage;
        }

        /// <summary>
        /// Gives each page key its page type (FieldApplication.Navigation.cs, with the navigation
        /// service).
        /// </summary>
        partial void ConfigurePages();

        /// <summary>
        /// Makes the given stack the one the navigation service pushes on.
        /// </summary>
        partial void InitializeNavigation(NavigationPage navigationPage);
    }
}
