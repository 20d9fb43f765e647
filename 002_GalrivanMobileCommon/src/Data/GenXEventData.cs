/*
 * Maps a SQLite row of event strings tagged with route and meter-session ids and a sequence
 * number; the constructor picks values from a list through an index array.
 */
using System.Collections.Generic;
using Galrivan.Mobile.Common.Interfaces;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    public class GenXEventData : AzureTableEntityBase, IRouteTableExtended
    {
        [Indexed(Unique = false)]
        public string RouteId { get; set; }
        [Indexed(Unique = false)]
        public string MeterSessionAdvAMRId { get; set; }
        [Indexed(Unique = false)]
        public string MeterSessionId { get; set; }

        public uint SequenceNumber { get; set; }

        public string EventItem1 { get; set; }
        public string EventItem2 { get; set; }
        public string EventItem3 { get; set; }


        public GenXEventData() { }

        /// <summary>
        /// rows[0] and rows[1] choose the list items for EventItem1 and EventItem2, so items
        /// {a,b,c} with rows {2,0} give c and a; the Count checks test the list size, not the index
        /// values.
        /// </summary>
        public GenXEventData(IList<string> eventItem, int[] rows)
        {
            EventItem1 = eventItem.Count > 0 ? eventItem[rows[0]] : null;
            EventItem2 = eventItem.Count > 1 ? eventItem[rows[1]] : null;
            EventItem3 = null;
        }
    }
}
