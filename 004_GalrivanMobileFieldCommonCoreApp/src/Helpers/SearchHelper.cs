/*
 * Narrows lists of meter-session proxies by a text search against one chosen field or all of them.
 * It either composes a LINQ filter onto a caller's query or tests a single item. Matching is a
 * case-insensitive substring test done by lower-casing both sides, so "MAIN" finds "12 Main St".
 * The two SetSearchFilter overloads differ only in which enum picks the field, and the alerts one
 * also searches ListOfAlerts. MatchesSearch repeats the meter-session overload's rules for one
 * item at a time, for callers that test items individually instead of building a query.
 */
using System.Collections.Generic;
using System.Linq;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public static class SearchHelper
    {
        /// <summary>
        /// Sets search filter depending on specific search conditions
        /// </summary>
        /// <param name="searchField">search field</param>
        /// <param name="searchString">search string</param>
        public static void SetSearchFilter (MeterSessionSearchFields searchField, 
                                            string searchString,
                                            ref IEnumerable<MeterSessionInfoProxy> searchQuery)
        {
            // A null, empty or whitespace search leaves searchQuery untouched, so the caller keeps
            // the sequence it passed in.
            if (!string.IsNullOrWhiteSpace(searchString))
            {
                switch (searchField)
                {
                    // None, like any enum value without a case in this switch, keeps the query as
                    // it is.
                    case MeterSessionSearchFields.None:
                        break;

                    case MeterSessionSearchFields.All:
                        // Where is deferred: the new query wraps the old one and runs nothing
                        // until enumerated. Because searchQuery is passed by ref, the caller's
                        // variable now holds the narrowed query. Calling again with another field
                        // stacks a second filter, so an item must then pass both.
                        searchQuery = searchQuery.Where((meterSession) =>
                        {
                            // An item missing any of the three text fields is dropped even when
                            // another field would match. For example, a null FullName hides a
                            // meter whose address contains the search.
                            if (meterSession.FullAddress == null || meterSession.FullName == null || meterSession.MeterNumber == null)
                            {
                                return false;
                            }
                            else
                                return meterSession.FullAddress.ToLower().Contains(searchString.ToLower()) ||
                                    meterSession.FullName.ToLower().Contains(searchString.ToLower()) ||
                                    meterSession.MeterNumber.ToLower().Contains(searchString.ToLower()) ||
                                    meterSession.EndpointId.ToString().ToLower().Contains(searchString.ToLower());
                                    
                        });
                        break;
                   case MeterSessionSearchFields.CustomerAddress:
                        searchQuery = searchQuery.Where((meterSession) =>
                        {
                            // A null address counts as no match rather than being lower-cased, so
                            // items without one simply drop out.
                            return meterSession.FullAddress != null ? meterSession.FullAddress.ToLower().Contains(searchString.ToLower()) : false;
                        });
                        break;

                    case MeterSessionSearchFields.CustomerName:
                        searchQuery = searchQuery.Where((meterSession) =>
                        {
                            return meterSession.FullName != null ? meterSession.FullName.ToLower().Contains(searchString.ToLower()) : false;
                        });
                        break;

                    case MeterSessionSearchFields.MeterNumber:
                        searchQuery = searchQuery.Where((meterSession) =>
                        {
                            return meterSession.MeterNumber != null ? meterSession.MeterNumber.ToLower().Contains(searchString.ToLower()) : false;
                        });
                        break;

                    // The id is searched as its decimal text, so "12" matches endpoint 51234.
                    // Items with EndpointId 0 are skipped here, while the All case above has no
                    // such check, so a search of "0" can match them there but not here.
                    case MeterSessionSearchFields.EndpointID:
                        searchQuery = searchQuery.Where((meterSession) =>
                        {
                            if (meterSession.EndpointId == 0)
                            {
                                return false;
                            }
                            else
                                return meterSession.EndpointId.ToString().ToLower().Contains(searchString.ToLower());
                        });
                        break;
                }
            }
        }

        /// <summary>
        /// Sets search filter for alerts screens depending on specific search conditions
        /// </summary>
        /// <param name="searchField">search field</param>
        /// <param name="searchString">search string</param>
        public static void SetSearchFilter(AlertsSearchFields searchField,
                                            string searchString,
                                            ref IEnumerable<MeterSessionInfoProxy> searchQuery)
        {
            // The same blank-search rule as the meter-session overload applies. Field values with
            // no case below also leave the query unchanged.
            if (!string.IsNullOrWhiteSpace(searchString))
            {
                switch (searchField)
                {
                    case AlertsSearchFields.None:
                        break;

                    case AlertsSearchFields.All:
                        searchQuery = searchQuery.Where((meterSession) =>
                        {
                            // Besides the three fields checked in the meter-session overload, this
                            // all-fields filter also needs ListOfAlerts to be non-null. A session
                            // with no alert text therefore never appears in an All search on the
                            // alerts screen.
                            if (meterSession.FullAddress == null || meterSession.FullName == null || meterSession.MeterNumber == null || meterSession.ListOfAlerts == null)
                            {
                                return false;
                            }
                            else
                                return meterSession.FullAddress.ToLower().Contains(searchString.ToLower()) ||
                                    meterSession.FullName.ToLower().Contains(searchString.ToLower()) ||
                                    meterSession.MeterNumber.ToLower().Contains(searchString.ToLower()) ||
                                    meterSession.EndpointId.ToString().ToLower().Contains(searchString.ToLower()) ||
                                    meterSession.ListOfAlerts.ToLower().Contains(searchString.ToLower());

                        });
                        break;

                    case AlertsSearchFields.Alerts:
                        searchQuery = searchQuery.Where((meterSession) =>
                        {
                            // ListOfAlerts is tested as one string, so the term is found anywhere
                            // inside its text, and a null list is no match.
                            return meterSession.ListOfAlerts != null ? meterSession.ListOfAlerts.ToLower().Contains(searchString.ToLower()) : false;
                        });
                        break;

                    case AlertsSearchFields.CustomerAddress:
                        searchQuery = searchQuery.Where((meterSession) =>
                        {
                            return meterSession.FullAddress != null ? meterSession.FullAddress.ToLower().Contains(searchString.ToLower()) : false;
                        });
                        break;

                    case AlertsSearchFields.CustomerName:
                        searchQuery = searchQuery.Where((meterSession) =>
                        {
                            return meterSession.FullName != null ? meterSession.FullName.ToLower().Contains(searchString.ToLower()) : false;
                        });
                        break;

                    case AlertsSearchFields.MeterNumber:
                        searchQuery = searchQuery.Where((meterSession) =>
                        {
                            return meterSession.MeterNumber != null ? meterSession.MeterNumber.ToLower().Contains(searchString.ToLower()) : false;
                        });
                        break;

                    case AlertsSearchFields.EndpointID:
                        searchQuery = searchQuery.Where((meterSession) =>
                        {
                            // The same zero-id exclusion as the meter-session endpoint filter
                            // applies, so both screens treat an id of 0 as having nothing to
                            // search.
                            if (meterSession.EndpointId == 0)
                            {
                                return false;
                            }
                            else
                                return meterSession.EndpointId.ToString().ToLower().Contains(searchString.ToLower());
                        });
                        break;
                }
            }
        }

        /// <summary>
        /// Applies a filter checked against the supplied search criteria.
        /// </summary>
        /// <param name="meterSession">MeterSession to which the search criteria will be applied</param>
        /// <param name="searchField">field to search against</param>
        /// <param name="searchString">string to search for</param>
        /// <returns>true if search criteria specified is met</returns>
        public static bool MatchesSearch(MeterSessionInfoProxy meterSession, MeterSessionSearchFields searchField, string searchString)
        {
            // A blank search or the None field returns true; a null field, or an endpoint id of 0,
            // does not match, as in SetSearchFilter.
            if (!string.IsNullOrWhiteSpace(searchString))
            {
                // Unlike SetSearchFilter, this switch has no None case. None and any other
                // unlisted value fall through to the final return true.
                switch (searchField)
                {
                    case MeterSessionSearchFields.All:
                        // This follows the All filter: the item matches only if all three text
                        // fields are present and one of them, or the endpoint id text, contains
                        // the search.
                        if (meterSession.FullAddress != null && meterSession.FullName != null && meterSession.MeterNumber != null)
                        {
                            return meterSession.FullAddress.ToLower().Contains(searchString.ToLower()) || 
                                meterSession.FullName.ToLower().Contains(searchString.ToLower()) || 
                                meterSession.MeterNumber.ToLower().Contains(searchString.ToLower()) ||
                                meterSession.EndpointId.ToString().ToLower().Contains(searchString.ToLower());
                        }

                        return false;

                    case MeterSessionSearchFields.CustomerAddress:
                        if (meterSession.FullAddress != null)
                        {
                            return meterSession.FullAddress.ToLower().Contains(searchString.ToLower());
                        }

                        return false;

                    case MeterSessionSearchFields.CustomerName:
                        if (meterSession.FullName != null)
                        {
                            return meterSession.FullName.ToLower().Contains(searchString.ToLower());
                        }

                        return false;

                    case MeterSessionSearchFields.MeterNumber:
                        if (meterSession.MeterNumber != null)
                        {
                            return meterSession.MeterNumber.ToLower().Contains(searchString.ToLower());
                        }

                        return false;

                    case MeterSessionSearchFields.EndpointID:
                        // An id of 0 never matches here, while the All case above still tests its
                        // text "0".
                        if (meterSession.EndpointId != 0)
                        {
                            return meterSession.EndpointId.ToString().ToLower().Contains(searchString.ToLower());
                        }

                        return false;
                }
            }

            // This is reached for a blank search or an unhandled field, so the item counts as a
            // match and nothing is hidden, just as SetSearchFilter leaves the query unfiltered in
            // those cases.
            return true;
        }
    }
}
