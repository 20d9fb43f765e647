/*
 * Code-behind for a skip-code entry view that works with a SkipAllMissedReadsViewModel set as its
 * binding context. Each time the context changes, the view stores it as a typed view model. The
 * entry's completed, focused and unfocused handlers then read or notify that view model.
 * Completing the entry only goes forward when the view model reports that a skip code is selected;
 * otherwise focus goes back to the entry.
 */
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.SkipAllMissedReads
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkipCodeSelectionControl : ContentView, ISimpleNavigationControl
    {
        //******************************************************************************
        // CONSTRUCTOR
        //******************************************************************************
        public SkipCodeSelectionControl()
        {
            InitializeComponent();
        }

        //******************  Properties  ********************************************************
        private SkipAllMissedReadsViewModel ViewModel { get; set; }
        object ISimpleNavigationControl.BindingContext { get => BindingContext; set => BindingContext = value; }


        //******************************  Event handlers  ****************************
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A context of any other type leaves ViewModel null, so the handlers below need a
            // SkipAllMissedReadsViewModel context before the entry raises events.
            ViewModel = BindingContext as SkipAllMissedReadsViewModel;
        }

        private void CodeEntry_Completed(object sender, EventArgs e)
        {
            if (ViewModel.IsSkipCodeSelected)
            {
                new KeyPressEvent(Key.Enter);
            }
            else
            {
                //reset the focus back to Code Entry you were forced to choose a skip code first
                SkipCodeEntry.Focus();
            }
        }

        public void CodeEntry_Focused(object sender, EventArgs args)
        {
            // The cast assumes this handler is wired only to an Entry; the view model receives
            // that control itself.
            ViewModel.CodeEntryFocused((Entry)sender);
        }

        public void CodeEntry_UnFocused(object sender, EventArgs args)
        {
            ViewModel.CodeEntryUnFocused((Entry)sender);
        }

    }
}
