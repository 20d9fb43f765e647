using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace  Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    /// <summary>
    /// Contains methods directly accessing items from the database that aren't specific to a single table.
    /// </summary>
    public interface IRepository
    {
        /// <summary>
        /// With runInTransaction false the rows are written inside a transaction the caller already
        /// holds.
        /// </summary>
        int InsertAll ( IEnumerable objects, bool runInTransaction = true );

        /// <summary>
        /// Returns the number of rows added.
        /// </summary>
        int Insert ( Object obj );

        /// <summary>
        /// Returns the number of rows updated; the object must have a primary key.
        /// </summary>
        int Update ( Object obj );

        /// <summary>
        /// Deletes every row of T that matches the predicate and returns how many were removed.
        /// </summary>
        int Delete<T> ( Expression<Func<T, bool>> predExpr ) where T : new ( );

        /// <summary>
        /// Returns an empty list when no row matches.
        /// </summary>
        List<T> GetWhere<T> ( Expression<Func<T, bool>> predExpr ) where T : new ( );

        /// <summary>
        /// Get item by a single primary key.
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="pk">Primary key object to use for querying. 
        /// May be of primitive type (i.e., string, int), in the case of the table having a single column primary key.  
        /// May be a generated type in the case of the table having a composite primary key.</param>
        /// <returns>The object with the given primary key or null if it cannot be found in the database.</returns>
        T Get<T> ( object pk ) where T : new ( );

        /// <summary>
        /// Reads the entire table into memory, so it is best kept to small lookup tables.
        /// </summary>
        List<T> GetAll<T> ( ) where T : new();

        /// <summary>
        /// Keeps the per-route counts that progress displays rely on.
        /// </summary>
        IRouteStatisticsManager RouteStatsManager { get; set; }

        /// <summary>
        /// Gets the user associated with the specified username.  
        /// </summary>
        /// <remarks>
        /// This is not thread safe and doesn't lock the mutex.  This method doesn't write to the database and so it shouldn't be necessary to use.</remarks>
        /// <param name="userName">The user name to look up.</param>
        /// <returns>The user associated with the specified user name.</returns>
        User GetUser ( string userName );

        /// <summary>
        /// Looks up a user by identifier rather than by user name.
        /// </summary>
        User GetUserById ( string id );

        /// <summary>
        /// Gets all of the user preferences associated with the specified user.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        List<UserPreference> GetUserPreferences ( string userId );

        /// <summary>
        /// Gets the instruction location codes.
        /// </summary>
        List<InstructionLocationCode> GetInstructionLocationCodes ();

        /// <summary>
        /// Gets the skip codes.
        /// </summary>
        List<SkipCode> GetSkipCodes ();

        /// <summary>
        /// Gets the trouble codes.
        /// </summary>
        List<TroubleCode> GetTroubleCodes ();

        /// <summary>
        /// Gets the total number of endpoints that have been collected.
        /// </summary>
        /// <returns>The total number of endpoints as an integer.</returns>
        int GetDoneCount ();

        /// <summary>
        /// Gets the total number of endpoint reads that have not been collected.
        /// </summary>
        /// <returns>The total number of endpoints as an integer.</returns>
        int GetNotDoneCount ();

        /// <summary>
        /// Gets the timestamp of the most recent endpoint read.  This should be the last call when opening an existing database to ensure that old database records are removed.
        /// </summary>
        /// <returns>The date-time of the last endpoint read.</returns>
        DateTime GetMostRecentReadDateTimeUtc ();

        /// <summary>
        /// Gets a list of all endpoint translations.
        /// </summary>
        /// <returns>A list of all endpoint translations.</returns>
        List<EndpointTranslation> GetEndpointTranslations ();

        /// <summary>
        /// Gets the read type codes.
        /// </summary>
        List<ReadTypeCode> GetReadTypeCodes ();

        /// <summary>
        /// Gets the wand translations.
        /// </summary>
        List<WandTranslation> GetWandTranslations ();

        /// <summary>
        /// Gets the routes.
        /// </summary>
        List<Route> GetRoutes ();

        /// <summary>
        /// Gets the system messages.
        /// </summary>
        List<SystemMessage> GetSystemMessages ();

        /// <summary>
        /// Gets the automatic communication session parameters.
        /// </summary>
        List<AutoCommSessionParameters> GetAutoCommSessionParameters ();

        /// <summary>
        /// Provides a 'HandheldSessionParameters' object that is needed by the 'Read Session Manager' to start an 'INSTALL' Communications Session.
        /// </summary>
        List<HandheldParameters> GetHandheldParameters ();

        /// <summary>
        /// Gets all data collector roles present in the database
        /// </summary>
        /// <returns>List of all data collector roles</returns>
        List<DataCollectorRole> GetDataCollectorRoles ();

        /// <summary>
        /// Gets all data collector profiles present in the database
        /// </summary>
        /// <returns>List of all data collector roles</returns>
        List<DataCollectorProfile> GetDataCollectorProfiles ();

        /// <summary>
        /// Gets the data collector info needed by Normal Meter Read
        /// </summary>
        DataCollector GetDataCollectorInfo ();

        /// <summary>
        /// Customer writes pass through the repository so that dependent views can see the changes.
        /// </summary>
        void UpdateCustomer ( Customer customer );

        void InsertCustomer ( Customer customer );

        void UpdateSystemMessage ( SystemMessage message );

        /// <summary>
        /// All customers on the given route.
        /// </summary>
        List<Customer> GetCustomersByRoute ( string routeId );
        /// <summary>
        /// Meters found in the field that were not on any route.
        /// </summary>
        List<LostMeter> GetLostMeters ();

        /// <summary>
        /// Saves changes to a lost meter record.
        /// </summary>
        void UpdateLostMeter ( LostMeter meter );

        /// <summary>
        /// Reads recorded against the lost meter with this id.
        /// </summary>
        List<LostMeterRead> GetLostMeterReads ( string id );

        void InsertLostMeterRead ( LostMeterRead read );

        void UpdateLostMeterRead ( LostMeterRead listRead );

        /// <summary>
        /// True when lost meter records or their reads hold changes that have not yet been sent.
        /// </summary>
        bool HasUpdatedLostMeterData ();

        /// <summary>
        /// First customer on the route still waiting to be processed, which drives the next stop in
        /// the reading order.
        /// </summary>
        Customer GetFirstUnprocessedCustomer ( string routeId );

        Customer GetCustomerByCustomerId ( string customerId );

        List<Photo> GetMeterPhotos ( string meterId );

        int GetMeterPhotoCountByDescription ( string meterId, string description );

        /// <summary>
        /// Despite the name of the parameter, any meter session id can be used here.
        /// </summary>
        MeterSession GetMeterSessionByMeterSessionId ( string startMeterSessionId );

        List<MeterSession> GetMeterSessionsByMeterId ( string meterId );

        List<MeterSession> GetMeterSessionsByRouteId ( string routeId );

        Meter GetMeterByMeterId ( string meterId );

        /// <summary>
        /// Every meter belonging to the customer; a customer can have more than one.
        /// </summary>
        List<Meter> GetMeterByCustomerId ( string customerId );

        List<MeterSessionAdvancedAMR> GetMeterSessionAdvancedAMRByMeterSessionId ( string meterSessionId );

        MeterSessionAdvancedAMR GetMeterSessionAdvancedAMR ( string id );

        void InsertMeterSessionAdvancedAMR ( MeterSessionAdvancedAMR meterSessionAMR );

        List<MeterSessionAdvancedAMR> GetMeterSessionAdvancedAMRs ();

        List<MeterSessionAdvancedAMR> GetUnreadMeterSessionAdvancedAMRs ();

        List<MeterSessionAdvancedAMR> GetUnreadMeterSessionAdvancedAMRsByRouteId ( string routeId );

        List<EndpointEventLog> GetEndpointEventLogsByMeterSessionId ( string meterSessionId );

        List<EndpointEventLog> GetEndpointEventLogs ();

        List<LeakSensorOutput> GetLeakSensorOutputsByMeterSessionId ( string meterSessionId );

        List<LeakSensorOutput> GetLeakSensorOutputs ();

        List<GGRDValveStatusOutput> GetGGRDValveStatusOutputsByMeterSessionId ( string meterSessionId );

        List<GGRDValveStatusOutput> GetGGRDValveStatusOutputs ();

        List<DemandResult> GetDemandResultsByMeterSessionId ( string meterSessionId );

        List<DemandResult> GetDemandResults ();

        List<RegisterRead> GetRegisterReadsByMeterSessionId ( string meterSessionId );

        List<RegisterRead> GetRegisterReads ();

        List<TotalEnergyRead> GetTotalEnergyReadsByMeterSessionId ( string MeterSessionId );

        List<TotalEnergyRead> GetTotalEnergyReads ();

        List<TOUEnergyRead> GetTOUEnergyReadsByMeterSessionId ( string MeterSessionId );

        List<TOUEnergyRead> GetTOUEnergyReads ();

        List<TotalDemandResult> GetTotalDemandResultsByMeterSessionId ( string meterSessionId );

        List<TOUDemandResult> GetTOUDemandResultsByMeterSessionId ( string meterSessionId );

        /// <summary>
        /// Gets the scm bad auth responses by meter session aamr identifier.
        /// </summary>
        /// <param name="meterSessionAdvancedAMRId">The meter session aamr identifier.</param>
        List<BadAuthResponse> GetBadAuthResponsesByMSIAAMRId ( string meterSessionAdvancedAMRId );

        /// <summary>
        /// Gets the scm bad auth response.
        /// </summary>
        List<BadAuthResponse> GetBadAuthResponse ();

        /// <summary>
        /// Updates the bad authentication response.
        /// </summary>
        /// <param name="response">The response.</param>
        void UpdateBadAuthResponse ( BadAuthResponse response );

        /// <summary>
        /// Inserts the bad authentication response.
        /// </summary>
        /// <param name="response">The response.</param>
        void InsertBadAuthResponse ( BadAuthResponse response );

        /// <summary>
        /// Inserts the bad authentication responses.
        /// </summary>
        /// <param name="responses">The responses.</param>
        void InsertBadAuthResponses ( List<BadAuthResponse> responses );

        /// <summary>
        /// Gets the bad authentication scm response.
        /// </summary>
        /// <param name="meterSessionId">The meter session identifier.</param>
        List<BadAuthResponse> GetBadAuthSCMResponse ( string meterSessionId, BadAuthorizationResponseType responseType );

        /// <summary>
        /// Deletes the bad authentication response.
        /// </summary>
        /// <param name="response">The response.</param>
        void DeleteBadAuthResponse ( BadAuthResponse response );

        /// <summary>
        /// Gets the msi advanced amr reads by aamr protocol identifier.
        /// </summary>
        /// <param name="meterSessionAdvancedAMRId">The meter session aamr identifier.</param>
        List<AdvancedAMRRead> GetMSIAdvancedAMRReadsByMSIAAMRId ( string meterSessionAdvancedAMRId );

        List<AdvancedAMRRead> GetMSIAdvancedAMRReads ();

        List<DisplayConfigurationItem> GetDisplayConfigurationItems ();

        void InsertAdvAMRRead ( AdvancedAMRRead read );

        void InsertAdvAMRReads ( List<AdvancedAMRRead> reads );

        void InsertLeakSensorOutputReading ( LeakSensorOutputReading read );

        void InsertLeakSensorOutputReadings ( List<LeakSensorOutputReading> reads );

        /// <summary>
        /// Builds summary rows for the given route, customer and meter combination.
        /// </summary>
        List<MeterSessionInfoProxy> GetNewMeterSessionInfoProxy ( string routeId, string customerId, string meterId );

        void UpdateRoute ( Route route );

        void UpdateMeter ( Meter meter );

        void InsertMeter ( Meter meter );

        /// <summary>
        /// Updates photo.
        /// </summary>
        /// <param name="photo"></param>
        void UpdatePhoto ( Photo photo );

        void DeletePhoto ( Photo photo );

        void InsertPhoto ( Photo photo );

        void UpdateMeterSession ( MeterSession meterSession );

        void InsertMeterSession ( MeterSession meterSession );

        void InsertMeterSessions ( List<MeterSession> meterSessions );

        void UpdateMeterSessions ( List<MeterSession> meterSessions );

        void UpdateMeterSessionAdvancedAMR ( MeterSessionAdvancedAMR meterSessionAdvAMR );

        void InsertEndpointEventLog ( EndpointEventLog eventEndpointLog );

        void InsertEndpointEventLogs ( List<EndpointEventLog> eventEndpointLogs );

        void InsertLeakSensorOutput ( LeakSensorOutput leakSeonsorOutput );

        void InsertLeakSensorOutputs ( List<LeakSensorOutput> leakSeonsorOutput );

        void InsertDemandResult ( DemandResult demandResult );

        void InsertDemandResults ( List<DemandResult> demandResults );

        void InsertTotalDemandResult ( TotalDemandResult totalDemandResult );

        void InsertTotalDemandResults ( List<TotalDemandResult> totalDemandResults );

        void InsertTOUDemandResult ( TOUDemandResult touDemandResult );

        void InsertTOUDemandResults ( List<TOUDemandResult> touDemandResults );

        void InsertRegisterReads ( List<RegisterRead> registerReads );

        void InsertTotalEnergyReads ( List<TotalEnergyRead> totalEnergyReads );

        void InsertTOUEnergyReads ( List<TOUEnergyRead> touEnergyReads );

        void UpdateMSIAdvancedAMRRead ( AdvancedAMRRead advancedAMRRead );

        void InsertGGRDValveStatusOutput ( GGRDValveStatusOutput gGRDValveStatusOutput );

        void InsertGGRDValveStatusOutputs ( List<GGRDValveStatusOutput> gGRDValveStatusOutputs );

        void DeleteMeterSession ( MeterSession meterSession );

        Route GetRouteByRouteId ( string routeId );

        List<Meter> GetMetersByRouteId ( string routeId );

        List<Meter> GetMetersMissingLatLonByRouteId ( string routeId );

        List<Meter> GetMetersByCustomerId ( string customerId );

        /// <summary>
        /// True only when no meter on the route has coordinates, which means a map view has nothing
        /// to place.
        /// </summary>
        bool AreAllRouteMetersMissingLocation ( string routeId );

        /// <summary>
        /// True when the route contains meters that are read by radio.
        /// </summary>
        bool HasRFReads ( string routeId );

        /// <summary>
        /// Session counts for the route, used for progress and statistics.
        /// </summary>
        int GetTotalRouteMeterSessionCount ( string routeId );
        int GetMissedMeterSessionCount ( string routeId );
        int GetProcessedMeterSessionCount ( string routeId );
        int GetSkippedMeterSessionCount ( string routeId );

        List<Customer> GetAllCustomers ();

        /// <summary>
        /// The MeterHas queries only test whether rows exist, which is cheaper than loading them.
        /// </summary>
        bool MeterHasPhotos ( string meterId );

        bool MeterHasSurveys ( string meterId );

        bool MeterHasBeforeSurveys ( string meterId );

        bool MeterHasAfterSurveys ( string meterId );

        /// <summary>
        /// The shared radio read buffer, exposed through the repository.
        /// </summary>
        IEndpointBuffer EndpointBuffer { get; }

        List<FeatureFlag> GetAllFeatureFlags ();

        List<DCDataRevInfo> GetDCDataRevInfos ();

        void UpdateDCDataRevInfos ( List<DCDataRevInfo> allDCDataRevInfo );

        void InsertDCDataRevInfos ( List<DCDataRevInfo> allDCDataRevInfo );

        /// <summary>
        /// Value stored under the key in the metadata table.
        /// </summary>
        string GetMetadata ( string key );

        /// <summary>
        /// The ViewModel getters load a record by id and wrap it for display.
        /// </summary>
        RouteViewModel GetRoute ( string id );

        CustomerViewModel GetCustomer ( string id );

        MeterViewModel GetMeter ( string id );

        MeterSessionViewModel GetMeterSession ( string id );

        /// <summary>
        /// Key used to secure the meter's advanced radio session.
        /// </summary>
        SecureSessionKey GetMSAAMRSecureSessionKey ( string meterSessionAAMRId );

        /// <summary>
        /// Searches meter sessions by status and text field, limited to the routes given.
        /// </summary>
        List<MeterSessionInfoProxy> GetMeterSessionInfoProxies ( StatusType filterType, MeterSessionSearchFields searchField, string searchString, string[] routeIds );

        /// <summary>
        /// Number of processed sessions on the route.
        /// </summary>
        int GetRouteProcessedCount ( Route route );

        List<SecureReadingKey> GetAllSecureReadingKeys ();

        /// <summary>
        /// Determines whether the specified metersession already exists with a certain range by metersessionid and utilitysequencenumber.
        /// </summary>
        /// <param name="routeId">The route identifier.</param>
        /// <param name="utilSeqNum">The util sequence number.</param>
        /// <returns>
        ///   <c>true</c> if the specified route identifier is existing meter session utility sequence number; otherwise, <c>false</c>.
        /// </returns>
        bool IsExistingUtilitySequenceNumber ( string routeId, int utilSeqNum );

        /// <summary>
        /// The survey lists are cached lists; they change only when survey data is loaded again.
        /// </summary>
        List<SurveyCode> AllSurveyCodes { get; }

        List<MeterSurveyInfo> AllSurveys { get; }

        List<SurveyResponseCode> AllSurveyResponseCodes { get; }

        /// <summary>
        /// The survey code that matches the survey type.
        /// </summary>
        SurveyCode GetSurveyCodeBySurveyType ( SurveyType surveyType );

        List<MeterSurveyInfo> GetAllMeterSurveys ( string MeterId );

        /// <summary>
        /// Surveys that must be answered before work on a route begins.
        /// </summary>
        List<MeterSurveyInfo> GetRouteStartUpSurveys ( string routeId );

        /// <summary>
        /// The Before, After and OnReadValidationFail lists follow the stages of a meter read at
        /// which a survey is asked.
        /// </summary>
        List<MeterSurveyInfo> GetBeforeMeterReadSurveys ( string meterId );

        List<MeterSurveyInfo> GetAfterMeterReadSurveys ( string meterId );

        List<MeterSurveyInfo> GetOnReadValidationFailSurveys ( string meterId );

        List<SurveyResponseCode> GetSurveyCodeResponseList ( SurveyCode surveyCode );

        SurveyCode GetSurveyCode ( MeterSurveyInfo surveyInfo );

        bool HasBeforeMeterReadSurveys ( string meterId );

        bool HasAfterMeterReadSurveys ( string meterId );

        bool HasAnyMeterSurveys ( string meterId );

        bool HasRouteStartupSurveys ( string routeId );

        bool HasOnFailedValidationSurveys ( string meterId );

        List<MeterSurveyInfo> GetMeterSurveyInfoByMeterId ( string meterId );

        void UpdateMeterSurveyInfo ( MeterSurveyInfo meterSurveyInfo );

        void UpdateMeterSurveys ( List<MeterSurveyInfo> meterSurveys );

        /// <summary>
        /// Filters are saved for each user, so the same name can exist for different users.
        /// </summary>
        List<Filter> GetFilterByFilterNameAndUser ( string name, string userName );
        List<Filter> GetAllFiltersByUser ( string userName );
        void InsertFilter ( Filter filter );
        void InsertFilters ( List<Filter> filters );
        void UpdateFilter ( Filter filter );
        void DeleteFilter ( Filter filter );

        /// <summary>
        /// This is a property, but it reads every statistics row each time it is accessed.
        /// </summary>
        List<UserStatistics> GetAllUserStatistics { get; }

        /// <summary>
        /// Inserts the user statistics event.
        /// Explicitly derefernce the user stats event as it cannot be associated with an other class type.
        /// </summary>
        /// <param name="userStatsEvent">The user stats event.</param>
        void InsertUserStatistic ( UserStatistics userStatsEvent );

        /// <summary>
        /// Updates the user statistics.
        /// Explicitly derefernce the user stats event as it cannot be associated with an other class type.
        /// </summary>
        /// <param name="userStatsEvent">The user stats event.</param>
        void UpdateUserStatistics ( UserStatistics userStatsEvent );

        /// <summary>
        /// Removes every statistics row for all users.
        /// </summary>
        void DeleteUserStatistics ();

        void DeleteUserStatisticEntry ( UserStatistics eventToDelete );

        List<MeterTypeCode> GetMeterTypeCodes ();

        List<ReadItemList> GetReadItemList ();
        List<ReadItem> GetReadItems ( string readItemListID );
        List<ReadItem> GetReadItems ();

        List<OpticalRead> GetOpticalReads ();
        List<OpticalRead> GetOpticalReadsByMeterSessionId ( string meterSessionId );
        List<OpticalRead> GetOpticalReadsByMeterId ( string meterId );
        List<MeterSessionTOU> GetMeterSessionTOUs ();
        List<MeterSessionTOU> GetMeterSessionTOUsByMeterSessionId ( string meterSessionId );
        void UpdateOpticalRead ( OpticalRead opticalRead );
        void InsertMeterSessionTOUs ( List<MeterSessionTOU> TOUs );
        void InsertOpticalRead ( OpticalRead newOpticalRead );
        void UpdateMeterSessionTOUs ( List<MeterSessionTOU> meterSessionTOUs );
        void UpdateOpticalReads ( List<OpticalRead> opticalReads );
        void DeleteOpticalReadsByMeterSessionId ( string id );

        /// <summary>
        /// Removes the TOU rows tied to the given meter session.
        /// </summary>
        void DeleteMeterSessionTOUsByMeterSessionInputId(string id);

        List<MeterSessionAdvancedAMR> GetMeterSessionAdvancedAMRsByRouteId ( string routeId );

        /// <summary>
        /// Routes the user deleted that are still held in the database and can be brought back.
        /// </summary>
        List<Route> GetDeletedRoutesToRestore ();

        /// <summary>
        /// Purges routes marked as deleted; after this they can no longer be restored.
        /// </summary>
        void DeleteRoutesPermanently ();
    }
}
