using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// A route as a row of the route pages (MultiRouteSelectView): its model's ids, schedule and
    /// progress, and whether it is ticked.
    /// </summary>
    public class RouteViewModel : ViewModelBase
    {
        private readonly IRepository m_Repository;
        private bool m_IsEnabled = true;

        public RouteViewModel(IMobileNavigationService navigationService, IRepository repository, ITelemetryManager telemetryManager, IDialogs dialog, Route route)
            : base(navigationService, telemetryManager, dialog)
        {
            m_Repository = repository;
            Model = route;
        }

        public Route Model { get; }

        public bool IsModelNull => Model == null;

        public string DisplayRouteIdFileId => Model?.DisplayRouteIdFileId;

        public string ScheduledReadDateNoTime => Model?.ScheduledReadDateNoTime;

        public string Cycle => Model?.Cycle;

        public float PercentComplete => Model?.PercentComplete ?? 0;

        public float TextSizePercent => Model?.TextSizePercent ?? 0;

        /// <summary>
        /// Whether the route is ticked; it is the model's selection.
        /// </summary>
        public bool IsSelected
        {
            get => Model?.IsSelected ?? false;
            set
            {
                if (Model != null && Model.IsSelected != value)
                {
                    Model.IsSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// Whether the row can be ticked.
        /// </summary>
        public bool IsEnabled
        {
            get => m_IsEnabled && !IsModelNull;
            set => Set(ref m_IsEnabled, value);
        }

        /// <summary>
        /// Keeps the row's icon column as wide as on the other route rows.
        /// </summary>
        public ImageSource BlankImage => ImageSourceHelper.FromFile("blank24x24.png");

        /// <summary>
        /// Works out the route's display id, first address and progress from the repository.
        /// </summary>
        public async System.Threading.Tasks.Task Initialize()
        {
            await new RouteHelper(m_Repository, Model).Initialize(Model);
            RaisePropertyChanged(nameof(DisplayRouteIdFileId));
            RaisePropertyChanged(nameof(PercentComplete));
            RaisePropertyChanged(nameof(TextSizePercent));
        }
    }
}
