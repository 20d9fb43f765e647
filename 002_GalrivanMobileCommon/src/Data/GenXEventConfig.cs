/*
 * Maps a SQLite row of up to three configuration strings, tagged with route and meter-session ids
 * and a sequence number.
 */
using System.Collections.Generic;
using Galrivan.Mobile.Common.Interfaces;
using SQLite;

namespace Galrivan.Mobile.Common.Data
{
    public class GenXEventConfig : AzureTableEntityBase, IRouteTableExtended
    {
        [Indexed(Unique = false)]
        public string RouteId { get; set; }
        [Indexed(Unique = false)]
        public string MeterSessionAdvAMRId { get; set; }
        [Indexed(Unique = false)]
        public string MeterSessionId { get; set; }

        public uint SequenceNumber { get; set; }

        public string ConfigItem1 { get; set; }
        public string ConfigItem2 { get; set; }
        public string ConfigItem3 { get; set; }


        public GenXEventConfig() {}

        /// <summary>
        /// Takes the first three items in order: two items leave ConfigItem3 null, and items past
        /// the third are dropped; ids and SequenceNumber stay unset.
        /// </summary>
        public GenXEventConfig(IList<string> captureObj)
        {
            ConfigItem1 = captureObj.Count > 0 ? captureObj[0] : null;
            ConfigItem2 = captureObj.Count > 1 ? captureObj[1] : null;
            ConfigItem3 = captureObj.Count > 2 ? captureObj[2] : null;
        }
    }
}
