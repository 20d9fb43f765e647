using System.Threading.Tasks;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Galrivan.Mobile.Field.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// The app's lifecycle: Initialize hands the static helpers (Logger, PerformanceTimingManager,
    /// NotificationHelper) their services and follows the log-ons (ApplicationManager.Logon.cs),
    /// StartApplication follows the device position for the whole app, StopApplication stops
    /// following it and closes the log file.
    /// </summary>
    public partial class ApplicationManager : IApplicationManager
    {
        private readonly ILogger m_Logger;
        private readonly IPerformanceTimingManager m_PerformanceTimingManager;
        private readonly IVibrate m_Vibrate;
        private readonly INotificationAudio m_NotificationAudio;
        private readonly ICurrentLocationManager m_CurrentLocationManager;

        public ApplicationManager(ILogger logger, IPerformanceTimingManager performanceTimingManager, IVibrate vibrate,
            INotificationAudio notificationAudio, ICurrentLocationManager currentLocationManager)
        {
            m_Logger = logger;
            m_PerformanceTimingManager = performanceTimingManager;
            m_Vibrate = vibrate;
            m_NotificationAudio = notificationAudio;
            m_CurrentLocationManager = currentLocationManager;
        }

        /// <summary>
        /// Opens the log file and notes the main thread (ThreadHelper runs work at once on it and
        /// queues only work from other threads); called once, on the main thread, before anything
        /// logs.
        /// </summary>
        public void Initialize()
        {
            ThreadHelper.Initialize();
            Logger.Initialize(m_Logger);
            m_Logger.Initialize();
            PerformanceTimingManager.Initialize(m_PerformanceTimingManager);
            NotificationHelper.Initialize(m_Vibrate, m_NotificationAudio);
            RegisterLogon();
        }

        /// <summary>
        /// Follows each successful log-on (ApplicationManager.Logon.cs, with the repository).
        /// </summary>
        partial void RegisterLogon();

        /// <summary>
        /// Positions are wanted while the app runs (the drive-by missed alerts read the last one).
        /// </summary>
        public Task StartApplication()
        {
            m_Logger.Info("Application started");
            m_CurrentLocationManager.RegisterLocationSubscriber(this);
            return Task.CompletedTask;
        }

        public void StopApplication()
        {
            m_CurrentLocationManager.UnregisterLocationSubscriber(this);
            m_Logger.Info("Application stopped");
            m_Logger.CloseStream();
        }
    }
}
