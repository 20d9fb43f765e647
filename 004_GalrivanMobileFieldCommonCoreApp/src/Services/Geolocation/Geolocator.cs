/*
 * Adapts the cross-platform geolocator plugin to the app's IGeolocator, so callers only see the
 * app's Position and GeolocationError types. The constructor takes the shared plugin instance and
 * subscribes to its error and position events. Those events are re-raised as the app's events
 * after passing through the two adapter methods. Position requests await the plugin and convert
 * its result the same way, while the listening and status members forward straight to the plugin.
 */
using System;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
using Position = Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation.Position;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation
{
    public class Geolocator : IGeolocator
    {
        /// <summary>
        /// Shared plugin instance from CrossGeolocator.Current, assigned only in the constructor
        /// and read directly by every member below.
        /// </summary>
        private Plugin.Geolocator.Abstractions.IGeolocator m_Geolocator;

        public Geolocator()
        {
            m_Geolocator = CrossGeolocator.Current;

            // Handlers are attached only when an instance exists; with no instance, neither app
            // event is ever raised.
            if (m_Geolocator != null)
            {
                m_Geolocator.PositionError += OnPositionError;
                m_Geolocator.PositionChanged += OnPositionChanged;
            }
        }

        /// <summary>
        /// These four properties return the plugin's values unchanged, with nothing cached.
        /// </summary>
        public bool IsListening
        {
            get { return m_Geolocator.IsListening; }
        }

        public bool SupportsHeading
        {
            get { return m_Geolocator.SupportsHeading; }
        }

        public bool IsGeolocationAvailable
        {
            get { return m_Geolocator.IsGeolocationAvailable; }
        }

        public bool IsGeolocationEnabled
        {
            get { return m_Geolocator.IsGeolocationEnabled; }
        }

        public event EventHandler<Geolocation.PositionErrorEventArgs> PositionError;
        /// <summary>
        /// Translates the plugin's error code through GeolocationErrorAdapter. The plugin's sender
        /// is forwarded rather than this wrapper, and nothing is raised when no handler is
        /// subscribed.
        /// </summary>
        private void OnPositionError(object sender, Plugin.Geolocator.Abstractions.PositionErrorEventArgs e)
        {
            if (PositionError != null)
            {
                PositionError(sender, new PositionErrorEventArgs(GeolocationErrorAdapter(e.Error)));
            }
        }

        public event EventHandler<Geolocation.PositionEventArgs> PositionChanged;

        /// <summary>
        /// Same pattern for fixes: the plugin position is copied into a new app Position before
        /// subscribers see it.
        /// </summary>
        private void OnPositionChanged(object sender, Plugin.Geolocator.Abstractions.PositionEventArgs e)
        {
            if (PositionChanged != null)
            {
                PositionChanged(sender, new Geolocation.PositionEventArgs(PositionAdapter(e.Position)));
            }
        }

        /// <summary>
        /// Each overload awaits the platform lookup and adapts the result, so the caller is not
        /// blocked. A failed lookup surfaces as a faulted task.
        /// </summary>
        public async Task<Position> GetPositionAsync(TimeSpan timeout)
        {
            return PositionAdapter(await m_Geolocator.GetPositionAsync(timeout));
        }

        public async Task<Position> GetPositionAsync(TimeSpan timeout, bool includeHeading)
        {
            return PositionAdapter(await m_Geolocator.GetPositionAsync(timeout, null, includeHeading));
        }

        /// <summary>
        /// Overloads without a timeout pass null for it, and those without a token pass null for
        /// the token.
        /// </summary>
        public async Task<Position> GetPositionAsync(System.Threading.CancellationToken cancelToken)
        {
            return PositionAdapter(await m_Geolocator.GetPositionAsync(null, cancelToken));
        }

        public async Task<Position> GetPositionAsync(System.Threading.CancellationToken cancelToken, bool includeHeading)
        {
            return PositionAdapter(await m_Geolocator.GetPositionAsync(null, cancelToken, includeHeading));
        }

        public async Task<Position> GetPositionAsync(TimeSpan timeout, System.Threading.CancellationToken cancelToken)
        {
            return PositionAdapter(await m_Geolocator.GetPositionAsync(timeout, cancelToken));
        }

        public async Task<Position> GetPositionAsync(TimeSpan timeout, System.Threading.CancellationToken cancelToken, bool includeHeading)
        {
            return PositionAdapter(await m_Geolocator.GetPositionAsync(timeout, cancelToken, includeHeading));
        }

        public void StartListening(TimeSpan minTime, double minDistance)
        {
            // The two-argument form asks for no heading.
            StartListening(minTime, minDistance, false);
        }

        public void StartListening(TimeSpan minTime, double minDistance, bool includeHeading)
        {
            // The plugin's start task is not awaited, so this returns before listening has begun;
            // updates then arrive through PositionChanged. Listener settings are passed as null.
            m_Geolocator.StartListeningAsync(minTime, minDistance, includeHeading, null);
        }

        public void StopListening()
        {
            // Also returns without waiting for the plugin's stop task.
            m_Geolocator.StopListeningAsync();
        }
        /// <summary>
        /// Latitude, longitude, altitude, accuracy, timestamp, heading and speed are copied from
        /// the platform position.
        /// </summary>
        private Position PositionAdapter(Plugin.Geolocator.Abstractions.Position position)
        {
            // Builds a new object on each call, so changes to the result never touch the plugin's
            // position.
            return new Position() { Latitude = position.Latitude, Longitude = position.Longitude, Altitude = position.Altitude, Accuracy = position.Accuracy, Timestamp = position.Timestamp, Heading = position.Heading, Speed = position.Speed };
        }

        private GeolocationError GeolocationErrorAdapter(Plugin.Geolocator.Abstractions.GeolocationError e)
        {
            // Only PositionUnavailable and Unauthorized have direct counterparts; any other plugin
            // value becomes GeolocationError.Unknown.
            switch (e)
            {
                case Plugin.Geolocator.Abstractions.GeolocationError.PositionUnavailable:
                    return GeolocationError.PositionUnavailable;
                case Plugin.Geolocator.Abstractions.GeolocationError.Unauthorized:
                    return GeolocationError.Unauthorized;
                default:
                    return GeolocationError.Unknown;
            }
        }
    }
}
