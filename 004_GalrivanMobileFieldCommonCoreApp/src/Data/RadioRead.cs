using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    /// <summary>
    /// A read the radio manager received (its RadioReadReceived event): the endpoint read, with
    /// the endpoint's two-way response when it is one.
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
