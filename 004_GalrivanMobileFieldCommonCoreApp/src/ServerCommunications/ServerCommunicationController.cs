/*
 * Runs every exchange the app has with the server. Session operations build an
 * IMASessionRequestInfo with NewRequest. They optionally generate a delta database, whose file
 * name is added to the request, and they run the session through an IClientProcessor on the
 * WebSocket. They turn the processor's final status into a SynchronizeResponse. The last sync time
 * is stored only after a successful upload session, and the delta file is always deleted.
 * Heartbeat and log upload instead post JSON over IMAServerHttpClient. All sessions share one
 * cancellation source, and Abort replaces that source.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.DataStructures;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Comms;
using Galrivan.Mobile.Comms.Messages;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications
{
    /// <summary>
    /// The app's side of the head-end server: sessions of 003 messages on the WebSocket at
    /// WebSocketUrlString (new install, synchronise, manual load and unload, user data, licence), and
    /// the ServerCommunications DTOs over HTTP at ServicesUrl (heartbeat, log upload).
    /// </summary>
    public class ServerCommunicationController : IServerCommunicationController
    {
        private const string HeartbeatUri = "api/heartbeat";
        private const string UploadLogFileUri = "api/logfile";

        private readonly IAppSettings m_AppSettings;
        private readonly IIMAServerHttpClient m_HttpClient;
        private readonly ISystemIO m_SystemIO;
        private readonly IOSSettings m_OSSettings;
        private readonly IAuthTokenHelper m_AuthTokenHelper;
        /// <summary>
        /// Every session is given this token. Abort swaps the source, so only sessions that are
        /// already running are cancelled.
        /// </summary>
        private CancellationTokenSource m_Cancellation = new CancellationTokenSource();

        public ServerCommunicationController(IDatabaseManager databaseManager, IAppSettings appSettings, IIMAServerHttpClient httpClient, ISystemIO systemIO, IOSSettings oSSettings, IDialogs dialogs, IAuthTokenHelper authTokenHelper)
        {
            DatabaseManager = databaseManager;
            m_AppSettings = appSettings;
            m_HttpClient = httpClient;
            m_SystemIO = systemIO;
            m_OSSettings = oSSettings;
            m_AuthTokenHelper = authTokenHelper;
            // Processors built by the factory get the dialogs only when a progress dialog is
            // requested, and get null otherwise.
            ClientProcessorFactory.Init(updateProgressDialog => new WebSocketClientProcessor(databaseManager, systemIO, updateProgressDialog ? dialogs : null));
        }

        public IDatabaseManager DatabaseManager { get; }

        public double ValidPeriod { get; private set; }

        public bool FromLicenseExpiryCheck { get; set; }

        public event Action RoutesLoaded;

        public Task UpdateTablesFromEmptyDatabase()
        {
            return DatabaseManager.UpdateTablesFromEmptyDatabase();
        }

        /// <summary>
        /// Opens the database; on a new install (no database yet) the server first sends its schema
        /// template, empty.sqlite, with the users, which becomes the database.
        /// </summary>
        public async Task<bool> InitializeDatabase(bool updateSchema)
        {
            if (await DatabaseManager.Initialize(updateSchema))
            {
                return true;
            }

            // No progress dialog is used here. The Replace processing in WebSocketClientProcessor
            // copies the received template to the database file because no database file exists
            // yet.
            var response = await RunSession(NewRequest(IMASessionType.NewInstall, m_AppSettings.DeviceId), false);
            if (!response.IsOk || !await DatabaseManager.Initialize(true))
            {
                Logger.Default.Warn("New install failed: " + response.ErrorMessage);
                return false;
            }
            // This runs only after the second Initialize has succeeded.
            await DatabaseManager.UpdateTablesFromEmptyDatabase();
            return true;
        }

        public Task<SynchronizeResponse> SynchronizeDataAsync(string deviceId, bool deleteRoutes)
        {
            // Routes flagged IsRouteDeletedManual are left out. The delta is built from all the
            // other routes whether or not they are being retired, and an empty list means no delta
            // is uploaded.
            var routes = GetRoutesOnDevice();
            var request = NewRequest(deleteRoutes ? IMASessionType.SyncAndDelete : IMASessionType.SyncAndAdd, deviceId);
            request.ManualRetireRouteInfo = deleteRoutes ? routes : new List<RouteBaseInfo>();
            return UploadAndRunSession(request, routes, deleteRoutes ? CommunicationSessionTypes.SyncAndDelete : CommunicationSessionTypes.SyncAndAdd);
        }

        public Task<SynchronizeResponse> ManuallySynchronizeDataAsync(string deviceId, bool deleteRoutes, List<CommSessionInfo> listOfRoutes, List<RouteBaseInfo> listOfUnprocessedRoutes)
        {
            var request = NewRequest(IMASessionType.ManualLoad, deviceId);
            request.ManualLoadRoutesInfo = listOfRoutes;
            request.ManualRetireRouteInfo = deleteRoutes ? listOfUnprocessedRoutes : new List<RouteBaseInfo>();
            // The delta is built from the unprocessed routes even when deleteRoutes is false, so
            // they are uploaded but not retired.
            return UploadAndRunSession(request, listOfUnprocessedRoutes, deleteRoutes ? CommunicationSessionTypes.ManualLoadDelete : CommunicationSessionTypes.ManualLoad);
        }

        public Task<SynchronizeResponse> PushSelectedDataAsync(List<RouteBaseInfo> routesSelected, bool downloadAllWithManual)
        {
            var request = NewRequest(IMASessionType.ManualUnload, m_AppSettings.DeviceId);
            request.ManualRetireRouteInfo = routesSelected;
            return UploadAndRunSession(request, routesSelected, downloadAllWithManual ? CommunicationSessionTypes.ManualUnloadLoadNew : CommunicationSessionTypes.ManualUnload);
        }

        /// <summary>
        /// Sends what changed since the last sync, without taking routes.
        /// </summary>
        public async Task<bool> PushDataAsync()
        {
            var request = NewRequest(IMASessionType.BackgroundSync, m_AppSettings.DeviceId);
            // The window runs from the last successful sync up to now. That start time is updated
            // only by a successful upload session.
            string deltaFile = DatabaseManager.GenerateDeltaDatabase(false, true, new DateTime(m_AppSettings.LastSyncTimeTicks), DateTime.UtcNow, CommunicationSessionTypes.BackGroundSync);
            return (await RunSessionWithUpload(request, deltaFile)).IsOk;
        }

        public Task<SynchronizeResponse> SynchronizeUserData()
        {
            return RunSession(NewRequest(IMASessionType.UpdateUserData, m_AppSettings.DeviceId), true);
        }

        /// <summary>
        /// Asks the server for the device's licence (a licence session) and stores the licence it
        /// gives: its first byte is the licence type, the next two (big-endian) the days it holds
        /// (ValidPeriod). False when the server gives none.
        /// </summary>
        public async Task<bool> InitializeLicenseInformation()
        {
            // This session's processor keeps the licence it received.
            var processor = new WebSocketClientProcessor(DatabaseManager, m_SystemIO, null);
            // The processor is built here rather than by the factory, so that its License can be
            // read after the session.
            var response = await RunSession(NewRequest(IMASessionType.UpdateLicenseData, m_AppSettings.DeviceId), processor);
            byte[] licence = processor.License?.LicenseType;
            // A length of at least 3 is needed for the reads below. The type byte must name a
            // defined LicenseType.
            if (!response.IsOk || !processor.LicenseUpdate || licence == null || licence.Length < 3 || !Enum.IsDefined(typeof(LicenseType), (int)licence[0]))
            {
                Logger.Default.Info("No licence from the server: " + response.ErrorMessage);
                return false;
            }
            // Example: the bytes 0x01 and 0x2C give (1 << 8) | 44 = 300 days.
            ValidPeriod = (licence[1] << 8) | licence[2];
            return m_AuthTokenHelper.SaveLicenseInformation((LicenseType)licence[0], DateTimeOffset.UtcNow.AddDays(ValidPeriod));
        }

        public async Task<bool> Heartbeat(IRepository repository, List<GpsBreadcrumb> gpsHistory)
        {
            var request = new HeartbeatRequest
            {
                UserId = m_AppSettings.UserName,
                DeviceId = m_AppSettings.DeviceId,
                ApplicationVersion = GetAppVersion(),
                CurrentDateTimeUtc = DateTimeOffset.UtcNow,
                LastSyncTimeUtc = new DateTimeOffset(m_AppSettings.LastSyncTimeTicks, TimeSpan.Zero),
                DoneCount = repository.GetDoneCount(),
                NotDoneCount = repository.GetNotDoneCount(),
                GpsBreadcrumbs = gpsHistory
            };
            try
            {
                // A non-success HTTP status, a timeout or a JSON error all end up in the catch and
                // return false.
                var response = await PostJson<HeartbeatResponse>(HeartbeatUri, request);
                return response.Success;
            }
            catch (Exception e)
            {
                Logger.Default.Warn("Heartbeat failed", e);
                return false;
            }
        }

        /// <summary>
        /// Sends each log file of the Logs folder; returns whether the server took them all.
        /// </summary>
        public async Task<bool> UploadLogFiles(IRepository repository)
        {
            PerformanceTimingManager.Default.StartTiming(GalrivanPerformanceTimingManager.ServerCommunicationController_UploadLogFiles);
            bool allTaken = true;
            try
            {
                string logsPath = Path.Combine(m_OSSettings.SDCardPath, "Logs");
                // A missing Logs folder means no uploads, and the method then returns true.
                var logFiles = m_SystemIO.DirectoryExists(logsPath) ? m_SystemIO.DirectoryGetFiles(logsPath, "*.log") : new string[0];
                foreach (var logFile in logFiles)
                {
                    var request = new UploadLogFileRequest { DeviceId = m_AppSettings.DeviceId, FileName = Path.GetFileName(logFile), Data = ReadShared(logFile) };
                    // A response that rejects a file leaves the loop running. An exception stops
                    // the loop, so later files are not sent.
                    allTaken &= (await PostJson<UploadLogFileResponse>(UploadLogFileUri, request)).Success;
                }
            }
            catch (Exception e)
            {
                Logger.Default.Warn("Log upload failed", e);
                allTaken = false;
            }
            PerformanceTimingManager.Default.FinishTiming(GalrivanPerformanceTimingManager.ServerCommunicationController_UploadLogFiles);
            return allTaken;
        }

        public void Abort()
        {
            var cancellation = m_Cancellation;
            // The new source is in place before Cancel runs, so code that reads m_Cancellation
            // afterwards gets a token that is not cancelled.
            m_Cancellation = new CancellationTokenSource();
            cancellation.Cancel();
        }

        public void Dispose()
        {
            m_Cancellation.Cancel();
            m_HttpClient.Dispose();
        }

        private IMASessionRequestInfo NewRequest(IMASessionType type, string deviceId)
        {
            // The OS type is always sent as Android.
            return new IMASessionRequestInfo(type, deviceId, m_AppSettings.UserName, DeviceOSType.Android.ToString())
            {
                ProgramVersion = GetAppVersion(),
                FilesReadyToUpload = new List<string>(),
                ManualLoadRoutesInfo = new List<CommSessionInfo>(),
                ManualRetireRouteInfo = new List<RouteBaseInfo>(),
                MobileDCDataRevisionInfo = DatabaseManager.IsInitialized ? DatabaseManager.GetAll<DCDataRevInfo>() : new List<DCDataRevInfo>()
            };
        }

        private List<RouteBaseInfo> GetRoutesOnDevice()
        {
            return DatabaseManager.GetWhere<Route>(r => !r.IsRouteDeletedManual).Select(r => new RouteBaseInfo { Id = r.Id, DisplayId = r.DisplayId, FileId = r.FileId }).ToList();
        }

        private Task<SynchronizeResponse> UploadAndRunSession(IMASessionRequestInfo request, List<RouteBaseInfo> routes, CommunicationSessionTypes sessionType)
        {
            // With no routes, no delta file is generated and nothing is announced for upload.
            string deltaFile = routes != null && routes.Count > 0 ? DatabaseManager.GenerateDeltaDatabase(routes, sessionType) : null;
            return RunSessionWithUpload(request, deltaFile);
        }

        private async Task<SynchronizeResponse> RunSessionWithUpload(IMASessionRequestInfo request, string deltaFile)
        {
            if (deltaFile != null)
            {
                // Only the file name is sent. When the server asks for the file, SendFile looks
                // the name up in the session's working directory.
                request.FilesReadyToUpload.Add(Path.GetFileName(deltaFile));
            }
            try
            {
                var response = await RunSession(request, true);
                if (response.IsOk)
                {
                    // The sync time comes from the server-side end of the session and is stored
                    // only on success. A failed session keeps the old window for the next
                    // PushDataAsync.
                    m_AppSettings.LastSyncTimeTicks = response.EndTime.UtcTicks;
                    m_AppSettings.LastSyncType = request.Type.ToString();
                }
                return response;
            }
            finally
            {
                // The delta file is removed even when the session throws.
                if (deltaFile != null && m_SystemIO.FileExists(deltaFile))
                {
                    m_SystemIO.FileDelete(deltaFile);
                }
            }
        }

        private Task<SynchronizeResponse> RunSession(IMASessionRequestInfo request, bool updateProgressDialog)
        {
            // The processor comes from the factory set up in the constructor, with or without the
            // dialogs.
            return RunSession(request, ClientProcessorFactory.Create(updateProgressDialog));
        }

        private async Task<SynchronizeResponse> RunSession(IMASessionRequestInfo request, IClientProcessor processor)
        {
            var response = new SynchronizeResponse { StartTime = DateTimeOffset.Now };
            var identifier = new Identifier
            {
                Type = GetType().Assembly.GetName().Name,
                InstanceId = m_AppSettings.IdentifierInstanceId,
                FcsMobileVersion = GetAppVersion(),
                ProtocolVersion = 1
            };

            // Passing null as the token means no Authorization header is sent. StartSession
            // catches its own failures and records them as an Error status instead of throwing.
            await processor.StartSession(m_AppSettings.WebSocketUrlString, null, identifier, request, DatabaseManager.WorkingDirectory, m_Cancellation.Token);

            var status = processor.GetStatus<SynchronizeSessionStatus>();
            response.EndTime = DateTimeOffset.Now;
            // Success needs both the Finished state, which is reached only when the server sends
            // CloseSession, and a SynchronizeSessionStatus result of Success. GetStatus converts a
            // status of another class into that type.
            response.IsOk = processor.CommStatus == CommStatuses.Finished && status != null && status.Result == SessionStatusResult.Success;
            response.ErrorMessage = status?.ErrorMessage;
            response.RoutesLoaded = status?.RoutesLoaded ?? new List<string>();
            response.ResponseStatusCode = status?.ResponseStatusCode ?? 0;
            response.PullFCSMessageID = status?.PullFCSMessageId ?? 0;
            response.PullFCSMessageInfo = status?.PullFCSMessageInfo;
            response.PushFCSMessageID = status?.PushFCSMessageId ?? 0;
            response.PushFCSMessageInfo = status?.PushFCSMessageInfo;

            if (response.RoutesLoaded.Count > 0)
            {
                // The event fires only when the server reported loaded routes.
                RoutesLoaded?.Invoke();
            }
            return response;
        }

        private async Task<T> PostJson<T>(string requestUri, object request)
        {
            using (var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"))
            using (var response = await m_HttpClient.PostAsync(requestUri, content, null, m_AppSettings.SyncDataTimeoutSeconds > 0 ? m_AppSettings.SyncDataTimeoutSeconds : 180))
            {
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
        }

        private byte[] ReadShared(string fileName)
        {
            // The day's log is still open for writing by the logger.
            using (var stream = m_SystemIO.CreateStream(fileName, Galrivan.Mobile.Common.Enumerations.FileMode.Open, Galrivan.Mobile.Common.Enumerations.FileAccess.Read, Galrivan.Mobile.Common.Enumerations.FileShare.ReadWrite))
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                return bytes.ToArray();
            }
        }

        private string GetAppVersion()
        {
            return GetType().Assembly.GetName().Version.ToString();
        }
    }
}
