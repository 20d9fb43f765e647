using System;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.MarkupExtensions;
using Galrivan.Mobile.Field.Common.CoreApplication.Services;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Radio.Communication;
using Xamarin.Forms;
namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
	/// <summary>
	/// Presents the list of routes which are selectable for reading
	/// </summary>
	public partial class RouteListView : TelemetryContentPage<RouteListViewModel>
	{
		private ITelemetryManager m_TelemetryManager;

		/// <summary>
		/// Presents the list of routes which are selectable for reading
		///.ctor()
		/// </summary>
		public RouteListView ()
		{
			m_TelemetryManager = SimpleIoc.Default.GetInstance<ITelemetryManager>();
			IAppSettings globalSettings = SimpleIoc.Default.GetInstance<IAppSettings>();

            InitializeComponent();

            ToolBarHelper.CheckDriveByStatus(ToolbarItems, globalSettings);
		}

        /// <summary>
		/// OnAppearing
		/// </summary>
		protected async override void OnAppearing()
		{
			base.OnAppearing();

            await ViewModel.RefreshDataAsync();
            ViewModel.Refresh();
			
			// Registered after the refresh finishes, which means trigger keys pressed while
			// loading are ignored. OnDisappearing unregisters it, which keeps repeated appearances
			// from stacking handlers.
			Messenger.Default.Register<KeyPressEvent>(this, ( e) => 
	        {
	            KeyboardShortCutHandler(e);
	        });

			NavigationPage.SetHasBackButton(this, false);

			if (RouteList != null)
			{
				RouteList.Focus();	// Focus must be set for the scroll to item to work since
									// otherwise the control will not know which item to scroll to
				
				if (ViewModel.Routes.Count > 0)
                {
                	// An active route is preselected if one exists, otherwise the first listed
                	// route. This runs only when the refreshed list is not empty.
                	RouteList.SelectedItem = ViewModel.CurrentModelManager?.ActiveRoutes.Count > 0
    						? ViewModel.CurrentModelManager?.ActiveRoutes[0] : ViewModel.Routes[0];
                }
			}
		}

        /// <summary>
		/// OnDisappearing
		/// </summary>
		protected override void OnDisappearing()
		{
			// Unregistered before the base call so that no key event reaches a page that is
			// leaving.
			Messenger.Default.Unregister<KeyPressEvent>(this);
			base.OnDisappearing();
		}

        /// <summary>
        /// Handles the short cut keys
        /// </summary>
        /// <param name="e">Event arguments</param>
        public void KeyboardShortCutHandler(KeyPressEvent e)
	    {
	        if (!e.Handled)
			{
				if (e.Key == Key.KEY_TRIGGER2_KEY)
		        {
		            // Trigger 2 moves the selection down one row, only on Android and only while
		            // the selection is not already the last route. If SelectedRoute is null,
		            // IndexOf returns -1, so the first route is selected.
		            if (Device.RuntimePlatform == Device.Android && ViewModel.Routes.IndexOf(ViewModel.SelectedRoute) < ViewModel.Routes.Count-1)
		            {
		                RouteList.SelectedItem = ViewModel.Routes[ViewModel.Routes.IndexOf(ViewModel.SelectedRoute) + 1];
		                RouteList.ScrollTo(RouteList.SelectedItem, ScrollToPosition.Center, animated: false);

		                // Marked handled only when the selection actually moved, so a key pressed
		                // at either end stays available to other handlers.
		                e.Handled = true;
		            }
		        }
		        else if (e.Key == Key.KEY_TRIGGER1_KEY)
		        {
		            // Trigger 1 moves the selection up one row and stops at the first route. A
		            // null selection gives -1, which fails the check, so nothing moves.
		            if (Device.RuntimePlatform == Device.Android && ViewModel.Routes.IndexOf(ViewModel.SelectedRoute) > 0)
		            {
		                RouteList.SelectedItem = ViewModel.Routes[ViewModel.Routes.IndexOf(ViewModel.SelectedRoute) - 1];
		                RouteList.ScrollTo(RouteList.SelectedItem, ScrollToPosition.Center, animated: false);

		                e.Handled = true;
		            }
		        }
			}
	    }
	}
}
