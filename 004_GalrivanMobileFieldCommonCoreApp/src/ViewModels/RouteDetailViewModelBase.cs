using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    /// <summary>
    /// Base of the view models that show the meters of the active routes (the meter list, incoming
    /// reads, the reading screen); the current model manager holds the one shown
    /// (CurrentRouteDetails).
    /// </summary>
    public abstract class RouteDetailViewModelBase : ViewModelBase
    {
        protected RouteDetailViewModelBase(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialog)
            : base(navigationService, telemetryManager, dialog)
        {
        }
    }
}
