using Galrivan.Mobile.Comms;



namespace Galrivan.Mobile.Comms.Messages
{
    /// <summary>
    /// Describes one file transfer. Start is an offset, which allows a transfer to resume partway.
    /// </summary>
    public class TransferCommand
    {
        /// <summary>
        /// Compression is on unless the sender turns it off.
        /// </summary>
        public bool IsCompressed { get; set; } = true;//compress by default

        public TransferCommand() { }

        public string FileName { get; set; }
        public long Length { get; set; }
        public TransferType TransferType { get; set; }
        public string FileHash { get; set; }
        public long Start { get; set; }
        /// <summary>
        /// Untyped, so it takes any status type and comes back from JSON as a token.
        /// </summary>
        public object SessionStatus { get; set; }

        /// <summary>
        /// Hint to server, as to what to do with the file once uploaded.
        /// </summary>
        public FileProcessingType ProcessingType { get; set; }

        /// <summary>
        /// Send an Ack after processing the la file, if it is an la file.
        /// </summary>
        public bool AckFileProcessing { get; set; }
    }
}
