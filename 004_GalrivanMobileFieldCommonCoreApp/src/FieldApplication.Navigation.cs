/*
 * Sets up navigation for FieldApplication. ConfigurePages creates the single NavigationService,
 * registers it in SimpleIoc as IMobileNavigationService, and maps each page key to its view type.
 * InitializeNavigation later hands the same service the root NavigationPage. Both are partial
 * methods, so each runs only where another part of the class calls it. ConfigurePages has to run
 * first, because InitializeNavigation uses the service it creates.
 */
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Views;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication
{
    /// <summary>
    /// The navigation part of the composition root: the one navigation service and its page keys.
    /// </summary>
    public partial class FieldApplication
    {
        /// <summary>
        /// Assigned in ConfigurePages and read in InitializeNavigation. It stays null until
        /// ConfigurePages has run.
        /// </summary>
        private NavigationService m_NavigationService;

        partial void ConfigurePages()
        {
            // A fresh service is created on each call of ConfigurePages, and the registration
            // below hands out whichever instance the field holds.
            m_NavigationService = new NavigationService();
            // The lambda reads the field when the interface is resolved, not when it is
            // registered. Every resolve therefore gets this same instance, the one configured
            // below and later initialized with the NavigationPage.
            SimpleIoc.Default.Register<IMobileNavigationService>(() => m_NavigationService);

            // Key = class name, as the view models navigate.
            m_NavigationService.Configure(ViewConstants.LogonView, typeof(LogonView));
            // BlankView takes its key from ViewConstants.
            m_NavigationService.Configure(ViewConstants.BlankView, typeof(BlankView));
            // This key and the next two come from nameof, so each key is the class name itself.
            // The other entries take their key from ViewConstants.
            m_NavigationService.Configure(nameof(BlankViewWithMessage), typeof(BlankViewWithMessage));
            m_NavigationService.Configure(nameof(MessageListView), typeof(MessageListView));
            m_NavigationService.Configure(nameof(WorkOrderDetailView), typeof(WorkOrderDetailView));
            // The route list and the route-choice pages.
            m_NavigationService.Configure(ViewConstants.RouteListView, typeof(RouteListView));
            m_NavigationService.Configure(ViewConstants.MultiRouteSelectView, typeof(MultiRouteSelectView));
            // Settings, data sync, manual load and route deletion and restore pages.
            m_NavigationService.Configure(ViewConstants.SettingsView, typeof(SettingsView));
            m_NavigationService.Configure(ViewConstants.SyncDataView, typeof(SyncDataView));
            m_NavigationService.Configure(ViewConstants.ManualLoadDataView, typeof(ManualLoadDataView));
            m_NavigationService.Configure(ViewConstants.DeleteRoutesView, typeof(DeleteRoutesView));
            m_NavigationService.Configure(ViewConstants.RestoreDeletedRoutesView, typeof(RestoreDeletedRoutesView));
            // Pages used while working a route: the detail list and detail, start-up survey,
            // break, resequencing and customer information.
            m_NavigationService.Configure(ViewConstants.RouteDetailListView, typeof(RouteDetailListView));
            m_NavigationService.Configure(ViewConstants.RouteDetailView, typeof(RouteDetailView));
            m_NavigationService.Configure(ViewConstants.RouteStartUpSurveyView, typeof(RouteStartUpSurveyView));
            m_NavigationService.Configure(ViewConstants.BreakView, typeof(BreakView));
            m_NavigationService.Configure(ViewConstants.ResequenceView, typeof(ResequenceView));
            m_NavigationService.Configure(ViewConstants.CustomerInfoView, typeof(CustomerInfoView));
            // Code entry pages for read, trouble, meter type and skip codes, plus the page that
            // skips all missed reads.
            m_NavigationService.Configure(ViewConstants.CodesView, typeof(CodesView));
            m_NavigationService.Configure(ViewConstants.EditCodesView, typeof(EditCodesView));
            m_NavigationService.Configure(ViewConstants.EditTroubleCodesView, typeof(EditTroubleCodesView));
            m_NavigationService.Configure(ViewConstants.MeterTypeCodesView, typeof(MeterTypeCodesView));
            m_NavigationService.Configure(ViewConstants.SkipCodesView, typeof(SkipCodesView));
            m_NavigationService.Configure(ViewConstants.SkipAllMissedReadsView, typeof(SkipAllMissedReadsView));
            // Validation, incoming reads, results, alerts and AMR pages.
            m_NavigationService.Configure(ViewConstants.MeterNumberValidationView, typeof(MeterNumberValidationView));
            m_NavigationService.Configure(ViewConstants.ReadValidationReEntryView, typeof(ReadValidationReEntryView));
            m_NavigationService.Configure(ViewConstants.IncomingReadsView, typeof(IncomingReadsView));
            m_NavigationService.Configure(ViewConstants.ReadResultsView, typeof(ReadResultsView));
            m_NavigationService.Configure(ViewConstants.AlertsView, typeof(AlertsView));
            m_NavigationService.Configure(ViewConstants.AdvancedAMRListView, typeof(AdvancedAMRListView));
            m_NavigationService.Configure(ViewConstants.NewServiceSpotReadView, typeof(NewServiceSpotReadView));
            m_NavigationService.Configure(ViewConstants.MeterInfoView, typeof(MeterInfoView));
            // Meter change, GPS capture and the three map-related views.
            m_NavigationService.Configure(ViewConstants.ChangeMeterView, typeof(ChangeMeterView));
            m_NavigationService.Configure(ViewConstants.CaptureGpsView, typeof(CaptureGpsView));
            m_NavigationService.Configure(ViewConstants.MapView, typeof(MapView));
            m_NavigationService.Configure(ViewConstants.MeterMapView, typeof(MeterMapView));
            m_NavigationService.Configure(ViewConstants.MissingPinsView, typeof(MissingPinsView));
            // Statistics, resequencing by read order, photos and endpoint tracking complete the
            // table.
            m_NavigationService.Configure(ViewConstants.RouteStatisticsView, typeof(RouteStatisticsView));
            m_NavigationService.Configure(ViewConstants.ReseqByReadOrderSelectView, typeof(ReseqByReadOrderSelectView));
            m_NavigationService.Configure(ViewConstants.PhotoGridView, typeof(PhotoGridView));
            m_NavigationService.Configure(ViewConstants.PhotoCarouselView, typeof(PhotoCarouselView));
            m_NavigationService.Configure(ViewConstants.EndpointTrackingView, typeof(EndpointTrackingView));
            m_NavigationService.Configure(ViewConstants.EndpointTrackingDetailView, typeof(EndpointTrackingDetailView));
        }

        /// <summary>
        /// Has to follow ConfigurePages, because before that m_NavigationService is null. It passes
        /// the root NavigationPage to the service that the container already hands out.
        /// </summary>
        partial void InitializeNavigation(NavigationPage navigationPage)
        {
            m_NavigationService.Initialize(navigationPage);
        }
    }
}
