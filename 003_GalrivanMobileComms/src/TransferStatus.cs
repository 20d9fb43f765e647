/*
 * Describes a named transfer's stage (Start, Progress or Finish), with Done and Total counts for
 * progress.
 */
namespace Galrivan.Mobile.Comms
{
    public class TransferStatus
    {
        public enum StatusType
        {
            Start, Progress, Finish
        };

        public string Name { get; set; }

        public StatusType Type { get; set; }

        public long Done { get; set; }

        public long Total { get; set; }
    }
}
