/*
 * Declares a buffer of endpoint reads looked up by a numeric id and a market type. It carries a
 * user name and a switch for each of the electric, gas, water and other markets. Endpoints are
 * added, in route or out of route, with optional coordinates and a device id. The buffer can later
 * be read, cleared, loaded or stripped of expired reads.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;
using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IEndpointBuffer
    {
        bool CollectElectric { get; set; }
        bool CollectGas { get; set; }
        bool CollectWater { get; set; }
        bool CollectOther { get; set; }
        string UserName { get; set; }

        EndpointRead Get ( uint id, MarketType type );
        EndpointRead GetWithControlledClear ( uint id, MarketType type, bool clearFlag );

        void Add ( ChoiceConnectEndpoint endpoint, double? latitude, double? longitude, String deviceID, bool isActiveReader = false );
        void AddOutOfRoute ( ChoiceConnectEndpoint endpoint, double? latitude, double? longitude, String deviceID, bool isActiveReader = false );

        void RemoveExpiredReads ();

        void Clear ();

        void Load();
    }
}
