using System;
using System.Linq;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Data;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public static class LostMeterStateHelper
    {
        /// <summary>
        /// Rewrites the caller's query in place by adding a deferred Where clause, so nothing runs
        /// until the query is enumerated. All leaves it unchanged.
        /// </summary>
        public static void StateSearchFilter(LostMeterStateFilter categoryField, ref System.Collections.Generic.IEnumerable<LostMeter> searchQuery)
        {
            switch (categoryField)
            {
                case LostMeterStateFilter.Captured:
                    searchQuery = searchQuery.Where(LostMeter => LostMeter.State.Equals(LostMeterState.Captured));
                    break;
                case LostMeterStateFilter.Pending:
                    // Found meters are grouped with Pending, matching StateMatchesFilter; change
                    // both places together.
                    searchQuery = searchQuery.Where(LostMeter => LostMeter.State.Equals(LostMeterState.Pending) || LostMeter.State.Equals(LostMeterState.Found));
                    break;
                case LostMeterStateFilter.Locked:
                    searchQuery = searchQuery.Where(LostMeter => LostMeter.State.Equals(LostMeterState.Locked));
                    break;
                case LostMeterStateFilter.All:
                    break;
                default:
                    // Throws for any filter value without a case here, so a new enum member must
                    // be added here too.
                    throw new InvalidOperationException(string.Format("Unknown lost meter state type {0}", categoryField));
            }
        }

        /// <summary>
        /// Returns true only for an exact state-to-filter match; the All filter never matches here,
        /// unlike in StateSearchFilter.
        /// </summary>
        public static bool StateMatchesFilter(LostMeterStateFilter filterValue, LostMeterState stateValue)
        {
            bool returnValue = false;
            switch (stateValue)
            {
                case LostMeterState.Captured:
                    if (filterValue == LostMeterStateFilter.Captured)
                    { returnValue = true; }
                    break;
                case LostMeterState.Found:
                case LostMeterState.Pending:
                    if (filterValue == LostMeterStateFilter.Pending)
                    { returnValue = true; }
                    break;
                case LostMeterState.Locked:
                    if (filterValue == LostMeterStateFilter.Locked)
                    { returnValue = true; }
                    break;
                default:
                    // Throws for any state without a case here, including a newly added enum
                    // member.
                    throw new InvalidOperationException(string.Format("Unknown lost meter state Value {0}", stateValue));
            }
            return returnValue;
        }
    }
}
