using Galrivan.Mobile.Comms.Messages;
using System.Threading;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Comms
{
    /// <summary>
    /// Stages a client moves through, from setup to Finished or Error.
    /// </summary>
    public enum CommStatuses
    {
        /// <summary>
        /// Waiting for settings to be set before starting.
        /// </summary>
        Undefined,

        /// <summary>
        /// Waiting to establish connection.
        /// </summary>
        Idle,

        /// <summary>
        /// Connecting to the server.
        /// </summary>
        Connecting,

        /// <summary>
        /// Sending or Receiving Identifier message.
        /// </summary>
        Identifying,

        /// <summary>
        /// In server's incomingConnections queue, waiting for listener to accept it.
        /// </summary>
        WaitingForConnection,

        /// <summary>
        /// Client is in a queue.
        /// </summary>
        Queued,

        /// <summary>
        /// Sending or Receiving SessionRequest
        /// </summary>
        StartingSession,

        /// <summary>
        /// Waiting for server to send a command.
        /// </summary>
        WaitingForCommand,

        /// <summary>
        /// Receiving a file.
        /// </summary>
        ReceivingFile,

        /// <summary>
        /// Sending a file.
        /// </summary>
        SendingFile,

        /// <summary>
        /// Done transferring, getting headers ready.
        /// </summary>
        ProcessingFile,

        /// <summary>
        /// Terminating the session.
        /// </summary>
        Closing,

        /// <summary>
        /// Session completed.
        /// </summary>
        Finished,

        /// <summary>
        /// Session stopped after a failure.
        /// </summary>
        Error
    };

    /// <summary>
    /// Platform-specific client that runs a session and reports progress; built through
    /// ClientProcessorFactory.
    /// </summary>
    public interface IClientProcessor
    {
        CommStatuses CommStatus { get; set; }
        TransferStatus TransferStatus { get; set; }

        string Identifier { get; }
        /// <summary>
        /// Untyped status, read in typed form through GetStatus.
        /// </summary>
        object Status { get; set; }
        bool LicenseUpdate { get; set; }

        T GetStatus<T>();
        Task ProcessTransferredFile(TransferCommand command, string filename, SessionRequestInfo requestInfo, CancellationToken cancellationToken);
        /// <summary>
        /// The protocol defaults to an empty string.
        /// </summary>
        Task StartSession(string url, string authToken, Identifier identifier, SessionRequestInfo requestInfo, string workingDirectory, CancellationToken cancellationToken, string protocol = "");
    }
}
