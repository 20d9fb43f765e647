/*
 * Acts as the single data access point over an IDatabaseManager. Most public methods take a shared
 * lock, pass one query, insert, update, delete or count to the manager, and return its result.
 * Five entity types (Route, Customer, Meter, MeterSession, MeterSessionAdvancedAMR) are listed in
 * _cachedTypes and each has its own ModelCache, and the generic Get, GetWhere and GetAll refuse
 * those types so callers must use the typed methods. Entities loaded through the private generic
 * helpers get m_Repository pointed back at this instance. GetQueryString builds the parameterised
 * SQL for the meter session list and fills its argument list in placeholder order. RefreshData
 * drops the lazily built code caches and empties the model caches.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Helpers;
using Galrivan.Mobile.Common.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Common.Repository
{
    /// <summary>
    /// Repository for getting and saving data
    /// </summary>
    public class DataRepository : IRepository
    {
        #region Member(s)  
        /// <summary>
        /// Built on first access with this repository passed in. ClearCache sets the field back to
        /// null, so the first read after RefreshData builds a fresh instance.
        /// DeleteRoutesPermanently reads its retention setting through this property.
        /// </summary>
        public DataCollectorCache DataCollectorCache
        {
            get
            {
                if (m_DataCollectorCache == null)
                {
                    m_DataCollectorCache = new DataCollectorCache(this);
                }
                return m_DataCollectorCache;
            }
        }

        /// <summary>
        /// Lazily created the same way as DataCollectorCache and discarded by ClearCache. The next
        /// access after a refresh builds a new instance over this repository.
        /// </summary>
        public CodesCache CodesCache
        {
            get
            {
                if (m_CodesCache == null)
                {
                    m_CodesCache = new CodesCache(this);
                }
                return m_CodesCache;
            }
        }

        /// <summary>
        /// One ModelCache for each of the five types in _cachedTypes. Each receives this repository
        /// at construction and is emptied by ClearCache. Typed readers such as GetRoute,
        /// GetCustomersByRoute and GetMeterSessionsByRouteId go through these caches instead of
        /// querying the manager.
        /// </summary>
        private readonly ModelCache<Route> _routeCache;
        private readonly ModelCache<Customer> _customerCache;
        private readonly ModelCache<Meter> _meterCache;
        private readonly ModelCache<MeterSession> _meterSessionCache;
        private readonly ModelCache<MeterSessionAdvancedAMR> _meterSessionAdvancedAMRsCache;
        private DataCollectorCache m_DataCollectorCache = null;
        private CodesCache m_CodesCache = null;
        /// <summary>
        /// Backs every read and write in this class. It is internal, not private, so other classes
        /// in the assembly can reach it. GetUser and GetUserById return null when it is null; every
        /// other method dereferences it directly.
        /// </summary>
        internal IDatabaseManager m_DatabaseManager;
        private IAppSettings m_AppSettings;
        /// <summary>
        /// The single monitor that most methods hold around their manager call. It is also handed
        /// to the EndpointBuffer, so that object receives the same lock instance. A C# lock is
        /// reentrant for the thread that holds it, so DeleteRoutesPermanently and
        /// GetLastReadDateTime can call other locking methods of this class while already inside
        /// the lock.
        /// </summary>
        private object lockObject;
        private EndpointBuffer m_EndpointBuffer = null;

        /// <summary>
        /// Types that may be read only through their ModelCache. Get&lt;T&gt;, GetWhere&lt;T&gt;
        /// and GetAll&lt;T&gt; check typeof(T) against this list and throw ArgumentException on a
        /// match, so this list and the cache fields have to be changed together.
        /// </summary>
        private readonly List<Type> _cachedTypes = new List<Type>
        {
            typeof(Route),
            typeof(Customer),
            typeof(Meter),
            typeof(MeterSession),
            typeof(MeterSessionAdvancedAMR)
        };
        #endregion

        #region Constructors  

        /// <summary>
        /// Stores both dependencies and creates the lock before building the caches, because each
        /// ModelCache is handed this instance. Neither argument is checked for null here.
        /// </summary>
        public DataRepository(IDatabaseManager databaseManager, IAppSettings appSettings)
        {
            m_DatabaseManager = databaseManager;
            m_AppSettings = appSettings;
            lockObject = new object();

            _routeCache = new ModelCache<Route>(this);
            _customerCache = new ModelCache<Customer>(this);
            _meterCache = new ModelCache<Meter>(this);
            _meterSessionCache = new ModelCache<MeterSession>(this);
            _meterSessionAdvancedAMRsCache = new ModelCache<MeterSessionAdvancedAMR>(this);
        }
        #endregion
        #region Interface Methods  

        /// <summary>
        /// Primary-key lookup served by the route ModelCache while the shared lock is held. The key
        /// is passed on unchanged as an object.
        /// </summary>
        public Route GetRoute(object pk)
        {
            lock (lockObject)
            {
                return _routeCache.Get(pk);
            }
        }

        public Customer GetCustomer(object id)
        {
            lock (lockObject)
            {
                return _customerCache.Get(id);
            }
        }

        /// <summary>
        /// Filters through the customer ModelCache by RouteId rather than querying the manager, so
        /// results come from the cached path.
        /// </summary>
        public List<Customer> GetCustomersByRoute(string routeId)
        {
            lock (lockObject)
            {
                return _customerCache.GetWhere(c => c.RouteId == routeId);
            }
        }

        /// <summary>
        /// Key lookup through the meter ModelCache, unlike GetMeterByMeterId, which filters on the
        /// Id property.
        /// </summary>
        public Meter GetMeter(object pk)
        {
            lock (lockObject)
            {
                return _meterCache.Get(pk);
            }
        }

        /// <summary>
        /// Single() throws InvalidOperationException when no meter has this Id or when more than
        /// one does. An unknown id therefore raises an exception here rather than returning null.
        /// </summary>
        public Meter GetMeterByMeterId(string meterId)
        {
            lock (lockObject)
            {
                return _meterCache.GetWhere(m => m.Id == meterId).Single();
            }
        }

        /// <summary>
        /// Filters the meter cache on CustomerId. A customer with no meters yields an empty list
        /// from the cache's GetWhere.
        /// </summary>
        public List<Meter> GetMetersByCustomerId(string customerId)
        {
            lock (lockObject)
            {
                return _meterCache.GetWhere(m => m.CustomerId == customerId);
            }
        }

        /// <summary>
        /// Key lookup through the meter session cache. GetMeterSessionByMeterSessionId answers a
        /// similar question from the manager directly.
        /// </summary>
        public MeterSession GetMeterSession(object pk)
        {
            lock (lockObject)
            {
                return _meterSessionCache.Get(pk);
            }
        }

        /// <summary>
        /// Filters the cached meter sessions by the owning meter's id.
        /// </summary>
        public List<MeterSession> GetMeterSessionsByMeterId(string meterId)
        {
            lock (lockObject)
            {
                return _meterSessionCache.GetWhere(ms => ms.MeterId == meterId);
            }
        }

        /// <summary>
        /// Uses the session cache. GetMetersSessionsByRouteId, further down, applies the same
        /// RouteId filter straight against the manager.
        /// </summary>
        public List<MeterSession> GetMeterSessionsByRouteId(string routeId)
        {
            lock (lockObject)
            {
                return _meterSessionCache.GetWhere(ms => ms.RouteId == routeId);
            }
        }

        public IRouteStatisticsManager RouteStatsManager { get; set; }

        /// <summary>
        /// Photo is not in _cachedTypes, so the photo write methods touch only the manager, each
        /// under the shared lock.
        /// </summary>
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

        /// <summary>
        /// Goes through InternalGetWhere, so every returned Photo gets m_Repository set to this
        /// instance. This call is not wrapped in lockObject.
        /// </summary>
        public List<Photo> GetMeterPhotos(string meterID)
        {
            return InternalGetWhere<Photo>(item => item.MeterId == meterID);
        }

        /// <summary>
        /// Returns the count the manager reports. runInTransaction defaults to true and is passed
        /// through unchanged; the typed bulk inserts below always pass true.
        /// </summary>
        public int InsertAll(IEnumerable objects, bool runInTransaction = true)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.InsertAll(objects, runInTransaction);
            }
        }

        /// <summary>
        /// An untyped pass-through that accepts any entity, including the cached types, and returns
        /// the manager's result. This method does not touch the ModelCache instances; RefreshData
        /// is what clears them.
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
        /// Deletes a single entity object. The generic overload below deletes by predicate instead.
        /// </summary>
        public int Delete(object obj)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Delete(obj);
            }
        }

        /// <summary>
        /// Removes every row of T that matches the predicate in one manager call, under the shared
        /// lock.
        /// </summary>
        public int Delete<T>(Expression<Func<T, bool>> predExpr) where T : new()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Delete<T>(predExpr);
            }
        }

        /// <summary>
        /// Guarded entry for non-cached types. Asking for any of the five cached types throws
        /// before a query runs, which keeps those rows behind their ModelCache. Other types go to
        /// InternalGetWhere, which also sets the back-reference. No lock is taken here.
        /// </summary>
        public List<T> GetWhere<T>(Expression<Func<T, bool>> predExpr) where T : AzureTableEntityBase, new()
        {
            if (_cachedTypes.Contains(typeof(T)))
            {
                throw new ArgumentException(@"Do not fetch cached types directly");
            }

            return InternalGetWhere(predExpr);
        }

        /// <summary>
        /// Loads matching rows from the manager and points each entity's m_Repository at this
        /// repository, so the entities can call back into it. GetWhere and GetMeterPhotos both use
        /// this path.
        /// </summary>
        private List<T> InternalGetWhere<T>(Expression<Func<T, bool>> predExpr) where T : AzureTableEntityBase, new()
        {
            var items = m_DatabaseManager.GetWhere(predExpr);
            items.ForEach(x => x.m_Repository = this);
            return items;
        }

        /// <summary>
        /// Applies the same cached-type guard as GetWhere, then hands the key to InternalGet.
        /// </summary>
        public T Get<T>(object pk) where T : AzureTableEntityBase, new()
        {
            if (_cachedTypes.Contains(typeof(T)))
            {
                throw new ArgumentException(@"Do not fetch cached types directly");
            }

            return InternalGet<T>(pk);
        }

        /// <summary>
        /// Unlike Get&lt;T&gt;, this method does not consult _cachedTypes, and it is public. It
        /// dereferences the manager's result to set m_Repository, so if the manager returns null
        /// for a key, this line throws NullReferenceException.
        /// </summary>
        public T InternalGet<T>(object pk) where T : AzureTableEntityBase, new()
        {
            var item = m_DatabaseManager.Get<T>(pk);
            item.m_Repository = this;
            return item;
        }

        /// <summary>
        /// Guarded full-table read. For example, IsRotueProcessingDataValid uses it for three
        /// non-cached parameter tables.
        /// </summary>
        public List<T> GetAll<T>() where T : AzureTableEntityBase, new()
        {
            if (_cachedTypes.Contains(typeof(T)))
            {
                throw new ArgumentException(@"Do not fetch cached types directly");
            }
            return InternalGetAll<T>();
        }

        /// <summary>
        /// Seeds the argument list with the route ids because GetQueryString emits one ? per route
        /// in the WHERE IN clause first, and then appends any LIKE patterns to the same list. This
        /// keeps the values in placeholder order. For example, routeIds {"A","B"} with searchField
        /// All and searchString "12" give IN (?,?) followed by three LIKE ?, with the arguments A,
        /// B, %12%, %12%, %12%. A null routeIds makes the List constructor throw
        /// ArgumentNullException.
        /// </summary>
        public List<T> GetMeterSessionInfoProxies<T>(StatusType filterType, MeterSessionSearchFields searchField, SortType sortType,
            string searchString, string[] routeIds) where T : AzureTableEntityBase, new()
        {
            var queryArgs = new List<object>(routeIds);
            // routeIds.Count() is the LINQ count over the array, equal to its Length.
            // GetQueryString uses it only to decide how many IN placeholders to emit.
            var qry = GetQueryString(filterType, searchField, sortType, searchString, routeIds.Count(), queryArgs);

            lock (lockObject)
            {
                // Only the final query runs under the lock; building the SQL text does not touch
                // the database.
                return m_DatabaseManager.Query<T>(qry, queryArgs.ToArray());
            }            
        }

        /// <summary>
        /// Joins Route, Customer, Meter and MeterSession for one route, customer and meter. The
        /// column aliases (RouteId, MeterSessionId, MeterSessionReadOrder and so on) are the names
        /// of the result columns handed to Query&lt;T&gt;. The three ? are bound by position to
        /// routeId, customerId and meterId. The $@ prefix interpolates nothing here, since every
        /// value goes in as a parameter. This method takes no lock.
        /// </summary>
        public List<T> GetNewMeterSessionInfoProxy<T>(string routeId, string customerId, string meterId) where T : AzureTableEntityBase, new()
        {
            return m_DatabaseManager.Query<T>($@"SELECT Route.Id as RouteId,DisplayId,FileId,ReadCode,FullName, FullAddress, Meter.MeterNumber as MeterNumber, MeterSession.Id as MeterSessionId,
                 Customer.Id as CustomerId, Meter.Id as MeterId, Meter.GalrivanSequenceNumber, Prompt, Latitude, Longitude, EndpointId, ReadMethod,
                 MeterCategory, CarrierFrequency, MeterSession.ReadOrder as MeterSessionReadOrder, MeterSession.SequenceNumber as MeterSessionSequenceNumber FROM Route INNER JOIN Customer ON Route.Id = Customer.RouteId INNER JOIN Meter ON
                 Customer.Id = Meter.CustomerId INNER JOIN MeterSession ON MeterSession.MeterId = Meter.Id WHERE Route.Id = ? AND
                 Customer.Id = ? AND meterId = ?",
                 routeId, customerId, meterId);
        }

        /// <summary>
        /// Uses the same join and parameters as GetNewMeterSessionInfoProxy, plus the condition
        /// MeterSession.IsReadItem = true, so only sessions flagged as read items are returned.
        /// </summary>
        public List<T> GetReadItemMeterSessionInfoProxy<T>(string routeId, string customerId, string meterId) where T : AzureTableEntityBase, new()
        {
            return m_DatabaseManager.Query<T>($@"SELECT Route.Id as RouteId,DisplayId,FileId,ReadCode,FullName, FullAddress, Meter.MeterNumber as MeterNumber, MeterSession.Id as MeterSessionId,
                 Customer.Id as CustomerId, Meter.Id as MeterId, Meter.GalrivanSequenceNumber, Prompt, Latitude, Longitude, EndpointId, ReadMethod,
                 MeterCategory, CarrierFrequency, MeterSession.ReadOrder as MeterSessionReadOrder, MeterSession.SequenceNumber as MeterSessionSequenceNumber FROM Route INNER JOIN Customer ON Route.Id = Customer.RouteId INNER JOIN Meter ON
                 Customer.Id = Meter.CustomerId INNER JOIN MeterSession ON MeterSession.MeterId = Meter.Id WHERE Route.Id = ? AND
                 Customer.Id = ? AND meterId = ? AND MeterSession.IsReadItem = true",
                 routeId, customerId, meterId);
        }

        /// <summary>
        /// Full-table counterpart of InternalGetWhere. It loads every row of T and sets
        /// m_Repository on each entity before returning the list.
        /// </summary>
        private List<T> InternalGetAll<T>() where T : AzureTableEntityBase, new()
        {
            var items = m_DatabaseManager.GetAll<T>();
            items.ForEach(x => x.m_Repository = this);
            return items;
        }

        #endregion

        #region Access IDatabaseManager Methods

        /// <summary>
        /// Both conditions must hold: the photo belongs to the meter, and its Description equals
        /// the given text.
        /// </summary>
        public int GetMeterPhotoCountByDescription(string meterId, string description)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount<Photo>(item => item.MeterId == meterId && item.Description == description);
            }
        }

        /// <summary>
        /// Turns the manager's count into a yes/no answer. Any count of one or more means the meter
        /// has photos.
        /// </summary>
        public bool MeterHasPhotos(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount<Photo>(item => item.MeterId == meterId) > 0;
            }
        }

        /// <summary>
        /// Uses Any rather than a count. HasAnyMeterSurveys gives the same answer through GetCount
        /// &gt; 0.
        /// </summary>
        public bool MeterHasSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Any<MeterSurveyInfo>(item => item.MeterId == meterId);
            }
        }

        /// <summary>
        /// Restricted to surveys whose display indicator is BeforeReading, whatever their result.
        /// HasBeforeMeterReadSurveys also requires the survey to be unanswered.
        /// </summary>
        public bool MeterHasBeforeSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Any<MeterSurveyInfo>(item => item.MeterId == meterId && item.SurveyDisplayInd == SurveyDisplayIndicator.BeforeReading);
            }
        }

        /// <summary>
        /// Restricted to surveys marked AfterReading, whatever their result.
        /// </summary>
        public bool MeterHasAfterSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Any<MeterSurveyInfo>(item => item.MeterId == meterId && item.SurveyDisplayInd == SurveyDisplayIndicator.AfterReading);
            }
        }

        /// <summary>
        /// Returns null when no manager is set. Otherwise it loads every User row and matches
        /// UserName in memory with a case-insensitive ordinal comparison, so "ab" and "AB" find the
        /// same record. SingleOrDefault throws InvalidOperationException if two users differ only
        /// in case, and a stored UserName of null throws NullReferenceException in the Equals call.
        /// </summary>
        public User GetUser(string userName)
        {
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
        /// Parses id as a Guid inside the lock. A null id throws ArgumentNullException and a
        /// malformed one throws FormatException. CloudUserID is compared, case-insensitively,
        /// against both the hyphenated "D" form and the 32-digit "N" form. An id written in braces
        /// therefore still matches a stored hyphenated value, because ToString("D") drops the
        /// braces.
        /// </summary>
        public User GetUserById(string id)
        {
            if (m_DatabaseManager == null)
            {
                return null;
            }

            lock (lockObject)
            {
                var idAsGuid = Guid.Parse(id).ToString("D");
                var idAsGuidNumberOnly = Guid.Parse(id).ToString("N");
                return m_DatabaseManager.GetAll<User>().Where(x => x.CloudUserID.Equals(idAsGuidNumberOnly, StringComparison.OrdinalIgnoreCase) ||
                                                              x.CloudUserID.Equals(idAsGuid, StringComparison.OrdinalIgnoreCase)).SingleOrDefault();
            }
        }

        /// <summary>
        /// Every preference row stored for the user, straight from the manager, with no
        /// back-reference set.
        /// </summary>
        public List<UserPreference> GetUserPreferences(string userId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<UserPreference>(item => item.UserId == userId);
            }
        }

        /// <summary>
        /// Reference-code tables are read whole. These types are not in _cachedTypes, and the lists
        /// come straight from the manager without this class setting m_Repository.
        /// </summary>
        public List<InstructionLocationCode> GetInstructionLocationCodes()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<InstructionLocationCode>();
            }
        }

        public List<SkipCode> GetSkipCodes()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<SkipCode>();
            }
        }

        /// <summary>
        /// A property that runs a full-table query on every get, so reading it in a loop queries
        /// the database on each pass.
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

        /// <summary>
        /// Like AllSurveyCodes, each read of this property queries the manager again.
        /// </summary>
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
        /// True when the meter has at least one before-reading survey that is still outstanding:
        /// its result is NotPerformed, and both SurveyResponse and SurveyFreeformResponse are null
        /// or empty. A NotPerformed survey that already holds freeform text does not count.
        /// </summary>
        public bool HasBeforeMeterReadSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount<MeterSurveyInfo>(item => item.MeterId == meterId &&
                item.SurveyDisplayInd == SurveyDisplayIndicator.BeforeReading &&
                item.SurveyResult == SurveyResults.NotPerformed &&
                (item.SurveyResponse == null || item.SurveyResponse == "") &&
                (item.SurveyFreeformResponse == null || item.SurveyFreeformResponse == "")
                ) > 0;
            }
        }

        /// <summary>
        /// Unlike the before-reading check, only SurveyResult is tested here. A NotPerformed
        /// after-reading survey counts even if response text is already stored.
        /// </summary>
        public bool HasAfterMeterReadSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount<MeterSurveyInfo>(item => item.MeterId == meterId &&
                item.SurveyDisplayInd == SurveyDisplayIndicator.AfterReading &&
                item.SurveyResult == SurveyResults.NotPerformed) > 0;
            }
        }

        /// <summary>
        /// Counts surveys of every display type for the meter. The result is the same as
        /// MeterHasSurveys.
        /// </summary>
        public bool HasAnyMeterSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount<MeterSurveyInfo>(item => item.MeterId == meterId) > 0;
            }
        }

        /// <summary>
        /// Keyed by RouteId rather than MeterId, because startup surveys belong to a route and are
        /// shown when the route begins.
        /// </summary>
        public bool HasRouteStartupSurveys(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount<MeterSurveyInfo>(item => item.RouteId == routeId &&
                item.SurveyDisplayInd == SurveyDisplayIndicator.RouteStartup) > 0;
            }
        }

        /// <summary>
        /// Counts surveys marked to be shown when a reading fails validation.
        /// </summary>
        public bool HasOnFailedValidationSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount<MeterSurveyInfo>(item => item.MeterId == meterId &&
                item.SurveyDisplayInd == SurveyDisplayIndicator.ValidationFailure) > 0;
            }
        }

        /// <summary>
        /// The manager already returns a List, so ToList() adds a fresh copy. The caller gets a
        /// list separate from whatever object the manager produced.
        /// </summary>
        public List<MeterSurveyInfo> GetRouteStartUpSurveys(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSurveyInfo>(item => item.SurveyDisplayInd == SurveyDisplayIndicator.RouteStartup &&
                    item.RouteId == routeId).ToList();
            }
        }

        /// <summary>
        /// Every survey for the meter regardless of display type, copied through ToList().
        /// </summary>
        public List<MeterSurveyInfo> GetAllMeterSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSurveyInfo>(item => item.MeterId == meterId).ToList();
            }
        }

        /// <summary>
        /// Before-reading surveys of any result. The Has check above adds the unanswered
        /// conditions.
        /// </summary>
        public List<MeterSurveyInfo> GetBeforeMeterReadSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSurveyInfo>(item => item.SurveyDisplayInd == SurveyDisplayIndicator.BeforeReading && item.MeterId == meterId).ToList();
            }
        }

        public List<MeterSurveyInfo> GetAfterMeterReadSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSurveyInfo>(item => item.SurveyDisplayInd == SurveyDisplayIndicator.AfterReading && item.MeterId == meterId).ToList();
            }
        }

        /// <summary>
        /// Surveys shown on validation failure, matching the rows HasOnFailedValidationSurveys
        /// counts.
        /// </summary>
        public List<MeterSurveyInfo> GetOnReadValidationFailSurveys(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSurveyInfo>(item => item.SurveyDisplayInd == SurveyDisplayIndicator.ValidationFailure && item.MeterId == meterId).ToList();
            }
        }

        /// <summary>
        /// SingleOrDefault returns null when no code has this survey type and throws
        /// InvalidOperationException when several do. GetSurveyCode uses FirstOrDefault and
        /// tolerates duplicates.
        /// </summary>
        public SurveyCode GetSurveyCodeBySurveyType(SurveyType surveyType)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<SurveyCode>(item => item.SurveyType == surveyType).SingleOrDefault();
            }
        }

        /// <summary>
        /// Only list-answer surveys of type SystemSurvey1 or SystemSurvey2 have response choices,
        /// and each type selects SurveyResponseCode rows by its own ValidForSurvey flag. Every
        /// other combination, including a list answer with another survey type, returns null rather
        /// than an empty list. A null surveyCode throws NullReferenceException.
        /// </summary>
        public List<SurveyResponseCode> GetSurveyCodeResponseList(SurveyCode surveyCode)
        {
            lock (lockObject)
            {
                if (surveyCode.TypeOfAnswer == SurveyAnswerType.List)
                {
                    if (surveyCode.SurveyType == SurveyType.SystemSurvey1)
                    {
                        return m_DatabaseManager.GetWhere<SurveyResponseCode>(item => item.ValidForSurvey1 == true).ToList();
                    }
                    else if (surveyCode.SurveyType == SurveyType.SystemSurvey2)
                    {
                        return m_DatabaseManager.GetWhere<SurveyResponseCode>(item => item.ValidForSurvey2 == true).ToList();
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// The lambda captures surveyInfo and compares its TypeOfSurvey with each row's SurveyType.
        /// It returns the first matching code, or null when none matches.
        /// </summary>
        public SurveyCode GetSurveyCode(MeterSurveyInfo surveyInfo)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<SurveyCode>(item => surveyInfo.TypeOfSurvey == item.SurveyType).FirstOrDefault();
            }
        }

        /// <summary>
        /// Every survey row in the table, loaded on each read of the property.
        /// </summary>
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
        /// Full-table reads of the code and translation tables. Each call queries the manager
        /// again; this class keeps no copy.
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

        /// <summary>
        /// Parameter tables that IsRotueProcessingDataValid also requires to be non-empty.
        /// </summary>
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
        /// Expects at most one DataCollector row. It returns null when the table is empty and
        /// throws InvalidOperationException from SingleOrDefault when the table holds more than
        /// one. EndpointBuffer reads its collect flags from this row.
        /// </summary>
        public Galrivan.Mobile.Common.Data.DataCollector GetDataCollectorInfo()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<Galrivan.Mobile.Common.Data.DataCollector>().SingleOrDefault();
            }
        }

        /// <summary>
        /// Customer is a cached type, but this write goes only to the manager; _customerCache is
        /// emptied only by RefreshData.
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

        /// <summary>
        /// Persists changes to one system message. GetSystemMessages reads the whole table back.
        /// </summary>
        public void UpdateSystemMessage(SystemMessage message)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(message);
            }
        }

        /// <summary>
        /// Returns the route's customer with the lowest SequenceNumber. The result is null when the
        /// route has none or when the query itself returns null. The SQL filters on RouteId only.
        /// </summary>
        public Customer GetFirstUnprocessedCustomer(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Query<Customer>("SELECT * FROM Customer WHERE RouteId = ? ORDER BY SequenceNumber LIMIT 1", routeId)?.FirstOrDefault();
            }
        }

        /// <summary>
        /// Reads the MeterSession straight from the manager, bypassing the _meterSessionCache that
        /// GetMeterSession uses. The returned entity has no m_Repository set by this class.
        /// </summary>
        public MeterSession GetMeterSessionByMeterSessionId(string id)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Get<MeterSession>(id);
            }
        }

        /// <summary>
        /// Advanced AMR rows are read here from the manager, although the type is also listed in
        /// _cachedTypes and has its own cache.
        /// </summary>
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
        /// Unread means ResponseCommandType is still NoResponse. The route overload below adds a
        /// RouteId condition to the same test.
        /// </summary>
        public List<MeterSessionAdvancedAMR> GetUnreadMeterSessionAdvancedAMRs()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSessionAdvancedAMR>(item =>
                    item.ResponseCommandType == AdvancedAMRCommandIdType.NoResponse);
            }
        }

        public List<MeterSessionAdvancedAMR> GetUnreadMeterSessionAdvancedAMRsByRouteId(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSessionAdvancedAMR>(item =>
                    item.RouteId == routeId && item.ResponseCommandType == AdvancedAMRCommandIdType.NoResponse);
            }
        }

        /// <summary>
        /// Every advanced AMR row on the route, answered or not.
        /// </summary>
        public List<MeterSessionAdvancedAMR> GetMeterSessionAdvancedAMRsByRouteId(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSessionAdvancedAMR>(item => item.RouteId == routeId);
            }
        }

        /// <summary>
        /// Event logs attached to one meter session. GetEndpointEventLogs returns every row.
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
        /// The bulk insert methods all pass runInTransaction = true to the manager's InsertAll,
        /// holding the lock for the whole list.
        /// </summary>
        public void InsertEndpointEventLogs(List<EndpointEventLog> endpointEventLogs)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(endpointEventLogs, true);
            }
        }

        public void InsertMeterSession(MeterSession meterSession)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(meterSession);
            }
        }

        public void DeleteMeterSession(MeterSession meterSession)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Delete(meterSession);
            }
        }

        /// <summary>
        /// A predicate delete: every OpticalRead whose MeterSessionId matches is removed in a
        /// single manager call.
        /// </summary>
        public void DeleteOpticalReadsByMeterSessionId(string meterSessionId)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Delete<OpticalRead>(u => u.MeterSessionId == meterSessionId);
            }
        }

        /// <summary>
        /// Keyed by MeterSessionInputId, the same column that GetMeterSessionTOUsByMeterSessionId
        /// filters on.
        /// </summary>
        public void DeleteMeterSessionTOUsByMeterSessionInputId(string meterSessionInputId)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Delete<MeterSessionTOU>(u => u.MeterSessionInputId == meterSessionInputId);
            }
        }

        /// <summary>
        /// Leak sensor output rows for one meter session, or for all sessions in the overload
        /// below.
        /// </summary>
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
                m_DatabaseManager.InsertAll(leakSensorOutputs, true);
            }
        }

        /// <summary>
        /// Valve status outputs follow the same per-session read, full read, single insert and bulk
        /// insert pattern as the leak sensor methods.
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
                m_DatabaseManager.InsertAll(gGRDValveStatusOutputs, true);
            }
        }

        /// <summary>
        /// Demand, total demand and TOU demand results are separate tables, each filtered by
        /// MeterSessionId.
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
        /// Register reads for one session. Like the other per-session readers, an unknown id yields
        /// whatever empty result the manager returns.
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

        /// <summary>
        /// Single and bulk inserts for each result type. The single form calls Insert and the list
        /// form calls InsertAll with a transaction requested.
        /// </summary>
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
                m_DatabaseManager.InsertAll(demandResults, true);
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
                m_DatabaseManager.InsertAll(totalDemandResults, true);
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
                m_DatabaseManager.InsertAll(touDemandResults, true);
            }
        }

        public void InsertRegisterReads(List<RegisterRead> registerReads)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(registerReads, true);
            }
        }

        public void InsertTotalEnergyReads(List<TotalEnergyRead> totalEnergyReads)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(totalEnergyReads, true);
            }
        }

        public void InsertTOUEnergyReads(List<TOUEnergyRead> touEnergyReads)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(touEnergyReads, true);
            }
        }

        /// <summary>
        /// Removes one bad-auth response entity. Matching is left to the manager's Delete.
        /// </summary>
        public void DeleteBadAuthResponse(BadAuthResponse response)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Delete(response);
            }
        }

        /// <summary>
        /// Both the meter session id and the response type must match, so a session can hold
        /// separate responses of different types.
        /// </summary>
        public List<BadAuthResponse> GetBadAuthSCMResponse(string meterSessionId, BadAuthorizationResponseType responseType)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<BadAuthResponse>(item => item.MeterSessionId == meterSessionId && item.ResponseType == responseType);
            }
        }

        /// <summary>
        /// Keyed by MeterSessionAdvAMRId, the advanced AMR row that a response belongs to, rather
        /// than by meter session.
        /// </summary>
        public List<BadAuthResponse> GetBadAuthResponsesByMSIAAMRId(string meterSessionAdvancedAMRId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<BadAuthResponse>(item => item.MeterSessionAdvAMRId == meterSessionAdvancedAMRId);
            }
        }

        public List<BadAuthResponse> GetBadAuthResponse()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<BadAuthResponse>();
            }
        }

        /// <summary>
        /// Display configuration is read whole, with no filtering or caching here.
        /// </summary>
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
                m_DatabaseManager.InsertAll(responses, true);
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
        /// Advanced AMR reads are keyed by their parent MeterSessionAdvAMRId, in the same way as
        /// the bad-auth lookup above.
        /// </summary>
        public List<AdvancedAMRRead> GetMSIAdvancedAMRReadsByMSIAAMRId(string meterSessionAdvancedAMRId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<AdvancedAMRRead>(item => item.MeterSessionAdvAMRId == meterSessionAdvancedAMRId);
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
                m_DatabaseManager.InsertAll(reads, true);
            }
        }

        /// <summary>
        /// Writes a batch of TOU rows with InsertAll. UpdateMeterSessionTOUs uses UpdateAll for
        /// existing rows.
        /// </summary>
        public void InsertMeterSessionTOUs(List<MeterSessionTOU> TOUs)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(TOUs, true);
            }
        }

        /// <summary>
        /// Inserts a single optical read. UpdateOpticalReads handles changes to rows that already
        /// exist.
        /// </summary>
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
                m_DatabaseManager.InsertAll(reads, true);
            }
        }

        /// <summary>
        /// Route, Meter and MeterSession are cached types, but these updates write only to the
        /// manager and leave the ModelCache instances as they are.
        /// </summary>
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

        public void UpdateMeterSession(MeterSession meterSession)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(meterSession);
            }
        }

        /// <summary>
        /// UpdateAll with a transaction requested, under the lock, for a batch of existing TOU
        /// rows.
        /// </summary>
        public void UpdateMeterSessionTOUs(List<MeterSessionTOU> meterSessionTOUs)
        {
            lock (lockObject)
            {
                m_DatabaseManager.UpdateAll(meterSessionTOUs, true);
            }
        }

        public void InsertMeterSessions(List<MeterSession> meterSessions)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(meterSessions, true);
            }
        }

        public void UpdateMeterSessions(List<MeterSession> meterSessions)
        {
            lock (lockObject)
            {
                m_DatabaseManager.UpdateAll(meterSessions, true);
            }
        }

        /// <summary>
        /// Writes advanced AMR rows directly through the manager, like the other AMR methods in
        /// this class.
        /// </summary>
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

        /// <summary>
        /// Updates one survey row. UpdateMeterSurveys updates a batch in one UpdateAll call.
        /// </summary>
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
                m_DatabaseManager.UpdateAll(meterSurveys, true);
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
                m_DatabaseManager.UpdateAll(opticalReads, true);
            }
        }

        /// <summary>
        /// Returns only non-deleted routes, taken from the route cache. GetDeletedRoutesToRestore
        /// returns the remaining cached routes, so the two together cover every cached route.
        /// </summary>
        public List<Route> GetRoutes()
        {
            lock (lockObject)
            {
                return _routeCache.GetWhere(rt => rt.IsRouteDeleted == RouteDeleteType.NotDeleted);
            }
        }

        /// <summary>
        /// Every system message, read directly from the manager.
        /// </summary>
        public List<SystemMessage> GetSystemMessages()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<SystemMessage>();
            }
        }

        /// <summary>
        /// Reads the route directly from the manager by key, so it also returns routes flagged as
        /// deleted, which GetRoutes leaves out.
        /// </summary>
        public Route GetRouteByRouteId(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.Get<Route>(routeId);
            }
        }

        /// <summary>
        /// A route counts as a duplicate when any non-deleted route has both the same DisplayId and
        /// the same FileId; deleted routes with those ids are ignored. Count &gt;= 1 is the same
        /// test as Count &gt; 0.
        /// </summary>
        public bool CheckDuplicateRoute(string displayId, string fileId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<Route>(item => item.DisplayId == displayId && item.FileId == fileId && item.IsRouteDeleted == RouteDeleteType.NotDeleted).Count >= 1;
            }
        }

        /// <summary>
        /// Meters read directly from the manager by RouteId, bypassing _meterCache.
        /// </summary>
        public List<Meter> GetMetersByRouteId(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<Meter>(item => item.RouteId == routeId);
            }
        }

        /// <summary>
        /// Same RouteId filter as GetMeterSessionsByRouteId, but answered by the manager rather
        /// than the session cache.
        /// </summary>
        public List<MeterSession> GetMetersSessionsByRouteId(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSession>(item => item.RouteId == routeId);
            }
        }

        /// <summary>
        /// A meter counts as missing here when either coordinate is exactly zero. For example, (0,
        /// 12.5) is included even though its longitude is set.
        /// </summary>
        public List<Meter> GetMetersMissingLatLonByRouteId(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<Meter>(item => item.RouteId == routeId && (item.Latitude == 0 || item.Longitude == 0));
            }
        }

        /// <summary>
        /// Counts the route's meters that have at least one nonzero coordinate and returns true
        /// when there are none. A meter at (0, 5) counts as located here, so one such meter makes
        /// the result false. A route with no meters also yields true, because the count is zero.
        /// </summary>
        public bool AreAllRouteMetersMissingLocation(string routeId)
        {
            lock (lockObject)
            {
                var count = m_DatabaseManager.GetCount("SELECT Count(Id) FROM Meter WHERE RouteId = ? AND (Latitude != 0 OR Longitude != 0) ", routeId);
                return count == 0;
            }
        }

        /// <summary>
        /// The enum values are cast to int and bound as parameters, so they are compared as
        /// integers. Any session on the route read by WalkBy or DriveBy makes the result true.
        /// </summary>
        public bool HasRFReads(string routeId)
        {
            lock (lockObject)
            {
                var count = m_DatabaseManager.GetCount("SELECT Count(Id) FROM MeterSession WHERE RouteId = ? AND (ReadMethod = ? OR ReadMethod = ?) ", routeId, (int)ReadMethod.WalkBy, (int)ReadMethod.DriveBy);
                return count > 0;
            }
        }

        /// <summary>
        /// The join to Meter leaves out sessions whose meter has NewServiceFlag set. The missed,
        /// processed and skipped counts below apply the same filter and divide sessions by
        /// ReadCode, so for non-null codes the missed and processed counts add up to this total.
        /// </summary>
        public int GetTotalRouteMeterSessionCount(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount("SELECT Count(*) FROM MeterSession JOIN Meter ON MeterSession.MeterId = Meter.Id WHERE MeterSession.RouteId = ? AND Meter.NewServiceFlag = 0", routeId);
            }
        }

        /// <summary>
        /// Counts sessions whose ReadCode equals Missed. GetProcessedMeterSessionCount counts the
        /// opposite set.
        /// </summary>
        public int GetMissedMeterSessionCount(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount("SELECT Count(*) FROM MeterSession JOIN Meter ON MeterSession.MeterId = Meter.Id WHERE MeterSession.RouteId = ? AND MeterSession.ReadCode = ? AND Meter.NewServiceFlag = 0", routeId, (int)ReadCodeType.Missed);
            }
        }
        /// <summary>
        /// Processed means any ReadCode other than Missed, so skipped sessions are counted here
        /// too; GetSkippedMeterSessionCount returns that subset.
        /// </summary>
        public int GetProcessedMeterSessionCount(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount("SELECT Count(*) FROM MeterSession JOIN Meter ON MeterSession.MeterId = Meter.Id WHERE MeterSession.RouteId = ? AND MeterSession.ReadCode != ? AND Meter.NewServiceFlag = 0", routeId, (int)ReadCodeType.Missed);
            }
        }

        /// <summary>
        /// Adds two subquery counts in a single SELECT: processed meter sessions, using the same
        /// rule as GetProcessedMeterSessionCount, plus the route's advanced AMR rows that have a
        /// response. The arguments follow placeholder order: the Missed code, the route id twice,
        /// then NoResponse. For example, 40 processed sessions and 3 answered AMR requests give 43.
        /// This method runs without the shared lock, and a null route throws
        /// NullReferenceException.
        /// </summary>
        public int GetRouteProcessedCount(Route route)
        {
            return(m_DatabaseManager.GetCount("SELECT ( SELECT Count(*) FROM MeterSession JOIN Meter ON MeterSession.MeterId = Meter.Id " +
                                                      " WHERE MeterSession.ReadCode != ? AND MeterSession.RouteId = ? AND Meter.NewServiceFlag = 0 ) + " +
                                                      "( SELECT Count(*) FROM MetersessionAdvancedAMR WHERE MetersessionAdvancedAMR.RouteId = ? AND ResponseCommandType != ?  ) As TotalCount",
                                                      (int)ReadCodeType.Missed, route.Id, route.Id, (int)AdvancedAMRCommandIdType.NoResponse));
        }

        /// <summary>
        /// The argument order is the ReadCode first and then the route id, matching the order of
        /// the ? placeholders in this query.
        /// </summary>
        public int GetSkippedMeterSessionCount(string routeId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetCount("SELECT Count(*) FROM MeterSession JOIN Meter ON MeterSession.MeterId = Meter.Id WHERE MeterSession.ReadCode = ? AND MeterSession.RouteId = ? AND Meter.NewServiceFlag = 0", (int)ReadCodeType.Skipped, routeId);
            }
        }

        /// <summary>
        /// Appends one CustomerSearchResult per meter, each carrying the customer and the
        /// customer's route. A customer with three meters adds three entries, and one with no
        /// meters adds nothing. It runs one route lookup and one meter query per customer; the
        /// route lookup takes the lock on each call.
        /// </summary>
        private void AddCustomerSearchResults(List<CustomerSearchResult> list, List<Customer> customers)
        {
            foreach (Customer customer in customers)
            {
                var route = GetRouteByRouteId(customer.RouteId);
                var meters = m_DatabaseManager.GetWhere<Meter>(x => x.CustomerId == customer.Id);

                foreach (var meter in meters)
                {
                    list.Add(new CustomerSearchResult(route, customer, meter));
                }
            }
        }

        /// <summary>
        /// A property that loads the whole UserStatistics table each time it is read.
        /// </summary>
        public List<UserStatistics> GetAllUserStatistics
        {
            get
            {
                lock (lockObject)
                {
                    return m_DatabaseManager.GetAll<UserStatistics>();
                }
            }
        }

        /// <summary>
        /// Removes every UserStatistics row. DeleteUserStatisticEntry removes a single one.
        /// </summary>
        public void DeleteUserStatistics()
        {
            lock (lockObject)
            {
                m_DatabaseManager.DeleteAll<UserStatistics>();
            }
        }

        public void DeleteUserStatisticEntry(UserStatistics eventToDelete)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Delete(eventToDelete);
            }
        }

        public void InsertUserStatistic(UserStatistics userStatsEvent)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(userStatsEvent);
            }
        }

        /// <summary>
        /// Updates one statistics event in place. Inserting a new one goes through
        /// InsertUserStatistic.
        /// </summary>
        public void UpdateUserStatistics(UserStatistics userStatsEvent)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(userStatsEvent);
            }
        }

        /// <summary>
        /// Loads every Metadata row and matches Key case-insensitively in memory. It returns that
        /// row's Value, or null when no key matches; SingleOrDefault throws if two keys differ only
        /// by case.
        /// </summary>
        public string GetMetadata(string key)
        {
            lock (lockObject)
            {
                return this.m_DatabaseManager.GetAll<Metadata>().Where(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase)).SingleOrDefault()?.Value;
            }
        }

        /// <summary>
        /// Every feature flag row, read from the manager each call.
        /// </summary>
        public List<FeatureFlag> GetAllFeatureFlags()
        {
            lock (lockObject)
            {
                return this.m_DatabaseManager.GetAll<FeatureFlag>();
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
        /// Revision info is written back as a batch. Rows that already exist use UpdateAll, and new
        /// rows use InsertAll below.
        /// </summary>
        public void UpdateDCDataRevInfos(List<DCDataRevInfo> allDCDataRevInfo)
        {
            lock (lockObject)
            {
                m_DatabaseManager.UpdateAll(allDCDataRevInfo, true);
            }
        }

        public void InsertDCDataRevInfos(List<DCDataRevInfo> allDCDataRevInfo)
        {
            lock (lockObject)
            {
                m_DatabaseManager.InsertAll(allDCDataRevInfo, true);
            }
        }

        /// <summary>
        /// Every stored secure reading key, read directly from the manager.
        /// </summary>
        public List<SecureReadingKey> GetAllSecureReadingKeys()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<SecureReadingKey>();
            }
        }

        /// <summary>
        /// Counts sessions with a nonzero ReadCode across all routes. GetNotDoneCount counts the
        /// zero ones, so together they cover every session with a non-null ReadCode. Neither method
        /// takes the shared lock.
        /// </summary>
        public int GetDoneCount()
        {
            return m_DatabaseManager.GetCount("SELECT Count(1) FROM MeterSession WHERE ReadCode != 0");
        }

        public int GetNotDoneCount()
        {
            return m_DatabaseManager.GetCount("SELECT Count(1) FROM MeterSession WHERE ReadCode = 0");
        }

        /// <summary>
        /// Takes the MAX of ReadDateTimeTicks over every session. Converting that single value to a
        /// DateTime, and handling an empty table, are left to the manager's GetDateTime.
        /// </summary>
        public DateTime GetMostRecentReadDateTimeUtc()
        {
            return m_DatabaseManager.GetDateTime("SELECT MAX(ReadDateTimeTicks)FROM MeterSession");
        }

        /// <summary>
        /// True when any meter on this route already uses utilSeqNum. Meters on other routes are
        /// not considered.
        /// </summary>
        public bool IsExistingUtilitySequenceNumber(string routeId, int utilSeqNum)
        {
            lock (lockObject)
            {
                var count = m_DatabaseManager.GetCount("SELECT Count(Id) FROM Meter WHERE RouteId = ? AND (UtilitySequenceNumber = ?) ", routeId, utilSeqNum);
                return count > 0;
            }
        }

        /// <summary>
        /// Filter.UserId is compared with the userName argument, so both filter lookups key by the
        /// user's name. Neither lookup takes the shared lock.
        /// </summary>
        public List<Filter> GetFilterByFilterNameAndUser(string name, string userName)
        {
            return m_DatabaseManager.GetWhere<Filter>(item => item.Name == name && item.UserId == userName);
        }

        public List<Filter> GetAllFiltersByUser(string userName)
        {
            return m_DatabaseManager.GetWhere<Filter>(item => item.UserId == userName);
        }

        /// <summary>
        /// Saves a new filter. UpdateFilter and DeleteFilter act on an existing one.
        /// </summary>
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
                m_DatabaseManager.InsertAll(filters, true);
            }
        }

        public void UpdateFilter(Filter filter)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Update(filter);
            }
        }

        public void DeleteFilter(Filter filter)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Delete(filter);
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
        /// This overload narrows ReadItem rows to one ReadItemListID. The parameterless overload
        /// returns every item.
        /// </summary>
        public List<Data.ReadItem> GetReadItems(string readItemListID)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<Data.ReadItem>(m => m.ReadItemListID == readItemListID);
            }
        }

        public List<Data.ReadItem> GetReadItems()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<Data.ReadItem>();
            }
        }

        public List<EndpointFunctionality> GetEndpointFunctionalities()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<EndpointFunctionality>();
            }
        }

        public List<OpticalRead> GetOpticalReads()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<OpticalRead>();
            }
        }

        /// <summary>
        /// Optical reads can be fetched by meter session or by meter, through two different columns
        /// on OpticalRead.
        /// </summary>
        public List<OpticalRead> GetOpticalReadsByMeterSessionId(string meterSessionId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<OpticalRead>(opticalRead => opticalRead.MeterSessionId == meterSessionId);
            }
        }

        public List<OpticalRead> GetOpticalReadsByMeterId(string meterId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<OpticalRead>(opticalRead => opticalRead.MeterId == meterId);
            }
        }

        public List<MeterSessionTOU> GetMeterSessionTOUs()
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetAll<MeterSessionTOU>();
            }
        }

        /// <summary>
        /// The meter session id is matched against MeterSessionInputId, the same column that
        /// DeleteMeterSessionTOUsByMeterSessionInputId uses.
        /// </summary>
        public List<MeterSessionTOU> GetMeterSessionTOUsByMeterSessionId(string meterSessionId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<MeterSessionTOU>(msTOU => msTOU.MeterSessionInputId == meterSessionId);
            }
        }

        /// <summary>
        /// Expects at most one session key per advanced AMR row. It returns null when there is
        /// none, and SingleOrDefault throws if there are several.
        /// </summary>
        public SecureSessionKey GetMSAAMRSecureSessionKey(string meterSessionAAMRId)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<SecureSessionKey>(sessionKey => sessionKey.MeterSessionAdvancedAMRId == meterSessionAAMRId).SingleOrDefault();
            }
        }

        /// <summary>
        /// Has to check for null or empty conditions
        /// </summary>
        private string GetQueryString(StatusType filterType, MeterSessionSearchFields searchField, SortType sortType, string searchString , int countActiveRoutes, List<object> queryArgs, bool globalSearch=false)
        {
            // Status codes are computed once and placed into the SQL as literals, while
            // caller-supplied values such as route ids and search text are added as ? parameters
            // in queryArgs. ReadCode and MeterReadStatus come from different enums, and the CASE
            // below translates one into the other.
            var missedCode = (int)ReadCodeType.Missed;
            var skipCode = (int)ReadCodeType.Skipped;
            //Ensure to adjust labels according to ReadCode.cs eServiceReadCode
            var missedStatus = (int)MeterReadStatus.Missed;
            var doneStatus = (int)MeterReadStatus.Read;
            var skipStatus = (int)MeterReadStatus.Skipped;
            // Captured once so that every row's outstanding-request test compares against the same
            // instant.
            long nowUTCTicks = DateTime.UtcNow.Ticks;

            // MeterReadStatus maps ReadCode: Skipped becomes the skipped status, Missed becomes
            // the missed status, and anything else becomes read.
            // HasOutstandingRequiredAdvancedAMRs is 1 when a required, unanswered AMR request
            // exists, leaving out continuous or fixed-interval requests whose
            // RequestedDateTimeTicks is still later than now. HasOutstandingPrompted looks for
            // required, non-auto-process, unanswered requests of the two WithResponse kinds.
            // HasOutstandingExtended looks for required TOU and demand read requests that are
            // still unanswered.
            var qry = $@"SELECT R.Id as RouteId, DisplayId, FileId, ReadCode, ReadCondition, FullName,
                   FullAddress, M.MeterNumber as MeterNumber, MS.Id as MeterSessionId, C.Id as CustomerId, M.Id as MeterId, M.GalrivanSequenceNumber, Prompt,
                   Latitude, Longitude, NewServiceFlag, EndpointId, MeterCategory,CarrierFrequency, MS.ReadOrder as MeterSessionReadOrder, MS.SequenceNumber as MeterSessionSequenceNumber,
                   WakeupTone, ReadMethod, HasTamper, MS.IsMultiOutput as HasMultiOutput, MS.ProcessedOrder as MeterSessionProcessedOrder, MS.Alerts as ListOfAlerts, MS.ReadDateTimeTicks as ReadTime,
(SELECT CASE 
    WHEN ReadCode={skipCode} THEN {skipStatus}
    WHEN ReadCode={missedCode} THEN {missedStatus} 
    ELSE {doneStatus} 
 END) AS MeterReadStatus,

(SELECT CASE WHEN EXISTS(Select Id from MeterSessionAdvancedAMR MSAA 
                           WHERE MSAA.MeterSessionId = MS.Id AND MSAA.RequiredFlag = 1 AND MSAA.ResponseCommandType = {(int)AdvancedAMRCommandIdType.NoResponse}
                           AND NOT ((MSAA.RequestType = {(int)AdvancedAMRRequestType.RequestFromNowUntilUserStopsReading} OR  MSAA.RequestType = {(int)AdvancedAMRRequestType.RequestAtFixedIntervals}) AND (CAST(MSAA.RequestedDateTimeTicks as long) > {nowUTCTicks}))
						)
          THEN 1
          ELSE 0
        END) AS HasOutstandingRequiredAdvancedAMRs,

(SELECT CASE WHEN EXISTS(Select Id FROM MeterSessionAdvancedAMR MSAA WHERE MSAA.MeterSessionId = MS.Id AND MSAA.RequiredFlag = 1 AND MSAA.IsAutoProcess = 0 AND (MSAA.RequestType={(int)AdvancedAMRRequestType.WithResponseSequenceNum} OR MSAA.RequestType={(int)AdvancedAMRRequestType.WithResponseNoSequenceNum}) AND MSAA.ResponseCommandType = {(int)AdvancedAMRCommandIdType.NoResponse}) THEN 1 ELSE 0 END) AS HasOutstandingPrompted, 

(SELECT CASE WHEN EXISTS(Select Id from MeterSessionAdvancedAMR MSAA WHERE MSAA.MeterSessionId = MS.Id AND MSAA.RequiredFlag = 1 AND 
(MSAA.RequestType={(int)AdvancedAMRRequestType.TOUInputMostRecentReadBOCAtTimeOfRequest} OR MSAA.RequestType={(int)AdvancedAMRRequestType.TOUInputMostRecentReadBOCTimePast321} OR MSAA.RequestType={(int)AdvancedAMRRequestType.ReadTOUInputTotalOnDemand} OR MSAA.RequestType={(int)AdvancedAMRRequestType.ReadTempTOUInputTotalOnDemand} OR MSAA.RequestType={(int)AdvancedAMRRequestType.ReadTOUInputFwdDemandsOnDemand} OR MSAA.RequestType={(int)AdvancedAMRRequestType.ReadTempTOUInputFwdDemandsOnDemand}) 
AND MSAA.ResponseCommandType = {(int)AdvancedAMRCommandIdType.NoResponse}) THEN 1 ELSE 0 END) AS HasOutstandingExtended 

FROM Route AS R 
    INNER JOIN Customer AS C ON R.Id = C.RouteId 
    INNER JOIN Meter AS M ON C.Id = M.CustomerId 
    INNER JOIN MeterSession AS MS ON MS.MeterId = M.Id";
            
            // The normal path emits one ? per route, matching the route ids that
            // GetMeterSessionInfoProxies put first in queryArgs; for example, three routes give IN
            // (?,?,?). The globalSearch branch emits a single ? compared with R.Id > ?, so a value
            // must already sit at that position in queryArgs.
            if (!globalSearch)
              qry += @" WHERE R.Id IN (" + string.Join(",", Enumerable.Repeat("?", countActiveRoutes)) + ")";   
            else
              qry += @" WHERE R.Id > ?";

            // Later conditions refer to the MeterReadStatus alias computed in the select list
            // instead of repeating the CASE. Done includes skipped sessions, No_Read means missed
            // or skipped, and Unknown and All add no condition.
            switch (filterType)
            {
                case StatusType.Done:
                    qry += $" AND (MeterReadStatus = {doneStatus} OR MeterReadStatus = {skipStatus})";
                    break;

                case StatusType.Missed:
                    qry += $" AND MeterReadStatus = {missedStatus}";
                    break;

                case StatusType.Skipped:
                    qry += $" AND MeterReadStatus = {skipStatus}";
                    break;

                case StatusType.No_Read:
                    qry += $" AND (MeterReadStatus = {missedStatus} OR MeterReadStatus = {skipStatus})";
                    break;

                // Any other value, including an undefined integer cast to the enum, throws before
                // the query runs. C# allows this default label to appear before the remaining
                // cases without changing which case matches.
                default:
                    throw new InvalidOperationException($"Unknown filter type {filterType}");

                case StatusType.Unknown:
                case StatusType.All:
                    break;
            }

            // Null, empty or whitespace-only search text adds no condition and no arguments.
            // Otherwise the text is wrapped in % so LIKE matches it anywhere, and one copy is
            // appended for each placeholder, in the same left-to-right order. For example, "Main"
            // on CustomerAddress adds AND (FullAddress LIKE ?) with the argument %Main%. Any % or
            // _ inside the text keeps its LIKE meaning.
            if (!string.IsNullOrWhiteSpace(searchString))
            {
                var likePattern = "%" + searchString + "%";

                switch (searchField)
                {
                    case MeterSessionSearchFields.All:
                        qry += " AND (FullName LIKE ? OR FullAddress LIKE ? OR MeterNumber LIKE ?)";
                        queryArgs.Add(likePattern);
                        queryArgs.Add(likePattern);
                        queryArgs.Add(likePattern);
                        break;

                    case MeterSessionSearchFields.CustomerAddress:
                        qry += " AND (FullAddress LIKE ?)";
                        queryArgs.Add(likePattern);
                        break;

                    case MeterSessionSearchFields.CustomerName:
                        qry += " AND (FullName LIKE ?)";
                        queryArgs.Add(likePattern);
                        break;

                    case MeterSessionSearchFields.MeterNumber:
                        qry += " AND (MeterNumber LIKE ?)";
                        queryArgs.Add(likePattern);
                        break;

                    // An unrecognised search field throws only when there is search text. With
                    // empty text, the field is never examined.
                    default:
                        throw new ArgumentException($"Unknown searchfield {searchField}");
                }
            }

            // Only SortType.ReadTime puts the newest reads first. Every other value, including 0,
            // uses the route and sequence ordering alone, which also breaks ties after ReadTime.
            if (sortType != 0 && sortType == SortType.ReadTime)
            {
                qry += " ORDER BY ReadTime DESC, DisplayId ASC, FileId Asc, M.GalrivanSequenceNumber ASC, MS.SequenceNumber ASC";
            }
            else
            {
                qry += " ORDER BY DisplayId ASC, FileId Asc, M.GalrivanSequenceNumber ASC, MS.SequenceNumber ASC";
            }
            // Removes the line breaks of the running platform's Environment.NewLine and then
            // halves double spaces in a single pass, so a run of four spaces becomes two, not one.
            // Each removed line break joins the text on both sides, so it must sit next to a space
            // or punctuation to keep tokens apart.
            qry = qry.Replace(Environment.NewLine, string.Empty);
            qry = qry.Replace("  ", " ");
            return qry;
        }

        /// <summary>
        /// Every lost-meter row. Updates go through UpdateLostMeter, and the reads for each lost
        /// meter are kept in LostMeterRead.
        /// </summary>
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

        /// <summary>
        /// Reads recorded against one lost meter, matched by LostMeterId.
        /// </summary>
        public List<LostMeterRead> GetLostMeterReads(string lostMeterID)
        {
            lock (lockObject)
            {
                return m_DatabaseManager.GetWhere<LostMeterRead>(m => m.LostMeterId == lostMeterID);
            }
        }

        /// <summary>
        /// True when any LostMeterRead row exists, or when any LostMeter has a nonzero
        /// UpdatedAtTicks. A LostMeter still at 0 counts as untouched.
        /// </summary>
        public bool HasUpdatedLostMeterData()
        {
            lock (lockObject)
            {
                var readsCount = m_DatabaseManager.GetCount<LostMeterRead>();
                var lostMeterCount = m_DatabaseManager.GetCount<LostMeter>(item => item.UpdatedAtTicks != 0L);
                return readsCount > 0 || lostMeterCount > 0;
            }
        }

        public void UpdateLostMeterRead(LostMeterRead read)
        {

            lock (lockObject)
            {
                m_DatabaseManager.Update(read);
            }
        }

        /// <summary>
        /// Adds one read for a lost meter. HasUpdatedLostMeterData then reports true, because the
        /// read count is above zero.
        /// </summary>
        public void InsertLostMeterRead(LostMeterRead read)
        {
            lock (lockObject)
            {
                m_DatabaseManager.Insert(read);
            }

        }

        /// <summary>
        /// Returns every route whose delete type is anything other than NotDeleted, covering
        /// automatic and other deletions; DeleteRoutesPermanently then handles each type
        /// differently.
        /// </summary>
        public List<Route> GetDeletedRoutesToRestore()
        {
            lock (lockObject)
            {
                return _routeCache.GetWhere(rt => rt.IsRouteDeleted != RouteDeleteType.NotDeleted);
            }
        }

        /// <summary>
        /// Route processing needs at least one row in each of the endpoint translation, handheld
        /// parameter and auto-comm session parameter tables. These types pass the GetAll guard, so
        /// each returned row also gets m_Repository set, and each whole table is loaded only to
        /// check that it is non-empty.
        /// </summary>
        public bool IsRotueProcessingDataValid()
        {
            lock (lockObject)
            {
                if ((GetAll<EndpointTranslation>().Count <= 0) ||
                    (GetAll<HandheldParameters>().Count <= 0) ||
                    (GetAll<AutoCommSessionParameters>().Count <= 0))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Routes deleted automatically by comms are removed at once. Any other deleted route is
        /// removed once RouteDeletedDateTime plus the retention days is at or before the local
        /// current time. For example, with retainInDays 7, a route deleted at 09:00 on a Monday is
        /// removed by a run at or after 09:00 the following Monday. With 0 days, such routes go on
        /// the first run. GetDeletedRoutesToRestore takes lockObject again, which is allowed
        /// because this thread already holds it.
        /// </summary>
        public void DeleteRoutesPermanently()
        {
            lock (lockObject)
            {
                List<Route> deletedRoutes = GetDeletedRoutesToRestore();
                DateTime nowTime = DateTime.Now;
                // Reading DataCollectorCache here rebuilds it if RefreshData has discarded it. The
                // retention value is read once, before the loop.
                int retainInDays = DataCollectorCache.GetHandheldParameterValue<int>(DataCollectorParameterNames.HHCGen_BackupRetainDays, 0);

                foreach (Route route in deletedRoutes)
                {
                    if (route.IsRouteDeleted == RouteDeleteType.AutomaticByComms)
                    {
                        m_DatabaseManager.DeleteCompleteRoute(route.Id);
                    }
                    else
                    {
                        if (route.RouteDeletedDateTime.AddDays(retainInDays) <= nowTime)
                        {
                            m_DatabaseManager.DeleteCompleteRoute(route.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Public entry point for discarding cached state. It delegates to ClearCache, which takes
        /// no lock.
        /// </summary>
        public void RefreshData()
        {
            ClearCache();
        }

        /// <summary>
        /// Reinitialises the default role and profile managers, drops the two lazily built caches
        /// so their properties rebuild them, and empties all five ModelCache instances.
        /// m_EndpointBuffer is kept, so its collect flags and user name stay as they were first
        /// set.
        /// </summary>
        private void ClearCache()
        {
            DataCollectorRoleManager.Default.Initialize();
            DataCollectorProfileManager.Default.Initialize();
            m_DataCollectorCache = null;
            m_CodesCache = null;
            _routeCache.Clear();
            _meterCache.Clear();
            _meterSessionCache.Clear();
            _meterSessionAdvancedAMRsCache.Clear();
            _customerCache.Clear();
        }

        /// <summary>
        /// Limits the search to sessions on non-deleted routes by emitting one ? per route id from
        /// GetRoutes and passing those ids as the query arguments. It returns the ReadDateTime of
        /// the session with the largest ReadDateTimeTicks, or null when there is none. GetRoutes
        /// re-enters the lock this thread already holds.
        /// </summary>
        public DateTimeOffset? GetLastReadDateTime()
        {
            lock (lockObject)
            {
                var routeIds = GetRoutes().Select(r => r.RouteId).ToArray();
                var qry = "SELECT * FROM MeterSession WHERE RouteId IN (" + string.Join(",", Enumerable.Repeat("?", routeIds.Count())) + ") ORDER BY ReadDateTimeTicks DESC LIMIT 1";
                return m_DatabaseManager.Query<MeterSession>(qry, routeIds)?.FirstOrDefault()?.ReadDateTime;
            }
        }

        #endregion


        /// <summary>
        /// Created lazily with the manager and the same lock object this repository uses. The
        /// collect flags and user name are copied only once, at creation; if there is no
        /// DataCollector row, they keep the buffer's own defaults. Nothing in this class rebuilds
        /// the buffer later.
        /// </summary>
        public IEndpointBuffer EndpointBuffer
        {
            get
            {
                if (m_EndpointBuffer == null)
                {
                    m_EndpointBuffer = new EndpointBuffer(m_DatabaseManager, lockObject);

                    // GetDataCollectorInfo takes the shared lock itself; the property getter does
                    // not.
                    Galrivan.Mobile.Common.Data.DataCollector dataCollector = GetDataCollectorInfo();

                    if (dataCollector != null)
                    {
                        m_EndpointBuffer.CollectElectric = dataCollector.CollElectricMarketTypeEndpoints;
                        m_EndpointBuffer.CollectGas = dataCollector.CollGasMarketTypeEndpoints;
                        m_EndpointBuffer.CollectOther = dataCollector.CollOtherMarketTypeEndpoints;
                        m_EndpointBuffer.CollectWater = dataCollector.CollWaterMarketTypeEndpoints;
                        // UserName comes from the app settings rather than from the DataCollector
                        // row, but it is set only when that row exists.
                        m_EndpointBuffer.UserName = m_AppSettings.UserName;
                    }
                }

                return m_EndpointBuffer;
            }
        }
    }

}
