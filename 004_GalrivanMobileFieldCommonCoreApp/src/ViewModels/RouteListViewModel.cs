using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// View model of RouteListView: the routes loaded on the device with their progress; a tapped
    /// route becomes the active route and its meters are shown; several routes are chosen on
    /// MultiRouteSelectView.
    /// </summary>
    public class RouteListViewModel : ViewModelBase
    {
        private readonly IRepository m_Repository;
        private Route m_SelectedRoute;
        private bool m_NoRouteDataExists;

        public RouteListViewModel(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialog,
            IRepository repository, ICurrentModelManager currentModelManager, IDriveByState driveByState, IRadioHelper radioHelper)
            : base(navigationService, telemetryManager, dialog)
        {
            m_Repository = repository;
            CurrentModelManager = currentModelManager;
            DrivebyState = driveByState;
            ReadContinuousCommand = RadioHelper.DriveByCommand(radioHelper);
            RouteTappedCommand = new RelayCommand<Route>(RouteTapped);
            MultiRouteCommand = new RelayCommand(MultiRoute);
            SelectResequenceByReadOrderCommand = new RelayCommand(() => m_NavigationService.NavigateTo(ViewConstants.ReseqByReadOrderSelectView));
            SelectSkipAllMissedReadCommand = new RelayCommand(() => m_NavigationService.NavigateTo("SkipAllMissedReadsView"));
        }

        /// <summary>
        /// The routes on the device, each with its progress worked out.
        /// </summary>
        public ObservableCollection<Route> Routes { get; } = new ObservableCollection<Route>();

        public ICurrentModelManager CurrentModelManager { get; }

        public IDriveByState DrivebyState { get; }

        public Route SelectedRoute
        {
            get => m_SelectedRoute;
            set => Set(ref m_SelectedRoute, value);
        }

        public bool NoRouteDataExists
        {
            get => m_NoRouteDataExists;
            set => Set(ref m_NoRouteDataExists, value);
        }

        public bool IsAnyRouteSelected => CurrentModelManager.IsAnyRouteSelected;

        /// <summary>
        /// Choosing several routes only makes sense when there is more than one.
        /// </summary>
        public bool IsMultiRouteIconVisible => Routes.Count > 1 || IsAnyRouteSelected;

        public ImageSource ReseqByReadOrderIcon => ImageSourceHelper.FromFile("Resequence.png");

        public ImageSource SkipAllMissedReadsIcon => ImageSourceHelper.FromFile("Skip_Coded_Meter.png");

        public ICommand RouteTappedCommand { get; }

        public ICommand MultiRouteCommand { get; }

        public ICommand SelectResequenceByReadOrderCommand { get; }

        public ICommand SelectSkipAllMissedReadCommand { get; }

        public ICommand ReadContinuousCommand { get; }

        /// <summary>
        /// Reads the routes from the repository and works out each one's progress; a route that is
        /// active keeps its place as the active route (the same object) and its selection.
        /// </summary>
        public async Task RefreshDataAsync()
        {
            IsLoading = true;
            try
            {
                var routes = await Task.Run(() => m_Repository.GetRoutes());
                Routes.Clear();
                foreach (var route in routes)
                {
                    var activeRoute = CurrentModelManager.ActiveRoutes.FirstOrDefault(r => r.Id == route.Id);
                    var shown = activeRoute ?? route;
                    await new RouteHelper(m_Repository, shown).Initialize(shown);
                    Routes.Add(shown);
                }
                NoRouteDataExists = Routes.Count == 0;
            }
            catch (Exception ex)
            {
                m_TelemetryManager.TrackManagedException(ex, true);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Redraws the selection and the progress of every route.
        /// </summary>
        public void Refresh()
        {
            foreach (var route in Routes)
            {
                route.Refresh();
            }
            RaisePropertyChanged(nameof(IsAnyRouteSelected));
            RaisePropertyChanged(nameof(IsMultiRouteIconVisible));
        }

        /// <summary>
        /// The tapped route becomes the one active route, and its meter list is shown.
        /// </summary>
        private void RouteTapped(Route route)
        {
            SelectedRoute = route;
            CurrentModelManager.ClearActiveRoutes();
            route.IsSelected = true;
            CurrentModelManager.ActiveRoutes.Add(route);
            Refresh();
            m_TelemetryManager.TrackEvent("Route selected");
            m_NavigationService.UpdateDetail(UpdateDetailViews.MeterList);
        }

        /// <summary>
        /// With no route active, opens the page to choose several; otherwise stops the active ones.
        /// </summary>
        private void MultiRoute()
        {
            if (IsAnyRouteSelected)
            {
                CurrentModelManager.ClearActiveRoutes();
                Refresh();
            }
            else
            {
                m_NavigationService.NavigateTo(ViewConstants.MultiRouteSelectView);
            }
        }
    }
}
