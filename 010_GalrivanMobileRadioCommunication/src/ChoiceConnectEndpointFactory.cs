/*
 * Turns packet builders into endpoint objects and two-way responses: each method first builds the
 * packet with ToPacket, then hands it to ChoiceConnectEndpoint.
 */
using System;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator
{
    public static class ChoiceConnectEndpointFactory
    {
        public static ChoiceConnectEndpoint BuildEndpoint(PacketBuilder packetBuilder, DateTime? collectionTime = null)
        {
            return ChoiceConnectEndpoint.BuildEndpoint(packetBuilder.ToPacket(), collectionTime);
        }

        /// <summary>
        /// Timestamps are derived from the request only for matching pairs; any other pairing of
        /// packet and request passes through unchanged.
        /// </summary>
        public static TwoWayResponse BuildTwoWayResponse(ChoiceConnectEndpoint endpoint, PacketBuilder packetBuilder, TwoWayCmdListRec twoWayRequest)
        {
            SReadPacket responsePacket = packetBuilder.ToPacket();

            var response24 = responsePacket as TwentyFourHourlyResponsePacket;
            var request24 = twoWayRequest as TwentyFourHourlyRequest;

            if (response24 != null && request24 != null)
            {
                response24.CalcReadingConsumptionTime(request24);
            }

            var response40 = responsePacket as FortyDailyResponsePacket;
            var request40 = twoWayRequest as FortyDailyRequest;
            
            if (response40 != null && request40 != null)
            {
                response40.CalcHistoricConsumptionTime(request40);
            }

            // The packet is adjusted before the endpoint wraps it, and the request object is
            // attached afterwards so the response carries it.
            var twoWayResponse = endpoint.BuildTwoWayResponse(responsePacket);
            twoWayResponse.Request = twoWayRequest;

            return twoWayResponse;
        }
    }
}
