/*
 * Maps one SQLite row holding an endpoint's event-log response. The row carries three non-unique
 * indexed identifiers for route and meter session, the request type and its receive time, three
 * integer status values, and sixteen numbered integer event slots, each paired with a timestamp.
 * Every timestamp is persisted only as a string of DateTime ticks. An [Ignore]d DateTime? property
 * beside each one reads through the base class's TickStringToDateTime and writes Ticks.ToString(),
 * so callers may use either form. Persisted setters all go through the base class's Set helper;
 * the unmapped transport tick string is the one value assigned directly.
 */
using System;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    public class EndpointEventLog : AzureTableEntityBase, IRouteTableExtended, IRouteTable
    {
        /// <summary>
        /// Backing fields hold the raw stored values; nothing in this class initializes them, so
        /// strings start null, numbers at zero and the enum at its zero value.
        /// </summary>
        private string m_RouteId;
        private string m_meterSessionId;
        private string m_meterSessionAdvAMRId;
        private AdvancedAMRCommandIdType m_RequestType;
        /// <summary>
        /// The receive time is kept as a decimal string of DateTime ticks rather than as a
        /// DateTime, and is read and written through RequestReceivedDateTimeUTC.
        /// </summary>
        private string m_RequestReceivedDateTimeTicks;
        private int m_CommandStatus;
        private int m_ReadStatus;
        private int m_EndpointTypeResponse;
        /// <summary>
        /// Sixteen integer event slots, numbered to match the sixteen tick strings that follow;
        /// slot N pairs with m_EventNDateTimeTicks only by its number, and no code links the two.
        /// </summary>
        private int m_Event1;
        private int m_Event2;
        private int m_Event3;
        private int m_Event4;
        private int m_Event5;
        private int m_Event6;
        private int m_Event7;
        private int m_Event8;
        private int m_Event9;
        private int m_Event10;
        private int m_Event11;
        private int m_Event12;
        private int m_Event13;
        private int m_Event14;
        private int m_Event15;
        private int m_Event16;
        /// <summary>
        /// Timestamps for Event1 to Event16, using the same tick-string encoding as
        /// m_RequestReceivedDateTimeTicks.
        /// </summary>
        private string m_Event1DateTimeTicks;
        private string m_Event2DateTimeTicks;
        private string m_Event3DateTimeTicks;
        private string m_Event4DateTimeTicks;
        private string m_Event5DateTimeTicks;
        private string m_Event6DateTimeTicks;
        private string m_Event7DateTimeTicks;
        private string m_Event8DateTimeTicks;
        private string m_Event9DateTimeTicks;
        private string m_Event10DateTimeTicks;
        private string m_Event11DateTimeTicks;
        private string m_Event12DateTimeTicks;
        private string m_Event13DateTimeTicks;
        private string m_Event14DateTimeTicks;
        private string m_Event15DateTimeTicks;
        private string m_Event16DateTimeTicks;
        /// <summary>
        /// Backs a property marked [Ignore], so this value never becomes a column of the table.
        /// </summary>
        private string m_UpdatedAtTicksForTransport;


        /// <summary>
        /// A non-unique index, so any number of log rows may carry the same RouteId.
        /// </summary>
        [Indexed(Unique = false)]
        public string RouteId
        {
            get { return m_RouteId; }
            set { Set(ref m_RouteId, value); }
        }

        /// <summary>
        /// Indexed the same way as RouteId; duplicates across rows are allowed.
        /// </summary>
        [Indexed(Unique = false)]
        public string MeterSessionId
        {
            get { return m_meterSessionId; }
            set { Set(ref m_meterSessionId, value); }
        }
        /// <summary>
        /// Also a non-unique index; many rows can share one value.
        /// </summary>
        [Indexed(Unique = false)]
        public string MeterSessionAdvAMRId
        {
            get { return m_meterSessionAdvAMRId; }
            set { Set(ref m_meterSessionAdvAMRId, value); }
        }
        public AdvancedAMRCommandIdType RequestType
        {
            get { return m_RequestType; }
            set { Set(ref m_RequestType, value); }
        }
        /// <summary>
        /// Not a column: it is a DateTime? view over RequestReceivedDateTimeTicks, so only the tick
        /// string is persisted.
        /// </summary>
        [Ignore]
        public DateTime? RequestReceivedDateTimeUTC
        {
            // How a null or unparsable stored string is turned into a result is left entirely to
            // the base helper TickStringToDateTime.
            get { return TickStringToDateTime(RequestReceivedDateTimeTicks); }
            set
            {
                // Assigning null is ignored, so the stored ticks keep their previous value; to
                // clear the time, set RequestReceivedDateTimeTicks to null directly.
                if (value != null)
                {
                    // Ticks are taken as they are, with DateTimeKind dropped and no conversion to
                    // UTC, so the caller must pass a UTC value for the name to hold; one second
                    // after DateTime.MinValue is stored as "10000000".
                    RequestReceivedDateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        /// <summary>
        /// This is the raw persisted form; writing it also changes what RequestReceivedDateTimeUTC
        /// returns, because that property keeps no copy of its own.
        /// </summary>
        public string RequestReceivedDateTimeTicks { get => m_RequestReceivedDateTimeTicks; set => Set(ref m_RequestReceivedDateTimeTicks, value); }
        /// <summary>
        /// CommandStatus, ReadStatus and EndpointTypeResponse are unchecked integers; any value,
        /// negative included, is stored as given.
        /// </summary>
        public int CommandStatus
        {
            get { return m_CommandStatus; }
            set { Set(ref m_CommandStatus, value); }
        }
        public int ReadStatus
        {
            get { return m_ReadStatus; }
            set { Set(ref m_ReadStatus, value); }
        }
        public int EndpointTypeResponse
        {
            get { return m_EndpointTypeResponse; }
            set { Set(ref m_EndpointTypeResponse, value); }
        }

        /// <summary>
        /// Event slots accept any integer; zero is also the value of a slot never written, so the
        /// two cannot be told apart.
        /// </summary>
        public int Event1 { get => m_Event1; set => Set(ref m_Event1, value); }
        public int Event2 { get => m_Event2; set => Set(ref m_Event2, value); }
        public int Event3 { get => m_Event3; set => Set(ref m_Event3, value); }
        public int Event4 { get => m_Event4; set => Set(ref m_Event4, value); }
        public int Event5 { get => m_Event5; set => Set(ref m_Event5, value); }
        public int Event6 { get => m_Event6; set => Set(ref m_Event6, value); }
        public int Event7 { get => m_Event7; set => Set(ref m_Event7, value); }
        public int Event8 { get => m_Event8; set => Set(ref m_Event8, value); }
        public int Event9 { get => m_Event9; set => Set(ref m_Event9, value); }
        public int Event10 { get => m_Event10; set => Set(ref m_Event10, value); }
        public int Event11 { get => m_Event11; set => Set(ref m_Event11, value); }
        public int Event12 { get => m_Event12; set => Set(ref m_Event12, value); }
        public int Event13 { get => m_Event13; set => Set(ref m_Event13, value); }
        public int Event14 { get => m_Event14; set => Set(ref m_Event14, value); }
        public int Event15 { get => m_Event15; set => Set(ref m_Event15, value); }
        public int Event16 { get => m_Event16; set => Set(ref m_Event16, value); }

        /// <summary>
        /// Event1's timestamp column; Event1DateTimeUTC below is its [Ignore]d DateTime? view.
        /// </summary>
        public string Event1DateTimeTicks { get => m_Event1DateTimeTicks; set => Set(ref m_Event1DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event1DateTimeUTC
        {
            get { return TickStringToDateTime(Event1DateTimeTicks); }
            set
            {
                // As with the request time, null is skipped and any earlier ticks stay in place.
                if (value != null)
                {
                    // Stores raw Ticks with no UTC conversion, the same encoding as
                    // RequestReceivedDateTimeTicks.
                    Event1DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        /// <summary>
        /// Event2 to Event16 repeat the Event1 pattern: a persisted tick string plus an unmapped
        /// DateTime? wrapper whose setter skips null.
        /// </summary>
        public string Event2DateTimeTicks { get => m_Event2DateTimeTicks; set => Set(ref m_Event2DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event2DateTimeUTC
        {
            get { return TickStringToDateTime(Event2DateTimeTicks); }
            set
            {
                if (value != null)
                {
                    Event2DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        public string Event3DateTimeTicks { get => m_Event3DateTimeTicks; set => Set(ref m_Event3DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event3DateTimeUTC
        {
            get { return TickStringToDateTime(Event3DateTimeTicks); }
            set
            {
                if (value != null)
                {
                    Event3DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        public string Event4DateTimeTicks { get => m_Event4DateTimeTicks; set => Set(ref m_Event4DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event4DateTimeUTC
        {
            get { return TickStringToDateTime(Event4DateTimeTicks); }
            set
            {
                if (value != null)
                {
                    Event4DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        public string Event5DateTimeTicks { get => m_Event5DateTimeTicks; set => Set(ref m_Event5DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event5DateTimeUTC
        {
            get { return TickStringToDateTime(Event5DateTimeTicks); }
            set
            {
                if (value != null)
                {
                    Event5DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        public string Event6DateTimeTicks { get => m_Event6DateTimeTicks; set => Set(ref m_Event6DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event6DateTimeUTC
        {
            get { return TickStringToDateTime(Event6DateTimeTicks); }
            set
            {
                if (value != null)
                {
                    Event6DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        public string Event7DateTimeTicks { get => m_Event7DateTimeTicks; set => Set(ref m_Event7DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event7DateTimeUTC
        {
            get { return TickStringToDateTime(Event7DateTimeTicks); }
            set
            {
                if (value != null)
                {
                    Event7DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        public string Event8DateTimeTicks { get => m_Event8DateTimeTicks; set => Set(ref m_Event8DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event8DateTimeUTC
        {
            get { return TickStringToDateTime(Event8DateTimeTicks); }
            set
            {
                if (value != null)
                {
                    Event8DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        public string Event9DateTimeTicks { get => m_Event9DateTimeTicks; set => Set(ref m_Event9DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event9DateTimeUTC
        {
            get { return TickStringToDateTime(Event9DateTimeTicks); }
            set
            {
                if (value != null)
                {
                    Event9DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        /// <summary>
        /// Each wrapper carries its own copy of the conversion, so a change to the encoding must be
        /// made in all sixteen event wrappers and in the request-time wrapper.
        /// </summary>
        public string Event10DateTimeTicks { get => m_Event10DateTimeTicks; set => Set(ref m_Event10DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event10DateTimeUTC
        {
            get { return TickStringToDateTime(Event10DateTimeTicks); }
            set
            {
                if (value != null)
                {
                    Event10DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        public string Event11DateTimeTicks { get => m_Event11DateTimeTicks; set => Set(ref m_Event11DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event11DateTimeUTC
        {
            get { return TickStringToDateTime(Event11DateTimeTicks); }
            set
            {
                if (value != null)
                {
                    Event11DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        public string Event12DateTimeTicks { get => m_Event12DateTimeTicks; set => Set(ref m_Event12DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event12DateTimeUTC
        {
            get { return TickStringToDateTime(Event12DateTimeTicks); }
            set
            {
                if (value != null)
                {
                    Event12DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        public string Event13DateTimeTicks { get => m_Event13DateTimeTicks; set => Set(ref m_Event13DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event13DateTimeUTC
        {
            get { return TickStringToDateTime(Event13DateTimeTicks); }
            set
            {
                if (value != null)
                {
                    Event13DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        public string Event14DateTimeTicks { get => m_Event14DateTimeTicks; set => Set(ref m_Event14DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event14DateTimeUTC
        {
            get { return TickStringToDateTime(Event14DateTimeTicks); }
            set
            {
                if (value != null)
                {
                    Event14DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        public string Event15DateTimeTicks { get => m_Event15DateTimeTicks; set => Set(ref m_Event15DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event15DateTimeUTC
        {
            get { return TickStringToDateTime(Event15DateTimeTicks); }
            set
            {
                if (value != null)
                {
                    Event15DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        /// <summary>
        /// The last timestamp column; the wrapper below completes the Event16 pair.
        /// </summary>
        public string Event16DateTimeTicks { get => m_Event16DateTimeTicks; set => Set(ref m_Event16DateTimeTicks, value); }
        [Ignore]
        public DateTime? Event16DateTimeUTC
        {
            get { return TickStringToDateTime(Event16DateTimeTicks); }
            set
            {
                if (value != null)
                {
                    // The same raw-tick write as the other fifteen event wrappers.
                    Event16DateTimeTicks = value.Value.Ticks.ToString();
                }
            }
        }
        /// <summary>
        /// [Ignore] keeps this out of the SQLite table, and the setter assigns the field directly
        /// instead of going through Set as every other property here does.
        /// </summary>
        [Ignore]
        public string UpdatedAtTicksForTransport { get => m_UpdatedAtTicksForTransport; set => m_UpdatedAtTicksForTransport = value; }
    }
}
