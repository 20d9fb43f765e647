using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    /// <summary>
    /// What the radio manager's EndpointRead event hands on: the endpoint read it saved and
    /// whether that updated a meter session of the active routes.
    /// </summary>
    public class SaveEndpointReadResult
    {
        public SaveEndpointReadResult(ChoiceConnectEndpoint endpointRead, bool msiUpdated)
        {
            EndpointRead = endpointRead;
            MSIUpdated = msiUpdated;
        }

        public ChoiceConnectEndpoint EndpointRead { get; }

        public bool MSIUpdated { get; }
    }
}
