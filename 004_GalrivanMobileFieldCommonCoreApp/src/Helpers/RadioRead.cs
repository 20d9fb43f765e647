using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// One message from the radio: an endpoint read, or an endpoint's two-way response.
    /// </summary>
    public class RadioRead
    {
        public RadioRead(ChoiceConnectEndpoint endpoint, TwoWayResponse twoWayResponse = null)
        {
            Endpoint = endpoint;
            TwoWayResponse = twoWayResponse;
        }

        public ChoiceConnectEndpoint Endpoint { get; }

        /// <summary>Null for a one-way read.</summary>
        public TwoWayResponse TwoWayResponse { get; }
    }
}
