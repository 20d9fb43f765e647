using System;
using System.Xml.Linq;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Event Log Entry class
    /// </summary>
    public class EventLogEntry
    {
        /// <summary>
        /// Objects are built only inside the assembly and cannot be changed afterward.
        /// </summary>
        internal EventLogEntry(EventLog eventLog, DateTime dateTime)
        {
            EventLog = eventLog;
            EventTime = dateTime;
        }

        /// <summary>
        /// Gets the event log.
        /// </summary>
        public EventLog EventLog { get; private set; }

        /// <summary>
        /// Gets the Event time.
        /// </summary>
        public DateTime EventTime { get; private set; }

        /// <summary>
        /// Returns the Xml Element
        /// </summary>
        /// <returns></returns>
        public XElement ToXml()
        {
            var rtn = new XElement("Event");
            rtn.Add(new XAttribute("EventType", EventLog.ToString()));
            // The timestamp uses the general format of the invariant culture, so the XML text
            // is the same from device to device.
            rtn.Add(new XAttribute("Timestamp", EventTime.ToString("G", System.Globalization.CultureInfo.InvariantCulture)));
            return rtn;
        }
    }
}
