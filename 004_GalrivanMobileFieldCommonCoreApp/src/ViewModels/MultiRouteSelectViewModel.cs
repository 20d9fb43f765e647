using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// View model of MultiRouteSelectView: the user ticks several routes and starts working them
    /// together.
    /// </summary>
    public class MultiRouteSelectViewModel : ViewModelBase
    {
        private readonly IRepository m_Repository;
        private readonly ICurrentModelManager m_CurrentModelManager;
        private bool m_SelectAllChecked;

        public MultiRouteSelectViewModel(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialog,
            IRepository repository, ICurrentModelManager currentModelManager, IRadioHelper radioHelper)
            : base(navigationService, telemetryManager, dialog)
        {
            m_Repository = repository;
            m_CurrentModelManager = currentModelManager;
            StartWalkByCommand = new RelayCommand(() => StartWalkBy());
            // Drive-by works the ticked routes as walk-by does, then reads them continuously by radio
            // (kept alive: the command holds its closure, not this view model).
            StartDriveByCommand = new RelayCommand(async () =>
            {
                if (StartWalkBy())
                {
                    await radioHelper.ExecuteAsync(RadioCommandMode.Continuous);
                }
            }, keepTargetAlive: true);
        }

        public ObservableCollection<RouteViewModel> Routes { get; } = new ObservableCollection<RouteViewModel>();

        public bool SelectAllChecked
        {
            get => m_SelectAllChecked;
            set => Set(ref m_SelectAllChecked, value);
        }

        /// <summary>
        /// Drive-by reads the radio endpoints, so it is offered once a ticked route has RF reads.
        /// </summary>
        public bool IsDriveByEnabled => Routes.Any(route => route.IsSelected && route.Model.HasRFReads);

        public ICommand StartWalkByCommand { get; }

        public ICommand StartDriveByCommand { get; }

        public override async Task OnAppearing()
        {
            await base.OnAppearing();
            Routes.Clear();
            foreach (var route in m_Repository.GetRoutes())
            {
                var row = new RouteViewModel(m_NavigationService, m_Repository, m_TelemetryManager, Dialogs, route);
                await row.Initialize();
                row.PropertyChanged += (sender, e) => RaisePropertyChanged(nameof(IsDriveByEnabled));
                Routes.Add(row);
            }
        }

        /// <summary>
        /// Ticks or unticks every route that can be ticked.
        /// </summary>
        public void PerformSelectAllSelection(bool isChecked)
        {
            foreach (var route in Routes.Where(route => route.IsEnabled))
            {
                route.IsSelected = isChecked;
            }
        }

        /// <summary>
        /// The ticked routes become the active routes, and their meters are shown; false when none
        /// is ticked.
        /// </summary>
        private bool StartWalkBy()
        {
            var selected = Routes.Where(route => route.IsSelected).Select(route => route.Model).ToList();
            if (!selected.Any())
            {
                return false;
            }

            m_CurrentModelManager.ClearActiveRoutes();
            foreach (var route in selected)
            {
                route.IsSelected = true;
                m_CurrentModelManager.ActiveRoutes.Add(route);
            }
            m_TelemetryManager.TrackEvent("Walk-by started");
            m_NavigationService.UpdateDetail(UpdateDetailViews.MeterList);
            return true;
        }
    }
}
