using System.Windows.Input;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Allows attaching a command to the ItemTapped event
    /// </summary>
    public class GalrivanListView : ListView
    {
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

        public GalrivanListView()
        {
            ItemTapped += OnItemTapped;
        }

        /// <summary>
        /// Attempts to execute the command if the appropriate item is tapped
        /// </summary>
        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // CanExecute and Execute are both passed e.Item.
            if (e.Item != null && ItemClickCommand != null && ItemClickCommand.CanExecute(e.Item))
            {
                ItemClickCommand.Execute(e.Item);
                // Keeps the tapped item selected after the command, unlike
                // GalrivanDeselectableListView.
                SelectedItem = e.Item;
            }
        }
    }
}
