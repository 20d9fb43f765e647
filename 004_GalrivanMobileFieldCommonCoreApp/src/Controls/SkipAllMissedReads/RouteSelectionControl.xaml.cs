using System;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.SkipAllMissedReads
{
    /// <summary>
    /// First step of skip all missed reads: the device's routes, each with a check box, and a
    /// select-all check box (SkipAllMissedReadsViewModel).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RouteSelectionControl : ContentView, ISimpleNavigationControl
    {
        public RouteSelectionControl()
        {
            InitializeComponent();
        }

        private SkipAllMissedReadsViewModel ViewModel { get; set; }

        object ISimpleNavigationControl.BindingContext { get => BindingContext; set => BindingContext = value; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ViewModel = BindingContext as SkipAllMissedReadsViewModel;
        }

        private void SelectAllCheckbox_PropertyChanged(object sender, EventArgs e)
        {
            ViewModel.PerformRoutesSelectAllSelection((e as GalrivanCheckBox.CheckChangedArgs).IsChecked);
        }
    }
}
