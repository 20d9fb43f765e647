/*
 * Runs one WebSocket session for one caller and keeps its outcome in CommStatus, Status and
 * License for that caller to read afterwards. StartSession connects, exchanges Identifier
 * messages, sends the SessionRequest, then hands each incoming message to ProcessMessage until a
 * CloseSession switches CommStatus to Finished. Transfer commands receive files, apply them
 * through ProcessTransferredFile and acknowledge them, or send a named file from the working
 * directory. Every CommStatus change is passed on to the progress dialog when there is one.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.DataStructures;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Comms;
using Galrivan.Mobile.Comms.Messages;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications
{
    /// <summary>
    /// Runs one session with the head-end server over a WebSocket: Identifier both ways, the
    /// SessionRequest, then the server's commands (files to receive, files to send, routes to delete,
    /// the routes on the device, statuses) until CloseSession. Received files are applied to the
    /// database as their processing type says.
    /// </summary>
    public class WebSocketClientProcessor : IClientProcessor
    {
        private readonly IDatabaseManager m_DatabaseManager;
        private readonly ISystemIO m_SystemIO;
        private readonly IDialogs m_ProgressDialog;

        /// <param name="progressDialog">Told of each stage while the session runs; null for none.</param>
        public WebSocketClientProcessor(IDatabaseManager databaseManager, ISystemIO systemIO, IDialogs progressDialog)
        {
            m_DatabaseManager = databaseManager;
            m_SystemIO = systemIO;
            m_ProgressDialog = progressDialog;
            // Set through the property, so a dialog shows Idle from the start.
            CommStatus = CommStatuses.Idle;
        }

        private CommStatuses m_CommStatus;
        public CommStatuses CommStatus
        {
            get { return m_CommStatus; }
            set
            {
                m_CommStatus = value;
                // The dialog shows the enum name, so it sees every stage in order.
                m_ProgressDialog?.UpdateLoading(value.ToString());
            }
        }

        public TransferStatus TransferStatus { get; set; }

        public string Identifier { get; private set; }

        public object Status { get; set; }

        public bool LicenseUpdate { get; set; }

        /// <summary>
        /// The licence the server sent in this session, if any.
        /// </summary>
        public LicenseSession License { get; private set; }

        public T GetStatus<T>()
        {
            if (Status == null || Status is T)
            {
                // Null is returned unchanged, and a status already of type T is returned as is.
                return (T)Status;
            }
            // A status read off the wire is JSON; a status of another class is read as this one.
            return JToken.FromObject(Status).ToObject<T>();
        }

        public async Task StartSession(string url, string authToken, Identifier identifier, SessionRequestInfo requestInfo, string workingDirectory, CancellationToken cancellationToken, string protocol = "")
        {
            using (var socket = new ClientWebSocket())
            {
                try
                {
                    if (!string.IsNullOrEmpty(authToken))
                    {
                        socket.Options.SetRequestHeader("Authorization", "Bearer " + authToken);
                    }
                    if (!string.IsNullOrEmpty(protocol))
                    {
                        socket.Options.AddSubProtocol(protocol);
                    }

                    CommStatus = CommStatuses.Connecting;
                    await socket.ConnectAsync(new Uri(url), cancellationToken).ConfigureAwait(false);

                    CommStatus = CommStatuses.Identifying;
                    await SessionChannel.SendMessageAsync(socket, identifier, cancellationToken).ConfigureAwait(false);
                    // The server's reply carries the SessionId kept as Identifier. The order is
                    // fixed: identify first, then the session request.
                    Identifier = (await SessionChannel.ReceiveMessageAsync(socket, cancellationToken).ConfigureAwait(false)).GetObject<Identifier>().SessionId;

                    CommStatus = CommStatuses.StartingSession;
                    await SessionChannel.SendMessageAsync(socket, new SessionRequest(requestInfo) { AppVersion = identifier.FcsMobileVersion }, cancellationToken).ConfigureAwait(false);

                    CommStatus = CommStatuses.WaitingForCommand;
                    // Only ProcessMessage ends this loop, when a CloseSession is handled. A
                    // message of a type not handled there is ignored.
                    while (CommStatus != CommStatuses.Finished)
                    {
                        var message = await SessionChannel.ReceiveMessageAsync(socket, cancellationToken).ConfigureAwait(false);
                        await ProcessMessage(socket, message, requestInfo as IMASessionRequestInfo, workingDirectory, cancellationToken).ConfigureAwait(false);
                    }
                    // The output side is closed with no token, so a cancellation already raised
                    // does not stop the close handshake.
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    Logger.Default.Warn("Session with the server failed", e);
                    // Every failure, cancellation included, ends here. StartSession never throws,
                    // and callers tell the outcome from CommStatus and Status.
                    CommStatus = CommStatuses.Error;
                    Status = new SessionStatus { Result = SessionStatusResult.Failure, ErrorMessage = e.Message };
                }
            }
        }

        private async Task ProcessMessage(WebSocket socket, Message message, IMASessionRequestInfo requestInfo, string workingDirectory, CancellationToken cancellationToken)
        {
            if (message.IsObjectOfType(typeof(InQueue)))
            {
                CommStatus = message.GetObject<InQueue>().Queued ? CommStatuses.Queued : CommStatuses.WaitingForCommand;
            }
            else if (message.IsObjectOfType(typeof(TransferCommand)))
            {
                var command = message.GetObject<TransferCommand>();
                if (command.SessionStatus != null)
                {
                    // A status carried on the command replaces the one held before the transfer
                    // runs.
                    Status = command.SessionStatus;
                }
                switch (command.TransferType)
                {
                    case TransferType.Receive:
                        await ReceiveFile(socket, command, requestInfo, workingDirectory, cancellationToken).ConfigureAwait(false);
                        break;
                    case TransferType.Send:
                        await SendFile(socket, command, workingDirectory, cancellationToken).ConfigureAwait(false);
                        break;
                    case TransferType.Delete:
                        // Removes the routes this device asked to retire in its own request, not
                        // routes named by the server, and always answers with Ack.
                        m_DatabaseManager.DeleteRoutes(requestInfo.ManualRetireRouteInfo);
                        await SessionChannel.SendMessageAsync(socket, new ConfirmRouteDelete { Status = AckNak.Ack }, cancellationToken).ConfigureAwait(false);
                        break;
                }
                CommStatus = CommStatuses.WaitingForCommand;
            }
            else if (message.IsObjectOfType(typeof(ConfirmRouteDownload)))
            {
                // Unlike GetRoutesOnDevice in the controller, this list also includes routes
                // flagged IsRouteDeletedManual.
                var routesOnMobile = m_DatabaseManager.GetAll<Route>().Select(r => new RouteBaseInfo { Id = r.Id, DisplayId = r.DisplayId, FileId = r.FileId }).ToList();
                await SessionChannel.SendMessageAsync(socket, new ConfirmRouteDownload { RoutesOnMobile = routesOnMobile, Status = AckNak.Ack }, cancellationToken).ConfigureAwait(false);
            }
            else if (message.IsObjectOfType(typeof(LicenseSession)))
            {
                LicenseUpdate = true;
                License = message.GetObject<LicenseSession>();
            }
            else if (typeof(SessionStatus).IsAssignableFrom(message.Type))
            {
                Status = message.Object;
            }
            else if (message.IsObjectOfType(typeof(CloseSession)))
            {
                CommStatus = CommStatuses.Closing;
                await SessionChannel.SendMessageAsync(socket, new CloseSession(), cancellationToken).ConfigureAwait(false);
                // Finished is set only after the reply has gone out, and that ends the receive
                // loop.
                CommStatus = CommStatuses.Finished;
            }
        }

        private async Task ReceiveFile(WebSocket socket, TransferCommand command, IMASessionRequestInfo requestInfo, string workingDirectory, CancellationToken cancellationToken)
        {
            CommStatus = CommStatuses.ReceivingFile;
            TransferStatus = new TransferStatus { Name = command.FileName, Type = TransferStatus.StatusType.Start, Total = command.Length };
            // The length, hash and compression values from the command tell SessionChannel what to
            // expect. Errors from receiving or writing are not caught here and end the whole
            // session.
            var fileBytes = await SessionChannel.ReceiveFileBytesAsync(socket, command.Length, command.FileHash, command.IsCompressed, cancellationToken).ConfigureAwait(false);
            TransferStatus = new TransferStatus { Name = command.FileName, Type = TransferStatus.StatusType.Finish, Done = command.Length, Total = command.Length };

            // Saved under its own name, apart from the files it may replace.
            string fileName = Path.Combine(workingDirectory, "received_" + Path.GetFileName(command.FileName));
            using (var stream = m_SystemIO.GetWriteStream(fileName))
            {
                stream.Write(fileBytes, 0, fileBytes.Length);
            }

            CommStatus = CommStatuses.ProcessingFile;
            var result = AckNak.Ack;
            try
            {
                await ProcessTransferredFile(command, fileName, requestInfo, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.Default.Warn("Failed to process " + command.FileName, e);
                result = AckNak.Nak;
                // A processing failure does not end the session. It only records a failure status,
                // which a later status from the server can replace.
                Status = new SessionStatus { Result = SessionStatusResult.Failure, ErrorMessage = e.Message };
            }
            finally
            {
                // The received copy is removed whether or not processing succeeded.
                m_SystemIO.FileDelete(fileName);
            }

            if (command.AckFileProcessing)
            {
                // Without AckFileProcessing, the server gets no answer and the result is seen only
                // in Status.
                await SessionChannel.SendMessageAsync(socket, new GenericAckNak { Status = result }, cancellationToken).ConfigureAwait(false);
            }
        }

        private async Task SendFile(WebSocket socket, TransferCommand command, string workingDirectory, CancellationToken cancellationToken)
        {
            CommStatus = CommStatuses.SendingFile;
            // The file is looked up by name in the working directory, which is where
            // RunSessionWithUpload expects the delta file to be.
            var wireBytes = SessionChannel.GetWireBytes(m_SystemIO.FileReadAllBytes(Path.Combine(workingDirectory, Path.GetFileName(command.FileName))), command.IsCompressed);
            TransferStatus = new TransferStatus { Name = command.FileName, Type = TransferStatus.StatusType.Start, Total = wireBytes.Length };
            var reply = new TransferCommand
            {
                FileName = command.FileName,
                TransferType = TransferType.Send,
                IsCompressed = command.IsCompressed,
                Length = wireBytes.Length,
                Start = command.Start,
                FileHash = SessionChannel.ComputeHash(wireBytes),
                ProcessingType = command.ProcessingType
            };
            // The header, with the real wire length and hash, must go out before the bytes. The
            // bytes are sent from command.Start, the offset the server asked for.
            await SessionChannel.SendMessageAsync(socket, reply, cancellationToken).ConfigureAwait(false);
            await SessionChannel.SendFileBytesAsync(socket, wireBytes, command.Start, cancellationToken).ConfigureAwait(false);
            TransferStatus = new TransferStatus { Name = command.FileName, Type = TransferStatus.StatusType.Finish, Done = wireBytes.Length, Total = wireBytes.Length };
        }

        /// <summary>
        /// Applies a received file: route and code-table files are merged into the database (after
        /// emptying the tables they hold for TruncateMerge), the schema template replaces empty.sqlite
        /// (and becomes the database of a new install), and the roles, profile and settings file
        /// replaces those tables.
        /// </summary>
        public async Task ProcessTransferredFile(TransferCommand command, string filename, SessionRequestInfo requestInfo, CancellationToken cancellationToken)
        {
            // A cancelled session stops before any change is applied to the database.
            cancellationToken.ThrowIfCancellationRequested();
            switch (command.ProcessingType)
            {
                case FileProcessingType.TruncateMerge:
                    m_DatabaseManager.MergeSqliteDBIntoCurrentDatabase(filename, true);
                    break;
                case FileProcessingType.Merge:
                    m_DatabaseManager.MergeSqliteDBIntoCurrentDatabase(filename, false);
                    break;
                case FileProcessingType.Replace:
                    // The template is always overwritten. It is copied to the database file only
                    // when that file is absent, which is the case on a new install.
                    m_SystemIO.FileCopy(filename, m_DatabaseManager.EmptyDatabaseFile, true);
                    if (!m_SystemIO.FileExists(m_DatabaseManager.DatabaseFile))
                    {
                        m_SystemIO.FileCopy(filename, m_DatabaseManager.DatabaseFile);
                    }
                    break;
                case FileProcessingType.Other:
                    using (var stream = m_SystemIO.GetReadStream(filename))
                    {
                        await m_DatabaseManager.ReplaceRolesProfileAndSettings(stream).ConfigureAwait(false);
                    }
                    break;
                default:
                    // ReceiveFile catches this exception and answers with Nak.
                    throw new NotSupportedException("Files of processing type " + command.ProcessingType + " are not taken");
            }
        }
    }
}
