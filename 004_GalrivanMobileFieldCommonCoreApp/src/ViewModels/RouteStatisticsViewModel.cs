using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// View model of RouteStatisticsView: the routes on the device, each with its counts of meters
    /// read, skipped and missed, in all and by read method (RouteStatisticsControl).
    /// </summary>
    public class RouteStatisticsViewModel : ViewModelBase
    {
        private readonly IRepository m_Repository;
        private readonly ICurrentModelManager m_CurrentModelManager;

        public RouteStatisticsViewModel(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialog,
            IRepository repository, ICurrentModelManager currentModelManager)
            : base(navigationService, telemetryManager, dialog)
        {
            m_Repository = repository;
            m_CurrentModelManager = currentModelManager;
        }

        public string RouteStatisticsTitle => Resources.MainView_Menu_RouteStatistics;

        /// <summary>
        /// The routes on the device with their counts worked out.
        /// </summary>
        public ObservableCollection<Route> Routes { get; } = new ObservableCollection<Route>();

        public override async Task OnAppearing()
        {
            await base.OnAppearing();
            await RefreshDataAsync();
        }

        /// <summary>
        /// Reads the routes from the repository and counts each one's meter sessions; an active
        /// route is shown as the active route object.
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
                    var shown = m_CurrentModelManager.ActiveRoutes.FirstOrDefault(r => r.Id == route.Id) ?? route;
                    await new RouteHelper(m_Repository, shown).Initialize(shown);
                    Routes.Add(shown);
                }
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
    }
}
