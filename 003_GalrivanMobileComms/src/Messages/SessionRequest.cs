/*
 * Stores session request details as a plain object so any SessionRequestInfo subclass survives
 * JSON; receivers call GetSessionRequestInfo with the concrete type to re-read it from its JSON
 * text.
 */
using Newtonsoft.Json;

namespace Galrivan.Mobile.Comms.Messages
{
    public class SessionRequest
    {
        [System.Obsolete]
        public SessionRequest() { }

        public SessionRequest(SessionRequestInfo requestInfo)
        {
            this.SessionRequestInfo = requestInfo;
        }

        public string AppVersion { get; set; }

        public object SessionRequestInfo { get; set; }

        public T GetSessionRequestInfo<T>()
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(this.SessionRequestInfo.ToString());
        }
    }
}
