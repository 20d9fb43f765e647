/*
 * Exposes an endpoint reading and a Parse that returns one from a packet and an optional
 * collection time.
 */
using Galrivan.Mobile.Radio.SRead;
using System;


namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    public interface ISupportConsumption
    {
        /// <summary>
        /// Endpoint reading
        /// </summary>
        EndpointReading Reading { get; }
        EndpointReading Parse(SReadPacket packet, DateTime? collectionTime);
    }
}
