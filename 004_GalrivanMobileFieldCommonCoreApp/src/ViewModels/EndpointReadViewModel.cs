using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ViewModels
{   
    /// <summary>
    /// View model for one endpoint read; the read passed in becomes the model.
    /// </summary>
    public class EndpointReadViewModel : ViewModelBase<EndpointRead>
    {
         public EndpointReadViewModel(IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IDialogs dialogs, EndpointRead initialOrder)
             : base(navigationService, telemetryManager, dialogs, initialOrder)
         {
        }

        /// <summary>
        /// Set by callers after construction; nothing in this class fills it from the EndpointRead
        /// model.
        /// </summary>
        public ChoiceConnectEndpoint Endpoint { get; set; }
    }
}
