/*
 * Reports whether the client is queued and a NumberInQueue count, both required by its only
 * constructor.
 */
namespace Galrivan.Mobile.Comms.Messages
{
    public class InQueue
    {
        public InQueue(bool queued, int numberInQueue)
        {
            this.Queued = queued;
            this.NumberInQueue = numberInQueue;
        }

        public bool Queued
        {
            get;
            set;
        }

        public int NumberInQueue
        {
            get;
            set;
        }
    }
}
