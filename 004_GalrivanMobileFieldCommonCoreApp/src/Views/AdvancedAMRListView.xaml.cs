using System;

using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class AdvancedAMRListView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AdvancedAMRListView()
        {
            // Builds the XAML-declared list, whose bindings rely on the view model.
            InitializeComponent();
        }

        /// <summary>
        /// Actions to take when the view appears
        /// </summary>
        protected override async void OnAppearing()
        {
            // Make certain to keep this line in this order in this method!
            base.OnAppearing();

            // The view model data is reloaded before Refresh runs, so Refresh works on the freshly
            // loaded data each time the page appears.
            await ViewModel.RefreshDataAsync();

            ViewModel.Refresh();
        }
    }
}
