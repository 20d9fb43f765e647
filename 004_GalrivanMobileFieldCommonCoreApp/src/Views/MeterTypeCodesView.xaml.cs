using System;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class MeterTypeCodesView : GalrivanContentPage<MeterTypeCodesViewModel>
    {
        /// <summary>
        /// Constructor for the MeterTypeCodesView class
        /// </summary>
        public MeterTypeCodesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handler for the CodeEntry.Completed event
        /// </summary>
        /// <param name="sender">Entry</param>
        /// <param name="e">EventArgs</param>
        private void CodeEntry_Completed(object sender, EventArgs e)
        {
            // Completed fires when the user presses enter; refocusing the same entry keeps the
            // keyboard up so the next code can be typed without tapping the box again.
            MeterTypeCodeEntry.Focus();
            
        }

        /// <summary>
        /// Handler for MeterTypeCodeEntry.Focused
        /// </summary>
        /// <param name="sender">MeterTypeCodeEntry</param>
        /// <param name="args">EventArgs</param>
        public void CodeEntry_Focused(object sender, EventArgs args)
        {
            // The cast assumes this handler is wired only to an Entry, as it is in the XAML;
            // attaching it elsewhere throws InvalidCastException.
            ViewModel.CodeEntryFocused((Entry)sender);
        }

        /// <summary>
        /// Handler for MeterTypeCodeEntry.Unfocused
        /// </summary>
        /// <param name="sender">MeterTypeCodeEntry</param>
        /// <param name="args">EventArgs</param>
        public void CodeEntry_UnFocused(object sender, EventArgs args)
        {
            // Same cast rule as the focused handler.
            ViewModel.CodeEntryUnFocused((Entry)sender);
        }
    }
}
