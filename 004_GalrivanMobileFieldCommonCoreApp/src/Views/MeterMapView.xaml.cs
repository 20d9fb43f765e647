/*
 * Shows the meter map page, hands its map control to the view model and turns arrow images when
 * the filter or route panel opens or closes. Panel show/hide messages arrive through the MVVM
 * Light messenger. The page registers for them in the constructor and again on each appearance,
 * and drops them when it disappears. Each appearance also brings both arrows into line with the
 * current panel state.
 */
using System;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class MeterMapView : GalrivanContentPage<MapViewModel>
    {
        /// <summary>
        /// Null until the first size allocation, so the first pass always sets it.
        /// </summary>
        private bool? isPortraitTemplate;    

        public MeterMapView()
        {
            IAppSettings AppSettings = SimpleIoc.Default.GetInstance<IAppSettings>();
            InitializeComponent();
            ToolBarHelper.CheckDriveByStatus(ToolbarItems, AppSettings);

            Messenger.Default.Register<PanelShowHideEvent>(this, action => PanelAnimation(action));

            // Must follow InitializeComponent, which creates the XAML-named MeterMap.
            ViewModel.Map = MeterMap;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (ViewModel.IsPortrait && ViewModel.IsPhone)
            {
                if (isPortraitTemplate != true)
                {
                    isPortraitTemplate = true;
                }
            }
            else
            {
                if (isPortraitTemplate != false)
                {
                    isPortraitTemplate = false;
                }
            }
        }

        private void SelectCheckbox_PropertyChanged(object sender, EventArgs e)
        {
            // The cast throws if the event arguments are not CheckChangedArgs.
            ViewModel.PerformSelectAllSelection(((GalrivanCheckBox.CheckChangedArgs)e).IsChecked);
        }

        private void PanelAnimation(PanelShowHideEvent e)
        {
            // A null event yields a null panel and falls to default, so nothing turns.
            switch (e?.Panel)
            {
                case PanelType.Filter:
                    // An open panel gives 0 degrees and a closed one gives 180, which flips the
                    // arrow.
                    var angle = ViewModel.AppSettings.FilterPanelOpen ? 0 : 180;
                    FilterExpandImage.RotateTo(angle);
                    break;
                case PanelType.Routeopen:
                    DoRoutePanelAnimation();
                    break;
                default:
                    break;
            }
        }

        private void DoRoutePanelAnimation()
        {
            var angle = ViewModel.RoutePanelOpen ? 0 : 180;
            ArrowImage.RotateTo(angle);
        }

        protected override void OnDisappearing()
        {     
            base.OnDisappearing();
            Messenger.Default.Unregister<PanelShowHideEvent>(this);
            UnapplyBindings();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            NavigationPage.SetHasNavigationBar(this, true);
            // Unregistering first keeps the constructor's registration, or an earlier appearance,
            // from doubling the handler.
            Messenger.Default.Unregister<PanelShowHideEvent>(this);
            Messenger.Default.Register<PanelShowHideEvent>(this, action => PanelAnimation(action));
            // Syncs the filter arrow with the stored FilterPanelOpen setting.
            PanelAnimation(new PanelShowHideEvent(PanelType.Filter));
            DoRoutePanelAnimation();
        }
    }
}
