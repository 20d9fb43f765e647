/*
 * Event arguments that pair a ChoiceConnectEndpoint with a TwoWayResponse. The constructor sets
 * both, and they cannot be changed afterward.
 */
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead
{
    public class TwoWayResponseReceivedEventArgs : EventArgs
    {
        public TwoWayResponseReceivedEventArgs(ChoiceConnectEndpoint endpoint, TwoWayResponse twoWayResponse)
        {
            Endpoint = endpoint;
            TwoWayResponse = twoWayResponse;
        }

        public ChoiceConnectEndpoint Endpoint { get; private set; }
        public TwoWayResponse TwoWayResponse { get; private set; }
    }
}
