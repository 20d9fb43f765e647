using Galrivan.Mobile.Common.Data;

namespace Galrivan.Mobile.Common.Helpers
{
    using Enumerations;

    /// <summary>
    /// This helper class is used primarily for translating a MeterSessionTwoWay object into one that has smaller
    /// range of properties.
    /// </summary>
    public class MeterSessionTwoWayHelper
    {
        public int NumberOfAdvancedAMR { get; private set; }
        public string Id { get; private set; }
        public string RouteId { get; private set; }
        public uint EndpointId { get; private set; }
        public MeterCategoryType AssociatedMeterCategory { get; private set; }
        /// <summary>
        /// Get-only, so it can only be assigned in the constructor, from ms.ResetCheckReq.
        /// </summary>
        public bool ResetCheck
        {
            get;
        }

        /// <summary>
        /// ms must not be null. Each value is read once here, so later reassignments on ms are not
        /// reflected.
        /// </summary>
        public MeterSessionTwoWayHelper(MeterSession ms)
        {
            this.NumberOfAdvancedAMR = ms.NumberOfAdvancedAMR;
            this.Id = ms.Id;
            this.RouteId = ms.RouteId;
            this.EndpointId = ms.EndpointId;
            this.AssociatedMeterCategory = ms.AssociatedMeterCategory;
            this.ResetCheck = ms.ResetCheckReq;
        }
    }
}
