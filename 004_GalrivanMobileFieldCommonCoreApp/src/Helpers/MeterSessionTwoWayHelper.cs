/*
 * Copies six values from a MeterSession into a read-only snapshot at construction, so later
 * changes to that session object do not show up in it.
 */
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Data;
namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public class MeterSessionTwoWayHelper
    {
        public MeterSessionTwoWayHelper(MeterSession ms)
        {
            NumberOfAdvancedAMR = ms.NumberOfAdvancedAMR;
            Id = ms.Id;
            RouteId = ms.RouteId;
            EndpointId = ms.EndpointId;
            AssociatedMeterCategory = ms.AssociatedMeterCategory;
            ResetCheck = ms.ResetCheckReq;

        }
        public int NumberOfAdvancedAMR { get; private set; }
        public string Id { get; private set; }
        public string RouteId { get; private set; }
        public uint EndpointId { get; private set; }
        public MeterCategoryType AssociatedMeterCategory { get; private set; }

        /// <summary>
        /// This property has no setter, so only the constructor can assign it. It holds the
        /// session's ResetCheckReq value.
        /// </summary>
        public bool ResetCheck { get; }
    }
}
