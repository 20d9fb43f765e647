/*
 * Maps lost meter states onto filter categories in two forms: StateSearchFilter narrows a sequence
 * of meters through its ref parameter, while StateMatchesFilter tests one state against one
 * filter. Both throw InvalidOperationException when their switch meets an enum value it does not
 * list.
 */
using System;
using System.Linq;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Data;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public static class LostMeterStateHelper
    {
        /// <summary>
        /// The caller's sequence is replaced by a Where-wrapped one. Because Where is deferred,
        /// nothing is enumerated here, and the meters are only tested when the caller enumerates
        /// the result. Filters can be stacked by calling this again on the same variable.
        /// </summary>
        public static void StateSearchFilter(LostMeterStateFilter categoryField, ref System.Collections.Generic.IEnumerable<LostMeter> searchQuery)
        {
            switch (categoryField)
            {
                case LostMeterStateFilter.NotHeard:
                    searchQuery = searchQuery.Where(LostMeter => LostMeter.State.Equals(LostMeterState.NotHeard));
                    break;
                case LostMeterStateFilter.HeardEstimated:
                    // Estimated meters are grouped with Heard, matching StateMatchesFilter; change
                    // both places together.
                    searchQuery = searchQuery.Where(LostMeter => LostMeter.State.Equals(LostMeterState.Heard) || LostMeter.State.Equals(LostMeterState.Estimated));
                    break;
                case LostMeterStateFilter.Located:
                    searchQuery = searchQuery.Where(LostMeter => LostMeter.State.Equals(LostMeterState.Located));
                    break;
                // All leaves the caller's reference unchanged, so every meter is kept.
                case LostMeterStateFilter.All:
                    break;
                default:
                    throw new InvalidOperationException(string.Format("Unknown lost meter state type {0}", categoryField));
            }
        }

        /// <summary>
        /// The switch is on the state, not the filter. A filter of All therefore returns false for
        /// every state, unlike StateSearchFilter, where All keeps every meter. An unlisted state
        /// throws, but an unlisted filter only yields false.
        /// </summary>
        public static bool StateMatchesFilter(LostMeterStateFilter filterValue, LostMeterState stateValue)
        {
            bool returnValue = false;
            switch (stateValue)
            {
                case LostMeterState.NotHeard:
                    if (filterValue == LostMeterStateFilter.NotHeard)
                    { returnValue = true; }
                    break;
                case LostMeterState.Estimated:
                case LostMeterState.Heard:
                    if (filterValue == LostMeterStateFilter.HeardEstimated)
                    { returnValue = true; }
                    break;
                case LostMeterState.Located:
                    if (filterValue == LostMeterStateFilter.Located)
                    { returnValue = true; }
                    break;
                default:
                    throw new InvalidOperationException(string.Format("Unknown lost meter state Value {0}", stateValue));
            }
            return returnValue;
        }
    }
}
