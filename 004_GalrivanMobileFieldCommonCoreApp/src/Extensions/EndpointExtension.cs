/*
 * Decides whether an endpoint's read is collected for the chosen market types. The result is true
 * when the endpoint's own market type is listed, or when GasOnly is listed and the endpoint is a
 * gas endpoint. An empty list yields false.
 */
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;
using System.Collections.Generic;
using System.Linq;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Extensions
{
    public static class EndpointExtension
    {
        public static bool ShouldCollectRead(this ChoiceConnectEndpoint endpoint, IEnumerable<MarketType> marketTypes)
        {
            if (marketTypes.Contains(endpoint.MarketType) || (marketTypes.Contains(MarketType.GasOnly) && endpoint.EndpointType == EndpointType.Gas))
            {
                return true;
            }

            return false;
        }
    }
}
