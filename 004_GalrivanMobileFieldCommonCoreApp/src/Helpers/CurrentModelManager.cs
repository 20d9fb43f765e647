/*
 * Keeps the shared state of route work: the active routes and their RouteHelpers, the meter
 * session lists the views bind to, the filters, the current meter session, and the break and
 * processing flags. Data flows one way. LoadAllItems fills the all-list from the repository.
 * FilterItems derives the displayable list from it, then the filtered list from that. FilterAlerts
 * derives the alerts list from the displayable one. Single-item changes, such as a new read or new
 * records, go through UpdateFilteredLists, which adds or removes just that item instead of
 * rebuilding. GetNext walks the filtered list, so navigation follows whatever filter and sort were
 * last applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Newtonsoft.Json;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// The routes being worked (ActiveRoutes, chosen on the route list), their meter sessions, the
    /// filters over them and the current meter session, shared by every view.
    /// All: the sessions of the active routes in route order. Displayable: those of the routes the
    /// current filter selects. Filtered: those that also pass the filter and its search. Next and
    /// previous move through the filtered list.
    /// </summary>
    public class CurrentModelManager : ObservableObject, ICurrentModelManager
    {
        #region Privates
        /// <summary>
        /// The sort keys apply in order: sessions are sorted by DisplayId, then FileId, then the
        /// two sequence numbers. The three sorted lists share this order.
        /// </summary>
        private static readonly SortedObservableCollectionSortParameter<MeterSessionInfoProxy>[] RouteSequenceOrder =
        {
            new SortedObservableCollectionSortParameter<MeterSessionInfoProxy>(item => item.DisplayId),
            new SortedObservableCollectionSortParameter<MeterSessionInfoProxy>(item => item.FileId),
            new SortedObservableCollectionSortParameter<MeterSessionInfoProxy>(item => item.GalrivanSequenceNumber),
            new SortedObservableCollectionSortParameter<MeterSessionInfoProxy>(item => item.MeterSessionSequenceNumber),
        };

        private readonly IRepository m_Repository;
        private readonly IAppSettings m_AppSettings;
        /// <summary>
        /// The same List instance lasts for the object's lifetime. ActiveRoutes hands it out
        /// directly, and LoadAllItems reads whatever routes it holds at that moment.
        /// </summary>
        private readonly List<Route> m_ActiveRoutes = new List<Route>();
        /// <summary>
        /// One helper per active route, rebuilt by LoadAllItems. UpdateMeterInformation finds a
        /// route's helper by Model.Id.
        /// </summary>
        private readonly List<RouteHelper> m_RouteHelpers = new List<RouteHelper>();

        private MeterSessionInfoProxy m_CurrentMeterSessionInfo;
        private MeterSessionInfoProxy m_CurrentMeterSessionInfoAlerts;
        private Filter m_CurrentFilter;
        private Filter m_AlertsFilter;
        private RouteDetailViewModelBase m_CurrentRouteDetails;
        private WorkFlowType m_CurrentWorkFlow;
        private string m_ChangedMeterType;
        private string m_Comment;
        private bool m_RouteDetailLoaded;
        /// <summary>
        /// Set and cleared only by StartBreak and StopBreak.
        /// </summary>
        private bool m_BreakStarted;
        /// <summary>
        /// These three are recomputed on every set of CurrentMeterSessionInfo, comparing the new
        /// value with the one it replaces.
        /// </summary>
        private bool m_CustomerChanged;
        private bool m_MeterChanged;
        private bool m_MeterSessionChanged;
        #endregion

        public event Action StartRouteProcessingEvent;
        public event Action StopRouteProcessingEvent;
        public event Action StartBreakEvent;
        public event Action StopBreakEvent;
        public event Action RouteAllItemsLoadedEvent;

        public CurrentModelManager(IRepository repository, IAppSettings appSettings)
        {
            m_Repository = repository;
            m_AppSettings = appSettings;
            // The lists are created once and later only reloaded, so bindings to these instances
            // stay valid for the object's lifetime.
            AllMeterSessionInfoProxyList = new SortedObservableCollection<MeterSessionInfoProxy>(RouteSequenceOrder);
            DisplayableMeterSessionInfoProxyList = new SortedObservableCollection<MeterSessionInfoProxy>(RouteSequenceOrder);
            FilteredMeterSessionInfoProxyList = new SortedObservableCollection<MeterSessionInfoProxy>(RouteSequenceOrder);
            FilteredAlertsMeterSessionInfoProxyList = new DisplayCollection(Enumerable.Empty<MeterSessionInfoProxy>(), RouteSequenceOrder);
            // Unlike the sorted lists, this one is replaced rather than reloaded, in LoadAllItems
            // and ClearActiveRoutes.
            ActiveMeterSessionInfoProxyList = new List<MeterSessionInfoProxy>();
            Filters = new List<Filter>();
        }

        #region Routes
        /// <summary>
        /// The routes chosen for reading; LoadAllItems loads their meter sessions.
        /// </summary>
        public List<Route> ActiveRoutes => m_ActiveRoutes;

        /// <summary>
        /// Recomputed on each get, in ActiveRoutes order.
        /// </summary>
        public string[] ActiveRouteIds => m_ActiveRoutes.Select(route => route.Id).ToArray();

        public List<RouteHelper> RouteHelpers => m_RouteHelpers;

        public bool AtLeastOneActiveRouteHasRFReads => m_ActiveRoutes.Any(route => route.HasRFReads);

        /// <summary>
        /// All over an empty list is true, so with no active route this reports every meter as
        /// missing its location.
        /// </summary>
        public bool AllMetersMissingLocation => m_ActiveRoutes.All(route => route.AreAllMetersMissingLocation);

        public bool IsMultiRoute => m_ActiveRoutes.Count > 1;

        public bool IsAnyRouteSelected => m_ActiveRoutes.Any();

        public void ClearActiveRoutes(bool deSelect = true)
        {
            // Processing is stopped first, so StopRouteProcessingEvent handlers run while the old
            // lists are still filled.
            StopRouteProcessing();
            // With deSelect false the routes keep IsSelected even though they leave the active
            // list.
            if (deSelect)
            {
                foreach (var route in m_ActiveRoutes)
                {
                    route.IsSelected = false;
                }
            }
            m_ActiveRoutes.Clear();
            m_RouteHelpers.Clear();
            ActiveMeterSessionInfoProxyList = new List<MeterSessionInfoProxy>();
            AllMeterSessionInfoProxyList.Reload(Enumerable.Empty<MeterSessionInfoProxy>());
            DisplayableMeterSessionInfoProxyList.Reload(Enumerable.Empty<MeterSessionInfoProxy>());
            FilteredMeterSessionInfoProxyList.Reload(Enumerable.Empty<MeterSessionInfoProxy>());
            // Goes through the setter, so the previous session loses IsCurrent and the changed
            // flags are recomputed against null.
            CurrentMeterSessionInfo = null;
            RouteDetailLoaded = false;
            RaiseRoutesChanged();
        }

        /// <summary>
        /// Reads all the meter sessions of the active routes, works out each route's progress, then
        /// applies the current filter.
        /// </summary>
        public async Task LoadAllItems(bool loadMeterSession = false)
        {
            // A snapshot, so the loop below works on the routes as they were at the call even
            // across the awaits on route.Initialize.
            var routes = m_ActiveRoutes.ToList();
            // One repository query covers all active routes. Each RouteHelper receives this whole
            // result together with its own route.
            var sessions = m_Repository.GetMeterSessionInfoProxies<MeterSessionInfoProxy>(StatusType.All, MeterSessionSearchFields.All,
                SortType.RouteSequence, string.Empty, ActiveRouteIds);
            // The AMR request list is fetched once and given to every helper.
            var requests = m_Repository.GetMeterSessionAdvancedAMRs();

            m_RouteHelpers.Clear();
            foreach (var route in routes)
            {
                // Routes initialize one after another, each awaited before its helper is built.
                await route.Initialize();
                var routeHelper = new RouteHelper(m_Repository, route);
                routeHelper.LoadActiveRouteDetails(sessions, requests, loadMeterSession);
                m_RouteHelpers.Add(routeHelper);
            }

            // The same sessions feed both the active list and the sorted all-list.
            ActiveMeterSessionInfoProxyList = sessions;
            AllMeterSessionInfoProxyList.Reload(sessions, true);
            RaiseRoutesChanged();

            // Filtering runs before StartRouteProcessing, so the filtered lists are ready when its
            // handlers run.
            await FilterItems();
            // With no active route no route starts (its statistics count the loaded meters).
            if (routes.Count > 0)
            {
                StartRouteProcessing();
                RouteAllItemsLoadedEvent?.Invoke();
            }
        }

        /// <summary>
        /// Reads each session's record now rather than when it is first shown.
        /// </summary>
        public Task LoadMeterSession()
        {
            foreach (var item in AllMeterSessionInfoProxyList)
            {
                // Discarding the getter's result only forces each proxy's MeterSession to be read.
                // The work is synchronous, and the method returns an already completed task.
                _ = item.MeterSession;
            }
            return Task.CompletedTask;
        }

        public void AddNewMeterSessionRecords(List<MeterSessionInfoProxy> newMeterSessionRecords)
        {
            // Each record goes to both base lists and is then placed in or out of the displayable,
            // filtered and alerts lists against the current filter, without a full refilter.
            foreach (var item in newMeterSessionRecords)
            {
                ActiveMeterSessionInfoProxyList.Add(item);
                AllMeterSessionInfoProxyList.Add(item);
                UpdateFilteredLists(item);
            }
            // Only the count is raised here; the route properties are not.
            RaisePropertyChanged(nameof(TotalMeterSessionCount));
        }

        private void RaiseRoutesChanged()
        {
            RaisePropertyChanged(nameof(ActiveRoutes));
            RaisePropertyChanged(nameof(ActiveRouteIds));
            RaisePropertyChanged(nameof(IsMultiRoute));
            RaisePropertyChanged(nameof(IsAnyRouteSelected));
            RaisePropertyChanged(nameof(TotalMeterSessionCount));
        }
        #endregion

        #region Lists
        public SortedObservableCollection<MeterSessionInfoProxy> AllMeterSessionInfoProxyList { get; }

        public SortedObservableCollection<MeterSessionInfoProxy> DisplayableMeterSessionInfoProxyList { get; }

        public SortedObservableCollection<MeterSessionInfoProxy> FilteredMeterSessionInfoProxyList { get; }

        public DisplayCollection FilteredAlertsMeterSessionInfoProxyList { get; }

        public List<MeterSessionInfoProxy> ActiveMeterSessionInfoProxyList { get; set; }

        /// <summary>
        /// Counts the all-list, so it includes sessions the filter hides.
        /// </summary>
        public int TotalMeterSessionCount => AllMeterSessionInfoProxyList.Count;

        public int CachedCount { get; set; }
        #endregion

        #region Filters
        public List<Filter> Filters { get; }

        public Filter CurrentFilter
        {
            get => m_CurrentFilter;
            // The setter is private, so only SetCurrentFilter and ClearFilterList replace the
            // current filter. ClearCurrentFilter edits its fields in place.
            private set => Set(ref m_CurrentFilter, value);
        }

        public Filter AlertsFilter
        {
            get => m_AlertsFilter;
            private set => Set(ref m_AlertsFilter, value);
        }

        public List<string> DeserializedListOfRoutes { get; set; }
        public List<string> DeserializedListOfRoutesForAlerts { get; set; }
        public List<string> DeserializedListOfTampersForAlerts { get; set; }
        public List<string> DeserializedListOfValidationForAlerts { get; set; }

        /// <summary>
        /// Makes the named filter (kept in Filters, made on first use) the current one with these
        /// criteria, and applies it.
        /// </summary>
        public async Task SetCurrentFilter(string filterName, StatusType filterType = StatusType.No_Read, MeterSessionSearchFields searchField = MeterSessionSearchFields.None,
            string searchString = "", MeterCategoryFilter meterCategory = MeterCategoryFilter.Standard, ReadMethodFilter readMethod = ReadMethodFilter.Elster, SortType sortByType = SortType.None)
        {
            // GetFilter returns the same object for the same name, so the criteria are overwritten
            // in place. If the current filter has this name, it changes with it.
            var filter = GetFilter(filterName);
            filter.MeterStatus = filterType;
            filter.SearchField = searchField;
            filter.SearchText = searchString;
            filter.MeterCategory = meterCategory;
            filter.ReadMethod = readMethod;
            filter.SortByType = sortByType;
            // The route selection (SelectedAll and SelectedRoutesList) is not touched here and
            // stays as the filter already had it.
            CurrentFilter = filter;
            await FilterItems();
        }

        /// <summary>
        /// Returns whether the alerts filter changed. The tamper and validation choices are JSON
        /// lists of alert names.
        /// </summary>
        public async Task<bool> SetAlertsFilter(string filterName, bool selectedAllTampers = true, string selectedTampers = "", bool selectedAllValidations = true, string selectedValidations = "",
            MeterCategoryFilter meterCategory = MeterCategoryFilter.Standard, AlertsRelationship alertsRelationship = AlertsRelationship.Or)
        {
            var filter = GetFilter(filterName);
            // Compared before the assignments below, since those make every field equal to the
            // arguments. Switching to a differently named filter also counts as a change. The
            // strings compare by value, so identical JSON text counts as no change.
            var changed = filter != AlertsFilter || filter.SelectedAllTampers != selectedAllTampers || filter.SelectedTamperDisplayType != selectedTampers ||
                filter.SelectedAllValidation != selectedAllValidations || filter.SelectedValidationDisplayType != selectedValidations ||
                filter.MeterCategory != meterCategory || filter.AlertsRelationship != alertsRelationship;

            filter.SelectedAllTampers = selectedAllTampers;
            filter.SelectedTamperDisplayType = selectedTampers;
            filter.SelectedAllValidation = selectedAllValidations;
            filter.SelectedValidationDisplayType = selectedValidations;
            filter.MeterCategory = meterCategory;
            filter.AlertsRelationship = alertsRelationship;
            // Deserialized once here, so MatchesAlertsFilter checks plain lists for each item.
            // Empty or whitespace text gives an empty list.
            DeserializedListOfTampersForAlerts = ToList(selectedTampers);
            DeserializedListOfValidationForAlerts = ToList(selectedValidations);
            AlertsFilter = filter;

            // The alerts list is refiltered even when nothing changed.
            await FilterAlerts();
            return changed;
        }

        /// <summary>
        /// Applies the current filter: the routes it selects give the displayable list, and its
        /// status, category, read method and search give the filtered list (newest reads first when
        /// it sorts by read time).
        /// </summary>
        public Task FilterItems()
        {
            var filter = CurrentFilter;
            // Null means no route restriction, and both a missing filter and SelectedAll lead to
            // it. Example: with SelectedAll false and SelectedRoutesList ["R1"], only sessions
            // whose RouteId is "R1" stay displayable.
            DeserializedListOfRoutes = filter == null || filter.SelectedAll ? null : filter.SelectedRoutesList;

            var displayable = AllMeterSessionInfoProxyList.Where(item => DeserializedListOfRoutes == null || DeserializedListOfRoutes.Contains(item.RouteId)).ToList();
            DisplayableMeterSessionInfoProxyList.Reload(displayable, true);

            // Lazy until the ToList below. MatchesFilter is called here even when the filter is
            // null.
            IEnumerable<MeterSessionInfoProxy> filtered = displayable.Where(item => FilterHelper.MatchesFilter(item, filter));
            if (filter != null)
            {
                // SetSearchFilter takes the sequence by ref and may replace it with a narrowed
                // one.
                SearchHelper.SetSearchFilter(filter.SearchField, filter.SearchText, ref filtered);
                if (filter.SortByType == SortType.ReadTime)
                {
                    // ReadTime is set from the session's read ticks in UpdateMeterInformation, so
                    // a descending sort puts the most recent reads first.
                    filtered = filtered.OrderByDescending(item => item.ReadTime).ToList();
                }
            }
            FilteredMeterSessionInfoProxyList.Reload(filtered.ToList(), true);
            // Raised for the property as well, because the collection instance itself never
            // changes.
            RaisePropertyChanged(nameof(FilteredMeterSessionInfoProxyList));
            // Alerts are refiltered from the new displayable list, so they follow the route
            // selection too.
            return FilterAlerts();
        }

        public async Task FilterItems(StatusType filterType, MeterSessionSearchFields searchField, string searchString, MeterCategoryFilter meterCategory, ReadMethodFilter readMethod, SortType sortByType)
        {
            // Keeps the current filter's name, or the empty name when there is none, so the same
            // Filter object is reused.
            await SetCurrentFilter(CurrentFilter?.Name ?? string.Empty, filterType, searchField, searchString, meterCategory, readMethod, sortByType);
        }

        /// <summary>
        /// Adds the session to, or takes it out of, the displayable and filtered lists as it now
        /// passes or fails the current filter; returns whether it is in the filtered list.
        /// </summary>
        public bool UpdateFilteredLists(MeterSessionInfoProxy item)
        {
            var filter = CurrentFilter;
            // Uses the route list stored by the last FilterItems; it is not recomputed from
            // CurrentFilter here.
            var displayable = DeserializedListOfRoutes == null || DeserializedListOfRoutes.Contains(item.RouteId);
            Place(DisplayableMeterSessionInfoProxyList, item, displayable);

            // Applies the same tests as FilterItems to a single item, with MatchesSearch in place
            // of SetSearchFilter.
            var matches = displayable && FilterHelper.MatchesFilter(item, filter) &&
                (filter == null || SearchHelper.MatchesSearch(item, filter.SearchField, filter.SearchText));
            Place(FilteredMeterSessionInfoProxyList, item, matches);
            UpdateFilteredAlertsLists(item);
            return matches;
        }

        public Task FilterAlerts()
        {
            // Built from the displayable list, so alerts follow the route selection but not the
            // status, read method or search of the current filter.
            var alerts = DisplayableMeterSessionInfoProxyList.Where(MatchesAlertsFilter).ToList();
            FilteredAlertsMeterSessionInfoProxyList.ReloadAlertsList(alerts);
            return Task.CompletedTask;
        }

        public async Task FilterAlerts(MeterCategoryFilter meterCategory, AlertsRelationship alertsRelationship)
        {
            var filter = AlertsFilter;
            // Keeps the alerts filter's name and its tamper and validation choices, replacing only
            // the category and the relationship. With no alerts filter, the choices default to
            // all.
            await SetAlertsFilter(filter?.Name ?? string.Empty, filter?.SelectedAllTampers ?? true, filter?.SelectedTamperDisplayType ?? string.Empty,
                filter?.SelectedAllValidation ?? true, filter?.SelectedValidationDisplayType ?? string.Empty, meterCategory, alertsRelationship);
        }

        public bool UpdateFilteredAlertsLists(MeterSessionInfoProxy item)
        {
            // Membership is checked against MainMeterList. A newly matching session goes to the
            // front of the list.
            var list = FilteredAlertsMeterSessionInfoProxyList.MainMeterList;
            var listed = list.Contains(item);
            if (MatchesAlertsFilter(item))
            {
                if (!listed)
                {
                    FilteredAlertsMeterSessionInfoProxyList.AddToListFront(item);
                }
                return true;
            }
            if (listed)
            {
                FilteredAlertsMeterSessionInfoProxyList.RemoveFromList(item);
            }
            return false;
        }

        /// <summary>
        /// Back to everything: all statuses, categories and read methods, no search.
        /// </summary>
        public void ClearCurrentFilter()
        {
            var filter = CurrentFilter;
            if (filter != null)
            {
                filter.MeterStatus = StatusType.All;
                filter.SearchField = MeterSessionSearchFields.None;
                filter.SearchText = string.Empty;
                filter.MeterCategory = MeterCategoryFilter.All;
                filter.ReadMethod = ReadMethodFilter.None;
                // SelectedAll true lifts the route restriction as well, so the displayable list
                // goes back to every active route.
                filter.SelectedAll = true;
            }
            // FilterItems and the FilterAlerts it returns do all their work synchronously, so Wait
            // returns as soon as the lists are rebuilt.
            FilterItems().Wait();
        }

        public void ClearFilterList()
        {
            Filters.Clear();
            // This forgets the current and alerts filters, but the lists keep what they last
            // showed until they are filtered again.
            CurrentFilter = null;
            AlertsFilter = null;
        }

        private Filter GetFilter(string filterName)
        {
            var filter = Filters.FirstOrDefault(item => item.Name == filterName);
            if (filter == null)
            {
                // A new filter takes the user name from settings at the moment it is created.
                filter = new Filter { Name = filterName, UserId = m_AppSettings.UserName };
                Filters.Add(filter);
            }
            return filter;
        }

        /// <summary>
        /// A session with a tamper or an alert, of the filter's meter category; with the And
        /// relationship it needs both a chosen tamper and a chosen validation alert, with Or either.
        /// </summary>
        private bool MatchesAlertsFilter(MeterSessionInfoProxy item)
        {
            var filter = AlertsFilter;
            // A session with neither a tamper nor alert text never qualifies, even when there is
            // no alerts filter.
            if (!item.HasTamper && string.IsNullOrEmpty(item.ListOfAlerts))
            {
                return false;
            }
            if (filter == null)
            {
                return true;
            }
            // MatchesFilter is reused for the category alone. Status All and read method None are
            // the unrestricted values, the same ones ClearCurrentFilter uses.
            if (!FilterHelper.MatchesFilter(item, new Filter { MeterCategory = filter.MeterCategory, MeterStatus = StatusType.All, ReadMethod = ReadMethodFilter.None }))
            {
                return false;
            }
            // Example: under Or, a tampered session with empty ListOfAlerts and all tampers
            // selected gives tamper true and validation false, so it matches. Under And the same
            // session fails, because validation needs alert text.
            var tamper = item.HasTamper && (filter.SelectedAllTampers || ListsAlert(DeserializedListOfTampersForAlerts, item));
            var validation = !string.IsNullOrEmpty(item.ListOfAlerts) && (filter.SelectedAllValidation || ListsAlert(DeserializedListOfValidationForAlerts, item));
            return filter.AlertsRelationship == AlertsRelationship.And ? tamper && validation : tamper || validation;
        }

        private static bool ListsAlert(List<string> alerts, MeterSessionInfoProxy item)
        {
            // Each chosen name is looked for as a substring of the ListOfAlerts text. The tamper
            // list and the validation list are both tested against that same string.
            return alerts != null && item.ListOfAlerts != null && alerts.Any(alert => item.ListOfAlerts.Contains(alert));
        }

        private static List<string> ToList(string json)
        {
            // Empty or whitespace text gives an empty list. Any other text is passed to the
            // deserializer as a JSON string array.
            return string.IsNullOrWhiteSpace(json) ? new List<string>() : JsonConvert.DeserializeObject<List<string>>(json);
        }

        private static void Place(SortedObservableCollection<MeterSessionInfoProxy> list, MeterSessionInfoProxy item, bool belongs)
        {
            // Does nothing when membership already agrees, so repeating a call with the same
            // answer leaves the list unchanged.
            var listed = list.Contains(item);
            if (belongs && !listed)
            {
                list.Add(item);
            }
            else if (!belongs && listed)
            {
                list.Remove(item);
            }
        }
        #endregion

        #region Current meter session
        /// <summary>
        /// Setting it notes whether the customer, meter and session differ from the previous one,
        /// and whether they were processed before this visit.
        /// </summary>
        public MeterSessionInfoProxy CurrentMeterSessionInfo
        {
            get => m_CurrentMeterSessionInfo;
            set
            {
                var previous = m_CurrentMeterSessionInfo;
                // Computed before the field is replaced. Moving from null to a session whose id is
                // not null counts as a change.
                m_CustomerChanged = previous?.CustomerId != value?.CustomerId;
                m_MeterChanged = previous?.MeterId != value?.MeterId;
                m_MeterSessionChanged = previous?.MeterSessionId != value?.MeterSessionId;
                if (value != null)
                {
                    // Set only for a non-null value, so assigning null keeps the earlier answers.
                    // These are snapshots taken on arrival, unlike CustomerWasProcessed, which is
                    // computed live.
                    CustomerWasPreviouslyProcessed = IsCustomerProcessed(value.CustomerId);
                    MeterWasPreviouslyProcessed = IsMeterProcessed(value.MeterId);
                }
                if (previous != null)
                {
                    // Only one proxy carries IsCurrent: the old one is cleared before the new one
                    // is marked.
                    previous.IsCurrent = false;
                }
                if (value != null)
                {
                    value.IsCurrent = true;
                }
                m_CurrentMeterSessionInfo = value;
                // Raised on every set, even when the same session is assigned again.
                RaisePropertyChanged(nameof(CurrentMeterSessionInfo));
            }
        }

        public MeterSessionInfoProxy CurrentMeterSessionInfoAlerts
        {
            get => m_CurrentMeterSessionInfoAlerts;
            set => Set(ref m_CurrentMeterSessionInfoAlerts, value);
        }

        public void SetCurrentMeterSession(string meterId)
        {
            // Prefers the filtered list and falls back to all sessions, so a meter hidden by the
            // filter can still become current. GetNext then starts from index -1 for it.
            CurrentMeterSessionInfo = FilteredMeterSessionInfoProxyList.FirstOrDefault(item => item.MeterId == meterId)
                ?? AllMeterSessionInfoProxyList.FirstOrDefault(item => item.MeterId == meterId);
        }

        public bool CustomerChanged => m_CustomerChanged;

        public bool MeterChanged => m_MeterChanged;

        public bool MeterSessionChanged => m_MeterSessionChanged;

        /// <summary>
        /// Every session of the current customer has been read or skipped.
        /// </summary>
        public bool CustomerWasProcessed => CurrentMeterSessionInfo != null && IsCustomerProcessed(CurrentMeterSessionInfo.CustomerId);

        /// <summary>
        /// Computed live from the all-list, so it changes as reads are saved.
        /// </summary>
        public bool MeterWasProcessed => CurrentMeterSessionInfo != null && IsMeterProcessed(CurrentMeterSessionInfo.MeterId);

        public bool MeterWasPreviouslyProcessed { get; set; }

        public bool CustomerWasPreviouslyProcessed { get; set; }

        /// <summary>
        /// Saves the meter and its session, and brings the session's list entry up to date with
        /// the new read.
        /// </summary>
        public void UpdateMeterInformation(Meter meter, MeterSession meterSession)
        {
            // Saved to the repository before the in-memory proxy is touched. A session that is not
            // in the all-list is saved but changes no list.
            m_Repository.UpdateMeter(meter);
            m_Repository.UpdateMeterSession(meterSession);

            var item = AllMeterSessionInfoProxyList.FirstOrDefault(proxy => proxy.MeterSessionId == meterSession.Id);
            if (item != null)
            {
                item.MeterNumber = meter.MeterNumber;
                item.ReadCode = meterSession.ReadCode;
                item.ReadCondition = meterSession.ReadCondition;
                // Skipped and Missed codes map to their own statuses; any other read code counts
                // as Read.
                item.MeterReadStatus = meterSession.ReadCode == ReadCodeType.Skipped ? MeterReadStatus.Skipped
                    : meterSession.ReadCode == ReadCodeType.Missed ? MeterReadStatus.Missed : MeterReadStatus.Read;
                item.ReadTime = meterSession.ReadDateTimeTicks;
                item.HasTamper = meterSession.HasTamper;
                item.ListOfAlerts = meterSession.Alerts;
                // The new status may no longer pass the filter. For example, a filter on missed
                // reads drops the session from the filtered list once it is read.
                UpdateFilteredLists(item);
                // Only the session's own route helper recomputes its details, from the whole
                // all-list and a freshly fetched AMR list.
                m_RouteHelpers.FirstOrDefault(helper => helper.Model.Id == item.RouteId)?
                    .UpdateRouteDetails(AllMeterSessionInfoProxyList, m_Repository.GetMeterSessionAdvancedAMRs());
            }
        }

        public void UpdateCustomerInformation(Customer customer)
        {
            m_Repository.UpdateCustomer(customer);
            // One customer can have several sessions, and all of them get the new name and
            // address.
            foreach (var item in AllMeterSessionInfoProxyList.Where(proxy => proxy.CustomerId == customer.Id))
            {
                item.FullName = customer.FullName;
                item.FullAddress = customer.FullAddress;
            }
        }

        /// <summary>
        /// The next (or previous, going back to front) entry of the filtered list after the current
        /// one: by meter session, by meter, by customer (the first of the next customer), or the
        /// next missed read.
        /// </summary>
        public Task<PageChangeResult> GetNext(NextBy by = NextBy.MeterSession, ProcessingDirection? direction = null, string parentListView = "RouteDetailListView")
        {
            var list = FilteredMeterSessionInfoProxyList;
            // An explicit direction wins over the setting. BackToFront gives a step of -1,
            // anything else +1.
            var step = (direction ?? SystemProcessingDirection) == ProcessingDirection.BackToFront ? -1 : 1;
            var current = CurrentMeterSessionInfo;
            // The index is -1 when there is no current session or when it is not in the filtered
            // list.
            var index = current == null ? -1 : list.IndexOf(current);
            if (index < 0 && step < 0)
            {
                // Going backwards from nowhere starts past the end, so the first candidate is
                // list[Count - 1]. Going forwards, -1 + 1 makes the first candidate list[0].
                index = list.Count;
            }

            for (var next = index + step; next >= 0 && next < list.Count; next += step)
            {
                var candidate = list[next];
                // Customer and Meter skip entries that share the current id, while MeterSession
                // takes the very next entry. With no current session, any entry whose id is not
                // null differs, so the first such entry wins.
                var found = by == NextBy.Customer ? candidate.CustomerId != current?.CustomerId
                    : by == NextBy.Meter ? candidate.MeterId != current?.MeterId
                    : by == NextBy.MissedRead ? candidate.ReadStatus == MeterReadStatus.Missed
                    : true;
                if (found)
                {
                    CurrentMeterSessionInfo = candidate;
                    return Task.FromResult(PageChangeResult.Success);
                }
            }

            // Running off the end while looking for a missed read is reported apart from merely
            // reaching the first or last entry.
            if (by == NextBy.MissedRead)
            {
                return Task.FromResult(PageChangeResult.NextMissedReadEnd);
            }
            // When nothing is found, CurrentMeterSessionInfo is left unchanged.
            return Task.FromResult(step < 0 ? PageChangeResult.FirstPage : PageChangeResult.LastPage);
        }

        private bool IsCustomerProcessed(string customerId)
        {
            // All over no matches is true, so an id with no sessions counts as processed.
            return AllMeterSessionInfoProxyList.Where(item => item.CustomerId == customerId).All(item => item.ReadStatus != MeterReadStatus.Missed);
        }

        private bool IsMeterProcessed(string meterId)
        {
            return AllMeterSessionInfoProxyList.Where(item => item.MeterId == meterId).All(item => item.ReadStatus != MeterReadStatus.Missed);
        }
        #endregion

        #region Work flow, breaks and route processing
        public string ChangedMeterType
        {
            get => m_ChangedMeterType;
            set => Set(ref m_ChangedMeterType, value);
        }

        public string Comment
        {
            get => m_Comment;
            set => Set(ref m_Comment, value);
        }

        public bool RouteDetailLoaded
        {
            get => m_RouteDetailLoaded;
            set => Set(ref m_RouteDetailLoaded, value);
        }

        public bool InPostProcessingMode { get; set; }

        public bool IsSkipMode { get; set; }

        public WorkFlowType CurrentWorkFlow
        {
            get => m_CurrentWorkFlow;
            set => Set(ref m_CurrentWorkFlow, value);
        }

        public RouteDetailViewModelBase CurrentRouteDetails
        {
            get => m_CurrentRouteDetails;
            set => Set(ref m_CurrentRouteDetails, value);
        }

        /// <summary>
        /// The processing direction is a setting, so it is kept across restarts.
        /// </summary>
        public ProcessingDirection SystemProcessingDirection
        {
            // Read from settings on every get, so a change made there is seen here, though without
            // a notification.
            get => m_AppSettings.SystemProcessingDirection;
            set
            {
                m_AppSettings.SystemProcessingDirection = value;
                RaisePropertyChanged(nameof(SystemProcessingDirection));
            }
        }

        public void StartRouteProcessing()
        {
            // Only raises the event; no state of this class changes.
            StartRouteProcessingEvent?.Invoke();
        }

        public void StopRouteProcessing()
        {
            StopRouteProcessingEvent?.Invoke();
        }

        public void StartBreak()
        {
            // The flag is set before the event fires, so handlers already see BreakStarted()
            // return true.
            m_BreakStarted = true;
            StartBreakEvent?.Invoke();
        }

        public bool BreakStarted()
        {
            return m_BreakStarted;
        }

        public void StopBreak()
        {
            // Cleared before the event fires, so handlers see the break as over.
            m_BreakStarted = false;
            StopBreakEvent?.Invoke();
        }
        #endregion
    }
}
