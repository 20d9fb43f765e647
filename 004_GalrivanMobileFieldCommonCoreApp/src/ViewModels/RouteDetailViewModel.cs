using System.Collections.Generic;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// View model of RouteDetailView, the meter-reading screen: so far the members its page sets and
    /// reads (the page's keyboard, its secondary toolbar items, the repository's code tables).
    /// </summary>
    public class RouteDetailViewModel : RouteDetailViewModelBase
    {
        public RouteDetailViewModel(IMobileNavigationService navigationService, IRepository repository, ICurrentModelManager currentModelManager,
            IAppSettings appSettings, ITelemetryManager telemetryManager, IServerCommunicationController serverCommunicationController, IDialogs dialogs,
            IDriveByState driveByState, IRadioManager radioManager, IRadioHelper radioHelper, ICurrentLocationManager currentLocationManager,
            IViewControlFactory controlFactory, IAuthTokenHelper authTokenHelper, ILicenseCheck licenseCheck, IRadioRegistrar radioRegistrar)
            : base(navigationService, repository, currentModelManager, appSettings, telemetryManager, serverCommunicationController, dialogs,
                  driveByState, radioManager, radioHelper, currentLocationManager, controlFactory, authTokenHelper, licenseCheck, radioRegistrar)
        {
        }

        /// <summary>
        /// The page's meter-read keyboard, handed over when the page is built.
        /// </summary>
        public MeterReadKeyboard MeterReadKeyboard { get; set; }

        /// <summary>
        /// The toolbar items the page moves to its secondary menu.
        /// </summary>
        public List<ToolbarItem> SecondaryItems { get; } = new List<ToolbarItem>();

        public IRepository Repository => dpl;
    }
}
