/*
 * Declares the central model for route processing: which routes are active, which meter session is
 * current, and the filtered, sorted collections of meter session proxies shown in the list and
 * alert views. It also tracks changed and processed flags for the current meter and customer, the
 * workflow and processing direction. It raises events when route processing or a break starts or
 * stops and when all items are loaded. Because it extends INotifyPropertyChanged, views can bind
 * to its properties.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface ICurrentModelManager : INotifyPropertyChanged
    {
        string ChangedMeterType { get; set; }
        /// <summary>
        /// Selects the current session from a meter id string. CurrentMeterSessionInfo gets or sets
        /// the proxy object itself.
        /// </summary>
        void SetCurrentMeterSession(string meterId);
        SortedObservableCollection<MeterSessionInfoProxy> FilteredMeterSessionInfoProxyList { get; }
        /// <summary>
        /// Alert results use DisplayCollection, while the other filtered list uses
        /// SortedObservableCollection.
        /// </summary>
        DisplayCollection FilteredAlertsMeterSessionInfoProxyList { get; }

        Galrivan.Mobile.Common.Data.Filter CurrentFilter { get; }
        Galrivan.Mobile.Common.Data.Filter AlertsFilter { get; }

        List<Galrivan.Mobile.Common.Data.Filter> Filters { get; }

        bool RouteDetailLoaded { get; set; }

        /// <summary>
        /// UpdateFilteredAlertsLists and UpdateFilteredLists each take a single proxy and return a
        /// bool. FilterAlerts and FilterItems, by contrast, work on the whole list.
        /// </summary>
        bool UpdateFilteredAlertsLists(MeterSessionInfoProxy item);
        /// <summary>
        /// Every parameter after filterName has a default: No_Read status, no search field, an
        /// empty search string, Standard category, Elster read method and no sorting. A caller can
        /// therefore pass just a filter name.
        /// </summary>
        Task SetCurrentFilter(string filterName, StatusType filterType = StatusType.No_Read, MeterSessionSearchFields searchField = MeterSessionSearchFields.None, string searchString = "", MeterCategoryFilter meterCategory = MeterCategoryFilter.Standard, ReadMethodFilter readMethod = ReadMethodFilter.Elster, SortType sortByType = SortType.None);

        /// <summary>
        /// The defaults select all tampers and all validations with empty selection strings, the
        /// Standard category and the Or relationship. Unlike SetCurrentFilter, it returns a bool.
        /// </summary>
        Task<bool> SetAlertsFilter(string filterName, bool selectedAllTampers = true, string selectedTampers = "", bool selectedAllValidations = true, string selectedValidations = "", Galrivan.Mobile.Common.Enumerations.MeterCategoryFilter meterCategory = Galrivan.Mobile.Common.Enumerations.MeterCategoryFilter.Standard, AlertsRelationship alertsRelationship = AlertsRelationship.Or);

        SortedObservableCollection<MeterSessionInfoProxy> DisplayableMeterSessionInfoProxyList { get; }

        SortedObservableCollection<MeterSessionInfoProxy> AllMeterSessionInfoProxyList { get; }

        int TotalMeterSessionCount { get; }

        int CachedCount { get; set; }

        string Comment { get; set; }

        /// <summary>
        /// The current processed flags are get-only. The two previously-processed flags that follow
        /// can be both read and set.
        /// </summary>
        bool CustomerWasProcessed { get; }

        bool MeterWasProcessed { get; }

        bool MeterWasPreviouslyProcessed { get; set; }

        bool CustomerWasPreviouslyProcessed { get; set; }

        /// <summary>
        /// CustomerChanged, MeterChanged and MeterSessionChanged are get-only, so callers can read
        /// them but not set them.
        /// </summary>
        bool CustomerChanged { get; }

        bool MeterChanged { get; }

        bool MeterSessionChanged { get; }

        bool InPostProcessingMode { get; set; }

        bool IsSkipMode { get; set; }

        WorkFlowType CurrentWorkFlow { get; set; }

        MeterSessionInfoProxy CurrentMeterSessionInfo { get; set; }
        MeterSessionInfoProxy CurrentMeterSessionInfoAlerts { get; set; }

        void UpdateMeterInformation(Meter meter, MeterSession meterSession);

        void UpdateCustomerInformation(Customer customer);

        /// <summary>
        /// By defaults to moving by meter session, and parentListView to RouteDetailListView. The
        /// direction is nullable and defaults to null; SystemProcessingDirection holds a separate,
        /// settable direction.
        /// </summary>
        Task<PageChangeResult> GetNext(NextBy by = NextBy.MeterSession, ProcessingDirection? direction = null, string parentListView = "RouteDetailListView");

        RouteDetailViewModelBase CurrentRouteDetails { get; set; }

        List<Route> ActiveRoutes { get; }

        List<MeterSessionInfoProxy> ActiveMeterSessionInfoProxyList { get; set; }

        /// <summary>
        /// When deSelect is omitted, it is true.
        /// </summary>
        void ClearActiveRoutes(bool deSelect = true);

        string[] ActiveRouteIds { get; }

        bool AtLeastOneActiveRouteHasRFReads { get; }

        bool AllMetersMissingLocation { get; }

        bool IsMultiRoute { get; }

        bool IsAnyRouteSelected { get; }

        ProcessingDirection SystemProcessingDirection { get; set; }

        bool UpdateFilteredLists(MeterSessionInfoProxy item);

        void AddNewMeterSessionRecords(List<MeterSessionInfoProxy> newMeterSessionRecords);

        /// <summary>
        /// loadMeterSession defaults to false. LoadMeterSession, declared further down, is a
        /// separate parameterless task.
        /// </summary>
        Task LoadAllItems(bool loadMeterSession = false);
        /// <summary>
        /// Each of these has two overloads. The parameterless FilterAlerts and FilterItems take no
        /// criteria. The other versions take a category and relationship, or the full set of
        /// status, search field, search string, category, read method and sort values.
        /// </summary>
        Task FilterAlerts();
        Task FilterAlerts(Galrivan.Mobile.Common.Enumerations.MeterCategoryFilter meterCategory, AlertsRelationship alertsRelationship);
        Task FilterItems();

        Task FilterItems(StatusType filterType, MeterSessionSearchFields searchField, string searchString, MeterCategoryFilter meterCategory, ReadMethodFilter readMethod, SortType sortByType);

        void ClearCurrentFilter();
        void ClearFilterList();

        /// <summary>
        /// Each of these four void calls has an event of matching name declared below. BreakStarted
        /// reports through a bool whether a break is in progress.
        /// </summary>
        void StartRouteProcessing();

        void StopRouteProcessing();

        void StartBreak();

        bool BreakStarted();

        void StopBreak();

        /// <summary>
        /// These events are System.Action with no arguments, so handlers receive no data.
        /// </summary>
        event System.Action StartRouteProcessingEvent;

        event System.Action StopRouteProcessingEvent;

        event System.Action StartBreakEvent;

        event System.Action StopBreakEvent;

        event System.Action RouteAllItemsLoadedEvent;
        /// <summary>
        /// The four Deserialized properties are plain settable string lists, for routes, alert
        /// routes, tampers and validations.
        /// </summary>
        List<string> DeserializedListOfRoutes { get; set; }
        List<string> DeserializedListOfRoutesForAlerts { get; set; }
        List<string> DeserializedListOfTampersForAlerts { get; set; }
        List<string> DeserializedListOfValidationForAlerts { get; set; }
        Task LoadMeterSession();
        /// <summary>
        /// A get-only list of Helpers.RouteHelper objects.
        /// </summary>
        List<Helpers.RouteHelper> RouteHelpers { get; }
    }
}
