using System;

namespace Galrivan.Mobile.Radio.SRead
{
    public class SecureProgCommandRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// Creates a new Secure Programming Command for a two-way command session.
        /// </summary>
        /// <param name="endpointId">EndpointID</param>
        /// <param name="endpointType">EndpointType</param>
        /// <param name="seqNum">0 for a command that does not repeat, 1 or more for multiple commands, where they occur in sequential manner; e.g. 1,2,3, with no sequence number duplications or missing numbers</param>
        /// <param name="preEncryptedCmd">The command used for secure programming of the endpoint.</param>
        /// <param name="tag">Optionally any reference object; e.g. a Database ID, that is meaningful to the application</param>
        public SecureProgCommandRequest(uint endpointId, EndpointType endpointType, byte seqNum, byte[] preEncryptedCmd, object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            // Only null is rejected. An empty array passes.
            if (preEncryptedCmd == null)
                throw new ArgumentException(String.Format("Null command data for Secure Programming Command (ID: {0})", endpointId));

            // The payload is sent exactly as given, and the endpoint clock is never set.
            CmdType = TwoWayCommandType.SecureProgCmd;
            SetTimeInErt = false;

            PreEncryptedCmd = preEncryptedCmd;
            IsPreEncrypted = true;
        }
    }
}
