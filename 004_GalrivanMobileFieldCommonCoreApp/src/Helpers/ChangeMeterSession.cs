using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public class ChangeMeterSession
    {
        public string ReadItemId { get; set; }
        public int ChangeMeterReadItemDials { get; set; }
        public int ChangeMeterReadItemDecimals { get; set; }
        public double ChangeMeterReadItemConstantMultiplier { get; set; }
        public ReadMethod ChangeMeterReadItemReadMethod { get; set; }
        public string ChangeMeterSessionReadTypeCode { get; set; }
        public string ChangeMeterSessionTextPrompt { get; set; }
        public string ChangeMeterSessionMeterValue { get; set; }
        /// <summary>
        /// The add and update flags are separate properties, so nothing here stops both from being
        /// true at once.
        /// </summary>
        public bool IsChangeMeterSessionDataAdd { get; set; }       // The data is being added, otherwise it is being updated...
        public bool IsChangeMeterSessionDataUpdate { get; set; }    // The data is being updated... rather than added...
        /// <summary>
        /// Set independently of the add and update flags.
        /// </summary>
        public bool IsMeterSessionUpdateRequired { get; set; }      // Typical when data is added, or updated, but concerns a second meter where that second meter needs to be added...
        public uint ChangedMeterEndpointID { get; set; }
        public string ChangeMeterSessionRIL { get; set; }
        public ReadCodeType ReadCode { get; set; }
        public int ReadItemTIMTagNumber { get; set; }
        public int ReadItemDateTime { get; set; }
        public bool ReadItemMainReading { get; set; }
        public int ReadItemDirection { get; set; }
        public string ReadItemAAMRid { get; set; }
    }
}
