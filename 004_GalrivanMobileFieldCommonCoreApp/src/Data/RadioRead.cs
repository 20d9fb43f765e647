using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    /// <summary>
    /// A read the radio manager received (its RadioReadReceived event): the endpoint read.
    /// </summary>
    public class RadioRead
    {
        public RadioRead(ChoiceConnectEndpoint endpoint)
        {
            Endpoint = endpoint;
        }

        public ChoiceConnectEndpoint Endpoint { get; }
    }
}
