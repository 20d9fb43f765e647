/*
 * Declares the server sync contract: database initialization with an optional schema update,
 * filling tables from an empty database, a heartbeat that sends GPS breadcrumbs, pushing all or
 * selected data, automatic, user and manual synchronization returning SynchronizeResponse, log
 * upload, abort and license setup. RoutesLoaded is an event with no arguments, and the controller
 * is disposable.
 */
using Galrivan.Mobile.Common.DataStructures;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IServerCommunicationController : IDisposable
    {
        Task UpdateTablesFromEmptyDatabase();

        Task<bool> InitializeDatabase(bool updateSchema);

        double ValidPeriod { get; }

        /// <summary>
        /// A settable flag. The calls on ILicenseCheck receive this controller as a parameter.
        /// </summary>
        bool FromLicenseExpiryCheck { get; set; }

        event Action RoutesLoaded;

        Task<bool> Heartbeat(IRepository repository, List<Galrivan.Mobile.Common.Data.GpsBreadcrumb> gpsHistory);

        Task<bool> PushDataAsync();

        Task<SynchronizeResponse> PushSelectedDataAsync(List<RouteBaseInfo> routesSelected, bool downloadAllWithManual);

        Task<SynchronizeResponse> SynchronizeDataAsync(String deviceId, bool deleteRoutes);

        Task<SynchronizeResponse> SynchronizeUserData();

        Task<SynchronizeResponse> ManuallySynchronizeDataAsync(string deviceId, bool deleteRoutes, List<CommSessionInfo> listOfRoutes, List<RouteBaseInfo> listOfUnprocessedRoutes);

        Task<bool> UploadLogFiles(IRepository repository);

        void Abort();

        IDatabaseManager DatabaseManager { get; }

        Task<bool> InitializeLicenseInformation();
    }
}
