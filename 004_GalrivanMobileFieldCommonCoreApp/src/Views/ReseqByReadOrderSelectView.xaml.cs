using System;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    /// <summary>
    /// View that presents the list of routes to resequence.
    /// </summary>
    public partial class ReseqByReadOrderSelectView : TelemetryContentPage<ReseqByReadOrderSelectViewModel>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ReseqByReadOrderSelectView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the select-all box's OnCheckChanged event, so every route's selection follows
        /// the single box when the user ticks or unticks it.
        /// </summary>
        private void SelectAllCheckbox_PropertyChanged(object sender, EventArgs e)
        {
            // The cast assumes the event always carries GalrivanCheckBox.CheckChangedArgs; any
            // other EventArgs throws InvalidCastException.
            ViewModel.PerformSelectAllSelection(((GalrivanCheckBox.CheckChangedArgs)e).IsChecked);
        }
    }
}
