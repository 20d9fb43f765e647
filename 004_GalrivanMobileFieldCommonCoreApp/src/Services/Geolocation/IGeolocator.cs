/*
 * Declares a device position source that can be read in two ways. The GetPositionAsync overloads
 * fetch one position, bounded by a timeout, a cancellation token or both, and optionally with
 * heading. StartListening, given a minimum time and distance, instead reports updates through
 * PositionChanged and failures through PositionError until StopListening is called. The
 * availability and enabled flags let callers check the source before using either way.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation
{
    /// <summary>
    /// The device position source (GPS, or the MC3 radio's GPS), implemented by Geolocator.
    /// </summary>
    public interface IGeolocator
    {
        bool IsListening { get; }
        bool SupportsHeading { get; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }

        event EventHandler<PositionErrorEventArgs> PositionError;
        event EventHandler<PositionEventArgs> PositionChanged;

        Task<Position> GetPositionAsync(TimeSpan timeout);
        Task<Position> GetPositionAsync(TimeSpan timeout, bool includeHeading);
        Task<Position> GetPositionAsync(CancellationToken cancelToken);
        Task<Position> GetPositionAsync(CancellationToken cancelToken, bool includeHeading);
        Task<Position> GetPositionAsync(TimeSpan timeout, CancellationToken cancelToken);
        Task<Position> GetPositionAsync(TimeSpan timeout, CancellationToken cancelToken, bool includeHeading);

        void StartListening(TimeSpan minTime, double minDistance);
        void StartListening(TimeSpan minTime, double minDistance, bool includeHeading);
        void StopListening();
    }
}
