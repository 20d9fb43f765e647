using System;
using Galrivan.Mobile.Common.Data;
using System.Collections.Generic;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using System.Linq.Expressions;
using System.Collections;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;

namespace Galrivan.Mobile.Common.Repository
{
    /// <summary>
    /// Interface for local database interactions
    /// </summary>
    public interface IRepository
    {
        /// <summary>
        /// Get an object from the database
        /// </summary>
        /// <param name="pk">primary key</param>
        /// <returns>Returns the object contained with the primary key w/in the database.  
        /// Returns null if not found.</returns>
        T Get<T>(object pk) where T : AzureTableEntityBase, new();

        /// <summary>
        /// Returns all records for the type
        /// </summary>
        List<T> GetAll<T>() where T : AzureTableEntityBase, new();

        /// <summary>
        /// Will return all records of a certain type based on the expression
        /// </summary>
        /// <param name="predExpr">A predicate expression to match against.</param>
        List<T> GetWhere<T>(Expression<Func<T, bool>> predExpr) where T : AzureTableEntityBase, new();

        /// <summary>
        /// Data collector caches (route, company, etc)
        /// </summary>
        /// <value>The data collector cache.</value>
        DataCollectorCache DataCollectorCache { get; }

        /// <summary>
        /// Cached method code descriptions
        /// </summary>
        /// <value>The codes cache.</value>
        CodesCache CodesCache { get; }

        /// <summary>
        /// Gets the communication proxies based on the given filter type
        /// </summary>
        /// <returns>The communication proxies.</returns>
        /// <param name="filterType">Filter type.</param>
        /// <param name="sortType">Sort Type</param>
        /// <typeparam name="T">The generic type.</typeparam>
        List<T> GetMeterSessionInfoProxies<T>(StatusType filterType, MeterSessionSearchFields searchField, SortType sortType, string searchString, string[] routeIds)
            where T : AzureTableEntityBase, new();

        /// <summary>
        /// Gets a new communication proxy using PK
        /// </summary>
        /// <returns>Returns the communication proxy pertaining to the Primary Key.</returns>
        List<T> GetNewMeterSessionInfoProxy<T>(string routeId, string customerId, string meterId) where T : AzureTableEntityBase, new();

        /// <summary>
        /// Gets the read item communication proxy using pk
        /// </summary>
        /// <returns>Returns the read item communication proxy pertaining to the Primary Key.</returns>
        List<T> GetReadItemMeterSessionInfoProxy<T>(string routeId, string customerId, string meterId) where T : AzureTableEntityBase, new();

        /// <summary>
        /// Gets the endpoint buffer.
        /// </summary>
        /// <value>The endpoint buffer.</value>
        IEndpointBuffer EndpointBuffer { get; }

        /// <summary>
        /// Gets a list of Routes from the database
        /// </summary>
        /// <returns>Returns a list of routes from the database.</returns>
        List<Route> GetRoutes();

        /// <summary>
        /// Gets the Route from the database
        /// </summary>
        /// <returns>Returns a route from the database.</returns>
        /// <param name="pk">PK.</param>
        Route GetRoute(object pk);

        /// <summary>
        /// Gets the Customer from the database
        /// </summary>
        /// <returns>Returns a Customer from the database.</returns>
        /// <param name="pk">PK.</param>
        Customer GetCustomer(object pk);

        /// <summary>
        /// Gets the meter from the database
        /// </summary>
        /// <returns>The meter.</returns>
        /// <param name="pk">PK.</param>
        Meter GetMeter(object pk);

        /// <summary>
        /// Gets the meter session from the database
        /// </summary>
        /// <returns>The meter session.</returns>
        /// <param name="pk">PK.</param>
        MeterSession GetMeterSession(object pk);

        /// <summary>
        /// Get a meter by the meter ID
        /// </summary>
        /// <param name="meterId"></param>
        Meter GetMeterByMeterId(string meterId);

        /// <summary>
        /// Inserts all objects and bulk runs in a transaction (if true)
        /// </summary>
        /// <returns>The all.</returns>
        /// <param name="objects">Objects.</param>
        int InsertAll(IEnumerable objects, bool runInTransaction = true);

        /// <summary>
        /// Inserts the specified object
        /// </summary>
        /// <returns>The insert.</returns>
        /// <param name="obj">Object.</param>
        int Insert(object obj);

        /// <summary>
        /// Updates the specified Object
        /// </summary>
        /// <returns>The update.</returns>
        /// <param name="obj">Object.</param>
        int Update(object obj);

        /// <summary>
        /// Delete all records that pass the expression
        /// </summary>
        /// <returns>The delete limbo.</returns>
        int Delete<T>(Expression<Func<T, bool>> predExpr) where T : new();

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <returns>The user.</returns>
        /// <param name="userName">User name.</param>
        User GetUser(string userName);

        /// <summary>
        /// Get the user from the database using the PK (id)
        /// </summary>
        /// <param name="id">Identifier.</param>
        User GetUserById(string id);

        /// <summary>
        /// Gets the user preferences for the specified user
        /// </summary>
        /// <returns>The user preferences.</returns>
        /// <param name="userId">User identifier.</param>
        List<UserPreference> GetUserPreferences(string userId);

        /// <summary>
        /// Gets the instruction location codes.
        /// </summary>
        /// <returns>The instruction location codes.</returns>
        List<InstructionLocationCode> GetInstructionLocationCodes();

        /// <summary>
        /// Gets the skip codes.
        /// </summary>
        /// <returns>The skip codes.</returns>
        List<SkipCode> GetSkipCodes();

        /// <summary>
        /// Gets the trouble codes.
        /// </summary>
        /// <returns>The trouble codes.</returns>
        List<TroubleCode> GetTroubleCodes();

        /// <summary>
        /// Deletes the specified object
        /// </summary>
        /// <returns>The delete.</returns>
        /// <param name="obj">Object.</param>
        int Delete(object obj);

        /// <summary>
        /// Gets the done count.
        /// </summary>
        /// <returns>The done count.</returns>
        int GetDoneCount();

        /// <summary>
        /// Gets the not done count.
        /// </summary>
        /// <returns>The not done count.</returns>
        int GetNotDoneCount();

        /// <summary>
        /// Gets the most recent read date time.
        /// </summary>
        /// <returns>The most recent read date time.</returns>
        DateTime GetMostRecentReadDateTimeUtc();

        /// <summary>
        /// Gets any and all endpoint translations
        /// </summary>
        /// <returns>The endpoint translations.</returns>
        List<EndpointTranslation> GetEndpointTranslations();

        /// <summary>
        /// Gets the read type codes.
        /// </summary>
        /// <returns>The read type codes.</returns>
        List<ReadTypeCode> GetReadTypeCodes();

        /// <summary>
        /// Gets the wand translations.
        /// </summary>
        /// <returns>The wand translations.</returns>
        List<WandTranslation> GetWandTranslations();

        /// <summary>
        /// Checks for duplicate routes
        /// </summary>
        /// <returns><c>true</c>, if duplicate route was checked, <c>false</c> otherwise.</returns>
        /// <param name="displayId">Display identifier.</param>
        /// <param name="fileId">File identifier.</param>
        bool CheckDuplicateRoute(string displayId, string fileId);

        /// <summary>
        /// Gets all system messages.
        /// </summary>
        /// <returns>The system messages.</returns>
        List<SystemMessage> GetSystemMessages();

        /// <summary>
        /// Gets the auto comm session parameters.
        /// </summary>
        /// <returns>The auto comm session parameters.</returns>
        List<AutoCommSessionParameters> GetAutoCommSessionParameters();

        /// <summary>
        /// Gets the handheld parameters.
        /// </summary>
        /// <returns>The handheld parameters.</returns>
        List<HandheldParameters> GetHandheldParameters();

        /// <summary>
        /// Gets the data collector roles.
        /// </summary>
        /// <returns>The data collector roles.</returns>
        List<DataCollectorRole> GetDataCollectorRoles();

        /// <summary>
        /// Gets the data collector profiles.
        /// </summary>
        /// <returns>The data collector profiles.</returns>
        List<DataCollectorProfile> GetDataCollectorProfiles();
        /// <summary>
        /// Gets the data collector info.
        /// </summary>
        /// <returns>The data collector info.</returns>
        DataCollector GetDataCollectorInfo();

        /// <summary>
        /// Update a customer in the data base
        /// </summary>
        /// <param name="customer">The customer to update</param>
        void UpdateCustomer(Customer customer);

        /// <summary>
        /// Insert a customer into the data base
        /// </summary>
        /// <param name="customer">customer to insert</param>
        void InsertCustomer(Customer customer);

        /// <summary>
        /// Update the system message 
        /// </summary>
        /// <param name="message">System message to update</param>
        void UpdateSystemMessage(SystemMessage message);

        /// <summary>
        /// Get all customers whose route ids correspond to the parameter
        /// </summary>
        /// <param name="routeId">id to search for</param>
        /// <returns>A list of customers whose route ids correspond to the parameter</returns>
        List<Customer> GetCustomersByRoute(string routeId);

        /// <summary>
        /// Gets all lost meters whose IsDeleted field is false
        /// </summary>
        /// <returns>A list of lost meters whose IsDeleted field is false</returns>
        List<LostMeter> GetLostMeters();

        /// <summary>
        /// Updates a lost meter
        /// </summary>
        /// <param name="meter">lost meter to update</param>
        void UpdateLostMeter(LostMeter meter);

        /// <summary>
        /// Gets all lost meter reads for a lost meter whose IsDeleted field is false
        /// </summary>
        /// <returns>A list of lost meter reads for the corresponding lost meter</returns>
        List<LostMeterRead> GetLostMeterReads(string id);

        /// <summary>
        /// Inserts a lost meter read
        /// </summary>
        /// <param name="read">lost meter read to insert</param>
        void InsertLostMeterRead(LostMeterRead read);

        /// <summary>
        /// Updates a lost meter read record in the data base
        /// </summary>
        /// <param name="listRead">read to update</param>
        void UpdateLostMeterRead(LostMeterRead listRead);

        /// <summary>
        /// Determines whether there any updated lost meter data.
        /// </summary>
        /// <returns><c>true</c> if there any updated lost meter data; otherwise, <c>false</c>.</returns>
        bool HasUpdatedLostMeterData();

        /// <summary>
        /// Gets the first customer whose route ObjectId correpsonds to the parameter
        /// </summary>
        /// <param name="routeId">route id to search for</param>
        /// <returns>The first customer whose route ObjectId correpsonds to the parameter</returns>
        Customer GetFirstUnprocessedCustomer(string routeId);

        /// <summary>
        /// Gets all meter photos whose MeterId corresponds to the parameter
        /// </summary>
        /// <param name="meterId">meter id to search for</param>
        /// <returns>A list of all meter photos whose MeterId corresponds to the parameter</returns>
        List<Photo> GetMeterPhotos(string meterId);

        void InsertPhoto(Photo photo);

        void UpdatePhoto(Photo photo);

        void DeletePhoto(Photo photo);

        /// <summary>
        /// Keeps the per-route counts that progress displays rely on.
        /// </summary>
        IRouteStatisticsManager RouteStatsManager { get; set; }

        /// <summary>
        /// Gets the meter photo count by description.
        /// </summary>
        /// <returns>The meter photo count by description.</returns>
        /// <param name="meterId">Meter identifier.</param>
        /// <param name="description">Description.</param>
        int GetMeterPhotoCountByDescription(string meterId, string description);

        /// <summary>
        /// Retrieves a single meter session using a meter session id
        /// </summary>
        /// <param name="startMeterSessionId"></param>
        /// <returns>Returns the meter session pertaining to the Id</returns>
        MeterSession GetMeterSessionByMeterSessionId(string startMeterSessionId);

        /// <summary>
        /// Retrieves the meter sessions for a particular meter.
        /// </summary>
        /// <param name="meterId"></param>
        List<MeterSession> GetMeterSessionsByMeterId(string meterId);

        /// <summary>
        /// Retrieves the meter sessions for every meter on a route. The result is a list, so a
        /// route with no sessions gives a list to iterate rather than a single value to test.
        /// </summary>
        List<MeterSession> GetMeterSessionsByRouteId(string routeId);

        /// <summary>
        /// Retrieves the meter session advanced amr based on the meter session id
        /// </summary>
        /// <param name="meterSessionId"></param>
        /// <returns>The meter session advanced AMR result for the particular meter session</returns>
        List<MeterSessionAdvancedAMR> GetMeterSessionAdvancedAMRByMeterSessionId(string meterSessionId);

        /// <summary>
        /// Retrieves a particular meter session advanced amr based on the id
        /// </summary>
        /// <param name="id"></param>
        /// <returns>Meter session advanced amr for a particular session</returns>
        MeterSessionAdvancedAMR GetMeterSessionAdvancedAMR(string id);

        /// <summary>
        /// Inserts the advanced amr information for a particular meter session.
        /// </summary>
        /// <param name="meterSessionAMR"></param>
        void InsertMeterSessionAdvancedAMR(MeterSessionAdvancedAMR meterSessionAMR);

        /// <summary>
        /// Get a list of MeterSessionAdvancedAMR Items
        /// </summary>
        List<MeterSessionAdvancedAMR> GetMeterSessionAdvancedAMRs();

        /// <summary>
        /// Get a list of unread MeterSessionAdvancedAMR Items
        /// </summary>
        List<MeterSessionAdvancedAMR> GetUnreadMeterSessionAdvancedAMRs();

        /// <summary>
        /// Get a list of unread MeterSessionAdvancedAMR Items given the Route Id.
        /// </summary>
        /// <param name="routeId"></param>
        List<MeterSessionAdvancedAMR> GetUnreadMeterSessionAdvancedAMRsByRouteId(string routeId);

        /// <summary>
        /// Retrieves a list of endpoint event logs based on the meter session id
        /// </summary>
        /// <param name="meterSessionId"></param>
        List<EndpointEventLog> GetEndpointEventLogsByMeterSessionId(string meterSessionId);

        /// <summary>
        /// Retrieves a list of endpoint event logs
        /// </summary>
        /// <returns>Returns the endpoint event logs</returns>
        List<EndpointEventLog> GetEndpointEventLogs();

        /// <summary>
        /// Retrieves the leak sensor outputs based on the meter session id
        /// </summary>
        /// <param name="meterSessionId"></param>
        /// <returns> List of leak sensor outputs for a particular meter session </returns>
        List<LeakSensorOutput> GetLeakSensorOutputsByMeterSessionId(string meterSessionId);

        /// <summary>
        /// Gets the leak sensor outputs.
        /// </summary>
        /// <returns>The leak sensor outputs.</returns>
        List<LeakSensorOutput> GetLeakSensorOutputs();

        /// <summary>
        /// Gets the GGRD valve statu outputs by meter session id
        /// </summary>
        /// <param name="meterSessionId"></param>
        List<GGRDValveStatusOutput> GetGGRDValveStatusOutputsByMeterSessionId(string meterSessionId);

        /// <summary>
        /// Gets the GGRD valve status outputs.
        /// </summary>
        /// <returns>The GGRD valve status outputs.</returns>
        List<GGRDValveStatusOutput> GetGGRDValveStatusOutputs();

        /// <summary>
        /// Gets the demand results by meter session id
        /// </summary>
        /// <param name="meterSessionId"></param>
        List<DemandResult> GetDemandResultsByMeterSessionId(string meterSessionId);

        /// <summary>
        /// Gets the demand results.
        /// </summary>
        /// <returns>The demand results.</returns>
        List<DemandResult> GetDemandResults();

        /// <summary>
        /// Gets the register reads.
        /// </summary>
        /// <returns>The register reads.</returns>
        List<RegisterRead> GetRegisterReadsByMeterSessionId(string meterSessionId);

        /// <summary>
        /// Gets the register reads.
        /// </summary>
        /// <returns>The register reads.</returns>
        List<RegisterRead> GetRegisterReads();

        /// <summary>
        /// Gets the total energy reads.
        /// </summary>
        /// <returns>The total energy reads.</returns>
        List<TotalEnergyRead> GetTotalEnergyReadsByMeterSessionId(string MeterSessionId);

        /// <summary>
        /// Gets the total energy reads.
        /// </summary>
        /// <returns>The total energy reads.</returns>
        List<TotalEnergyRead> GetTotalEnergyReads();

        /// <summary>
        /// Gets the TOU energy reads.
        /// </summary>
        /// <returns>The TOU energy reads.</returns>
        List<TOUEnergyRead> GetTOUEnergyReadsByMeterSessionId(string MeterSessionId);

        /// <summary>
        /// Gets the TOU energy reads.
        /// </summary>
        /// <returns>The TOU energy reads.</returns>
        List<TOUEnergyRead> GetTOUEnergyReads();

        /// <summary>
        /// Gets the total demand results.
        /// </summary>
        /// <returns>The total demand results.</returns>
        List<TotalDemandResult> GetTotalDemandResultsByMeterSessionId(string meterSessionId);

        /// <summary>
        /// Gets the TOU demand results.
        /// </summary>
        /// <returns>The TOU demand results.</returns>
        List<TOUDemandResult> GetTOUDemandResultsByMeterSessionId(string meterSessionId);

        /// <summary>
        /// Retrieves the bad authentication due to bad authentication.
        /// </summary>
        /// <param name="meterSessionAdvancedAMRId"></param>
        /// <returns>Used to display the bad authentication response codes</returns>
        List<BadAuthResponse> GetBadAuthResponsesByMSIAAMRId(string meterSessionAdvancedAMRId);

        /// <summary>
        /// Gets the bad auth response.
        /// </summary>
        /// <returns>The bad auth response.</returns>
        List<BadAuthResponse> GetBadAuthResponse();

        /// <summary>
        /// Updates the bad auth response.
        /// </summary>
        /// <param name="response">Response.</param>
        void UpdateBadAuthResponse(BadAuthResponse response);

        /// <summary>
        /// Inserts the bad auth response.
        /// </summary>
        /// <param name="response">Response.</param>
        void InsertBadAuthResponse(BadAuthResponse response);

        /// <summary>
        /// Inserts the bad auth responses.
        /// </summary>
        /// <param name="responses">Responses.</param>
        void InsertBadAuthResponses(List<BadAuthResponse> responses);

        /// <summary>
        /// Returns the bad authorization responses stored for one meter session, narrowed to the
        /// given response type. Callers that need every type for a meter session advanced AMR item
        /// use GetBadAuthResponsesByMSIAAMRId instead, which is keyed by a different id.
        /// </summary>
        List<BadAuthResponse> GetBadAuthSCMResponse(string meterSessionId, BadAuthorizationResponseType responseType);

        /// <summary>
        /// Deletes the bad auth response.
        /// </summary>
        /// <param name="response">Response.</param>
        void DeleteBadAuthResponse(BadAuthResponse response);

        /// <summary>
        /// Retrieves the MSI advanced amr reads based on the meter session advanced amr
        /// </summary>
        /// <param name="meterSessionAdvancedAMRId"></param>
        /// <returns> List of MSI Advanced AMR Reads for a particular meter session advanced amr </returns>
        List<AdvancedAMRRead> GetMSIAdvancedAMRReadsByMSIAAMRId(string meterSessionAdvancedAMRId);

        /// <summary>
        /// Gets the MSI advanced amr reads.
        /// </summary>
        /// <returns>The MSI advanced amr reads.</returns>
        List<AdvancedAMRRead> GetMSIAdvancedAMRReads();

        /// <summary>
        /// Get a list of the meter session items that need to be displayed on a specific meter session screen give a user preference
        /// </summary>
        List<DisplayConfigurationItem> GetDisplayConfigurationItems();

        /// <summary>
        /// Inserts the advanced amr read.
        /// </summary>
        /// <param name="read">Read.</param>
        void InsertAdvAMRRead(AdvancedAMRRead read);

        /// <summary>
        /// Inserts the advanced amr reads.
        /// </summary>
        /// <param name="reads">Reads.</param>
        void InsertAdvAMRReads(List<AdvancedAMRRead> reads);

        /// <summary>
        /// Inserts the leak sensor output readings.
        /// </summary>
        /// <param name="read">Read.</param>
        void InsertLeakSensorOutputReading(LeakSensorOutputReading read);

        /// <summary>
        /// Inserts the leak sensor output readings.
        /// </summary>
        /// <param name="reads">Reads.</param>
        void InsertLeakSensorOutputReadings(List<LeakSensorOutputReading> reads);

        /// <summary>
        /// Update the route
        /// </summary>
        /// <param name="route">the route to update</param>
        void UpdateRoute(Route route);

        /// <summary>
        /// Update the meter
        /// </summary>
        /// <param name="meter">the meter to update</param>
        void UpdateMeter(Meter meter);

        /// <summary>
        /// Insert a meter into the data base
        /// </summary>
        /// <param name="meter">meter to insert</param>
        void InsertMeter(Meter meter);

        /// <summary>
        /// Update a meter session
        /// </summary>
        /// <param name="meterSession">the meter session to update</param>
        void UpdateMeterSession(MeterSession meterSession);

        /// <summary>
        /// Insert the meter session into the database for persistence.
        /// </summary>
        /// <param name="meterSession"></param>
        void InsertMeterSession(MeterSession meterSession);

        /// <summary>
        /// Inserts the meter sessions.
        /// </summary>
        /// <param name="meterSessions">Meter sessions.</param>
        void InsertMeterSessions(List<MeterSession> meterSessions);

        /// <summary>
        /// Updates the meter sessions.
        /// </summary>
        /// <param name="meterSessions">Meter sessions.</param>
        void UpdateMeterSessions(List<MeterSession> meterSessions);

        /// <summary>
        /// Updates the meter session advanced AMR.
        /// </summary>
        /// <param name="meterSessionAdvAMR">Meter session advanced amr.</param>
        void UpdateMeterSessionAdvancedAMR(MeterSessionAdvancedAMR meterSessionAdvAMR);

        /// <summary>
        /// Inserts the endpoint event log.
        /// </summary>
        /// <param name="eventEndpointLog">Event endpoint log.</param>
        void InsertEndpointEventLog(EndpointEventLog eventEndpointLog);

        /// <summary>
        /// Inserts the endpoint event logs.
        /// </summary>
        /// <param name="eventEndpointLogs">Event endpoint logs.</param>
        void InsertEndpointEventLogs(List<EndpointEventLog> eventEndpointLogs);

        /// <summary>
        /// Inserts the leak sensor outputs.
        /// </summary>
        /// <param name="leakSeonsorOutput">Leak seonsor output.</param>
        void InsertLeakSensorOutput(LeakSensorOutput leakSeonsorOutput);

        /// <summary>
        /// Inserts the leak sensor outputs.
        /// </summary>
        /// <param name="leakSeonsorOutput">Leak seonsor output.</param>
        void InsertLeakSensorOutputs(List<LeakSensorOutput> leakSeonsorOutput);

        /// <summary>
        /// Inserts the demand result.
        /// </summary>
        /// <param name="demandResult">Demand result.</param>
        void InsertDemandResult(DemandResult demandResult);

        /// <summary>
        /// Inserts the demand results.
        /// </summary>
        /// <param name="demandResults">Demand results.</param>
        void InsertDemandResults(List<DemandResult> demandResults);

        /// <summary>
        /// Inserts the total demand result.
        /// </summary>
        /// <param name="totalDemandResult">Total demand result.</param>
        void InsertTotalDemandResult(TotalDemandResult totalDemandResult);

        /// <summary>
        /// Inserts the total demand results.
        /// </summary>
        /// <param name="totalDemandResults">Total demand results.</param>
        void InsertTotalDemandResults(List<TotalDemandResult> totalDemandResults);

        /// <summary>
        /// Inserts the TOU demand result.
        /// </summary>
        /// <param name="touDemandResult">Tou demand result.</param>
        void InsertTOUDemandResult(TOUDemandResult touDemandResult);

        /// <summary>
        /// Inserts the TOU demand results.
        /// </summary>
        /// <param name="touDemandResults">Tou demand results.</param>
        void InsertTOUDemandResults(List<TOUDemandResult> touDemandResults);

        /// <summary>
        /// Inserts the register reads.
        /// </summary>
        /// <param name="registerReads">Register reads.</param>
        void InsertRegisterReads(List<RegisterRead> registerReads);

        /// <summary>
        /// Inserts the total energy reads.
        /// </summary>
        /// <param name="totalEnergyReads">Total energy reads.</param>
        void InsertTotalEnergyReads(List<TotalEnergyRead> totalEnergyReads);

        /// <summary>
        /// Inserts the TOU energy reads.
        /// </summary>
        /// <param name="touEnergyReads">Tou energy reads.</param>
        void InsertTOUEnergyReads(List<TOUEnergyRead> touEnergyReads);

        /// <summary>
        /// Update advanced amr read information associated to the meter session item.
        /// </summary>
        /// <param name="advancedAMRRead"></param>
        void UpdateMSIAdvancedAMRRead(AdvancedAMRRead advancedAMRRead);

        /// <summary>
        /// Inserts the GGRD valve status output.
        /// </summary>
        /// <param name="gGRDValveStatusOutput">G GRD valve status output.</param>
        void InsertGGRDValveStatusOutput(GGRDValveStatusOutput gGRDValveStatusOutput);

        /// <summary>
        /// Inserts the GGRD valve status outputs.
        /// </summary>
        /// <param name="gGRDValveStatusOutputs">G GRD valve status outputs.</param>
        void InsertGGRDValveStatusOutputs(List<GGRDValveStatusOutput> gGRDValveStatusOutputs);

        /// <summary>
        /// Deletes the meter session.
        /// </summary>
        /// <param name="meterSession">Meter session.</param>
        void DeleteMeterSession(MeterSession meterSession);

        /// <summary>
        ///  Get a route by the route Id.  This was storing deleted popular routes and causing issues with restoring deleted routes tied general archive restore
        /// </summary>
        /// <param name="routeId">Route identifier.</param>
        Route GetRouteByRouteId(string routeId);
        /// <summary>
        /// Retrieves the meters that belong to the given route id. GetMeterByMeterId covers lookup
        /// of a single meter.
        /// </summary>
        List<Meter> GetMetersByRouteId(string routeId);
        /// <summary>
        /// Retrieves only the route's meters that have no latitude or longitude. The result is a
        /// subset of GetMetersByRouteId for the same route id.
        /// </summary>
        List<Meter> GetMetersMissingLatLonByRouteId(string routeId);
        /// <summary>
        /// Retrieves the meters linked to one customer. A customer can hold several meters, so the
        /// result is a list.
        /// </summary>
        List<Meter> GetMetersByCustomerId(string customerId);

        /// <summary>
        /// Reports whether no meter on the route has a location. It differs from checking
        /// GetMetersMissingLatLonByRouteId for any entry, which is true when only some meters lack
        /// one.
        /// </summary>
        bool AreAllRouteMetersMissingLocation(string routeId);
        /// <summary>
        /// Reports whether the route has any radio reads. It answers with a flag so callers need
        /// not load the reads to find out.
        /// </summary>
        bool HasRFReads(string routeId);
        /// <summary>
        /// Returns the number of meter sessions on the route, for progress display. The missed,
        /// processed and skipped counts below are each taken against the same route id.
        /// </summary>
        int GetTotalRouteMeterSessionCount(string routeId);
        /// <summary>
        /// Returns the number of the route's meter sessions counted as missed. It is kept as a
        /// separate query from the processed and skipped counts.
        /// </summary>
        int GetMissedMeterSessionCount(string routeId);
        /// <summary>
        /// Returns the number of the route's meter sessions counted as processed.
        /// GetRouteProcessedCount takes a Route rather than an id and is a separate member of this
        /// contract.
        /// </summary>
        int GetProcessedMeterSessionCount(string routeId);
        /// <summary>
        /// Returns the number of the route's meter sessions counted as skipped.
        /// </summary>
        int GetSkippedMeterSessionCount(string routeId);

        /// <summary>
        /// Reports whether any photo is stored for the meter. It answers yes or no without loading
        /// the list that GetMeterPhotos returns.
        /// </summary>
        bool MeterHasPhotos(string meterId);
		/// <summary>
		/// Reports whether the meter has any survey attached. It sits beside HasAnyMeterSurveys,
		/// and both members are part of this contract.
		/// </summary>
		bool MeterHasSurveys(string meterId);
        /// <summary>
        /// Reports whether the meter has a survey of the before-read kind.
        /// HasBeforeMeterReadSurveys is a separate member with the same meter id parameter.
        /// </summary>
        bool MeterHasBeforeSurveys(string meterId);
        /// <summary>
        /// Reports whether the meter has a survey of the after-read kind. HasAfterMeterReadSurveys
        /// is a separate member with the same meter id parameter.
        /// </summary>
        bool MeterHasAfterSurveys(string meterId);

        /// <summary>
        /// Gets all the feature flags in the database
        /// </summary>
        /// <returns>Returns a list of all feature flags in database</returns>
        List<FeatureFlag> GetAllFeatureFlags();


        /// <summary>
        /// Retrieves every stored data revision record for the data collector as one list.
        /// </summary>
        List<DCDataRevInfo> GetDCDataRevInfos();
        /// <summary>
        /// Writes back changes to data revision records that are already stored. Records not yet in
        /// the store go through InsertDCDataRevInfos.
        /// </summary>
        void UpdateDCDataRevInfos(List<DCDataRevInfo> allDCDataRevInfo);
        /// <summary>
        /// Adds new data revision records to the store. The whole list is passed in one call.
        /// </summary>
        void InsertDCDataRevInfos(List<DCDataRevInfo> allDCDataRevInfo);

        /// <summary>
        /// Gets the metadata value for the specified key.
        /// </summary>
        /// <returns>The metadata value.</returns>
        string GetMetadata(string key);

        /// <summary>
        /// Gets the MSAAMR secure session key.
        /// </summary>
        /// <returns>The MSAAMR secure session key.</returns>
        /// <param name="meterSessionAAMRId">Meter session \AAMR identifier.</param>
        SecureSessionKey GetMSAAMRSecureSessionKey(string meterSessionAAMRId);

        /// <summary>
        /// Gets the route processed count.
        /// </summary>
        /// <returns>The route processed count.</returns>
        /// <param name="route">Route.</param>
        int GetRouteProcessedCount(Route route);

        /// <summary>
        /// Gets the all secure reading keys.
        /// </summary>
        /// <returns>The all secure reading keys.</returns>
        List<SecureReadingKey> GetAllSecureReadingKeys();

        /// <summary>
        /// Determines whether this is an existing utility sequence number for the specified route id and sequence number.
        /// </summary>
        /// <param name="routeId"></param>
        /// <param name="utilSeqNum"></param>
        /// <returns>Returns true if a utility sequence number already exists, false otherwise.</returns>
        bool IsExistingUtilitySequenceNumber(string routeId, int utilSeqNum);

        /// <summary>
        /// Gets all surveys codes currently within the database.
        /// </summary>
        List<SurveyCode> AllSurveyCodes { get; }

        /// <summary>
        /// Gets all meter surveys currently within the database.
        /// </summary>
        List<MeterSurveyInfo> AllSurveys { get; }

        /// <summary>
        /// Gets all survey response codes currently within the database.
        /// </summary>
        List<SurveyResponseCode> AllSurveyResponseCodes { get; }

        /// <summary>
        /// Gets the survey code based on the service issue.
        /// </summary>
        /// <returns>The survey code by service issue.</returns>
        /// <param name="surveyType">Survey type.</param>
        SurveyCode GetSurveyCodeBySurveyType(SurveyType surveyType);

        /// <summary>
        /// Gets all meter surveys
        /// </summary>
        /// <returns>The all meter survey.</returns>
        List<MeterSurveyInfo> GetAllMeterSurveys(string MeterId);

        /// <summary>
        /// Gets a list of route startup surveys.
        /// </summary>
        /// <returns>The route start up surveys.</returns>
        /// <param name="routeId">Route id.</param>
        List<MeterSurveyInfo> GetRouteStartUpSurveys(string routeId);

        /// <summary>
        /// Gets a list of on read complete before meter read surveys.
        /// </summary>
        /// <returns>The on read complete before meter read surveys.</returns>
        /// <param name="meterId">Meter id.</param>
        List<MeterSurveyInfo> GetBeforeMeterReadSurveys(string meterId);

        /// <summary>
        /// Gets the list of on read complete, after meter read surveys.
        /// </summary>
        /// <returns>The on read complete after meter read surveys.</returns>
        /// <param name="meterId">Meter id.</param>
        List<MeterSurveyInfo> GetAfterMeterReadSurveys(string meterId);

        /// <summary>
        /// Gets the list of on read complete, on validation failed surveys.
        /// </summary>
        /// <returns>The on read complete on validation fail surveys.</returns>
        /// <param name="meterId">Meter identifier.</param>
        List<MeterSurveyInfo> GetOnReadValidationFailSurveys(string meterId);

        /// <summary>
        /// Gets a list of survey codes who's Service Issue matches the passed in meter survey's Service Issue.
        /// </summary>
        /// <returns>The survey code response list.</returns>
        /// <param name="surveyCode">Survey code.</param>
        List<SurveyResponseCode> GetSurveyCodeResponseList(SurveyCode surveyCode);

        /// <summary>
        /// Gets the survey code which the passed in meter survey is associated with.
        /// </summary>
        /// <returns>The survey code.</returns>
        /// <param name="surveyInfo">Survey info.</param>
        SurveyCode GetSurveyCode(MeterSurveyInfo surveyInfo);

        /// <summary>
        /// Checks whether or not this meter has at least one before meter read survey.
        /// </summary>
        /// <returns><c>true</c>, if before meter read surveys was hased, <c>false</c> otherwise.</returns>
        /// <param name="meterId">Meter identifier.</param>
        bool HasBeforeMeterReadSurveys(string meterId);

        /// <summary>
        /// Checks whether or not this meter has at least one after meter read survey.
        /// </summary>
        /// <returns><c>true</c>, if after meter read surveys was hased, <c>false</c> otherwise.</returns>
        /// <param name="meterId">Meter identifier.</param>
        bool HasAfterMeterReadSurveys(string meterId);

        /// <summary>
        /// Checks whether or not this meter has at least one meter survey associated with it.
        /// </summary>
        /// <returns><c>true</c>, if any meter surveys was hased, <c>false</c> otherwise.</returns>
        /// <param name="meterId">Meter identifier.</param>
        bool HasAnyMeterSurveys(string meterId);

        /// <summary>
        /// Checks whether or not this route has at least one route startup survey associated with it.
        /// </summary>
        /// <returns><c>true</c>, if route startup surveys was hased, <c>false</c> otherwise.</returns>
        /// <param name="routeId">Route id.</param>
        bool HasRouteStartupSurveys(string routeId);

        /// <summary>
        /// Checks whether or not this meter has at least one survey associated with being completed upon the validation 
        /// of this item has failed.
        /// </summary>
        /// <returns><c>true</c>, if on failed validation surveys was hased, <c>false</c> otherwise.</returns>
        /// <param name="meterId">Meter identifier.</param>
        bool HasOnFailedValidationSurveys(string meterId);

        /// <summary>
        /// Retrieves the survey records for one meter. GetAllMeterSurveys is a separate member with
        /// the same kind of meter id parameter.
        /// </summary>
        List<MeterSurveyInfo> GetMeterSurveyInfoByMeterId(string meterId);

        /// <summary>
        /// Writes back changes to one stored meter survey record.
        /// </summary>
        void UpdateMeterSurveyInfo(MeterSurveyInfo meterSurveyInfo);

        /// <summary>
        /// Writes back changes to a list of stored meter survey records in one call.
        /// </summary>
        void UpdateMeterSurveys(List<MeterSurveyInfo> meterSurveys);

        /// <summary>
        /// Gets the filter by filter name and user.
        /// </summary>
        /// <returns>The filter by filter name and user.</returns>
        /// <param name="name">Name.</param>
        /// <param name="userName">User name.</param>
        List<Filter> GetFilterByFilterNameAndUser(string name, string userName);

        /// <summary>
        /// Gets all filters by user.
        /// </summary>
        /// <returns>All filters by user.</returns>
        /// <param name="userName">User name.</param>
        List<Filter> GetAllFiltersByUser(string userName);

        /// <summary>
        /// Inserts the filter.
        /// </summary>
        /// <param name="filter">Filter.</param>
        void InsertFilter(Filter filter);

        /// <summary>
        /// Inserts the filters.
        /// </summary>
        /// <param name="filters">Filters.</param>
        void InsertFilters(List<Filter> filters);

        /// <summary>
        /// Updates the filter.
        /// </summary>
        /// <param name="filter">Filter.</param>
        void UpdateFilter(Filter filter);

        /// <summary>
        /// Deletes the filter.
        /// </summary>
        /// <param name="filter">Filter.</param>
        void DeleteFilter(Filter filter);

        /// <summary>
        /// Gets all user statistics.
        /// </summary>
        /// <returns>The all user statistics.</returns>
        List<UserStatistics> GetAllUserStatistics { get; }

        /// <summary>
        /// Inserts the user statistic.
        /// </summary>
        /// <param name="userStatsEvent">User stats event.</param>
        void InsertUserStatistic(UserStatistics userStatsEvent);

        /// <summary>
        /// Updates the user statistics.
        /// </summary>
        /// <param name="userStatsEvent">User stats event.</param>
        void UpdateUserStatistics(UserStatistics userStatsEvent);

        /// <summary>
        /// Deletes all the user statistics events.
        /// </summary>
        void DeleteUserStatistics();

        /// <summary>
        /// Deletes a user statistic entry.
        /// </summary>
        /// <param name="eventToDelete">Event to delete.</param>
        void DeleteUserStatisticEntry(UserStatistics eventToDelete);

        /// <summary>
        /// Gets the meter type codes.
        /// </summary>
        /// <returns>The meter type codes.</returns>
        List<MeterTypeCode> GetMeterTypeCodes();

        /// <summary>
        /// Gets the read item list.
        /// </summary>
        /// <returns>The read item list.</returns>
        List<ReadItemList> GetReadItemList();

        /// <summary>
        /// Gets the read items.
        /// </summary>
        /// <returns>The read items.</returns>
        /// <param name="readItemListID">Read item list identifier.</param>
        List<ReadItem> GetReadItems(string readItemListID);
        /// <summary>
        /// Retrieves read items across every read item list. The overload with an id narrows the
        /// result to a single list.
        /// </summary>
        List<ReadItem> GetReadItems();

        /// <summary>
        /// Gets the endpoint functionalities.
        /// </summary>
        /// <returns>The endpoint functionalities.</returns>
        List<EndpointFunctionality> GetEndpointFunctionalities();

        /// <summary>
        /// Gets the optical reads.
        /// </summary>
        /// <returns>The optical reads.</returns>
        List<OpticalRead> GetOpticalReads();

        /// <summary>
        /// Retrieves the optical reads that belong to one meter session.
        /// </summary>
        List<OpticalRead> GetOpticalReadsByMeterSessionId(string meterSessionId);

        /// <summary>
        /// Retrieves the optical reads for one meter, which can span more than one of its sessions.
        /// </summary>
        List<OpticalRead> GetOpticalReadsByMeterId(string meterId);

        /// <summary>
        /// Retrieves every stored meter session TOU record.
        /// </summary>
        List<MeterSessionTOU> GetMeterSessionTOUs();

        /// <summary>
        /// Retrieves the TOU records for one meter session. Deletion goes by a meter session input
        /// id through DeleteMeterSessionTOUsByMeterSessionInputId.
        /// </summary>
        List<MeterSessionTOU> GetMeterSessionTOUsByMeterSessionId(string meterSessionId);

        /// <summary>
        /// Updates the optical read.
        /// </summary>
        /// <param name="opticalRead">Optical read.</param>
        void UpdateOpticalRead(OpticalRead opticalRead);

        /// <summary>
        /// Adds a list of new meter session TOU records in one call. Records that are already
        /// stored go through UpdateMeterSessionTOUs.
        /// </summary>
        void InsertMeterSessionTOUs(List<MeterSessionTOU> TOUs);

        /// <summary>
        /// Inserts a new optical read to the data base. 
        /// It must have its ID's properly set.
        /// </summary>
        /// <param name="newOpticalRead">The optical read to insert to the data base.</param>
        void InsertOpticalRead(OpticalRead newOpticalRead);

        /// <summary>
        /// Updates the meter Session TOU items.
        /// </summary>
        /// <param name="meterSessionTOUs">Meter session TO us.</param>
        void UpdateMeterSessionTOUs(List<MeterSessionTOU> meterSessionTOUs);

        /// <summary>
        /// Writes back changes to a list of stored optical reads in one call. A single read goes
        /// through UpdateOpticalRead, and a new read goes through InsertOpticalRead.
        /// </summary>
        void UpdateOpticalReads(List<OpticalRead> opticalReads);

        /// <summary>
        /// Deletes the optical reads by meter session identifier.
        /// </summary>
        /// <param name="id">Identifier.</param>
        void DeleteOpticalReadsByMeterSessionId(string id);

        /// <summary>
        /// Deletes the meter session TO us by meter session input identifier.
        /// </summary>
        /// <param name="id">Identifier.</param>
        void DeleteMeterSessionTOUsByMeterSessionInputId(string id);

        /// <summary>
        /// Gets the meter session advanced AMRs by route identifier.
        /// </summary>
        /// <returns>The meter session advanced AMRs by route identifier.</returns>
        /// <param name="routeId">Route identifier.</param>
        List<MeterSessionAdvancedAMR> GetMeterSessionAdvancedAMRsByRouteId(string routeId);

        /// <summary>
        /// Gets the deleted routes to restore.
        /// </summary>
        /// <returns>The deleted routes to restore.</returns>
        List<Route> GetDeletedRoutesToRestore();

        /// <summary>
        /// Deletes the routes permanently.
        /// </summary>
        void DeleteRoutesPermanently();

        /// <summary>
        /// Is this route valid for processing
        /// </summary>
        bool IsRotueProcessingDataValid();

        /// <summary>
        /// Refreshes the data.
        /// </summary>
        void RefreshData();

        /// <summary>
        /// Gets the last read date time.
        /// </summary>
        /// <returns>The last read date time.</returns>
        DateTimeOffset? GetLastReadDateTime();
    }
}
