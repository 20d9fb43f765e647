// Stand-in for Plugin.Geolocator: CrossGeolocator.Current reads the phone's GPS fix from the Android location
// service (stubs/Android); listening reports the fix at the asked interval on the phone's main loop.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Locations;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    /// <summary>
    /// Serves the phone's GPS fix through one lazily created geolocator: a position request polls
    /// the location service's last known GPS fix every 100 ms until one appears or the timeout (30
    /// seconds when none is given) passes, and listening reposts a report to the main loop at the
    /// asked interval (at least 100 ms), with each new start or a stop ending the earlier loop.
    /// </summary>
    public static class CrossGeolocator
    {
        static readonly Lazy<IGeolocator> s_Current = new Lazy<IGeolocator>(() => new GeolocatorImplementation());
        public static IGeolocator Current => s_Current.Value;
    }

    class GeolocatorImplementation : IGeolocator
    {
        int m_Listening;

        static LocationManager Manager => (LocationManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.LocationService);

        public bool IsListening => m_Listening != 0;
        public bool SupportsHeading => false;
        public bool IsGeolocationAvailable => Manager != null;
        public bool IsGeolocationEnabled => Manager != null && Manager.IsProviderEnabled(LocationManager.GpsProvider);

        public event EventHandler<PositionErrorEventArgs> PositionError;
        public event EventHandler<PositionEventArgs> PositionChanged;

        static Position Fix()
        {
            var location = Manager?.GetLastKnownLocation(LocationManager.GpsProvider);
            if (location == null) return null;
            return new Position
            {
                Latitude = location.Latitude,
                Longitude = location.Longitude,
                Altitude = location.Altitude,
                Accuracy = location.Accuracy,
                Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(location.Time),
            };
        }

        /// <summary>Waits for a fix until the timeout (or the token) ends the wait.</summary>
        public async Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            if (!IsGeolocationEnabled) throw new GeolocationException(GeolocationError.PositionUnavailable);
            var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(30));
            while (true)
            {
                var fix = Fix();
                if (fix != null) return fix;
                token?.ThrowIfCancellationRequested();
                if (DateTime.UtcNow >= end) throw new GeolocationException(GeolocationError.PositionUnavailable);
                await Task.Delay(100).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// This stub ignores minimumDistance, includeHeading and listenerSettings, so a fix is
        /// reported every interval even when the phone has not moved, whereas the real plugin
        /// passes the distance to the location service's update request.
        /// </summary>
        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null)
        {
            int session = Interlocked.Increment(ref m_Listening);
            long interval = Math.Max(100, (long)minimumTime.TotalMilliseconds);
            Action report = null;
            report = () =>
            {
                if (m_Listening != session) return;
                var fix = IsGeolocationEnabled ? Fix() : null;
                if (fix != null) PositionChanged?.Invoke(this, new PositionEventArgs(fix));
                else PositionError?.Invoke(this, new PositionErrorEventArgs(GeolocationError.PositionUnavailable));
                AndroidStandIn.MainLoop.Post(report, interval);
            };
            AndroidStandIn.MainLoop.Post(report, 0);
            return Task.FromResult(true);
        }

        public Task<bool> StopListeningAsync()
        {
            bool was = m_Listening != 0;
            m_Listening = 0;
            return Task.FromResult(was);
        }
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        bool IsListening { get; }
        bool SupportsHeading { get; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        event EventHandler<PositionErrorEventArgs> PositionError;
        event EventHandler<PositionEventArgs> PositionChanged;
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null);
        Task<bool> StopListeningAsync();
    }

    public class Position
    {
        public DateTimeOffset Timestamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public double Accuracy { get; set; }
        public double Heading { get; set; }
        public double Speed { get; set; }
    }

    public class ListenerSettings { }

    public enum GeolocationError { PositionUnavailable, Unauthorized }

    public class GeolocationException : Exception
    {
        public GeolocationException(GeolocationError error) : base("A geolocation error occured: " + error) { Error = error; }
        public GeolocationError Error { get; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position) { Position = position; }
        public Position Position { get; }
    }

    public class PositionErrorEventArgs : EventArgs
    {
        public PositionErrorEventArgs(GeolocationError error) { Error = error; }
        public GeolocationError Error { get; }
    }
}
