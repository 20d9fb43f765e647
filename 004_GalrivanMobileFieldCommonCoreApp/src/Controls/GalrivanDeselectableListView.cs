using System.Windows.Input;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Allows attaching a command to the ItemTapped event and deselects items after tapping
    /// </summary>
    public class GalrivanDeselectableListView : ListView
    {
        /// <summary>
        /// Owner type is given as GalrivanListView, not this class.
        /// </summary>
        public static new BindableProperty ItemClickCommandProperty =
            BindableProperty.Create("ItemClickCommand",
                typeof(ICommand),
                typeof(GalrivanListView),
                null,
                BindingMode.OneWay);
        public ICommand ItemClickCommand
        {
            get { return (ICommand)GetValue(ItemClickCommandProperty); }
            set { SetValue(ItemClickCommandProperty, value); }
        }

        public GalrivanDeselectableListView()
        {
            ItemTapped += OnItemTapped;
        }
        /// <summary>
        /// Attempts to execute the command if the appropriate item is tapped
        /// </summary>
        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // CanExecute and Execute both receive the tapped item.
            if (e.Item != null && ItemClickCommand != null && ItemClickCommand.CanExecute(e.Item))
            {
                ItemClickCommand.Execute(e.Item);
                // Clearing the selection lets the same row be tapped again and leaves no
                // highlight, but only when the command ran.
                SelectedItem = null;
            }
        }
    }
}
