/*
 * Defines page-name keys as string constants whose values equal their own identifiers. Navigation
 * code can then refer to pages through compiler-checked names instead of repeating literals.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    //Used to bind to page names for PageNavigationService and ViewNavigationHelper (page name to type mapping)
    public class ViewConstants
    {
        /// <summary>
        /// Being const, these strings are copied into each caller at compile time, so a changed
        /// value reaches other assemblies only after they are rebuilt.
        /// </summary>
        public const string BlankView = "BlankView";
        /// <summary>
        /// Every value listed here spells its identifier exactly and no two values repeat, so each
        /// key names one page; a new entry needs to keep both rules.
        /// </summary>
        public const string CaptureGpsView = "CaptureGpsView";
        public const string CodesView = "CodesView";
        public const string CustomerInfoView = "CustomerInfoView";
        public const string BreakView = "BreakView";
        public const string EditCodesView = "EditCodesView";
        public const string EditTroubleCodesView = "EditTroubleCodesView";
        /// <summary>
        /// IdentityLogonView and LogonView are separate keys, and neither one is an alias for the
        /// other.
        /// </summary>
        public const string IdentityLogonView = "IdentityLogonView";
        public const string LogonView = "LogonView";
        public const string MainView = "MainView";
        public const string ManualLoadDataView = "ManualLoadDataView";
        /// <summary>
        /// The value keeps the capital L in UnLoad, so a string built or typed elsewhere must match
        /// that spelling to equal this constant under ordinal, case-sensitive comparison.
        /// </summary>
        public const string ManualUnLoadDataView = "ManualUnLoadDataView";
        public const string MapView = "MapView";
        public const string MeterInfoView = "MeterInfoView";
        public const string MeterMapView = "MeterMapView";
        public const string MeterNumberValidationView = "MeterNumberValidationView";
        public const string MeterTypeCodesView = "MeterTypeCodesView";
        public const string MissingPinsView = "MissingPinsView";
        public const string MultiRouteSelectView = "MultiRouteSelectView";
        public const string PhotoCarouselView = "PhotoCarouselView";
        public const string PhotoGridView = "PhotoGridView";
        public const string RadioListView = "RadioListView";
        public const string ReadResultsView = "ReadResultsView";
        public const string ReadValidationReEntryView = "ReadValidationReEntryView";
        public const string ResequenceView = "ResequenceView";
        public const string ReseqByReadOrderSelectView = "ReseqByReadOrderSelectView";
        /// <summary>
        /// RouteDetailListView and RouteDetailView differ only by the List part, and using the
        /// wrong one still compiles because both are plain strings.
        /// </summary>
        public const string RouteDetailListView = "RouteDetailListView";
        public const string RouteDetailView = "RouteDetailView";
        public const string RouteListView = "RouteListView";
        public const string SearchView = "SearchView";
        public const string SettingsView = "SettingsView";
        public const string SkipCodesView = "SkipCodesView";
        public const string SurveyView = "SurveyView";
        public const string SyncDataView = "SyncDataView";
        public const string WorkOrderDetailView = "WorkOrderDetailView";
        /// <summary>
        /// StartUp has a capital U here, unlike RouteStartupSurveyResponse in SurveyHelper, so the
        /// value has to be used exactly as spelled.
        /// </summary>
        public const string RouteStartUpSurveyView = "RouteStartUpSurveyView";
        public const string ChangeMeterView = "ChangeMeterView";
        public const string NewServiceSpotReadView = "NewServiceSpotReadView";
        public const string EndpointTrackingView = "EndpointTrackingView";
        public const string EndpointTrackingDetailView = "EndpointTrackingDetailView";
        public const string RouteStatisticsView = "RouteStatisticsView";
        public const string AdvancedAMRListView = "AdvancedAMRListView";
        public const string AdvancedAMRDashboardView = "AdvancedAMRDashboardView";
        public const string DeleteRoutesView = "DeleteRoutesView";
        public const string RestoreDeletedRoutesView = "RestoreDeletedRoutesView";
        public const string AlertsView = "AlertsView";
        public const string IncomingReadsView = "IncomingReadsView";
        public const string SkipAllMissedReadsView = "SkipAllMissedReadsView";
    }
}
