/*
 * Handles taps on list cells: a group entry expands or collapses and any other entry toggles its
 * checked state, then the cell is re-measured.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    using System;
    using Galrivan.Mobile.Common.Interfaces;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    // ReSharper disable once RedundantExtendsListEntry
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NestedListView : ListView
    {
        public NestedListView()
        {
            this.InitializeComponent();
        }

        public void CodeTapped(object sender, EventArgs e)
        {
            // The sender must be a ViewCell; any other type makes this cast throw.
            ViewCell cell = (ViewCell)sender;
            if (cell != null)
            {
                // A binding context that is not INestedCodes leaves the item untouched, but the
                // cell is still re-measured.
                INestedCodes nestedCodes = cell.BindingContext as INestedCodes;

                if (nestedCodes != null)
                {
                    if (nestedCodes.IsMainMenuGroup)
                    {
                        //always when a group code.
                        nestedCodes.ExpandCodesFlag = !nestedCodes.ExpandCodesFlag;
                    }
                    else
                    {
                        //when a not group code
                        nestedCodes.Checked = !nestedCodes.Checked;
                    }
                }

                // Lets the row take its new height after the toggle changes its content.
                cell.ForceUpdateSize();
            }
        }
    }
}
