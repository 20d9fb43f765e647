/*
 * Declares a view model that adds no state or behavior of its own to ViewModelBase.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Common.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{
    public class MessageListViewModel : ViewModelBase
    {
        /// <summary>
        /// Stores nothing itself; the navigation, telemetry and dialog services are passed
        /// unchanged, in this order, to the base constructor.
        /// </summary>
        public MessageListViewModel(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialogs) 
            : base(navigationService, telemetryManager, dialogs)
        {
        }
    }
}
