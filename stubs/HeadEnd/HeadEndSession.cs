// Stand-in for the head-end data server (not part of the project): one session with a device on its
// WebSocket, in the project's own 003 messages. The server answers the device's Identifier and
// SessionRequest, then drives the session: it asks for the upload files and applies them, has the
// device delete the routes it gives up, sends changed code tables, asks which routes the device holds
// and sends the routes it may take, and ends with the session's status and CloseSession.
using System.Net.WebSockets;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Comms;
using Galrivan.Mobile.Comms.Messages;
using Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications;

namespace Galrivan.HeadEnd
{
    public class HeadEndSession
    {
        private readonly WebSocket m_Socket;
        private readonly HeadEndStore m_Store;
        private readonly CancellationToken m_Cancel;

        public HeadEndSession(WebSocket socket, HeadEndStore store, CancellationToken cancellationToken)
        {
            m_Socket = socket;
            m_Store = store;
            m_Cancel = cancellationToken;
        }

        public async Task Run(SemaphoreSlim oneAtATime, Func<int> waiting)
        {
            var identifier = await Receive<Identifier>();
            identifier.SessionId = Guid.NewGuid().ToString();
            identifier.FcsServerVersion = typeof(HeadEndSession).Assembly.GetName().Version?.ToString();
            await Send(identifier);
            var request = (await Receive<SessionRequest>()).GetSessionRequestInfo<IMASessionRequestInfo>();

            if (!oneAtATime.Wait(0))
            {
                await Send(new InQueue(true, waiting()));
                await oneAtATime.WaitAsync(m_Cancel);
                await Send(new InQueue(false, 0));
            }
            try
            {
                var status = await Serve(request);
                await Send(status);
                await Send(new CloseSession());
                await Receive<CloseSession>();
            }
            finally
            {
                oneAtATime.Release();
            }
        }

        private async Task<SessionStatus> Serve(IMASessionRequestInfo request)
        {
            switch (request.Type)
            {
                case IMASessionType.NewInstall:
                    return await SendFile(m_Store.WriteInstallFile(), "empty.sqlite", FileProcessingType.Replace, null)
                        ?? new SynchronizeSessionStatus { Result = SessionStatusResult.Success };
                case IMASessionType.SyncAndAdd:
                case IMASessionType.SyncAndDelete:
                case IMASessionType.ManualLoad:
                case IMASessionType.ManualUnload:
                case IMASessionType.BackgroundSync:
                    return await Synchronize(request);
                case IMASessionType.UpdateUserData:
                    var user = m_Store.GetUser(request.UserId);
                    if (user == null)
                    {
                        return new UserPreferencesStatus { Result = SessionStatusResult.Failure, ErrorMessage = "User " + request.UserId + " is not known to the server" };
                    }
                    var userStatus = new UserPreferencesStatus { Result = SessionStatusResult.Success, RoleName = user.RoleName, ProfileName = user.ProfileName };
                    return (SessionStatus)await SendFile(m_Store.WriteUserDataFile(), "settings.sqlite", FileProcessingType.Other, userStatus) ?? userStatus;
                case IMASessionType.UpdateLicenseData:
                    // The licence server stand-in issues no licence.
                    return new SessionStatus { Result = SessionStatusResult.Failure, ErrorMessage = "No licence is issued for device " + request.DeviceId };
                default:
                    return new SessionStatus { Result = SessionStatusResult.Failure, ErrorMessage = "Sessions of type " + request.Type + " are not served" };
            }
        }

        private async Task<SynchronizeSessionStatus> Synchronize(IMASessionRequestInfo request)
        {
            var status = new SynchronizeSessionStatus { Result = SessionStatusResult.Success, RoutesLoaded = new List<string>(), PushFCSMessageInfo = new List<string>(), PullFCSMessageInfo = new List<string>() };
            var sessionType = CommunicationSessionTypes.Unknown;
            var givenUp = new List<string>();

            foreach (var fileName in request.FilesReadyToUpload ?? new List<string>())
            {
                string uploadFile = await ReceiveFile(fileName);
                try
                {
                    var applied = m_Store.ApplyUpload(uploadFile);
                    sessionType = applied.sessionType;
                    if (HeadEndStore.GivesUpRoutes(sessionType))
                    {
                        givenUp.AddRange(applied.routes);
                    }
                    status.PushFCSMessageInfo.Add(applied.reads + " reads stored from " + applied.routes.Count + " routes");
                }
                finally
                {
                    File.Delete(uploadFile);
                }
            }

            var retire = request.ManualRetireRouteInfo ?? new List<Galrivan.Mobile.Common.DataStructures.RouteBaseInfo>();
            if (retire.Count > 0)
            {
                await Send(new TransferCommand { TransferType = TransferType.Delete });
                if ((await Receive<ConfirmRouteDelete>()).Status == AckNak.Ack)
                {
                    m_Store.UnloadRoutes(request.DeviceId, retire.Select(r => r.Id));
                    givenUp.AddRange(retire.Select(r => r.Id));
                }
            }

            bool download = request.Type == IMASessionType.SyncAndAdd || request.Type == IMASessionType.SyncAndDelete || request.Type == IMASessionType.ManualLoad
                || sessionType == CommunicationSessionTypes.ManualUnloadLoadNew;
            if (!download)
            {
                return status;
            }

            string codeFile = m_Store.WriteCodeTablesFile(request.MobileDCDataRevisionInfo);
            if (codeFile != null)
            {
                var failed = await SendFile(codeFile, "codes.sqlite", FileProcessingType.TruncateMerge, null);
                if (failed != null)
                {
                    return failed;
                }
            }

            await Send(new ConfirmRouteDownload { Status = AckNak.Undefined });
            var onDevice = ((await Receive<ConfirmRouteDownload>()).RoutesOnMobile ?? new List<Galrivan.Mobile.Common.DataStructures.RouteBaseInfo>()).Select(r => r.Id).ToList();

            var requested = request.Type == IMASessionType.ManualLoad ? (request.ManualLoadRoutesInfo ?? new List<Galrivan.Mobile.Common.DataStructures.CommSessionInfo>()).Select(r => r.RouteID).ToList() : null;
            // Routes the device has just given up are not sent back to it in the same session.
            var routes = m_Store.FindRoutes(request.DeviceId, requested, onDevice.Concat(givenUp));
            if (requested != null)
            {
                var missing = requested.Where(id => !routes.Any(r => string.Equals(r.DisplayId, id, StringComparison.OrdinalIgnoreCase) || r.Id == id)).ToList();
                if (missing.Count > 0)
                {
                    status.Result = SessionStatusResult.Failure;
                    status.ResponseStatusCode = (int)ResponseStatusCodes.WorkSetContainsNoData;
                    status.ErrorMessage = "Route " + string.Join(", ", missing) + " has no data to load on this device";
                }
            }
            if (routes.Count > 0)
            {
                status.RoutesLoaded = routes.Select(r => r.DisplayId).ToList();
                var failed = await SendFile(m_Store.WriteRouteFile(request.DeviceId, routes), "routes.sqlite", FileProcessingType.Merge, status);
                if (failed != null)
                {
                    m_Store.UnloadRoutes(request.DeviceId, routes.Select(r => r.Id));
                    return failed;
                }
            }
            return status;
        }

        /// <summary>Sends a file; returns the session's failure when the device could not process it, else null.</summary>
        private async Task<SynchronizeSessionStatus> SendFile(string path, string name, FileProcessingType processingType, SessionStatus status)
        {
            try
            {
                var wireBytes = SessionChannel.GetWireBytes(File.ReadAllBytes(path), true);
                await Send(new TransferCommand
                {
                    FileName = name,
                    TransferType = TransferType.Receive,
                    Length = wireBytes.Length,
                    FileHash = SessionChannel.ComputeHash(wireBytes),
                    ProcessingType = processingType,
                    AckFileProcessing = true,
                    SessionStatus = status
                });
                await SessionChannel.SendFileBytesAsync(m_Socket, wireBytes, 0, m_Cancel);
                if ((await Receive<GenericAckNak>()).Status != AckNak.Ack)
                {
                    return new SynchronizeSessionStatus { Result = SessionStatusResult.Failure, ErrorMessage = "The device could not process " + name };
                }
                return null;
            }
            finally
            {
                File.Delete(path);
            }
        }

        private async Task<string> ReceiveFile(string fileName)
        {
            await Send(new TransferCommand { FileName = fileName, TransferType = TransferType.Send, ProcessingType = FileProcessingType.Merge });
            var reply = await Receive<TransferCommand>();
            var bytes = await SessionChannel.ReceiveFileBytesAsync(m_Socket, reply.Length, reply.FileHash, reply.IsCompressed, m_Cancel);
            string path = Path.Combine(m_Store.WorkingDirectory, Guid.NewGuid().ToString("N") + ".upload");
            File.WriteAllBytes(path, bytes);
            return path;
        }

        private Task Send(object message)
        {
            return SessionChannel.SendMessageAsync(m_Socket, message, m_Cancel);
        }

        private async Task<T> Receive<T>()
        {
            return (await SessionChannel.ReceiveMessageAsync(m_Socket, m_Cancel)).GetObject<T>();
        }
    }
}
