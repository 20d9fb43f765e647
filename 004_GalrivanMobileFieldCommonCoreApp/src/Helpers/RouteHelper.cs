/*
 * Keeps one route as Model and works out its progress counters from that route's meter sessions
 * and advanced AMR requests. GetData and Initialize read the sessions and requests from the
 * repository themselves. LoadActiveRouteDetails and LoadAllRouteDetails take lists that are
 * already loaded. Every path ends in UpdateRouteDetails, which overwrites all the counters on
 * Model and then calls RefreshProgress. Callers must set Model before any path runs, because every
 * filter compares RouteId with Model.Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// One active route (Model) and its progress: the session counts of the route, in all and by
    /// read method, and the counts of its advanced AMR requests, worked out from its meter
    /// sessions.
    /// </summary>
    public class RouteHelper : IRouteHelper
    {
        private readonly IRepository m_Repository;

        public RouteHelper(IRepository repository, Route route)
        {
            m_Repository = repository;
            Model = route;
        }

        public Route Model { get; private set; }

        /// <summary>
        /// The route's sessions and advanced AMR requests, read again from the repository.
        /// </summary>
        public Task GetData()
        {
            // This is a synchronous repository read, so the method returns an already-completed
            // task. Only Model.Id is passed as a route filter, and every status is included.
            var meterSessionProxies = m_Repository.GetMeterSessionInfoProxies<MeterSessionInfoProxy>(StatusType.All, MeterSessionSearchFields.All,
                SortType.RouteSequence, string.Empty, new[] { Model.Id });
            UpdateRouteDetails(meterSessionProxies, m_Repository.GetMeterSessionAdvancedAMRs());
            return Task.CompletedTask;
        }

        public async Task Initialize(Route route)
        {
            // Model is replaced before the route is initialised, so GetData reads the sessions of
            // the new route.
            Model = route;
            await route.Initialize();
            await GetData();
        }

        public void LoadActiveRouteDetails(IEnumerable<MeterSessionInfoProxy> meterSessionProxies, IEnumerable<MeterSessionAdvancedAMR> meterSessionAdvancedAMRs, bool loadMeterSession)
        {
            // This filter is repeated later in UpdateRouteDetails, so passing sessions from other
            // routes is harmless on either path.
            LoadAllRouteDetails(meterSessionProxies.Where(item => item.RouteId == Model.Id), meterSessionAdvancedAMRs.Where(item => item.RouteId == Model.Id), loadMeterSession);
        }

        /// <summary>
        /// loadMeterSession reads each session's record now rather than when it is first shown.
        /// </summary>
        public void LoadAllRouteDetails(IEnumerable<MeterSessionInfoProxy> meterSessionProxies, IEnumerable<MeterSessionAdvancedAMR> meterSessionAdvancedAMRs, bool loadMeterSession)
        {
            // The list is built once, so a lazy source is enumerated only once, even when the
            // sessions are touched first.
            var sessions = meterSessionProxies.ToList();
            if (loadMeterSession)
            {
                foreach (var item in sessions)
                {
                    // The discard only triggers the MeterSession getter, so the record is fetched
                    // now, while the counting below uses only proxy fields.
                    _ = item.MeterSession;
                }
            }
            UpdateRouteDetails(sessions, meterSessionAdvancedAMRs);
        }

        public void UpdateRouteDetails(IEnumerable<MeterSessionInfoProxy> meterSessionProxies, IEnumerable<MeterSessionAdvancedAMR> meterSessionAdvancedAMRs)
        {
            // Sessions of other routes are dropped here, even when the caller filtered already.
            var sessions = meterSessionProxies.Where(item => item.RouteId == Model.Id).ToList();
            var route = Model;

            route.TotalMeterSessionCount = sessions.Count;
            route.ReadMeterSessionCount = sessions.Count(item => item.ReadStatus == MeterReadStatus.Read);
            route.SkippedMeterSessionCount = sessions.Count(item => item.ReadStatus == MeterReadStatus.Skipped);
            route.MissedMeterSessionCount = sessions.Count(item => item.ReadStatus == MeterReadStatus.Missed);
            // Missed sessions are not counted as processed. Example: 10 sessions, with 6 Read, 2
            // Skipped, 1 Missed and 1 in another status, give Processed 8. Only the Total counter
            // includes the session in the other status.
            route.ProcessedMeterSessionCount = route.ReadMeterSessionCount + route.SkippedMeterSessionCount;

            // Walk-by and drive-by reads are added together into one radio group. Sessions whose
            // read method falls in no group below add only to the route totals.
            var radio = Count(sessions, ReadMethod.WalkBy, ReadMethod.DriveBy);
            route.TotalRadioCount = radio.Total;
            route.RadioReadCount = radio.Read;
            route.SkippedRadioCount = radio.Skipped;
            route.MissedRadioCount = radio.Missed;

            var keyed = Count(sessions, ReadMethod.Manual);
            route.TotalKeyedCount = keyed.Total;
            route.KeyedReadCount = keyed.Read;
            route.SkippedKeyedCount = keyed.Skipped;
            route.MissedKeyedCount = keyed.Missed;

            var wand = Count(sessions, ReadMethod.ScannedRemote);
            route.TotalWandCount = wand.Total;
            route.WandReadCount = wand.Read;
            route.SkippedWandCount = wand.Skipped;
            route.MissedWandCount = wand.Missed;

            // Optical and OpticalTOU reads share one optical group.
            var optical = Count(sessions, ReadMethod.Optical, ReadMethod.OpticalTOU);
            route.TotalOpticalCount = optical.Total;
            route.OpticalReadCount = optical.Read;
            route.SkippedOpticalCount = optical.Skipped;
            route.MissedOpticalCount = optical.Missed;

            // A request counts as read once its endpoint has answered it.
            var requests = meterSessionAdvancedAMRs.Where(item => item.RouteId == Model.Id).ToList();
            route.TotalAAMRCount = requests.Count;
            route.AAMRReadCount = requests.Count(item => item.ResponseCommandType != AdvancedAMRCommandIdType.NoResponse);
            // Every request without a response counts as missed. Example: 5 requests, 3 of them
            // answered, give Read 3 and Missed 2.
            route.MissedAAMRCount = route.TotalAAMRCount - route.AAMRReadCount;

            // This runs last, so the progress is derived from counters that are already updated.
            route.RefreshProgress();
        }

        /// <summary>
        /// Filters once by read method, then counts the Read, Skipped and Missed statuses within
        /// that subset. Total can be larger than the sum of the other three counts.
        /// </summary>
        private static (int Total, int Read, int Skipped, int Missed) Count(List<MeterSessionInfoProxy> sessions, params ReadMethod[] readMethods)
        {
            var ofMethod = sessions.Where(item => readMethods.Contains(item.ReadMethod)).ToList();
            return (ofMethod.Count, ofMethod.Count(item => item.ReadStatus == MeterReadStatus.Read),
                ofMethod.Count(item => item.ReadStatus == MeterReadStatus.Skipped), ofMethod.Count(item => item.ReadStatus == MeterReadStatus.Missed));
        }
    }
}
