using System.Collections.Generic;
using System.Linq;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Whether a meter session passes a meter list filter: its routes, read status, meter category
    /// and read method. The search text is checked apart, by SearchHelper.
    /// </summary>
    public static class FilterHelper
    {
        public static bool MatchesFilter(MeterSessionInfoProxy item, Filter filter)
        {
            if (filter == null)
            {
                return true;
            }
            return MatchesRoutes(item, filter) && MatchesStatus(item, filter.MeterStatus) &&
                MatchesMeterCategory(item, filter.MeterCategory) && MatchesReadMethod(item, filter.ReadMethod);
        }

        /// <summary>
        /// All routes when SelectedAll is set or no route list is kept, else the routes listed.
        /// </summary>
        private static bool MatchesRoutes(MeterSessionInfoProxy item, Filter filter)
        {
            return filter.SelectedAll || filter.SelectedRoutesList == null || filter.SelectedRoutesList.Contains(item.RouteId);
        }

        /// <summary>
        /// The status groups of the repository's meter session query (Done is read or skipped, No
        /// Read is missed or skipped); Alert takes the sessions with a tamper or an alert, Not
        /// Mapped those without a location. Any other status keeps every session.
        /// </summary>
        private static bool MatchesStatus(MeterSessionInfoProxy item, StatusType status)
        {
            switch (status)
            {
                case StatusType.Done:
                    return item.ReadStatus == MeterReadStatus.Read || item.ReadStatus == MeterReadStatus.Skipped;
                case StatusType.Missed:
                    return item.ReadStatus == MeterReadStatus.Missed;
                case StatusType.Skipped:
                    return item.ReadStatus == MeterReadStatus.Skipped;
                case StatusType.No_Read:
                    return item.ReadStatus == MeterReadStatus.Missed || item.ReadStatus == MeterReadStatus.Skipped;
                case StatusType.Alert:
                    return item.HasTamper || !string.IsNullOrEmpty(item.ListOfAlerts);
                case StatusType.Incoming:
                    return item.ReadStatus != MeterReadStatus.Missed && (item.ReadMethod == ReadMethod.WalkBy || item.ReadMethod == ReadMethod.DriveBy);
                case StatusType.Not_Mapped:
                    return item.Latitude == 0 && item.Longitude == 0;
                default:
                    return true;
            }
        }

        private static bool MatchesMeterCategory(MeterSessionInfoProxy item, MeterCategoryFilter meterCategory)
        {
            if (meterCategory == MeterCategoryFilter.All || meterCategory == MeterCategoryFilter.None)
            {
                return true;
            }
            IEnumerable<MeterSessionInfoProxy> query = new[] { item };
            MeterCategoryHelper.MeterCategorySearchFilter(meterCategory, ref query);
            return query.Any();
        }

        /// <summary>
        /// Elster keeps the sessions read over the radio (walk-by and drive-by).
        /// </summary>
        private static bool MatchesReadMethod(MeterSessionInfoProxy item, ReadMethodFilter readMethod)
        {
            if (readMethod == ReadMethodFilter.Elster)
            {
                return item.ReadMethod == ReadMethod.WalkBy || item.ReadMethod == ReadMethod.DriveBy;
            }
            return true;
        }
    }
}
