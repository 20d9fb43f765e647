using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// A radio read after the radio manager saved it: the endpoint read, and whether it updated a
    /// meter session of the read's endpoint.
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
