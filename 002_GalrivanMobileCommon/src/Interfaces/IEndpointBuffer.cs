using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;
using System;
using System.Collections.Generic;

namespace Galrivan.Mobile.Common.Interfaces
{
    /// <summary>
    /// Stores endpoints in a buffer after reading them in
    /// </summary>
    public interface IEndpointBuffer
    {
        /// <summary>
        /// Holds the reads keyed by a 64-bit value, while lookups take a 32-bit id plus a market
        /// type, so the key covers more than the id alone.
        /// </summary>
        Dictionary<ulong, EndpointRead> Buffer { get; }

        /// <summary>
        /// Gets the buffer entry that corresponds to the endpoint read
        /// </summary>
        /// <param name="id">Endpoint ID</param>
        /// <param name="type">Water, electric, or gas</param>
        /// <returns>EndpointRead that matches ID and type</returns>
        EndpointRead Get(uint id, MarketType type);
        /// <summary>
        /// Gets the buffer entry that corresponds to the endpoint read with an option
        /// for controlling changing the endpoint in the buffer to not being the first
        /// endpoint in the buffer for whatever unit code is being checked.
        /// </summary>
        /// <param name="id">Endpoint ID</param>
        /// <param name="type">Water, electric, or gas.</param>
        /// <param name="clearFlag">If true, and the SAME endpoint is read, clears the first read flag
        /// in the EndpointRead in the database before returning the EndpointRead.</param>
        /// <returns>EndpointRead that matches ID and type.</returns>
        EndpointRead GetWithControlledClear(uint id, MarketType type, Boolean clearFlag);
        /// <summary>
        /// The return value tells whether the read was accepted into the buffer. Nothing is written
        /// to the database here; SaveReads does that.
        /// </summary>
        bool Add(ChoiceConnectEndpoint endpoint, double? latitude, double? longitude, string deviceID, bool isActiveReader = false, ulong? endpointlistKey = null);
        /// <summary>
        /// Same inputs as Add, for reads whose endpoint is not on a loaded route;
        /// RemoveOutOfRouteReads drops these again.
        /// </summary>
        bool AddOutOfRoute(ChoiceConnectEndpoint endpoint, double? latitude, double? longitude, string deviceID, bool isActiveReader = false, ulong? endpointlistKey = null);
        /// <summary>
        /// Removes reads from the buffer once they count as expired.
        /// </summary>
        void RemoveExpiredReads();
        void Clear();
        /// <summary>
        /// Fills the buffer from stored reads, for example after a restart.
        /// </summary>
        void Load();
        void RemoveOutOfRouteReads();
        /// <summary>
        /// We decided to not automatically save reads to the DB, but to make that decision in the caller of Add
        /// </summary>
        void SaveReads();

        /// <summary>
        /// These flags choose which market types are collected; the buffer is expected to filter
        /// reads with them.
        /// </summary>
        bool CollectElectric { get; set; }
        bool CollectGas { get; set; }
        bool CollectWater { get; set; }
        bool CollectOther { get; set; }
        /// <summary>
        /// The user the buffered reads are recorded against.
        /// </summary>
        string UserName { get; set; }
    }
}
