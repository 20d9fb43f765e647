/*
 * Decodes 16 event log entries from the payload. Each entry is a 16-bit word whose top six bits
 * are the event type and whose low ten bits are hours back from a reference hour. The reference
 * hour comes from the current UTC time; in the secure format it is aligned using the endpoint's
 * own minutes and seconds.
 */
using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// This class defines an event log response packet along with its respective properties.
    /// </summary>
    public sealed class EventLogResponsePacket : ResponsePacketBase
    {
        /// <summary>
        /// This field configures the Event Log data.
        /// </summary>
        public EventLogEntry[] EventLogData { get; private set; }

        /// <summary>
        /// Constructor for class EventLogResponsePacket
        /// </summary>
        /// <param name="data"></param>
        internal EventLogResponsePacket(byte[] data) : base(data)
        {
            this.EventLogData = new EventLogEntry[16];
            DateTime now = DateTime.UtcNow;
            DateTime endpointDateTime;

            if (this.IsSecureFormat)
            {
                DateTime endpointDateTimeForAdjustment = T25ParsingMethods.UtcTimeFromEndpointTime32(this.EndpointTime32Raw);
                    
                // check for seconds        
                int endp_time_sec = (endpointDateTimeForAdjustment.Minute * 60) + endpointDateTimeForAdjustment.Second;
                DateTime now_beginning_of_hour = now.AddSeconds(endp_time_sec * (-1));
                DateTime now_adjusted = now_beginning_of_hour.AddMinutes(30);
                endpointDateTime = new DateTime(now_adjusted.Year, now_adjusted.Month, now_adjusted.Day, now_adjusted.Hour, 0, 0);
            }
            else
            {
                // Non-secure packets use the current UTC hour, truncated.
                endpointDateTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0);
            }

            int ptr = this.PayloadStartIndex;
            for (int i = 0; i < 16; i++)
            {
                ushort tmpEventLogData = T25ParsingMethods.UInt16FromBigEndianBytes(data, ptr);
                ptr += 2;

                // For example, the word 0x0C05 gives event type 3 and 5 hours back.
                EventLog eventType = (EventLog)((tmpEventLogData & 0xFC00) >> 10);
                Int32 numHoursBack = tmpEventLogData & 0x3FF;

                DateTime tmpEventDateTime;
                if( eventType == EventLog.NoEvent)
                {
                    // NoEvent entries get DateTime ticks 0 instead of a computed time.
                    tmpEventDateTime = new DateTime(0);
                }
                else
                {
                    tmpEventDateTime = endpointDateTime.AddHours(numHoursBack * (-1));
                }

                this.EventLogData[i] =
                    new EventLogEntry(eventType, tmpEventDateTime);
            }
        }
    }
}
