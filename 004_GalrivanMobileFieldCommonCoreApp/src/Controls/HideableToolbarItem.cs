/*
 * Adds a bindable IsVisible flag to a toolbar item; changing it adds the item to, or removes it
 * from, the ToolbarItems of its parent ContentPage.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public class HideableToolbarItem : ToolbarItem
    {
        public HideableToolbarItem()
        {
            Initialize();
        }

        void Initialize()
        {
        }

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        /// <summary>
        /// Defaults to true; the change callback runs only when the value differs, so the default
        /// itself adds nothing.
        /// </summary>
        public static BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible),
            typeof(bool),
            typeof(HideableToolbarItem),
            true,
            BindingMode.OneWay,
            null,
            OnIsVisibleChanged);

        static void OnIsVisibleChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // Validate bindable    
            var hideableToolbarItem = bindable as HideableToolbarItem;
            if (hideableToolbarItem == null) return;
            var contentPage = hideableToolbarItem.Parent as ContentPage;
            // If the item has no ContentPage parent yet, the change is dropped and the toolbar is
            // not updated later.
            if (contentPage == null) return;

            // Fetch toolbaritems
            IList<ToolbarItem> toolbarItems = contentPage.ToolbarItems;

            // If visible and not in ToolbarItems, add it
            if ((bool)newvalue && !toolbarItems.Contains(hideableToolbarItem))
            {
                toolbarItems.Add(hideableToolbarItem);
            }

            // If not visible, remove it
            else if (!(bool)newvalue)
            {
                // Removing an item that is not in the list leaves it unchanged.
                toolbarItems.Remove(hideableToolbarItem);
            }
        }
    }
}
