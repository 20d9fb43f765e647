/*
 * Wraps an IDatabaseManager with typed reads, inserts, updates, deletes and raw SQL counts for
 * routes, customers, meters, meter sessions, surveys, reads, photos, statistics and configuration
 * tables. Most methods take the shared lockObject before calling the manager, so calls from
 * different threads run one at a time. The same lock object is handed to the lazily created
 * endpoint buffer. Beyond thin pass-through calls, the class builds the filtered
 * MeterSessionInfoProxy query and wraps entities in view models that get this repository back. It
 * also purges manually deleted routes once their retention period has passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Extensions;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Repository
{
    /// <summary>
    /// Implements IRepository by delegating storage work to the injected database manager. Most of
    /// the other injected services are held only so they can be passed into the view models this
    /// class creates.
    /// </summary>
    public class DataRepository : IRepository
    {
        /// <summary>
        /// Navigation, telemetry, dialogs, survey helper and control factory are used only when
        /// constructing view models. m_AppSettings is used there too, and also supplies the
        /// endpoint buffer's user name.
        /// </summary>
        readonly ITelemetryManager m_TelemetryManager;
        readonly IMobileNavigationService m_NavigationService;
        readonly IAppSettings m_AppSettings;
        readonly IDialogs m_Dialogs;
        readonly ISurveyHelper m_SurveyHelper;
        readonly IViewControlFactory m_ViewControlFactory;
        /// <summary>
        /// Every data call goes through this manager. Only GetUser and GetUserById check it for
        /// null and return null early; the other methods use it directly.
        /// </summary>
        readonly IDatabaseManager m_DatabaseManager;

        /// <summary>
        /// Monitor lock shared by most methods and by the EndpointBuffer. A C# lock is re-entrant
        /// on the same thread, so a method already holding it can call another locking method here
        /// without deadlocking.
        /// </summary>
        object lockObject;

        #region Properties

        /// <summary>
        /// Backing field for the lazily built buffer. It stays null until the EndpointBuffer
        /// property is first read.
        /// </summary>
        private EndpointBuffer m_EndpointBuffer = null;
        /// <summary>
        /// A cache of endpoints used when looking up by MeterNumber
        /// </summary>
        /// <value>The endpoint buffer.</value>
        public IEndpointBuffer EndpointBuffer
        {
            get
            {
                // The buffer is created once, on first access. Later reads return that same
                // instance even if the DataCollector row changes afterwards.
                if (m_EndpointBuffer == null)
                {
                    // The buffer receives lockObject, so its own database work is serialized with
                    // this repository's calls.
                    m_EndpointBuffer = new EndpointBuffer(m_DatabaseManager, lockObject);

                    // Get some info off the DataCollector and account for any null data
                    var dc = GetDataCollectorInfo();
                    // GetDataCollectorInfo uses SingleOrDefault, so it yields null when no
                    // DataCollector row exists and throws when there is more than one. With no
                    // row, the market-type flags and UserName keep whatever defaults
                    // EndpointBuffer gives them.
                    if (dc != null)
                    {
                        // Copies the collector's four market-type settings (electric, gas, other,
                        // water) onto the buffer.
                        m_EndpointBuffer.CollectElectric = dc.CollElectricMarketTypeEndpoints;
                        m_EndpointBuffer.CollectGas = dc.CollGasMarketTypeEndpoints;
                        m_EndpointBuffer.CollectOther = dc.CollOtherMarketTypeEndpoints;
                        m_EndpointBuffer.CollectWater = dc.CollWaterMarketTypeEndpoints;
                        // The user name is copied only inside this branch, so it is not set when
                        // there is no DataCollector row.
                        m_EndpointBuffer.UserName = m_AppSettings.UserName;
                    }

                }

                return m_EndpointBuffer;
            }
        }

        /// <summary>
        /// Settable dependency that is passed into each MeterSessionViewModel when it is created.
        /// If it has not been assigned before GetMeterSession runs, the view model receives null.
        /// </summary>
        public IRouteStatisticsManager RouteStatsManager { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the injected services and creates the lock object. No database access happens
        /// here, and the endpoint buffer is not built until first requested.
        /// </summary>
        public DataRepository(IDatabaseManager databaseManager, IMobileNavigationService navigationService, ITelemetryManager telemetryManager, IAppSettings appSettings, IDialogs dialog, ISurveyHelper surveyHelper, IViewControlFactory controlFactory)
        {
            m_DatabaseManager = databaseManager;
            m_NavigationService = navigationService;
            m_TelemetryManager = telemetryManager;
            m_AppSettings = appSettings;
            m_Dialogs = dialog;
            m_SurveyHelper = surveyHelper;
            m_ViewControlFactory = controlFactory;
            lockObject = new object();
        }

        #endregion

        #region Database Access

        /// <summary>
        /// Generic pass-through for any enumerable of entities. runInTransaction defaults to true
        /// and is forwarded unchanged; the returned count is whatever the manager reports.
        /// </summary>
        public int InsertAll(System.Collections.IEnumerable objects, bool runInTransaction = true)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.InsertAll(objects, runInTransaction);
            }
        }

        /// <summary>
        /// Single-object insert and update return the manager's result directly, under the shared
        /// lock.
        /// </summary>
        public int Insert(object obj)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Insert(obj);
            }
        }

        public int Update(object obj)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Update(obj);
            }
        }

        /// <summary>
        /// Deletes every row of T that matches the predicate. The expression tree is handed to the
        /// manager, which decides how to translate it.
        /// </summary>
        public int Delete<T>(Expression<Func<T, bool>> predExpr) where T : new()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Delete<T>(predExpr);
            }
        }


        /// <summary>
        /// Returns the manager's list of T rows matching the predicate. The typed wrappers further
        /// down are mostly this call with a fixed predicate.
        /// </summary>
        public List<T> GetWhere<T>(Expression<Func<T, bool>> predExpr) where T : new()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<T>(predExpr);
            }
        }

        public T Get<T>(object pk) where T : new()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Get<T>(pk);
            }
        }

        /// <summary>
        /// Loads every row of T. Callers that filter afterwards, such as GetRoutes, do so in
        /// memory.
        /// </summary>
        public List<T> GetAll<T>() where T : new()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<T>();
            }
        }

        #endregion

        #region Data Rules 

        /// <summary>
        /// Returns every photo whose MeterId equals the given id.
        /// </summary>
        public List<Photo> GetMeterPhotos(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<Photo>(item => item.MeterId == meterId);
            }
        }

        /// <summary>
        /// Counts a meter's photos whose Description equals the given text exactly. Both conditions
        /// must hold for a row to count.
        /// </summary>
        public int GetMeterPhotoCountByDescription(string meterId, string description)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount<Photo>(item => item.MeterId == meterId && item.Description == description);
            }
        }

        /// <summary>
        /// True when at least one photo row exists for the meter.
        /// </summary>
        public bool MeterHasPhotos(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount<Photo>(item => item.MeterId == meterId) > 0;
            }
        }

        /// <summary>
        /// True for any MeterSurveyInfo on the meter, whatever its display indicator, result or
        /// response.
        /// </summary>
        public bool MeterHasSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Any<MeterSurveyInfo>(item => item.MeterId == meterId);
            }
        }

        /// <summary>
        /// Tests only the meter and the before-read display indicator. Compare
        /// HasBeforeMeterReadSurveys, which also requires the survey to be unprocessed and
        /// unanswered.
        /// </summary>
        public bool MeterHasBeforeSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Any<MeterSurveyInfo>(item => item.MeterId == meterId
                    && item.SurveyDisplayInd == SurveyDisplayInd.BASE_ON_MREAD_AND_BEFORE);
            }
        }

        /// <summary>
        /// Tests only the meter and the after-read display indicator. The result and response
        /// fields are not examined.
        /// </summary>
        public bool MeterHasAfterSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Any<MeterSurveyInfo>(item => item.MeterId == meterId
                     && item.SurveyDisplayInd == SurveyDisplayInd.BASE_ON_MREAD_AND_AFTER);


            }
        }

        /// <summary>
        /// Matches user names ignoring case, after loading every User row into memory.
        /// SingleOrDefault gives null for no match and throws if two users share the name ignoring
        /// case.
        /// </summary>
        public User GetUser(string userName)
        {
            // Returns null instead of querying when no database manager was injected.
            if (m_DatabaseManager == null)
            {
                return null;
            }

            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<User>().Where(x => x.UserName.Equals(userName, StringComparison.OrdinalIgnoreCase)).SingleOrDefault();
            }
        }

        /// <summary>
        /// Accepts any GUID text that Guid.Parse understands. It matches CloudUserID stored either
        /// in hyphenated "D" form or as 32 bare hex digits in "N" form, ignoring case. Input that
        /// is not a GUID makes Guid.Parse throw FormatException, and a null id throws
        /// ArgumentNullException.
        /// </summary>
        public User GetUserById(string id)
        {
            if (m_DatabaseManager == null)
            {
                return null;
            }

            lock (lockObject)
            {
                // Both canonical forms are built from the same parsed value. Braced or upper-case
                // input is therefore normalized before comparison against either stored layout.
                string idAsGuid = Guid.Parse(id).ToString("D");
                string idAsNumber = Guid.Parse(id).ToString("N");
                return m_DatabaseManager.GetAll<User>().Where(x => x.CloudUserID.Equals(idAsNumber, StringComparison.OrdinalIgnoreCase) || x.CloudUserID.Equals(idAsGuid, StringComparison.OrdinalIgnoreCase)).SingleOrDefault();
            }
        }

        /// <summary>
        /// Preferences are selected by exact UserId equality.
        /// </summary>
        public List<UserPreference> GetUserPreferences(string userId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<UserPreference>(item => item.UserId == userId);
            }
        }

        public List<InstructionLocationCode> GetInstructionLocationCodes()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<InstructionLocationCode>();
            }
        }

        /// <summary>
        /// Loads every skip code. Instruction location codes and skip codes are plain full-table
        /// reads with no filtering.
        /// </summary>
        public List<SkipCode> GetSkipCodes()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<SkipCode>();
            }
        }

        /// <summary>
        /// Not cached: each read of this property runs a new GetAll query and returns a new list.
        /// The same holds for AllSurveyResponseCodes and AllSurveys.
        /// </summary>
        public List<SurveyCode> AllSurveyCodes
        {
            get
            {
                lock (lockObject)
                {
                    return m_DatabaseManager.GetAll<SurveyCode>();
                }
            }
        }

        public List<SurveyResponseCode> AllSurveyResponseCodes
        {
            get
            {
                lock (lockObject)
                {
                    return m_DatabaseManager.GetAll<SurveyResponseCode>();
                }
            }
        }

        /// <summary>
        /// Counts a meter's before-read surveys that are still NotProcessed and have both the coded
        /// response and the free-form response null or empty. Once either field holds an answer,
        /// the survey no longer counts.
        /// </summary>
        public bool HasBeforeMeterReadSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount<MeterSurveyInfo>(item => item.MeterId == meterId
                    && item.SurveyDisplayInd == SurveyDisplayInd.BASE_ON_MREAD_AND_BEFORE
                    && item.SurveyResult == SurveyResult.NotProcessed
                    && (item.SurveyResponse == null || item.SurveyResponse == "")
                    && (item.SurveyFreeformResponse == null || item.SurveyFreeformResponse == "")) > 0;

            }
        }

        /// <summary>
        /// Counts after-read surveys still NotProcessed. The response fields are not checked, so a
        /// stored but unprocessed answer still counts.
        /// </summary>
        public bool HasAfterMeterReadSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount<MeterSurveyInfo>(item => item.MeterId == meterId &&
                    (item.SurveyDisplayInd == SurveyDisplayInd.BASE_ON_MREAD_AND_AFTER)
                    && item.SurveyResult == SurveyResult.NotProcessed)
                    > 0;
            }
        }

        /// <summary>
        /// Same test as MeterHasSurveys, written as a count greater than zero instead of Any.
        /// </summary>
        public bool HasAnyMeterSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount<MeterSurveyInfo>(item => item.MeterId == meterId) > 0;
            }
        }


        /// <summary>
        /// Route-startup surveys are matched by RouteId rather than MeterId, because they belong to
        /// the route as a whole.
        /// </summary>
        public bool HasRouteStartupSurveys(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount<MeterSurveyInfo>(item => item.RouteId == routeId &&
                    item.SurveyDisplayInd == SurveyDisplayInd.BASE_ON_ROUTE_STARTUP) > 0;
            }
        }

        /// <summary>
        /// Counts surveys the meter shows when read entry fails validation.
        /// </summary>
        public bool HasOnFailedValidationSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount<MeterSurveyInfo>(item => item.MeterId == meterId &&
                    item.SurveyDisplayInd == SurveyDisplayInd.DISPLAY_ON_READ_ENTRY_FAILURE) > 0;
            }
        }

        /// <summary>
        /// The trailing ToList copies the manager's list, so callers receive a separate list
        /// instance. The survey list methods that follow do the same.
        /// </summary>
        public List<MeterSurveyInfo> GetRouteStartUpSurveys(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSurveyInfo>(item => item.SurveyDisplayInd == SurveyDisplayInd.BASE_ON_ROUTE_STARTUP && item.RouteId == routeId).ToList<MeterSurveyInfo>();
            }
        }

        public List<MeterSurveyInfo> GetAllMeterSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSurveyInfo>(item => item.MeterId == meterId).ToList<MeterSurveyInfo>();
            }
        }

        public List<MeterSurveyInfo> GetBeforeMeterReadSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSurveyInfo>(item => item.SurveyDisplayInd == SurveyDisplayInd.BASE_ON_MREAD_AND_BEFORE && item.MeterId == meterId).ToList<MeterSurveyInfo>();
            }
        }

        public List<MeterSurveyInfo> GetAfterMeterReadSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSurveyInfo>(item => item.SurveyDisplayInd == SurveyDisplayInd.BASE_ON_MREAD_AND_AFTER && item.MeterId == meterId).ToList<MeterSurveyInfo>();
            }
        }

        public List<MeterSurveyInfo> GetOnReadValidationFailSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSurveyInfo>(item => item.SurveyDisplayInd == SurveyDisplayInd.DISPLAY_ON_READ_ENTRY_FAILURE && item.MeterId == meterId).ToList<MeterSurveyInfo>();
            }
        }

        /// <summary>
        /// SingleOrDefault gives null when no code has this survey type and throws if several do.
        /// </summary>
        public SurveyCode GetSurveyCodeBySurveyType(SurveyType surveyType)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<SurveyCode>(item => item.SurveyType == surveyType).SingleOrDefault<SurveyCode>();
            }
        }

        /// <summary>
        /// Returns response codes only for free-form survey codes of Survey1 or Survey2. The list
        /// is chosen through the matching ValidForSurvey1 or ValidForSurvey2 flag. Every other
        /// answer type or survey type returns null rather than an empty list, and a null surveyCode
        /// throws when TypeOfAnswer is read.
        /// </summary>
        public List<SurveyResponseCode> GetSurveyCodeResponseList(SurveyCode surveyCode)
        {
            lock (lockObject)
            {
                // NOTE: BooleanReturn was not used in version 1.0 and is deprecated. Do not validate.
                // No other SurveyAnswerType is currently supported.
                if (surveyCode.TypeOfAnswer == SurveyAnswerType.FreeformReturn)
                {
                    if (surveyCode.SurveyType == SurveyType.Survey1)
                    {
                        return m_DatabaseManager.GetWhere<SurveyResponseCode>(item => item.ValidForSurvey1 == true).ToList<SurveyResponseCode>();
                    }
                    else if (surveyCode.SurveyType == SurveyType.Survey2)
                    {
                        return m_DatabaseManager.GetWhere<SurveyResponseCode>(item => item.ValidForSurvey2 == true).ToList<SurveyResponseCode>();
                    }
                }
                // Reached for non-free-form codes and for free-form codes of any other survey
                // type.
                return null;
            }
        }

        public SurveyCode GetSurveyCode(MeterSurveyInfo surveyInfo)
        {
            lock (lockObject)
            {
                // Matches codes on the given info's TypeOfSurvey. FirstOrDefault tolerates
                // duplicate codes of one type, unlike GetSurveyCodeBySurveyType.
                return m_DatabaseManager.GetWhere<SurveyCode>(item => surveyInfo.TypeOfSurvey == item.SurveyType).FirstOrDefault();
            }
        }

        public List<MeterSurveyInfo> AllSurveys
        {
            get
            {
                lock (lockObject)
                {
                    return m_DatabaseManager.GetAll<MeterSurveyInfo>();
                }
            }
        }

        /// <summary>
        /// Same filter as GetAllMeterSurveys, but returns the manager's list without the extra
        /// ToList copy.
        /// </summary>
        public List<MeterSurveyInfo> GetMeterSurveyInfoByMeterId(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSurveyInfo>(item => item.MeterId == meterId);
            }
        }

        /// <summary>
        /// Lookup and configuration tables from here on are read whole, with no filtering.
        /// </summary>
        public List<TroubleCode> GetTroubleCodes()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<TroubleCode>();
            }
        }

        public List<EndpointTranslation> GetEndpointTranslations()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<EndpointTranslation>();
            }
        }

        public List<WandTranslation> GetWandTranslations()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<WandTranslation>();
            }
        }

        public List<ReadTypeCode> GetReadTypeCodes()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<ReadTypeCode>();
            }
        }

        public List<AutoCommSessionParameters> GetAutoCommSessionParameters()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<AutoCommSessionParameters>();
            }
        }

        public List<HandheldParameters> GetHandheldParameters()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<HandheldParameters>();
            }
        }

        public List<DataCollectorRole> GetDataCollectorRoles()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<DataCollectorRole>();
            }
        }

        public List<DataCollectorProfile> GetDataCollectorProfiles()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<DataCollectorProfile>();
            }
        }


        /// <summary>
        /// Expects at most one DataCollector row. The EndpointBuffer property depends on this when
        /// it copies collection settings.
        /// </summary>
        public DataCollector GetDataCollectorInfo()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<DataCollector>().SingleOrDefault();
            }
        }

        /// <summary>
        /// Customer insert and update discard the manager's return value, unlike the generic Insert
        /// and Update above.
        /// </summary>
        public void UpdateCustomer(Customer customer)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(customer);
            }
        }
        public void InsertCustomer(Customer customer)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(customer);
            }
        }

        public void UpdateSystemMessage(SystemMessage message)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(message);
            }
        }

        /// <summary>
        /// Returns every customer whose RouteId equals the given id, in the order the manager
        /// returns them.
        /// </summary>
        public List<Customer> GetCustomersByRoute(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<Customer>(item => item.RouteId == routeId);
            }
        }

        /// <summary>
        /// Raw SQL ordered by SequenceNumber with LIMIT 1, so the result is the lowest-sequence
        /// customer on the route. The null-conditional covers a null result list, and an empty
        /// result gives null.
        /// </summary>
        public Customer GetFirstUnprocessedCustomer(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Query<Customer>("SELECT * FROM Customer WHERE RouteId = ? ORDER BY SequenceNumber LIMIT 1", routeId)?.FirstOrDefault();
            }
        }

        /// <summary>
        /// Looks the session up by its primary key.
        /// </summary>
        public MeterSession GetMeterSessionByMeterSessionId(string id)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Get<MeterSession>(id);
            }
        }

        public List<MeterSession> GetMeterSessionsByMeterId(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSession>(item => item.MeterId == meterId);
            }
        }

        public List<MeterSession> GetMeterSessionsByRouteId(string routeId)
        {
            lock (lockObject)
            {
                //this can be a route or customer id passed
                return m_DatabaseManager.GetWhere<MeterSession>(item => item.RouteId == routeId);
            }
        }

        public List<MeterSessionAdvancedAMR> GetMeterSessionAdvancedAMRByMeterSessionId(string meterSessionId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSessionAdvancedAMR>(item => item.MeterSessionId == meterSessionId);
            }
        }

        public MeterSessionAdvancedAMR GetMeterSessionAdvancedAMR(string id)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Get<MeterSessionAdvancedAMR>(id);
            }
        }

        public List<MeterSessionAdvancedAMR> GetMeterSessionAdvancedAMRs()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<MeterSessionAdvancedAMR>();
            }
        }

        /// <summary>
        /// Counts an AAMR request as unread while its ResponseCommandType is still Empty. This
        /// applies across all routes.
        /// </summary>
        public List<MeterSessionAdvancedAMR> GetUnreadMeterSessionAdvancedAMRs()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSessionAdvancedAMR>(item => item.ResponseCommandType == AdvancedAMRResponseCommandType.Empty);
            }
        }

        /// <summary>
        /// Same unread test as above, restricted to one route.
        /// </summary>
        public List<MeterSessionAdvancedAMR> GetUnreadMeterSessionAdvancedAMRsByRouteId(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSessionAdvancedAMR>(item => item.RouteId == routeId && item.ResponseCommandType == AdvancedAMRResponseCommandType.Empty);
            }
        }

        public List<MeterSessionAdvancedAMR> GetMeterSessionAdvancedAMRsByRouteId(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSessionAdvancedAMR>(item => item.RouteId == routeId);
            }
        }

        /// <summary>
        /// Event logs, leak sensor outputs, valve status outputs and the result tables below each
        /// link to a session through MeterSessionId.
        /// </summary>
        public List<EndpointEventLog> GetEndpointEventLogsByMeterSessionId(string meterSessionId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<EndpointEventLog>(item => item.MeterSessionId == meterSessionId);
            }
        }

        public List<EndpointEventLog> GetEndpointEventLogs()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<EndpointEventLog>();
            }
        }

        public void InsertEndpointEventLog(EndpointEventLog endpointEventLog)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(endpointEventLog);
            }
        }

        /// <summary>
        /// List inserts go through InsertAll without passing runInTransaction, so the manager's own
        /// default applies.
        /// </summary>
        public void InsertEndpointEventLogs(List<EndpointEventLog> endpointEventLogs)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(endpointEventLogs);
            }
        }

        public void InsertMeterSession(MeterSession meterSession)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(meterSession);
            }
        }

        /// <summary>
        /// Deletes only the MeterSession row. Related OpticalRead and MeterSessionTOU rows have
        /// their own delete methods below and are not touched here.
        /// </summary>
        public void DeleteMeterSession(MeterSession meterSession)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Delete(meterSession);
            }
        }

        /// <summary>
        /// Bulk delete of every optical read belonging to one session.
        /// </summary>
        public void DeleteOpticalReadsByMeterSessionId(string meterSessionId)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Delete<OpticalRead>(u => u.MeterSessionId == meterSessionId);
            }
        }

        /// <summary>
        /// MeterSessionTOU rows are keyed by MeterSessionInputId.
        /// GetMeterSessionTOUsByMeterSessionId filters on the same column.
        /// </summary>
        public void DeleteMeterSessionTOUsByMeterSessionInputId(string meterSessionInputId)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Delete<MeterSessionTOU>(u => u.MeterSessionInputId == meterSessionInputId);
            }
        }

        public List<LeakSensorOutput> GetLeakSensorOutputsByMeterSessionId(string meterSessionId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<LeakSensorOutput>(item => item.MeterSessionId == meterSessionId);
            }
        }

        public List<LeakSensorOutput> GetLeakSensorOutputs()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<LeakSensorOutput>();
            }
        }

        public void InsertLeakSensorOutput(LeakSensorOutput leakSensorOutput)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(leakSensorOutput);
            }
        }

        public void InsertLeakSensorOutputs(List<LeakSensorOutput> leakSensorOutputs)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(leakSensorOutputs);
            }
        }

        /// <summary>
        /// The valve-status methods follow the same pattern as the leak-sensor ones: filter by
        /// session, read all, insert one, insert many.
        /// </summary>
        public List<GGRDValveStatusOutput> GetGGRDValveStatusOutputsByMeterSessionId(string meterSessionId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<GGRDValveStatusOutput>(item => item.MeterSessionId == meterSessionId);
            }
        }

        public List<GGRDValveStatusOutput> GetGGRDValveStatusOutputs()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<GGRDValveStatusOutput>();
            }
        }

        public void InsertGGRDValveStatusOutput(GGRDValveStatusOutput gGRDValveStatusOutput)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(gGRDValveStatusOutput);
            }
        }

        public void InsertGGRDValveStatusOutputs(List<GGRDValveStatusOutput> gGRDValveStatusOutputs)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(gGRDValveStatusOutputs);
            }
        }

        /// <summary>
        /// Demand, total-demand and TOU-demand results are stored in separate tables, each filtered
        /// here by MeterSessionId.
        /// </summary>
        public List<DemandResult> GetDemandResultsByMeterSessionId(string meterSessionId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<DemandResult>(item => item.MeterSessionId == meterSessionId);
            }
        }

        public List<DemandResult> GetDemandResults()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<DemandResult>();
            }
        }

        public List<TotalDemandResult> GetTotalDemandResultsByMeterSessionId(string meterSessionId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<TotalDemandResult>(item => item.MeterSessionId == meterSessionId);
            }
        }

        public List<TOUDemandResult> GetTOUDemandResultsByMeterSessionId(string meterSessionId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<TOUDemandResult>(item => item.MeterSessionId == meterSessionId);
            }
        }

        /// <summary>
        /// Register, total-energy and TOU-energy reads follow the same by-session and read-all
        /// pattern.
        /// </summary>
        public List<RegisterRead> GetRegisterReadsByMeterSessionId(string meterSessionID)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<RegisterRead>(item => item.MeterSessionId == meterSessionID);
            }
        }

        public List<RegisterRead> GetRegisterReads()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<RegisterRead>();
            }
        }

        public List<TotalEnergyRead> GetTotalEnergyReadsByMeterSessionId(string meterSessionID)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<TotalEnergyRead>(item => item.MeterSessionId == meterSessionID);
            }
        }

        public List<TotalEnergyRead> GetTotalEnergyReads()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<TotalEnergyRead>();
            }
        }

        public List<TOUEnergyRead> GetTOUEnergyReadsByMeterSessionId(string meterSessionID)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<TOUEnergyRead>(item => item.MeterSessionId == meterSessionID);
            }
        }

        public List<TOUEnergyRead> GetTOUEnergyReads()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<TOUEnergyRead>();
            }
        }

        public void InsertDemandResult(DemandResult demandResult)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(demandResult);
            }
        }

        public void InsertDemandResults(List<DemandResult> demandResults)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(demandResults);
            }
        }

        public void InsertTotalDemandResult(TotalDemandResult totalDemandResult)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(totalDemandResult);
            }
        }

        public void InsertTotalDemandResults(List<TotalDemandResult> totalDemandResults)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(totalDemandResults);
            }
        }

        public void InsertTOUDemandResult(TOUDemandResult touDemandResult)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(touDemandResult);
            }
        }

        public void InsertTOUDemandResults(List<TOUDemandResult> touDemandResults)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(touDemandResults);
            }
        }

        public void InsertRegisterReads(List<RegisterRead> registerReads)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(registerReads);
            }
        }

        public void InsertTotalEnergyReads(List<TotalEnergyRead> totalEnergyReads)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(totalEnergyReads);
            }
        }

        public void InsertTOUEnergyReads(List<TOUEnergyRead> touEnergyReads)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(touEnergyReads);
            }
        }

        /// <summary>
        /// Deletes a single bad-authorization response row.
        /// </summary>
        public void DeleteBadAuthResponse(BadAuthResponse response)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Delete(response);
            }
        }

        /// <summary>
        /// Returns bad-authorization responses where both the session id and the response type
        /// match.
        /// </summary>
        public List<BadAuthResponse> GetBadAuthSCMResponse(string meterSessionId, BadAuthorizationResponseType responseType)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<BadAuthResponse>(item => (item.MeterSessionId == meterSessionId
                && item.ResponseType == responseType));
            }
        }

        /// <summary>
        /// Looks responses up by the AAMR request id stored in MeterSessionAdvAMRId, not by meter
        /// session.
        /// </summary>
        public List<BadAuthResponse> GetBadAuthResponsesByMSIAAMRId(string meterSessionAdvancedAMRId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<BadAuthResponse>(item => (item.MeterSessionAdvAMRId == meterSessionAdvancedAMRId));
            }
        }

        public List<BadAuthResponse> GetBadAuthResponse()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<BadAuthResponse>();
            }
        }

        public List<DisplayConfigurationItem> GetDisplayConfigurationItems()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<DisplayConfigurationItem>();
            }
        }


        public void InsertBadAuthResponse(BadAuthResponse response)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(response);
            }
        }

        public void InsertBadAuthResponses(List<BadAuthResponse> responses)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(responses);
            }
        }

        public void UpdateBadAuthResponse(BadAuthResponse response)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(response);
            }
        }

        /// <summary>
        /// AdvancedAMRRead rows link to their AAMR request through MeterSessionAdvAMRId, as with
        /// BadAuthResponse.
        /// </summary>
        public List<AdvancedAMRRead> GetMSIAdvancedAMRReadsByMSIAAMRId(string meterSessionAdvancedAMRId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<AdvancedAMRRead>(item => (item.MeterSessionAdvAMRId == meterSessionAdvancedAMRId));
            }
        }

        public List<AdvancedAMRRead> GetMSIAdvancedAMRReads()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<AdvancedAMRRead>();
            }
        }

        public void InsertAdvAMRRead(AdvancedAMRRead read)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(read);
            }
        }

        public void InsertAdvAMRReads(List<AdvancedAMRRead> reads)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(reads);
            }
        }

        public void InsertMeterSessionTOUs(List<MeterSessionTOU> TOUs)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(TOUs);
            }
        }

        public void InsertOpticalRead(OpticalRead newOpticalRead)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(newOpticalRead);
            }
        }

        public void InsertLeakSensorOutputReading(LeakSensorOutputReading read)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(read);
            }
        }

        public void InsertLeakSensorOutputReadings(List<LeakSensorOutputReading> reads)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(reads);
            }
        }

        /// <summary>
        /// Primary-key lookup by meter id. GetMeter uses it and wraps the result in a view model.
        /// </summary>
        public Meter GetMeterByMeterId(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Get<Meter>(meterId);
            }
        }

        /// <summary>
        /// Same query as GetMetersByCustomerId further down. The search helper uses this one.
        /// </summary>
        public List<Meter> GetMeterByCustomerId(string customerId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<Meter>(item => item.CustomerId == customerId);
            }
        }

        public void UpdateRoute(Route route)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(route);
            }
        }

        public void UpdateMeter(Meter meter)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(meter);
            }
        }

        public void InsertMeter(Meter meter)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(meter);
            }
        }

        public void DeletePhoto(Photo photo)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Delete(photo);
            }
        }

        public void InsertPhoto(Photo photo)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(photo);
            }
        }

        public void UpdatePhoto(Photo photo)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(photo);
            }
        }

        public void UpdateMeterSession(MeterSession meterSession)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(meterSession);
            }
        }

        /// <summary>
        /// UpdateAll writes each list item, and the whole list is written under a single
        /// acquisition of the lock.
        /// </summary>
        public void UpdateMeterSessionTOUs(List<MeterSessionTOU> meterSessionTOUs)
        {
            lock (lockObject)
            {
                m_DatabaseManager.UpdateAll(meterSessionTOUs);
            }
        }

        public void InsertMeterSessions(List<MeterSession> meterSessions)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(meterSessions);
            }
        }

        public void UpdateMeterSessions(List<MeterSession> meterSessions)
        {
            lock (lockObject)
            {
                m_DatabaseManager.UpdateAll(meterSessions);
            }
        }

        public void InsertMeterSessionAdvancedAMR(MeterSessionAdvancedAMR meterSessionAdvAMR)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(meterSessionAdvAMR);
            }
        }

        public void UpdateMeterSessionAdvancedAMR(MeterSessionAdvancedAMR meterSessionAdvAMR)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(meterSessionAdvAMR);
            }
        }

        public void UpdateMSIAdvancedAMRRead(AdvancedAMRRead advancedAMRRead)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(advancedAMRRead);
            }
        }

        public void UpdateMeterSurveyInfo(MeterSurveyInfo meterSurveyInfo)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(meterSurveyInfo);
            }
        }

        public void UpdateMeterSurveys(List<MeterSurveyInfo> meterSurveys)
        {
            lock (lockObject)
            {
                m_DatabaseManager.UpdateAll(meterSurveys);
            }
        }

        public void UpdateOpticalRead(OpticalRead opticalRead)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(opticalRead);
            }
        }

        public void UpdateOpticalReads(List<OpticalRead> opticalReads)
        {
            lock (lockObject)
            {
                m_DatabaseManager.UpdateAll(opticalReads);
            }
        }

        /// <summary>
        /// Loads every route, then filters in memory to drop those flagged IsRouteDeletedManual.
        /// Flagged routes come from GetDeletedRoutesToRestore instead.
        /// </summary>
        public List<Route> GetRoutes()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<Route>().Where(rt => rt.IsRouteDeletedManual == false).ToList();
            }
        }

        public List<SystemMessage> GetSystemMessages()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<SystemMessage>();
            }
        }

        /// <summary>
        /// Primary-key route lookup. GetRoute, the search code and AddCustomerSearchResults all go
        /// through it.
        /// </summary>
        public Route GetRouteByRouteId(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Get<Route>(routeId);
            }
        }

        public List<Meter> GetMetersByRouteId(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<Meter>(item => item.RouteId == routeId);
            }
        }

        /// <summary>
        /// Same filter as GetMeterSessionsByRouteId.
        /// </summary>
        public List<MeterSession> GetMetersSessionsByRouteId(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSession>(item => item.RouteId == routeId);
            }
        }

        /// <summary>
        /// Projects the route's customers to their Id values only.
        /// </summary>
        public List<string> GetCustomerIdsByRoute(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<Customer>(item => item.RouteId == routeId).Select(c => c.Id).ToList<string>();
            }
        }

        /// <summary>
        /// Gets the route. Always needs to be hit the database so we know it is the latest record.
        /// </summary>
        /// <returns>The route.</returns>
        /// <param name="id">Identifier.</param>
        public RouteViewModel GetRoute(string id)
        {
            // Always re-reads the route through the locking GetRouteByRouteId. There is no null
            // check, so an unknown id still produces a RouteViewModel built around null.
            Route r = GetRouteByRouteId(id);
            return GetNewRouteViewModel(r);
        }

        /// <summary>
        /// Gets the customer.
        /// </summary>
        /// <returns>The customer.</returns>
        /// <param name="id">Identifier.</param>
        public CustomerViewModel GetCustomer(string id)
        {
            // Loads the customer through GetCustomerByCustomerId before wrapping it.
            Customer c = GetCustomerByCustomerId(id);

            // A missing customer returns null rather than a view model.
            if (c == null)
                return null;

            return GetNewCustomerViewModel(c);
        }

        /// <summary>
        /// Gets the meter.
        /// </summary>
        /// <returns>The meter.</returns>
        /// <param name="id">Identifier.</param>
        public MeterViewModel GetMeter(string id)
        {
            // A missing meter returns null; otherwise a new MeterViewModel is built on every call.
            Meter m = GetMeterByMeterId(id);
            if (m != null)
            {
                return GetNewMeterViewModel(m);
            }
            return null;
        }


        /// <summary>
        /// Gets the meter session view model by its identifier.
        /// </summary>
        /// <returns>The meter session.</returns>
        /// <param name="id">Identifier.</param>
        public MeterSessionViewModel GetMeterSession(string id)
        {

            // Each call builds a new view model around a freshly loaded session. It uses whatever
            // RouteStatsManager holds at that moment.
            MeterSession ms = GetMeterSessionByMeterSessionId(id);
            if (ms != null)
            {
                return GetNewMeterSessionViewModel(ms);
            }
            return null;
        }

        public Customer GetCustomerByCustomerId(string customerId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Get<Customer>(customerId);
            }
        }

        /// <summary>
        /// Includes a meter when either coordinate is exactly zero. For example, a meter at
        /// Latitude 0, Longitude 5 is listed here.
        /// </summary>
        public List<Meter> GetMetersMissingLatLonByRouteId(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<Meter>(item => item.RouteId == routeId && (item.Latitude == 0 || item.Longitude == 0));
            }
        }

        public bool AreAllRouteMetersMissingLocation(string routeId)
        {
            lock (lockObject)
            {
                // Counts meters with any non-zero coordinate and returns true only when that count
                // is 0. The meter at Latitude 0, Longitude 5 counts as located here, so the two
                // checks differ. A route with no meters also returns true.
                return m_DatabaseManager.GetCount("SELECT Count(Id) FROM Meter WHERE RouteId = ? AND (Latitude != 0 OR Longitude != 0) ", routeId) == 0;
            }
        }

        public bool HasRFReads(string routeId)
        {
            lock (lockObject)
            {
                // RF reads are sessions whose ReadMethod is DriveBy or Walkby. The two enum values
                // are bound as parameters after the route id.
                return m_DatabaseManager.GetCount("SELECT Count(Id) FROM MeterSession WHERE RouteId = ? AND (ReadMethod = ? OR ReadMethod = ?) ", routeId, MeterReadMethod.DriveBy, MeterReadMethod.Walkby) > 0;
            }
        }

        /// <summary>
        /// Counts the route's sessions joined to their meters, leaving out meters whose
        /// NewServiceFlag is non-zero.
        /// </summary>
        public int GetTotalRouteMeterSessionCount(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount("SELECT Count(*) FROM MeterSession JOIN Meter ON MeterSession.MeterId = Meter.Id WHERE MeterSession.RouteId = ? AND Meter.NewServiceFlag = 0", routeId);
            }
        }

        /// <summary>
        /// Missed, processed and skipped counts use the same join and NewServiceFlag filter. For
        /// sessions with a non-null ReadCode, missed plus processed equals the total above.
        /// </summary>
        public int GetMissedMeterSessionCount(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount("SELECT Count(*) FROM MeterSession JOIN Meter ON MeterSession.MeterId = Meter.Id WHERE MeterSession.RouteId = ? AND MeterSession.ReadCode = ? AND Meter.NewServiceFlag = 0", routeId, ReadCode.Missed);
            }
        }

        public int GetProcessedMeterSessionCount(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount("SELECT Count(*) FROM MeterSession JOIN Meter ON MeterSession.MeterId = Meter.Id WHERE MeterSession.RouteId = ? AND MeterSession.ReadCode != ? AND Meter.NewServiceFlag = 0", routeId, ReadCode.Missed);
            }
        }

        /// <summary>
        /// Adds two subquery counts into TotalCount. The first is non-missed sessions on meters
        /// with NewServiceFlag 0; the second is AAMR rows on the route whose ResponseCommandType is
        /// no longer Empty. For example, 40 such sessions and 5 answered requests give 45.
        /// Parameters bind in the order Missed, route id, route id, Empty.
        /// </summary>
        public int GetRouteProcessedCount(Route route)
        {
            return m_DatabaseManager.GetCount("SELECT ( SELECT Count(*) FROM MeterSession JOIN Meter ON MeterSession.MeterId = Meter.Id " +
                                                     " WHERE MeterSession.ReadCode != ? AND MeterSession.RouteId = ? AND Meter.NewServiceFlag = 0 ) "
                                                     + "+ ( SELECT Count(*) FROM MetersessionAdvancedAMR WHERE MetersessionAdvancedAMR.RouteId = ? AND ResponseCommandType != ?  ) As TotalCount",
                                                     ReadCode.Missed, route.Id, route.Id, AdvancedAMRResponseCommandType.Empty);
        }

        public int GetSkippedMeterSessionCount(string routeId)
        {
            lock (lockObject)
            {
                // Here ReadCode is bound before the route id, matching the order of the
                // placeholders in this query.
                return m_DatabaseManager.GetCount("SELECT Count(*) FROM MeterSession JOIN Meter ON MeterSession.MeterId = Meter.Id WHERE MeterSession.ReadCode = ? AND MeterSession.RouteId = ? AND Meter.NewServiceFlag = 0", ReadCode.Skipped, routeId);
            }
        }

        public List<Meter> GetMetersByCustomerId(string customerId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<Meter>(item => item.CustomerId == customerId);
            }
        }

        public List<Customer> GetAllCustomers()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<Customer>();
            }
        }

        /// <summary>
        /// Expands each customer into one search result per meter, paired with the customer's
        /// route, and appends to the caller's list. A customer with no meters adds nothing.
        /// </summary>
        private void AddCustomerSearchResults(List<CustomerSearchResult> list, List<Customer> customers)
        {
            foreach (Customer c in customers)
            {
                Route r = GetRouteByRouteId(c.RouteId);
                List<Meter> meterListByCustomerId = m_DatabaseManager.GetWhere<Meter>(x => x.CustomerId == c.Id);
                foreach (Meter m in meterListByCustomerId)
                {
                    list.Add(new CustomerSearchResult(r, c, m));
                }
            }
        }

        /// <summary>
        /// Gets all user statistics.
        /// </summary>
        /// <value>All statistics.</value>
        public List<UserStatistics> GetAllUserStatistics
        {
            // A property despite its Get prefix. Each access reloads every UserStatistics row.
            get
            {
                lock (lockObject)
                {
                    return m_DatabaseManager.GetAll<UserStatistics>();
                }
            }
        }

        /// <summary>
        /// Deletes the user statistics.
        /// </summary>
        public void DeleteUserStatistics()
        {
            // Removes every UserStatistics row; DeleteUserStatisticEntry below removes a single
            // entry.
            lock (lockObject)
            {
                m_DatabaseManager.DeleteAll<UserStatistics>();
            }
        }

        /// <summary>
        /// Remove the event/item from the store.
        /// </summary>
        /// <param name="eventToDelete">Event to delete.</param>
        public void DeleteUserStatisticEntry(UserStatistics eventToDelete)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Delete(eventToDelete);
            }
        }

        /// <summary>
        /// Inserts the user statistic.
        /// </summary>
        /// <param name="userStatsEvent">User stats event.</param>
        public void InsertUserStatistic(UserStatistics userStatsEvent)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(userStatsEvent);
            }
        }

        /// <summary>
        /// Updates the user statistics.
        /// </summary>
        /// <returns>The user statistics.</returns>
        /// <param name="userStatsEvent">User stats event.</param>
        public void UpdateUserStatistics(UserStatistics userStatsEvent)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(userStatsEvent);
            }
        }
        
        #endregion

        #region Private Helpers
        /// <summary>
        /// Joins route, customer, meter and session for one route, customer and meter triple,
        /// binding the three ids in that order. Columns are aliased to MeterSessionInfoProxy
        /// property names, and one proxy comes back per matching session.
        /// </summary>
        public List<MeterSessionInfoProxy> GetNewMeterSessionInfoProxy(string routeId, string customerId, string meterId)
        {
            return m_DatabaseManager.Query<MeterSessionInfoProxy>(@"SELECT Route.Id as RouteId,DisplayId,FileId,ReadCode,FullName, FullAddress, Meter.MeterNumber as MeterNumber, MeterSession.Id as MeterSessionId,
                 Customer.Id as CustomerId, Meter.Id as MeterId, Meter.GalrivanSequenceNumber, Prompt, Latitude, Longitude, EndpointId, ReadMethod,
                 MeterCategory, CarrierFrequency, MeterSession.ReadOrder as MeterSessionReadOrder, MeterSession.SequenceNumber as MeterSessionSequenceNumber FROM Route INNER JOIN Customer ON Route.Id = Customer.RouteId INNER JOIN Meter ON
                 Customer.Id = Meter.CustomerId INNER JOIN MeterSession ON MeterSession.MeterId = Meter.Id WHERE Route.Id = ? AND
                 Customer.Id = ? AND meterId = ?", new object[] { routeId, customerId, meterId });
        }

        private RouteViewModel GetNewRouteViewModel(Route r)
        {
            // Each view model gets this repository, so it can load further data through the same
            // manager and lock.
            return new RouteViewModel(m_NavigationService, this, m_TelemetryManager, m_Dialogs, r);
        }

        private CustomerViewModel GetNewCustomerViewModel(Customer c)
        {
            return new CustomerViewModel(m_NavigationService, this, m_TelemetryManager, m_Dialogs, c, m_ViewControlFactory);
        }

        private MeterViewModel GetNewMeterViewModel(Meter m)
        {
            return new MeterViewModel(m_NavigationService, this, m_TelemetryManager, m_AppSettings, m_Dialogs, m_SurveyHelper, m_ViewControlFactory, m);
        }

        private MeterSessionViewModel GetNewMeterSessionViewModel(MeterSession ms)
        {
            // RouteStatsManager is read at this point, so the view model receives its current
            // value, which may be null.
            return new MeterSessionViewModel(m_NavigationService, this, m_AppSettings, m_TelemetryManager, m_Dialogs, ms, RouteStatsManager);
        }

        /// <summary>
        /// Builds customer and meter search results in memory. Blank input lists every
        /// customer-meter pair, optionally limited to routeId. Otherwise the search field chooses
        /// meter-number matches, name or address matches, or both; the two sets are merged and
        /// sorted. Unknown search fields throw ArgumentException.
        /// </summary>
        private List<CustomerSearchResult> GetCustomerSearchResults(MeterSessionSearchFields searchField, string searchInput, int maxResults, string routeId = null)
        {
            var resultSet = new List<CustomerSearchResult>();

            var LeadingResultSet = new List<CustomerSearchResult>();
            var SecondaryResultSet = new List<CustomerSearchResult>();
            var FuzzyResultSet = new List<CustomerSearchResult>();
            if (searchInput != null)
            {
                // Lower-cased once here. The Contains checks below also lower-case the column
                // values, so matching ignores case.
                searchInput = searchInput.ToLower();
            }

            if (string.IsNullOrWhiteSpace(searchInput))
            {
                // Blank input with a route returns all of that route's customers; without a route
                // it returns every customer.
                if (!string.IsNullOrWhiteSpace(routeId))
                {
                    var customerList = GetAllCustomers().Where(x => x.RouteId == routeId);
                    foreach (Customer c in customerList)
                    {
                        Route r = GetRouteByRouteId(c.RouteId);
                        List<Meter> meterListByCustomerId = GetMeterByCustomerId(c.Id);
                        foreach (Meter m in meterListByCustomerId)
                        { 
                            resultSet.Add(new CustomerSearchResult(r, c, m));
                        }
                    }
                }
                else
                {
                    var customerList = GetAllCustomers();
                    foreach (Customer c in customerList)
                    {
                        Route r = GetRouteByRouteId(c.RouteId);
                        List<Meter> meterListByCustomerId = GetMeterByCustomerId(c.Id);
                        foreach (Meter m in meterListByCustomerId)
                        {
                            resultSet.Add(new CustomerSearchResult(r, c, m));
                        }
                    }
                }
                // Blank-input results sort by route Id, then customer and meter sequence. The
                // Route?.Id key lets results with a null route sort first instead of throwing.
                return resultSet.OrderBy(x => x.Route?.Id).ThenBy(x => x.Customer.SequenceNumber).ThenBy(x => x.Meter.SequenceNumber).ToList();
            }
            else
            {

                switch (searchField)
                {
                    case MeterSessionSearchFields.CustomerAddressAndOrMeterNumber:
                        // Meter-number matches are gathered first. Take(maxResults) caps the
                        // customer ids taken from them, not the meters: with maxResults 2 and
                        // matching meters owned by customers A, A, B, the list is [A, A] and B's
                        // meter is dropped.
                        var matches = m_DatabaseManager.GetWhere<Meter>(item => item.MeterNumber.ToLower().Contains(searchInput));
                        var customerIdMatches = matches.Select(item => item.CustomerId).Take(maxResults).ToList();
                        if (customerIdMatches.Count > 0)
                        {
                            if (!string.IsNullOrWhiteSpace(routeId))
                            {
                                foreach (var m in matches)
                                {
                                    // When a route is given, each matching meter's customer is
                                    // re-checked against it. A meter whose customer is on another
                                    // route yields null and is skipped.
                                    Customer c = m_DatabaseManager.GetWhere<Customer>(item => item.RouteId == routeId && m.CustomerId == item.Id).FirstOrDefault();
                                    // The Count test keeps the same meter from being added twice
                                    // to the secondary set.
                                    if (c != null && customerIdMatches.Contains(c.Id) && SecondaryResultSet.Count(x => x.Meter.Id == m.Id) == 0)
                                    {
                                        Route r = GetRouteByRouteId(c.RouteId);
                                        SecondaryResultSet.Add(new CustomerSearchResult(r, c, m));
                                    }
                                }
                            }
                            else
                            {
                                foreach (var m in matches)
                                {
                                    Customer c = m_DatabaseManager.GetWhere<Customer>(item => m.CustomerId == item.Id).FirstOrDefault();
                                    if (c != null && customerIdMatches.Contains(c.Id) && SecondaryResultSet.Count(x => x.Meter.Id == m.Id) == 0)
                                    {
                                        Route r = GetRouteByRouteId(c.RouteId);
                                        SecondaryResultSet.Add(new CustomerSearchResult(r, c, m));
                                    }
                                }
                            }
                        }

                        // Name and address matches go into the fuzzy set, which is merged after
                        // the meter-number results.
                        if (!string.IsNullOrWhiteSpace(routeId))
                        {
                            var customerListByFullAddress = m_DatabaseManager.GetWhere<Customer>(item => item.RouteId == routeId && (item.FullAddress.ToLower().Contains(searchInput) || item.FullName.ToLower().Contains(searchInput)));
                            AddCustomerSearchResults(FuzzyResultSet, customerListByFullAddress);
                        }
                        else
                        {
                            var customerListByFullAddress = m_DatabaseManager.GetWhere<Customer>(item => (item.FullAddress.ToLower().Contains(searchInput) || item.FullName.ToLower().Contains(searchInput)));
                            AddCustomerSearchResults(FuzzyResultSet, customerListByFullAddress);
                        }
                        break;

                    case MeterSessionSearchFields.CustomerAddressOnly:
                        // Address-only search: lower-cased FullAddress must contain the input,
                        // optionally within the route.
                        if (!string.IsNullOrWhiteSpace(routeId))
                        {
                            var customerListByFullAddress = m_DatabaseManager.GetWhere<Customer>(item => item.RouteId == routeId && item.FullAddress.ToLower().Contains(searchInput));
                            AddCustomerSearchResults(FuzzyResultSet, customerListByFullAddress);
                        }
                        else
                        {
                            var customerListByFullAddress = m_DatabaseManager.GetWhere<Customer>(item => item.FullAddress.ToLower().Contains(searchInput));
                            AddCustomerSearchResults(FuzzyResultSet, customerListByFullAddress);
                        }
                        break;
                    case MeterSessionSearchFields.CustomerNameOnly:
                        // Name-only search: lower-cased FullName must contain the input,
                        // optionally within the route.
                        if (!string.IsNullOrWhiteSpace(routeId))
                        {
                            var customerListByCustomerName = m_DatabaseManager.GetWhere<Customer>(item => item.RouteId == routeId && item.FullName.ToLower().Contains(searchInput));
                            AddCustomerSearchResults(FuzzyResultSet, customerListByCustomerName);
                        }
                        else
                        {
                            var customerListByCustomerName = m_DatabaseManager.GetWhere<Customer>(item => item.FullName.ToLower().Contains(searchInput));
                            AddCustomerSearchResults(FuzzyResultSet, customerListByCustomerName);
                        }
                        break;
                    case MeterSessionSearchFields.MeterNumberOnly:

                        // Reuses the variables declared in the first case, with the same
                        // maxResults cap on customer ids.
                        matches = m_DatabaseManager.GetWhere<Meter>(item => item.MeterNumber.ToLower().Contains(searchInput));
                        customerIdMatches = matches.Select(item => item.CustomerId).Take(maxResults).ToList();
                        // No meter matched, so an empty list is returned at once and the merge
                        // step is skipped.
                        if (customerIdMatches.Count == 0)
                        {
                            return new List<CustomerSearchResult>();
                        }
                        if (!string.IsNullOrWhiteSpace(routeId))
                        {
                            // Every meter of each matched customer is added, not only the meters
                            // whose number matched the input.
                            var customerList = m_DatabaseManager.GetWhere<Customer>(item => item.RouteId == routeId && customerIdMatches.Contains(item.Id));
                            AddCustomerSearchResults(SecondaryResultSet, customerList);
                        }
                        else
                        {
                            var customerList = m_DatabaseManager.GetWhere<Customer>(item => customerIdMatches.Contains(item.Id));
                            AddCustomerSearchResults(SecondaryResultSet, customerList);
                        }
                        break;
                    default:
                        throw new System.ArgumentException(string.Format("Invalid search field specified: {0}", searchField));
                }



                // Merge the data together into 1 list using LINQ statements based on priority and sequence number of route
                resultSet.AddRange(SecondaryResultSet);
                // A fuzzy result is added only if no existing result has the same non-empty meter
                // Id. A meter found by number therefore appears once, through its number match.
                foreach (CustomerSearchResult c in FuzzyResultSet)
                {
                    if (resultSet.Count(x => x.Meter.Id == c.Meter.Id && !string.IsNullOrEmpty(x.Meter.Id)) == 0)
                    {
                        resultSet.Add(c);
                    }
                }

                // Search results sort by route DisplayId, then customer sequence, then meter
                // sequence.
                return resultSet.OrderBy(x => x.Route?.DisplayId).ThenBy(x => x.Customer.SequenceNumber).ThenBy(x => x.Meter.SequenceNumber).ToList();

            }
        }
        #endregion

        #region Metadata
        public string GetMetadata(string key)
        {
            lock (lockObject)
            {
                // Loads every Metadata row and matches the key ignoring case. It returns the
                // Value, or null when the key is absent, and throws if two keys differ only by
                // case.
                return m_DatabaseManager.GetAll<Metadata>().Where((x) => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase)).SingleOrDefault()?.Value;
            }
        }
        #endregion

        public List<FeatureFlag> GetAllFeatureFlags()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<FeatureFlag>();
            }
        }

        public List<DCDataRevInfo> GetDCDataRevInfos()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<DCDataRevInfo>();
            }
        }

        /// <summary>
        /// Revision info rows have separate list update and list insert methods; callers pick one
        /// depending on whether the rows already exist.
        /// </summary>
        public void UpdateDCDataRevInfos(List<DCDataRevInfo> allDCDataRevInfo)
        {
            lock (lockObject)
            {
                m_DatabaseManager.UpdateAll(allDCDataRevInfo);
            }
        }

        public void InsertDCDataRevInfos(List<DCDataRevInfo> allDCDataRevInfo)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(allDCDataRevInfo);
            }
        }

        public List<SecureReadingKey> GetAllSecureReadingKeys()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<SecureReadingKey>();
            }
        }

        public int GetDoneCount()
        {
            // Counts sessions on all routes with a non-zero ReadCode. GetNotDoneCount counts those
            // equal to zero, and together they split the table.
            return m_DatabaseManager.GetCount("SELECT Count(1) FROM MeterSession WHERE ReadCode != 0");
        }

        public int GetNotDoneCount()
        {
            return m_DatabaseManager.GetCount("SELECT Count(1) FROM MeterSession WHERE ReadCode = 0");
        }

        public DateTime GetMostRecentReadDateTimeUtc()
        {
            // Takes the highest ReadDateTimeTicks over all sessions. Turning that scalar into a
            // DateTime is left to GetDateTime.
            return m_DatabaseManager.GetDateTime("SELECT MAX(ReadDateTimeTicks)FROM MeterSession");
        }

        public bool IsExistingUtilitySequenceNumber(string routeId, int utilSeqNum)
        {
            lock (lockObject)
            {
                // True when any meter on the route already has the given utility sequence number.
                return m_DatabaseManager.GetCount("SELECT Count(Id) FROM Meter WHERE RouteId = ? AND (UtilitySequenceNumber = ?) ", routeId, utilSeqNum) > 0;
            }
        }

        /// <summary>
        /// The userName argument is compared with the Filter's UserId column, and the name must
        /// match exactly.
        /// </summary>
        public List<Filter> GetFilterByFilterNameAndUser(string name, string userName)
        {
            return m_DatabaseManager.GetWhere<Filter>(item => item.Name == name && item.UserId == userName);
        }

        public List<Filter> GetAllFiltersByUser(string userName)
        {
            return m_DatabaseManager.GetWhere<Filter>(item => item.UserId == userName);
        }

        public void InsertFilter(Filter filter)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(filter);
            }
        }

        public void InsertFilters(List<Filter> filters)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(filters);
            }
        }

        public void UpdateFilter(Filter filter)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(filter);
            }
        }

        public List<MeterTypeCode> GetMeterTypeCodes()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<MeterTypeCode>();
            }
        }

        public List<ReadItemList> GetReadItemList()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<ReadItemList>();
            }
        }

        /// <summary>
        /// The overload with an id returns the items of one read-item list; the parameterless
        /// overload returns them all.
        /// </summary>
        public List<ReadItem> GetReadItems(string readItemListID)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<ReadItem>(m => m.ReadItemListID == readItemListID);
            }
        }

        public List<ReadItem> GetReadItems()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<ReadItem>();
            }
        }

        public List<OpticalRead> GetOpticalReads()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<OpticalRead>();
            }
        }

        public List<OpticalRead> GetOpticalReadsByMeterSessionId(string meterSessionId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<OpticalRead>(or => or.MeterSessionId == meterSessionId);
            }
        }

        public List<OpticalRead> GetOpticalReadsByMeterId(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<OpticalRead>(or => or.MeterId == meterId);
            }
        }

        public List<MeterSessionTOU> GetMeterSessionTOUs()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<MeterSessionTOU>();
            }
        }

        public List<MeterSessionTOU> GetMeterSessionTOUsByMeterSessionId(string meterSessionId)
        {
            lock (lockObject)
            {
                // The meterSessionId argument is compared with MeterSessionInputId, as in
                // DeleteMeterSessionTOUsByMeterSessionInputId.
                return m_DatabaseManager.GetWhere<MeterSessionTOU>(msTOU => msTOU.MeterSessionInputId == meterSessionId);
            }
        }

        public SecureSessionKey GetMSAAMRSecureSessionKey(string meterSessionAAMRId)
        {
            lock (lockObject)
            {
                // SingleOrDefault gives null when the AAMR request has no session key and throws
                // if it has more than one.
                return m_DatabaseManager.GetWhere<SecureSessionKey>(sessionKey => sessionKey.MeterSessionAdvancedAMRId == meterSessionAAMRId).SingleOrDefault<SecureSessionKey>();
            }
        }

        /// <summary>
        /// Gets the meter session info proxies.
        /// </summary>
        /// <returns>The meter session info proxies.</returns>
        /// <param name="filterType">Filter type.</param>
        public List<MeterSessionInfoProxy> GetMeterSessionInfoProxies(StatusType filterType, MeterSessionSearchFields searchField, string searchString, string[] routeIds)
        {
            // Route ids become the first positional parameters, matching the IN list that
            // GetQueryString writes first. GetQueryString then appends any LIKE patterns to this
            // same list. A null routeIds throws here, in the List constructor.
            var queryParameters = new List<object>(routeIds);
            string query = GetQueryString(filterType, searchField, searchString, routeIds.Count(), queryParameters);

            lock (lockObject)
            {
                // Only the query runs under the lock; building the SQL text needs no database
                // access.
                return m_DatabaseManager.Query<MeterSessionInfoProxy>(query, queryParameters.ToArray());
            }
            
        }

        /// <summary>
        /// Builds the SQL for the meter-session list in this order: a fixed SELECT with computed
        /// status columns, a route restriction, an optional filter on MeterReadStatus, an optional
        /// LIKE search, and a fixed sort. Enum values are written into the text as integers. Route
        /// ids and search patterns stay bound parameters, with patterns appended to
        /// queryParameters.
        /// </summary>
        private string GetQueryString(StatusType filterType, MeterSessionSearchFields searchField, string searchString, int countActiveRoutes, List<object> queryParameters, bool globalSearch = false)
        {
            int ReadCodeDone = (int)ReadCode.Done;
            int ReadCodeMissed = (int)ReadCode.Missed;
            long todayTicks = DateTime.UtcNow.Ticks; // handles Refresh through midnight

            // Icon values are compared as integers, both in the CASE expression and in the status
            // filters below.
            int IconRed = (int)MeterReadStatusImage.Red;
            int IconYellow = (int)MeterReadStatusImage.Yellow;
            int IconGreen = (int)MeterReadStatusImage.Green;

            // {0}/{1} map Done to green, {2}/{3} map Missed to red, and {4} gives yellow for every
            // other ReadCode. {5} is the current ticks and {6} to {9} are request and response
            // type values. Outstanding required AAMRs are required requests still Empty, excluding
            // request types 1 and 2 whose requested time lies in the future.
            string queryString = string.Format(@"SELECT R.Id as RouteId, DisplayId, FileId, ReadCode, ReadCondition, FullName, 
                   FullAddress, M.MeterNumber as MeterNumber, MS.Id as MeterSessionId, C.Id as CustomerId, M.Id as MeterId, M.GalrivanSequenceNumber, Prompt,
                   Latitude, Longitude, NewServiceFlag, EndpointId, MeterCategory,CarrierFrequency, MS.ReadOrder as MeterSessionReadOrder, MS.SequenceNumber as MeterSessionSequenceNumber,
                   WakeupTone, ReadMethod, HasTamper, MS.IsMultiOutput as HasMultiOutput,
(SELECT CASE 
    WHEN ReadCode={0} THEN {1}
    WHEN ReadCode={2} THEN {3} 
    ELSE {4} 
 END) AS MeterReadStatus,

(SELECT CASE WHEN EXISTS(Select Id from MeterSessionAdvancedAMR MSAA 
                           WHERE MSAA.MeterSessionId = MS.Id AND MSAA.RequiredFlag = 1 AND MSAA.ResponseCommandType = 0
                           AND NOT ((MSAA.RequestType = 1 OR  MSAA.RequestType = 2) AND (CAST(MSAA.RequestedDateTimeTicks as long) > {5}))
						)
          THEN 1
          ELSE 0
        END) AS HasOutstandingRequiredAdvancedAMRs,

(SELECT CASE WHEN EXISTS(Select Id FROM MeterSessionAdvancedAMR MSAA WHERE MSAA.MeterSessionId = MS.Id AND MSAA.RequiredFlag = 1 AND MSAA.IsAutoProcess = 0 AND (MSAA.RequestType={6} OR MSAA.RequestType={7}) AND MSAA.ResponseCommandType = {8}) THEN 1 ELSE 0 END) AS HasOutstandingPrompted, 
(SELECT CASE WHEN EXISTS(Select Id from MeterSessionAdvancedAMR MSAA WHERE MSAA.MeterSessionId = MS.Id AND MSAA.RequiredFlag = 1 AND MSAA.RequestType=4 AND MSAA.ResponseCommandType = {9}) THEN 1 ELSE 0 END) AS HasOutstandingExtended 

FROM Route AS R 
    INNER JOIN Customer AS C ON R.Id = C.RouteId 
    INNER JOIN Meter AS M ON C.Id = M.CustomerId 
    INNER JOIN MeterSession AS MS ON MS.MeterId = M.Id",
                                   ReadCodeDone, IconGreen,
                                   ReadCodeMissed, IconRed, IconYellow,
                                   todayTicks, (int)MeterSessionAdvancedAMRRequestType.Unscheduled, 
                                   (int)MeterSessionAdvancedAMRRequestType.RecordSetDefinition,
                                   (int)AdvancedAMRResponseCommandType.Empty,
                                   (int)AdvancedAMRResponseCommandType.Empty);

            // Remove routes that have been accepted
            // This is done by getting only routes that are existed in the parameter routeIds

            if (!globalSearch)
            {
                // Writes one ? per active route. For example, two routes give IN (?,?), filled by
                // the route ids placed first in queryParameters.
                queryString += " WHERE R.Id IN (" + string.Join(",", Enumerable.Repeat("?", countActiveRoutes)) + ")";
            }
            else
            {
                // With globalSearch, the route condition compares R.Id against a single bound
                // value instead of a list.
                queryString += " WHERE R.Id > ?";
            }
            
            // MeterReadStatus is the computed alias from the SELECT, so these filters reuse the
            // CASE mapping.
            switch (filterType)
            {
                case StatusType.Failed:
                    // Failed selects yellow, which is any ReadCode other than Done or Missed.
                    queryString += string.Format(" AND MeterReadStatus = {0}", IconYellow);
                    break;

                case StatusType.NotDone:
                    // NotDone selects red, which the CASE assigns to ReadCode Missed.
                    queryString += string.Format(" AND MeterReadStatus = {0}", IconRed);
                    break;

                case StatusType.Done:
                    queryString += string.Format(" AND MeterReadStatus = {0}", IconGreen);
                    break;

                case StatusType.DoneNotDone:
                    // DoneNotDone keeps red and green rows and leaves out yellow.
                    queryString += string.Format(" AND (MeterReadStatus = {0} OR MeterReadStatus = {1})", IconRed, IconGreen);
                    break;

                case StatusType.None:
                case StatusType.All:

                    //// Special case to handle the "Select All" check box.  When this check box is pressed, all filters are 
                    //// unchecked directly from the view.  Hence the default case is set to display everything called "All".

                    break;

                default:
                    // Unlisted filter types throw rather than returning an unfiltered list.
                    throw new InvalidOperationException(string.Format("Unknown filter type {0}", filterType));
            }

            if (!string.IsNullOrWhiteSpace(searchString))
            {
                // The search text is wrapped in % for a substring match and bound as a parameter.
                // For the combined field the same pattern is added three times, once per LIKE
                // placeholder.
                string likePattern = "%" + searchString + "%";
                switch (searchField)
                {
                    case MeterSessionSearchFields.CustomerAddressAndOrMeterNumber:
                        queryString += " AND (FullName LIKE ? OR FullAddress LIKE ? OR MeterNumber LIKE ?)";
                        queryParameters.Add(likePattern);
                        queryParameters.Add(likePattern);
                        queryParameters.Add(likePattern);
                        break;
                    case MeterSessionSearchFields.CustomerAddressOnly:
                        queryString += " AND (FullAddress LIKE ?)";
                        queryParameters.Add(likePattern);
                        break;
                    case MeterSessionSearchFields.CustomerNameOnly:
                        queryString += " AND (FullName LIKE ?)";
                        queryParameters.Add(likePattern);
                        break;
                    case MeterSessionSearchFields.MeterNumberOnly:
                        queryString += " AND (MeterNumber LIKE ?)";
                        queryParameters.Add(likePattern);
                        break;

                    default:
                        throw new ArgumentException(string.Format("Unknown searchfield {0}", searchField));
                }
            }

            // The sort keeps sessions grouped by route display id and file, then ordered by meter
            // and session sequence.
            queryString += " ORDER BY DisplayId ASC, FileId Asc, M.GalrivanSequenceNumber ASC, MS.SequenceNumber ASC";

            // Removes line breaks from the verbatim SQL, then collapses double spaces in a single
            // pass. Four spaces become two, not one.
            queryString = queryString.Replace(Environment.NewLine, string.Empty);
            queryString = queryString.Replace("  ", " ");

            return queryString;
        }

        public List<LostMeter> GetLostMeters()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<LostMeter>();
            }
        }

        public void UpdateLostMeter(LostMeter meter)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(meter);
            }
        }

        public List<LostMeterRead> GetLostMeterReads(string lostMeterID)
        {
            lock (lockObject)
            {
                // Returns the reads belonging to one lost meter, by LostMeterId.
                return m_DatabaseManager.GetWhere<LostMeterRead>(m => m.LostMeterId == lostMeterID);
            }
        }

        public bool HasUpdatedLostMeterData()
        {
            lock (lockObject)
            {
                // True if any LostMeterRead row exists at all, or any LostMeter has a non-zero
                // UpdatedAtTicks.
                var totalCountOfLMReads = m_DatabaseManager.GetCount<LostMeterRead>();
                var countLMReadUpdated = m_DatabaseManager.GetCount<LostMeter>(item => item.UpdatedAtTicks != 0);

                return totalCountOfLMReads > 0 || countLMReadUpdated > 0;
            }
        }

        public void UpdateLostMeterRead(LostMeterRead read)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(read);
            }
        }

        public void InsertLostMeterRead(LostMeterRead read)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(read);
            }
        }

        public List<Route> GetDeletedRoutesToRestore()
        {
            lock (lockObject)
            {
                // Returns routes still flagged as manually deleted. GetRoutes hides these, and
                // DeleteRoutesPermanently purges them.
                return m_DatabaseManager.GetWhere<Route>(rt => rt.IsRouteDeletedManual == true);
            }
        }

        public void DeleteRoutesPermanently()
        {
            lock (lockObject)
            {
                // Called while already holding lockObject. The nested lock inside
                // GetDeletedRoutesToRestore succeeds because the lock is re-entrant.
                var deletedRoutes = GetDeletedRoutesToRestore();

                DateTime todaysDateTime = DateTime.Now;
                foreach (Route rt in deletedRoutes)
                {
                    // Retention days come from the handheld parameters and default to 0 when the
                    // value is absent. The value is read again for each route.
                    int deletedRouteRetentionPeriod = AppDataController.Instance.GetHandheldParameterValue<int>(DataCollectorParameterNames.DeletedRouteRetentionPeriod, 0);
                    // A route is removed once its deletion time plus the retention period is at or
                    // before now. With 7 days, a route deleted 10 days ago is removed and one
                    // deleted 5 days ago is kept; with 0, every flagged route is removed.
                    if (rt.RouteDeletedDateTime.AddDays(deletedRouteRetentionPeriod) <= todaysDateTime && rt.IsRouteDeletedManual == true)
                    {
                        // Removes the whole route through the manager, using only its id.
                        m_DatabaseManager.DeleteCompleteRoute(rt.Id);
                    }
                }
            }
        }
    }
}
