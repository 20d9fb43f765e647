/*
 * A Xamarin.Forms grid of navigation keys that passes each key click to a command supplied from
 * outside, with a fixed argument: previous page, next page, or next missed read. Commands arrive
 * either by setting the plain properties directly or through bindable properties whose callbacks
 * copy each new value into those properties.
 */
using System;
using System.Windows.Input;
using Galrivan.Mobile.Common;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationKeyboard : Grid
    {
        public NavigationKeyboard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These are plain auto-properties, not backed by GetValue/SetValue, so a value set here
        /// directly is not seen by the bindable property and its bindings.
        /// </summary>
        public ICommand NextKeyCommand { get; set; }
        public ICommand PreviousKeyCommand { get; set; }

        public ICommand NextMissedKeyCommand { get; set; }

        #region Commands

        void PreviousKeyClicked(object sender, EventArgs e)
        {
            // If no command has been supplied, the click does nothing.
            if (PreviousKeyCommand != null)
                PreviousKeyCommand.Execute(PageChangeType.Previous);
        }

        void NextKeyClicked(object sender, EventArgs e)
        {
            if (NextKeyCommand != null)
                NextKeyCommand.Execute(PageChangeType.Next);
        }
        
        void NextMissedKeyClicked(object sender, EventArgs e)
        {
            // This key passes a NextBy value rather than a PageChangeType, so its command receives
            // a different argument type than the other two.
            if (NextMissedKeyCommand != null)
                NextMissedKeyCommand.Execute(NextBy.MissedRead);
        }

        #endregion

        #region Bindable Properties

        /// <summary>
        /// Because the callback runs on propertyChanging, the auto-property already holds the new
        /// command before the change finishes.
        /// </summary>
        public static BindableProperty PreviousKeyCommandProperty =
            BindableProperty.Create("PreviousKeyCommand",
                typeof(ICommand),
                typeof(NavigationKeyboard),
                default(ICommand),
                propertyChanging: (bindable, oldValue, newValue) =>
                {
                    ((NavigationKeyboard)bindable).PreviousKeyCommand = (ICommand)newValue;
                }
            );

        public static BindableProperty NextKeyCommandProperty =
            BindableProperty.Create("NextKeyCommand",
                typeof(ICommand),
                typeof(NavigationKeyboard),
                default(ICommand),
                propertyChanging: (bindable, oldValue, newValue) => { ((NavigationKeyboard)bindable).NextKeyCommand = (ICommand)newValue; }
            );

        public static BindableProperty NextMissedKeyCommandProperty =
            BindableProperty.Create("NextMissedKeyCommand",
                typeof(ICommand),
                typeof(NavigationKeyboard),
                default(ICommand),
                propertyChanging: (bindable, oldValue, newValue) => { ((NavigationKeyboard)bindable).NextMissedKeyCommand = (ICommand)newValue; }
            );

        #endregion
    }
}
