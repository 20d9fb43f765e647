/*
 * Maps a SQLite row of sixteen interval strings, tagged with route and meter-session ids, plus an
 * interval length. The list constructor fills Interval1 to Interval16 from positions 0 to 15 and
 * leaves the identifiers and IntervalLength for the caller to set.
 */
using System.Collections.Generic;
using Galrivan.Mobile.Common.Interfaces;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    public class GenXIntervalConfig : AzureTableEntityBase, IRouteTableExtended
    {
        [Indexed(Unique = false)]
        public string RouteId { get; set; }
        [Indexed(Unique = false)]
        public string MeterSessionAdvAMRId { get; set; }
        [Indexed(Unique = false)]
        public string MeterSessionId { get; set; }

        /// <summary>
        /// The list constructor does not set this, so it stays 0 unless it is assigned after
        /// construction.
        /// </summary>
        public uint IntervalLength { get; set; }

        public string Interval1 { get; set; }
        public string Interval2 { get; set; }
        public string Interval3 { get; set; }
        public string Interval4 { get; set; }
        public string Interval5 { get; set; }
        public string Interval6 { get; set; }
        public string Interval7 { get; set; }
        public string Interval8 { get; set; }
        public string Interval9 { get; set; }
        public string Interval10 { get; set; }
        public string Interval11 { get; set; }
        public string Interval12 { get; set; }
        public string Interval13 { get; set; }
        public string Interval14 { get; set; }
        public string Interval15 { get; set; }
        public string Interval16 { get; set; }


        public GenXIntervalConfig() { }

        /// <summary>
        /// Position i fills Interval(i+1) while Count exceeds i: with 10 items, Interval1 to
        /// Interval10 are set and Interval11 to Interval16 stay null, and with 20 items the last
        /// four are dropped.
        /// </summary>
        public GenXIntervalConfig(IList<string> captureObj)
        {
            Interval1 = captureObj.Count > 0 ? captureObj[0] : null;
            Interval2 = captureObj.Count > 1 ? captureObj[1] : null;
            Interval3 = captureObj.Count > 2 ? captureObj[2] : null;
            Interval4 = captureObj.Count > 3 ? captureObj[3] : null;
            Interval5 = captureObj.Count > 4 ? captureObj[4] : null;
            Interval6 = captureObj.Count > 5 ? captureObj[5] : null;
            Interval7 = captureObj.Count > 6 ? captureObj[6] : null;
            Interval8 = captureObj.Count > 7 ? captureObj[7] : null;
            Interval9 = captureObj.Count > 8 ? captureObj[8] : null;
            Interval10 = captureObj.Count > 9 ? captureObj[9] : null;
            Interval11 = captureObj.Count > 10 ? captureObj[10] : null;
            Interval12 = captureObj.Count > 11 ? captureObj[11] : null;
            Interval13 = captureObj.Count > 12 ? captureObj[12] : null;
            Interval14 = captureObj.Count > 13 ? captureObj[13] : null;
            Interval15 = captureObj.Count > 14 ? captureObj[14] : null;
            // The final slot; any items beyond index 15 are not read.
            Interval16 = captureObj.Count > 15 ? captureObj[15] : null;
        }
    }
}
