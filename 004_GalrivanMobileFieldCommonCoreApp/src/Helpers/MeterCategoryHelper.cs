/*
 * Narrows a sequence of lost meters or meter session proxies to the one meter category the user
 * chose, and maps a category filter value to the matching category type. Both filter overloads
 * replace the caller's sequence, through the ref parameter, with a deferred LINQ query. Nothing is
 * evaluated until the caller enumerates it, so filters can be stacked. All three methods use the
 * same mapping: WaterGas maps to Commodity, and each other named filter maps to the category type
 * of the same name.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Holds no state: every member is static and depends only on its arguments.
    /// </summary>
    public static class MeterCategoryHelper
    {
        /// <summary>
        /// Searches the Category of a Lost Meter from the list of all Lost Meters depending on the user selection.
        /// </summary>
        public static void MeterCategorySearchFilter(MeterCategoryFilter categoryField, ref IEnumerable<LostMeter> searchQuery)
        {
            // Each case wraps the incoming query in a Where on MeterCategory. Because the query is
            // deferred, the source is read only when the result is enumerated, so later changes to
            // the source show up in the results.
            switch (categoryField)
            {
                case MeterCategoryFilter.WaterGas:
                    // WaterGas selects only meters whose category is Commodity, so a meter
                    // categorised as Water or as Gas is not returned by a WaterGas search.
                    searchQuery = from LostMeter in searchQuery where LostMeter.MeterCategory.Equals(MeterCategoryType.Commodity) select LostMeter;
                    break;
                case MeterCategoryFilter.Electric:
                    searchQuery = from LostMeter in searchQuery where LostMeter.MeterCategory.Equals(MeterCategoryType.Electric) select LostMeter;
                    break;
                case MeterCategoryFilter.Gas:
                    searchQuery = from LostMeter in searchQuery where LostMeter.MeterCategory.Equals(MeterCategoryType.Gas) select LostMeter;
                    break;
                case MeterCategoryFilter.GasTR:
                    searchQuery = from LostMeter in searchQuery where LostMeter.MeterCategory.Equals(MeterCategoryType.GasTR) select LostMeter;
                    break;
                case MeterCategoryFilter.Water:
                    searchQuery = from LostMeter in searchQuery where LostMeter.MeterCategory.Equals(MeterCategoryType.Water) select LostMeter;
                    break;
                case MeterCategoryFilter.Thermal:
                    searchQuery = from LostMeter in searchQuery where LostMeter.MeterCategory.Equals(MeterCategoryType.Thermal) select LostMeter;
                    break;
                case MeterCategoryFilter.Unset:
                    searchQuery = from LostMeter in searchQuery where LostMeter.MeterCategory.Equals(MeterCategoryType.Unset) select LostMeter;
                    break;
                // None leaves searchQuery as it was, so every meter passes, including those whose
                // category is Unset.
                case MeterCategoryFilter.None:
                    break;
                // A filter value outside the listed cases, such as an integer cast to the enum,
                // throws here instead of returning the list unfiltered.
                default:
                    throw new InvalidOperationException(string.Format("Unknown filter type {0}", categoryField));
            }
        }

        /// <summary>
        /// Converts a filter value to the category type that the filter methods match on. For
        /// example, WaterGas gives Commodity and Gas gives Gas.
        /// </summary>
        public static MeterCategoryType TranslateMeterCategoryFilter(Galrivan.Mobile.Common.Enumerations.MeterCategoryFilter filterValue)
        {
            // Unset is only a starting value: every case that does not throw overwrites it.
            MeterCategoryType results = MeterCategoryType.Unset;

            switch (filterValue)
            {
                case MeterCategoryFilter.WaterGas:
                    results = MeterCategoryType.Commodity;
                    break;
                case MeterCategoryFilter.Gas:
                    results = MeterCategoryType.Gas;
                    break;
                case MeterCategoryFilter.Electric:
                    results = MeterCategoryType.Electric;
                    break;
                case MeterCategoryFilter.GasTR:
                    results = MeterCategoryType.GasTR;
                    break;
                case MeterCategoryFilter.Water:
                    results = MeterCategoryType.Water;
                    break;
                case MeterCategoryFilter.Thermal:
                    results = MeterCategoryType.Thermal;
                    break;
                case MeterCategoryFilter.Unset:
                    results = MeterCategoryType.Unset;
                    break;
                // There is no case for None here, unlike in the filter methods, so passing None
                // reaches this default and throws InvalidOperationException.
                default:
                    throw new InvalidOperationException(String.Format("Unknown meter category filterValue {0}", filterValue));
            }

            return results;
        }

        /// <summary>
        /// Searches the Category of a Lost Meter Proxy from the list of all Lost Meters Proxy depending on the user selection.
        /// </summary>
        public static void MeterCategorySearchFilter(MeterCategoryFilter categoryField, ref IEnumerable<MeterSessionInfoProxy> searchQuery)
        {
            // Uses the same mapping and the same deferred Where as the LostMeter overload. A
            // change to the cases here must be mirrored there and in TranslateMeterCategoryFilter
            // to keep the three methods consistent.
            switch (categoryField)
            {
                case MeterCategoryFilter.WaterGas:
                    searchQuery = from MeterSession in searchQuery where MeterSession.MeterCategory.Equals(MeterCategoryType.Commodity) select MeterSession;
                    break;
                case MeterCategoryFilter.Electric:
                    searchQuery = from MeterSession in searchQuery where MeterSession.MeterCategory.Equals(MeterCategoryType.Electric) select MeterSession;
                    break;
                case MeterCategoryFilter.Gas:
                    searchQuery = from MeterSession in searchQuery where MeterSession.MeterCategory.Equals(MeterCategoryType.Gas) select MeterSession;
                    break;
                case MeterCategoryFilter.GasTR:
                    searchQuery = from MeterSession in searchQuery where MeterSession.MeterCategory.Equals(MeterCategoryType.GasTR) select MeterSession;
                    break;
                case MeterCategoryFilter.Water:
                    searchQuery = from MeterSession in searchQuery where MeterSession.MeterCategory.Equals(MeterCategoryType.Water) select MeterSession;
                    break;
                case MeterCategoryFilter.Thermal:
                    searchQuery = from MeterSession in searchQuery where MeterSession.MeterCategory.Equals(MeterCategoryType.Thermal) select MeterSession;
                    break;
                case MeterCategoryFilter.Unset:
                    searchQuery = from MeterSession in searchQuery where MeterSession.MeterCategory.Equals(MeterCategoryType.Unset) select MeterSession;
                    break;
                case MeterCategoryFilter.None:
                    break;
                default:
                    throw new InvalidOperationException(string.Format("Unknown filter type {0}", categoryField));
            }
        }
    }
}
