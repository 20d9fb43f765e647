/*
 * Records user activity statistics (sign-on and sign-off, route start and exit, pauses and
 * resumes, first and last reads) by listening to the current model manager, the user manager, the
 * server communication controller and a messenger sign-on message. All of these go through
 * UserStatisticsEventHandler. Depending on the type, it purges stored records (CleanUp), rebuilds
 * the read-order counters (StartReadStats), or builds UserStatistics rows and inserts them into
 * the repository. The handlers share in-memory state: per-route read-order counters, one
 * processed-order counter, route start times keyed by route id plus user name, the time marks
 * advanced by MarkedElapsedTime, and the pause time that ResumeWork measures from. On ExitRoute,
 * FirstRead and LastRead records are derived from meter sessions read between the stored route
 * start and the exit time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// A single instance holds counters and timing state for every active route at once, keyed by
    /// route id wherever the state is per route.
    /// </summary>
    public class RouteStatisticsManager : IRouteStatisticsManager
    {
        /// <summary>
        /// Holds the highest read order handed out so far for each route id. Start rebuilds it and
        /// NextReadOrderValue increments it.
        /// </summary>
        private Dictionary<string, int> m_NextReadOrderValue;
        /// <summary>
        /// Holds one counter shared across all routes. Start seeds it with the largest
        /// MeterSessionProcessedOrder among all displayable sessions.
        /// </summary>
        private int m_NextProcessedOrderValue;
        /// <summary>
        /// The key is the route id concatenated directly with the user name, so route "R1" and user
        /// "tech" give "R1tech". StartOfRoute adds or overwrites the entry, ExitRoute removes it,
        /// and PauseWork and CreateReadRouteStatisticsEvents read it.
        /// </summary>
        private Dictionary<string, DateTime> routeStartDateTime;
        /// <summary>
        /// DateTime.MinValue means no mark has been taken since construction or the last Start.
        /// PauseWork and ResumeWork test for it before using the mark as a last-read time.
        /// </summary>
        private DateTime m_LastTimeMark;
        /// <summary>
        /// Holds the time of the first MarkedElapsedTime read after a reset. PauseWork counts
        /// elapsed work time from it.
        /// </summary>
        private DateTime m_FirstRead;
        private ICurrentModelManager m_CurrentModelManager;
        private IRepository m_Repo;
        private IServerCommunicationController m_ServerCommunicationController;
        private IAppSettings m_appSettings;
        private IUserManager m_userManager;
        /// <summary>
        /// Only the PauseWork branch writes this value. ResumeWork measures the break length from
        /// it, and with several active routes the last route processed in that pause call sets it.
        /// </summary>
        private DateTime PauseDateTime;

        /// <summary>
        /// Each source event is wired to a small handler that maps it to a UserStatisticsType. The
        /// dictionaries are created here, so NextReadOrderValue can be called before Start and
        /// simply returns 0 for any route.
        /// </summary>
        public RouteStatisticsManager(ICurrentModelManager currentModelManager, IServerCommunicationController serverCommunicationController, IAppSettings appSettings, IRepository repo, 
            IUserManager userManager)
        {
            m_CurrentModelManager = currentModelManager;
            m_CurrentModelManager.StartRouteProcessingEvent += StartRouteProcessingEventHandler;
            m_CurrentModelManager.RouteAllItemsLoadedEvent += RouteAllItemsLoadedEventHandler;
            m_CurrentModelManager.StopRouteProcessingEvent += StopRouteProcessingEventHandler;
            m_CurrentModelManager.StartBreakEvent += RoutePauseEventHandler;
            m_CurrentModelManager.StopBreakEvent += RouteResumeEventHandler;            
            m_userManager = userManager;
            m_userManager.UserSignOffEvent += UserSignOffEventHandler;
            m_ServerCommunicationController = serverCommunicationController;
            m_ServerCommunicationController.RoutesLoaded += RouteLoadedEventHandler;
            m_appSettings = appSettings;
            m_Repo = repo;

            // The MinValue sentinel makes the first MarkedElapsedTime read return zero and start
            // timing.
            m_LastTimeMark = DateTime.MinValue;
            m_NextReadOrderValue = new Dictionary<string, int>();
            routeStartDateTime = new Dictionary<string, DateTime>();
            // Sign-on arrives through the messenger rather than an event on the user manager, and
            // produces the SignOn record.
            Messenger.Default.Register<ILogonSuccessfulEvent>(this, action => OfflineSignOnEventHandler(action));
        }

        /// <summary>
        /// The messenger message payload is ignored; only the fact that a logon succeeded matters.
        /// </summary>
        private void OfflineSignOnEventHandler(ILogonSuccessfulEvent args)
        {
            UserStatisticsEventHandler(UserStatisticsType.SignOn);
        }

        private void UserSignOffEventHandler()
        {
            UserStatisticsEventHandler(UserStatisticsType.SignOff);
        }

        /// <summary>
        /// Starting route processing produces one StartOfRoute record per active route.
        /// </summary>
        private void StartRouteProcessingEventHandler()
        {
            UserStatisticsEventHandler(UserStatisticsType.StartOfRoute);
        }

        /// <summary>
        /// Stopping route processing produces the ExitRoute record together with the
        /// FirstRead/LastRead pair derived from meter reads.
        /// </summary>
        private void StopRouteProcessingEventHandler()
        {
            UserStatisticsEventHandler(UserStatisticsType.ExitRoute);
        }

        /// <summary>
        /// This fires once all route items are loaded. The counters are rebuilt only then, because
        /// Start reads the complete displayable meter session list.
        /// </summary>
        private void RouteAllItemsLoadedEventHandler()
        {
            UserStatisticsEventHandler(UserStatisticsType.StartReadStats);
        }

        /// <summary>
        /// A routes load from the server triggers a purge of records whose routes are no longer
        /// stored.
        /// </summary>
        private void RouteLoadedEventHandler()
        {
            UserStatisticsEventHandler(UserStatisticsType.CleanUp);
        }

        /// <summary>
        /// Starting a break maps to PauseWork, and stopping it maps to ResumeWork below.
        /// </summary>
        private void RoutePauseEventHandler()
        {
            UserStatisticsEventHandler(UserStatisticsType.PauseWork);
        }

        private void RouteResumeEventHandler()
        {
            UserStatisticsEventHandler(UserStatisticsType.ResumeWork);
        }

        /// <summary>
        /// This public entry point can also be called directly with any type. Types other than
        /// CleanUp and StartReadStats that UserStatisticsHandler does not handle are ignored.
        /// </summary>
        public void UserStatisticsEventHandler(UserStatisticsType statsType)
        {
            switch (statsType)
            {                
                // A routes load (CleanUp) purges stale records instead of writing a statistic;
                // StartReadStats (all route items loaded) reinitialises the counters; every other
                // type becomes a stored record.
                case UserStatisticsType.CleanUp:
                    CleanUpEvents();
                    break;
                case UserStatisticsType.StartReadStats:
                    Start();
                    break;
                default:
                    UserStatisticsHandler(statsType);
                    break;
            }
        }

        /// <summary>
        /// Reading this property has a side effect: each read returns the time since the previous
        /// read and moves the mark. For example, a first read at 10:00:00 returns zero and sets
        /// m_FirstRead, a read at 10:00:45 returns 45 seconds, and a read at 10:01:00 returns 15
        /// seconds. Separate callers therefore split the intervals between them.
        /// </summary>
        public TimeSpan MarkedElapsedTime
        {
            get
            {
                DateTime now = DateTime.Now;
                TimeSpan sinceLastTimeMark;
                if (m_LastTimeMark == DateTime.MinValue)
                {
                    m_LastTimeMark = now;

                    //first time takes you back to the route open time
                    m_FirstRead = now;
                    sinceLastTimeMark = new TimeSpan(0, 0, 0);
                }
                else
                {
                    sinceLastTimeMark = (now - m_LastTimeMark);
                    m_LastTimeMark = now;
                }

                return sinceLastTimeMark;
            }
        }

        /// <summary>
        /// Method used to get an incrementing counter for statistics
        /// </summary>
        public int NextReadOrderValue(string routeID)
        {
            int returnValue = 0;
            if (m_NextReadOrderValue != null)
            {
                if (m_NextReadOrderValue.Count > 0)
                {
                    if (m_NextReadOrderValue.ContainsKey(routeID))
                    {
                        m_NextReadOrderValue[routeID]++;
                        returnValue = m_NextReadOrderValue[routeID];
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Method used to get an incrementing counter for statistics
        /// </summary>
        public int NextProcessedValue()
        {
            m_NextProcessedOrderValue++;
            return m_NextProcessedOrderValue;
        }

        /// <summary>
        /// Resets the time mark so the next MarkedElapsedTime read starts a fresh interval. It then
        /// rebuilds the read-order counters for the currently active routes and reseeds the
        /// processed-order counter.
        /// </summary>
        private void Start()
        {
            m_LastTimeMark = DateTime.MinValue;

            if (m_NextReadOrderValue == null)
            {
                m_NextReadOrderValue = new Dictionary<string, int>();
            }

            // Clearing first drops counters for routes that are no longer active, so
            // NextReadOrderValue returns 0 for them.
            m_NextReadOrderValue.Clear();
            foreach (string selectedRouteId in m_CurrentModelManager.ActiveRouteIds)
            {
                InternalInitialize(m_CurrentModelManager.DisplayableMeterSessionInfoProxyList
                    .Where(m => m.RouteId == selectedRouteId).ToList(),
                    selectedRouteId);
            }

            // The maximum is taken over every displayable session, not just the active routes, so
            // the processed order keeps rising across routes.
            m_NextProcessedOrderValue = m_CurrentModelManager.DisplayableMeterSessionInfoProxyList.Max(m => m.MeterSessionProcessedOrder);

        }

        /// <summary>
        /// Ensures an entry starting at 0, then raises it to the largest MeterSessionReadOrder in
        /// the route's sessions; read orders 3, 9 and 5 leave 9. A null route id or list adds
        /// nothing, so that route keeps getting 0 from NextReadOrderValue.
        /// </summary>
        private void InternalInitialize(List<MeterSessionInfoProxy> selectedMeterSessions, string selectedRouteID)
        {
            if ((selectedRouteID != null) && (selectedMeterSessions != null))
            {
                if (!m_NextReadOrderValue.ContainsKey(selectedRouteID))
                {
                    m_NextReadOrderValue.Add(selectedRouteID, 0);
                }

                foreach (MeterSessionInfoProxy info in selectedMeterSessions)
                {
                    if (info.MeterSessionReadOrder > m_NextReadOrderValue[selectedRouteID])
                    {
                        m_NextReadOrderValue[selectedRouteID] = info.MeterSessionReadOrder;
                    }
                }
            }
        }
        #region User Statistics methods
        /// <summary>
        /// Stamps the current local time and the user name from the app settings. Callers then fill
        /// in the route, elapsed time and display name.
        /// </summary>
        private UserStatistics GenerateUserStatistic(UserStatisticsType statsType)
        {
            return new UserStatistics()
            {
                EventType = statsType,
                EventDateTime = DateTime.Now,
                UserName = m_appSettings.UserName
            };
        }

        /// <summary>
        /// Builds and stores the record or records for one statistic type. The route-based branches
        /// write one record per active route, and only routes that the repository also returns are
        /// considered.
        /// </summary>
        private void UserStatisticsHandler(UserStatisticsType statsType)
        {
            UserStatistics user;
            switch (statsType)
            {
                // Sign-on and sign-off are not tied to a route and carry zero elapsed time.
                // CleanUpEvents deletes all of them on the next routes load.
                case UserStatisticsType.SignOn:
                    user = GenerateUserStatistic(statsType);
                    user.ElapsedTime = 0;
                    user.RouteId = "";
                    m_Repo.InsertUserStatistic(user);
                    break;

                case UserStatisticsType.SignOff:
                    user = GenerateUserStatistic(statsType);
                    user.ElapsedTime = 0;
                    user.RouteId = "";
                    m_Repo.InsertUserStatistic(user);
                    break;

                // Initialized produces no record.
                case UserStatisticsType.Initialized:
                    break;

                // The start time is also remembered in memory. PauseWork uses it when no time mark
                // exists, and CreateReadRouteStatisticsEvents uses it for the FirstRead elapsed
                // time. Restarting the route overwrites it.
                case UserStatisticsType.StartOfRoute:

                    if (m_CurrentModelManager.ActiveRouteIds != null)
                    {
                        foreach (string routeId in m_CurrentModelManager.ActiveRouteIds)
                        {
                            user = GenerateUserStatistic(statsType);
                            user.RouteId = routeId;
                            user.ElapsedTime = 0;
                            user.RouteDisplayName =
                                m_CurrentModelManager.ActiveRoutes.Where(item => item.Id == routeId)
                                    .FirstOrDefault()?
                                    .DisplayId;

                                // An existing entry is overwritten rather than added again,
                                // because Dictionary.Add would throw on a duplicate key.
                                if (routeStartDateTime.ContainsKey(routeId + m_appSettings.UserName))
                                {
                                    routeStartDateTime[routeId + m_appSettings.UserName] = user.EventDateTime.Value;
                                }
                                else
                                {
                                    routeStartDateTime.Add(routeId + m_appSettings.UserName, user.EventDateTime.Value);
                                }
                            m_Repo.InsertUserStatistic(user);
                        }
                    }
                    break;
                case UserStatisticsType.ExitRoute:
                    // The loop iterates the stored routes and filters them by the active ids, so
                    // an active id with no stored route gets no ExitRoute record.
                    string[] routeIds = m_Repo.GetRoutes()?.Select(m => m.Id).ToArray();

                    if (routeIds != null && m_CurrentModelManager.ActiveRouteIds != null 
                        && m_CurrentModelManager.ActiveRouteIds.Length > 0)
                    {
                        foreach (string routeId in routeIds)
                        {
                            if (m_CurrentModelManager.ActiveRouteIds.Contains(routeId))
                            {
                                // Get the route open user stat
                                user = GenerateUserStatistic(statsType);
                                // This takes the most recent stored StartOfRoute for the route.
                                // When none exists, startDate falls back to the exit time, which
                                // gives a zero-length read window and an elapsed time of 0.
                                UserStatistics readRouteStat = m_Repo.GetAllUserStatistics
                                    .Where(item => item.RouteId == routeId && item.EventType == UserStatisticsType.StartOfRoute)
                                    .OrderByDescending(m => m.EventDateTime).FirstOrDefault();

                                // Update the user statistic record
                                user.RouteId = routeId;
                                user.EventDateTime = DateTime.Now;

                                var startDate = readRouteStat?.EventDateTime ?? user.EventDateTime.Value;
                                if (readRouteStat != null)
                                {
                                    // A route started at 08:00:00 and exited at 08:30:20 gives
                                    // 1820 seconds, unless a LastRead below replaces this value.
                                    user.ElapsedTime = (long)Math.Round((user.EventDateTime.Value - startDate).TotalSeconds);
                                } else
                                {
                                    user.ElapsedTime = 0;
                                }

                                user.RouteDisplayName =
                                m_CurrentModelManager.ActiveRoutes.Where(item => item.Id == routeId)
                                    .FirstOrDefault()?
                                    .DisplayId;
                                // Calculate out the time that was spent reading
                                // Get the meters that were read
                                // Use the read date and time stamps to create frames
                                // Go through the frames and get the first and last (CreateReadRouteStatisticsEvents)
                                // Create a read route statistics event (start and stop)

                                foreach (var readEvent in CreateReadRouteStatisticsEvents(routeId, m_appSettings.UserName,
                                startDate, user.EventDateTime.Value))
                                {
                                    // SET LAST READ DATE
                                    if (readEvent.EventType == UserStatisticsType.FirstRead)
                                    {
                                        // A FirstRead record carries its own time as its last-read
                                        // time.
                                        readEvent.LastReadDateTime = readEvent.EventDateTime;
                                    }
                                    if (readEvent.EventType == UserStatisticsType.LastRead)
                                    {
                                        user.LastReadDateTime = readEvent.EventDateTime;
                                        // When reads exist, the exit elapsed time becomes the gap
                                        // since the last read, replacing the total route time. A
                                        // last read at 11:40:00 and an exit at 11:45:30 give 330
                                        // seconds. Both read records are inserted before the
                                        // ExitRoute record.
                                        user.ElapsedTime = (long)Math.Round((user.EventDateTime.Value - readEvent.EventDateTime.Value).TotalSeconds);
                                    }
                                    
                                    m_Repo.InsertUserStatistic(readEvent);
                                }

                                // Remove route start event from the list
                                if (routeStartDateTime.ContainsKey(routeId + m_appSettings.UserName))
                                {
                                    // Dropping the key keeps a finished route's start time out of
                                    // later pause fallbacks and FirstRead elapsed calculations.
                                    routeStartDateTime.Remove(routeId + m_appSettings.UserName);
                                }

                                // Insert the user statistic
                                m_Repo.InsertUserStatistic(user);

                            }
                        }
                    }
                    break;
                case UserStatisticsType.PauseWork:
                    // Each active stored route gets a PauseWork record whose elapsed time is the
                    // work time up to the pause.
                    string[] routeIDs = m_Repo.GetRoutes()?.Select(m => m.Id).ToArray();

                    if (routeIDs != null && m_CurrentModelManager.ActiveRouteIds != null 
                        && m_CurrentModelManager.ActiveRouteIds.Length > 0)
                    {
                        foreach (string routeId in routeIDs)
                        {
                            if (m_CurrentModelManager.ActiveRouteIds.Contains(routeId))
                            {
                                // Get the route open user stat
                                user = GenerateUserStatistic(statsType);
                                UserStatistics readRouteStat = m_Repo.GetAllUserStatistics
                                    .Where(item => item.RouteId == routeId && item.EventType == UserStatisticsType.StartOfRoute)
                                    .OrderByDescending(m => m.EventDateTime).FirstOrDefault();

                                // Update the user statistic record
                                user.RouteId = routeId;
                                user.EventDateTime = DateTime.Now;
                                // One shared pause time serves every route; ResumeWork computes
                                // the break length from it.
                                PauseDateTime = DateTime.Now;
                                // This expects a StartOfRoute record to be stored for every active
                                // route that is paused.
                                var startDate = readRouteStat.EventDateTime.Value;

                                var pauseStart = new UserStatistics()
                                {
                                    EventType = UserStatisticsType.PauseWork,
                                    UserName = m_appSettings.UserName,
                                    RouteId = routeId
                                };
                                pauseStart.RouteDisplayName =
                                    m_CurrentModelManager.ActiveRoutes.Where(item => item.Id == routeId)
                                        .FirstOrDefault()?
                                        .DisplayId;
                                pauseStart.EventDateTime = DateTime.Now;
                                // If MarkedElapsedTime has been read since Start, elapsed time
                                // counts from the first mark; a first mark at 09:05:00 and a pause
                                // at 09:50:00 give 2700 seconds. Otherwise it counts from the
                                // route start.
                                if (m_LastTimeMark != DateTime.MinValue)
                                {
                                    pauseStart.LastReadDateTime = m_LastTimeMark;
                                    pauseStart.ElapsedTime = (long)Math.Round((pauseStart.EventDateTime.Value - m_FirstRead).TotalSeconds);
                                } else
                                {
                                    // Uses the in-memory start for this route and user when
                                    // present, otherwise the stored StartRoute time, for example
                                    // after the app restarts mid-route.
                                    DateTime routeStart;
                                    if (!routeStartDateTime.TryGetValue(routeId + m_appSettings.UserName, out routeStart))
                                    {
                                        routeStart = startDate;
                                    }
                                    pauseStart.ElapsedTime = (long)Math.Round((pauseStart.EventDateTime.Value - routeStart).TotalSeconds);
                                }
                                m_Repo.InsertUserStatistic(pauseStart);
                            }
                        }
                    }
                    break;
                case UserStatisticsType.ResumeWork:
                    // Each active stored route gets a ResumeWork record that carries the break
                    // length and the break comment.
                    string[] routesIDs = m_Repo.GetRoutes()?.Select(m => m.Id).ToArray();

                    if (routesIDs != null && m_CurrentModelManager.ActiveRouteIds != null
                        && m_CurrentModelManager.ActiveRouteIds.Length > 0)
                    {
                        foreach (string routeId in routesIDs)
                        {
                            if (m_CurrentModelManager.ActiveRouteIds.Contains(routeId))
                            {
                                // Get the route open user stat
                                user = GenerateUserStatistic(statsType);
                                UserStatistics readRouteStat = m_Repo.GetAllUserStatistics
                                    .Where(item => item.RouteId == routeId && item.EventType == UserStatisticsType.StartOfRoute)
                                    .OrderByDescending(m => m.EventDateTime).FirstOrDefault();

                                // Update the user statistic record
                                user.RouteId = routeId;
                                user.EventDateTime = DateTime.Now;
                                var startDate = readRouteStat.EventDateTime.Value;

                                var pauseEnd = new UserStatistics()
                                {
                                    EventType = UserStatisticsType.ResumeWork,
                                    UserName = m_appSettings.UserName,
                                    RouteId = routeId
                                };
                                pauseEnd.RouteDisplayName =
                                    m_CurrentModelManager.ActiveRoutes.Where(item => item.Id == routeId)
                                                                      .FirstOrDefault()?
                                                                      .DisplayId;
                                pauseEnd.EventDateTime = DateTime.Now;
                                // A pause at 12:00:00 and a resume at 12:30:15 give 1815 seconds.
                                pauseEnd.ElapsedTime = (long)Math.Round((pauseEnd.EventDateTime.Value - PauseDateTime).TotalSeconds);
                                // The comment is read from the model manager at resume time, so it
                                // applies to every route resumed in this call.
                                pauseEnd.BreakComment = m_CurrentModelManager.Comment;
                                if (m_LastTimeMark != DateTime.MinValue)
                                {
                                    pauseEnd.LastReadDateTime = m_LastTimeMark;
                                }
                                m_Repo.InsertUserStatistic(pauseEnd);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns either nothing or exactly a FirstRead and a LastRead record. It considers the
        /// route's sessions that are not Missed and whose read time falls inclusively between the
        /// two frame bounds.
        /// </summary>
        private List<UserStatistics> CreateReadRouteStatisticsEvents(string routeId, string userName, 
            DateTime dtStartFrame, DateTime dtEndFrame)
        {
            var readEvents = new List<UserStatistics>();
            var eventStart = new UserStatistics()
            {
                EventType = UserStatisticsType.FirstRead,
                UserName = userName,
                RouteId = routeId
            };
            eventStart.RouteDisplayName =
                m_CurrentModelManager.ActiveRoutes.Where(item => item.Id == routeId)
                                                  .FirstOrDefault()?
                                                  .DisplayId;
            var eventEnd = new UserStatistics()
            {
                EventType = UserStatisticsType.LastRead,
                UserName = userName,
                RouteId = routeId
            };

            eventEnd.RouteDisplayName =
                m_CurrentModelManager.ActiveRoutes.Where(item => item.Id == routeId)
                                                  .FirstOrDefault()?
                                                  .DisplayId;

            // Meters Read
            var readMeters = m_CurrentModelManager.DisplayableMeterSessionInfoProxyList?
                .Where(item => item.RouteId == routeId && item.ReadStatus != MeterReadStatus.Missed)?.ToList();
            // With no qualifying meters the empty list is returned, and ExitRoute keeps its
            // route-start based elapsed time.
            if (readMeters != null && readMeters?.Count > 0)
            {
                // The in-window reads are sorted newest first, so First() is the latest read
                // (LastRead) and Last() is the earliest (FirstRead). Both times are converted to
                // local time.
                var firstRead = readMeters
                    .Where(item => item.MeterSession.ReadDateTime >= dtStartFrame && item.MeterSession.ReadDateTime <= dtEndFrame)
                    .OrderByDescending(item => item.MeterSession.ReadDateTime).ToList();
                if (firstRead?.Count > 0)
                {
                    eventStart.EventDateTime = firstRead.Last().MeterSession.ReadDateTime?.LocalDateTime;
                    if (routeStartDateTime.ContainsKey(routeId + userName))
                    {
                        // FirstRead elapsed time is the gap from the in-memory route start; a
                        // start at 08:00:00 and a first read at 08:10:00 give 600 seconds. It is
                        // not set when no in-memory start exists for this route and user.
                        eventStart.ElapsedTime = (long)Math.Round((eventStart.EventDateTime.Value - routeStartDateTime[routeId + userName]).TotalSeconds);
                    }
                    eventEnd.EventDateTime = firstRead.First().MeterSession.ReadDateTime?.LocalDateTime;
                    // LastRead elapsed time spans the first to the last read; reads from 08:10:00
                    // to 10:40:30 give 9030 seconds.
                    eventEnd.ElapsedTime = (long)Math.Round((eventEnd.EventDateTime.Value - eventStart.EventDateTime.Value).TotalSeconds);
                    readEvents.Add(eventStart);
                    readEvents.Add(eventEnd);
                }
            }

            return readEvents;
        }

        /// <summary>
        /// This method is used to remove all user stats and badStats from a previous version that may be erroneous
        /// </summary>
        private void CleanUpEvents()
        {
            List<UserStatistics> userStatistics = m_Repo.GetAllUserStatistics;
            string[] routesids = m_Repo.GetRoutes()?.Select(m => m.Id).ToArray();
            List<UserStatistics> appStartStopEvent = userStatistics
                                    .Where(item => item.EventType == UserStatisticsType.SignOn ||
                                    item.EventType == UserStatisticsType.SignOff).ToList();

            List<UserStatistics> routeStartStopReadevent = userStatistics
                                 .Where(item => item.EventType == UserStatisticsType.StartOfRoute ||
                                 item.EventType == UserStatisticsType.ExitRoute ||
                                 item.EventType == UserStatisticsType.FirstRead ||
                                 item.EventType == UserStatisticsType.LastRead).ToList();

            if (appStartStopEvent != null)
            {
                foreach (UserStatistics stat in appStartStopEvent)
                {
                    m_Repo.DeleteUserStatisticEntry(stat);
                }
            }

            foreach (UserStatistics stat in routeStartStopReadevent)
            {
                if (routesids == null || routesids.Length == 0 || !routesids.Contains(stat.RouteId))
                {
                    m_Repo.DeleteUserStatisticEntry(stat);
                }
            }
            

        }
        #endregion
        private static System.Object m_Lock = new System.Object();
    }
}
