/*
 * Extends the session status with loaded route names, a response status code, and separate pull
 * and push message ids with their info strings.
 */
using System.Collections.Generic;

namespace Galrivan.Mobile.Comms.Messages
{
    public class SynchronizeSessionStatus : SessionStatus
    {
        public List<string> RoutesLoaded { get; set; }
        public int ResponseStatusCode { get; set; }

        public int PullFCSMessageId { get; set; }
        public List<string> PullFCSMessageInfo { get; set; }

        public int PushFCSMessageId { get; set; }
        public List<string> PushFCSMessageInfo { get; set; }
    }
}
