/*
 * Hosts the app's master-detail shell. The constructor sets the Windows pane behaviour, takes
 * MainViewModel from the application locator, hands this page to the view model's navigation
 * service and binds to it. While the page is on screen it tracks the menu opening and closing and
 * listens for messenger events that cancel menu navigation; it drops both subscriptions when the
 * page disappears. Tapped menu items are stored on the view model and their commands run.
 */
using System;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.PlatformConfiguration.WindowsSpecific.MasterDetailPage;

using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;

using GalaSoft.MvvmLight.Messaging;
using Xamarin.Essentials;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainView : MasterDetailPage
    {
        private MainViewModel ViewModel => BindingContext as MainViewModel;

        #region Constructors

        /// <summary>
        /// Constuctor
        /// </summary>
        public MainView()
        {
            InitializeComponent();
            // On Windows a partially collapsed pane keeps a narrow strip visible, 48 units wide as
            // set below.
            this.On<Xamarin.Forms.PlatformConfiguration.Windows>().SetCollapseStyle(Xamarin.Forms.PlatformConfiguration.WindowsSpecific.CollapseStyle.Partial);
            this.On<Xamarin.Forms.PlatformConfiguration.Windows>().CollapsedPaneWidth(48);
            if (Device.RuntimePlatform == "UWP")
            {
                // On UWP the master and detail are shown side by side even in portrait.
                MasterBehavior = MasterBehavior.SplitOnPortrait;
            }
            var vm = FieldApplication.Locator.GetViewModel<MainViewModel>();
            vm.m_NavigationService.SetMasterDetailPage(this);
            // BindingContext must be set before the next lines, since ViewModel reads it and would
            // be null otherwise.
            BindingContext = vm;
            ViewModel.IsPresented = false;
            // Runs the routes item's command once during construction, before the page appears.
            ViewModel.RoutesMenuItem.Command.Execute(null);
        }

        /// <summary>
        /// Handles the IsPresentedChanged event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Event arguments</param>
        private void MainView_IsPresentedChanged(object sender, EventArgs e)
        {
            // Opening the menu refreshes the license type and dismisses the keyboard; closing it
            // only syncs the flag.
            if (IsPresented == true)
            {
                ViewModel.GetLicenseType();
                ViewModel.DismissKeyboard();
            }

            /* This will prevent the page from repopulating after a rotation. */
            ViewModel.IsPresented = IsPresented;
        }

        /// <summary>
        /// Overrides the On Appearing method
        /// </summary>
        protected override async void OnAppearing()
        {
            // Paired with the removal in OnDisappearing, so repeated appearances do not stack
            // handlers.
            IsPresentedChanged += MainView_IsPresentedChanged;
            base.OnAppearing();

            // Any MainMenuNavigationCanceledEvent sent while visible closes the menu; unregistered
            // in OnDisappearing.
            Messenger.Default.Register<MainMenuNavigationCanceledEvent>(this, (action) =>
            {
                HideMenu(action);
            });

            await ViewModel.OnAppearing();
        }

        void HideMenu(MainMenuNavigationCanceledEvent e)
        {
            IsPresented = false;
        }

        /// <summary>
        /// Overrides the On Disappearing method
        /// </summary>
        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            Messenger.Default.Unregister<MainMenuNavigationCanceledEvent>(this);
            IsPresentedChanged -= MainView_IsPresentedChanged;
            await ViewModel.OnDisappearing();
        }
        #endregion Constructors

        #region Event Handlers
        /// <summary>
        /// Preforms actions whenever a menu item is tapped
        /// </summary>
        /// <param name="sender">Sender that issued the event</param>
        /// <param name="e">Arguments for the event</param>
        public void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            ViewModel.SelectedMenuItem = e.Item as MenuItem;
            ViewModel.SelectedMenuItem.Command.Execute(null);
        }
        #endregion// Event Handlers
    }
}
