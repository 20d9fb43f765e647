/*
 * Declares the device-location source. It reports the last known position and its UTC timestamp,
 * raises CurrentLocationChanged with new positions, and lets callers register, pause, resume or
 * unregister location subscribers.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
using System;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface ICurrentLocationManager
    {
        event EventHandler<PositionEventArgs> CurrentLocationChanged;

        Position LastKnownPosition
        {
            get;
        }

        bool IsListening { get; }

        bool IsGeolocationEnabled { get; }

        bool IsGeolocationAvailable { get; }

        DateTimeOffset LastKnownPositionDateTimeUTC { get; }

        Position GetCurrentPosition(TimeSpan maxValidTimespan);

        Task<Position> GetCurrentPositionAsync(TimeSpan maxValidTimespan);

        /// <summary>
        /// Subscribers are typed as Object, so any instance can be passed; the unregister and
        /// resume calls take an Object in the same way.
        /// </summary>
        void RegisterLocationSubscriber(Object subscriber);

        void UnregisterLocationSubscriber(Object subscriber);

        void UnregisterAllLocationSubscriberForSimulator();

        void ResumeLocationSubscriber(Object subscriber);

        void PauseLocationSubscriberForSimulator();
    }
}
