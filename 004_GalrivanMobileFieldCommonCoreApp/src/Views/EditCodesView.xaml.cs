/*
 * Builds the code-editing page, hands its navigation parameter to the view model, and forwards
 * focus changes on code entry fields to the view model along with the Entry that raised them.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    // ReSharper disable once RedundantExtendsListEntry
    public partial class EditCodesView : GalrivanContentPage<EditCodesViewModel>
    {
        public EditCodesView(EditCodesViewNavigationParam param)
        {
            InitializeComponent();
            ViewModel.Initialize(param);
        }

        public void CodeEntry_Focused(object sender, EventArgs args)
        {
            // The cast throws InvalidCastException if this handler is attached to anything other
            // than an Entry.
            ViewModel.CodeEntryFocused((Entry)sender);
        }

        void CodeEntry_Unfocused(object sender, EventArgs e)
        {
            ViewModel.CodeEntryUnfocus((Entry)sender);
        }
    }
}
