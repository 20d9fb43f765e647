using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation
{
    /// <summary>
    /// The device position for the whole app, from the platform's geolocator: it listens while at
    /// least one subscriber is registered, keeps the last position it heard and hands it on through
    /// CurrentLocationChanged.
    /// </summary>
    public class CurrentLocationManager : ICurrentLocationManager
    {
        #region Privates
        /// <summary>
        /// How often and after how many metres the geolocator reports a new position while listening.
        /// </summary>
        private static readonly TimeSpan ListeningMinimumTime = TimeSpan.FromSeconds(1);
        private const double ListeningMinimumDistanceMeters = 1.0;

        private readonly IGeolocator m_Geolocator;
        private readonly HashSet<object> m_Subscribers = new HashSet<object>();
        private readonly object m_Lock = new object();
        private Position m_LastKnownPosition;
        private DateTimeOffset m_LastKnownPositionDateTimeUTC = DateTimeOffset.MinValue;
        #endregion

        public event EventHandler<PositionEventArgs> CurrentLocationChanged;

        public CurrentLocationManager(IGeolocator geolocator)
        {
            m_Geolocator = geolocator ?? throw new ArgumentNullException(nameof(geolocator));
            m_Geolocator.PositionChanged += OnPositionChanged;
            m_Geolocator.PositionError += OnPositionError;
        }

        #region Properties
        public Position LastKnownPosition
        {
            get { lock (m_Lock) { return m_LastKnownPosition; } }
        }

        /// <summary>
        /// When the last position came in, by this phone's clock.
        /// </summary>
        public DateTimeOffset LastKnownPositionDateTimeUTC
        {
            get { lock (m_Lock) { return m_LastKnownPositionDateTimeUTC; } }
        }

        public bool IsListening
        {
            get { return m_Geolocator.IsListening; }
        }

        public bool IsGeolocationEnabled
        {
            get { return m_Geolocator.IsGeolocationEnabled; }
        }

        public bool IsGeolocationAvailable
        {
            get { return m_Geolocator.IsGeolocationAvailable; }
        }
        #endregion

        #region Positions
        /// <summary>
        /// The last position when it is no older than maxValidTimespan, else a new one from the
        /// geolocator (waiting up to maxValidTimespan for it); null when none comes.
        /// </summary>
        public Position GetCurrentPosition(TimeSpan maxValidTimespan)
        {
            return Task.Run(() => GetCurrentPositionAsync(maxValidTimespan)).Result;
        }

        public async Task<Position> GetCurrentPositionAsync(TimeSpan maxValidTimespan)
        {
            var lastKnownPosition = LastKnownPosition;
            if (lastKnownPosition != null && DateTimeOffset.UtcNow - LastKnownPositionDateTimeUTC <= maxValidTimespan)
            {
                return lastKnownPosition;
            }

            if (!m_Geolocator.IsGeolocationAvailable || !m_Geolocator.IsGeolocationEnabled)
            {
                return null;
            }

            try
            {
                var position = await m_Geolocator.GetPositionAsync(maxValidTimespan).ConfigureAwait(false);
                if (position != null)
                {
                    SetLastKnownPosition(position);
                }
                return position;
            }
            catch (Exception ex)
            {
                Logger.Default.Warn($"GetCurrentPositionAsync: no position within {maxValidTimespan}", ex);
                return null;
            }
        }

        private void OnPositionChanged(object sender, PositionEventArgs e)
        {
            if (e?.Position != null)
            {
                SetLastKnownPosition(e.Position);
            }
        }

        private void OnPositionError(object sender, PositionErrorEventArgs e)
        {
            Logger.Default.Warn($"Geolocator position error: {e.Error}", null);
        }

        private void SetLastKnownPosition(Position position)
        {
            lock (m_Lock)
            {
                m_LastKnownPosition = position;
                m_LastKnownPositionDateTimeUTC = DateTimeOffset.UtcNow;
            }
            CurrentLocationChanged?.Invoke(this, new PositionEventArgs(position));
        }
        #endregion

        #region Subscribers
        public void RegisterLocationSubscriber(object subscriber)
        {
            lock (m_Lock)
            {
                m_Subscribers.Add(subscriber);
            }
            StartListening();
        }

        public void UnregisterLocationSubscriber(object subscriber)
        {
            bool noneLeft;
            lock (m_Lock)
            {
                m_Subscribers.Remove(subscriber);
                noneLeft = m_Subscribers.Count == 0;
            }
            if (noneLeft)
            {
                StopListening();
            }
        }

        /// <summary>
        /// The simulator gives the positions from now on: every subscriber is dropped and the
        /// geolocator stops.
        /// </summary>
        public void UnregisterAllLocationSubscriberForSimulator()
        {
            lock (m_Lock)
            {
                m_Subscribers.Clear();
            }
            StopListening();
        }

        /// <summary>
        /// Stops the geolocator while the simulator runs, keeping the subscribers for
        /// ResumeLocationSubscriber.
        /// </summary>
        public void PauseLocationSubscriberForSimulator()
        {
            StopListening();
        }

        public void ResumeLocationSubscriber(object subscriber)
        {
            RegisterLocationSubscriber(subscriber);
        }

        private void StartListening()
        {
            if (!m_Geolocator.IsListening && m_Geolocator.IsGeolocationAvailable && m_Geolocator.IsGeolocationEnabled)
            {
                m_Geolocator.StartListening(ListeningMinimumTime, ListeningMinimumDistanceMeters);
            }
        }

        private void StopListening()
        {
            if (m_Geolocator.IsListening)
            {
                m_Geolocator.StopListening();
            }
        }
        #endregion
    }
}
