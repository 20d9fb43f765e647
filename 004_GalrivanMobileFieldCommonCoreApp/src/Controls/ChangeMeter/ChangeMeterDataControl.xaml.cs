/*
 * Code-behind for a Xamarin.Forms view that reads its ChangeMeterViewModel from the
 * BindingContext. It filters an Entry's text to digits and turns an image-button tap into
 * navigation to grouped meter types.
 */
using System;
using System.Runtime;
using System.Text.RegularExpressions;
using Galrivan.Mobile.Common;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.ChangeMeter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeMeterDataControl : ContentView, ISimpleNavigationControl
    {
        #region Properites

        private ChangeMeterViewModel ViewModel
        {
            // Yields null when the BindingContext is not a ChangeMeterViewModel.
            get { return BindingContext as ChangeMeterViewModel; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeMeterDataControl"/> class.
        /// </summary>
        public ChangeMeterDataControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods

        public void TextChangedDialsDecimalsEP_Command(object sender, TextChangedEventArgs e)
        {
            string oldValue = e.OldTextValue;
            string newValue = ((Entry)sender).Text;
            string textForm = @"^[0-9]*$";
            
            // Empty or null text is accepted, so the field can be cleared.
            if (!string.IsNullOrEmpty(newValue))
            {
                // On a non-digit, only the last character of the new text is dropped. For example,
                // typing "a" after "12" gives "12a", which is reset to "12".
                if (!Regex.IsMatch(newValue, textForm))
                {
                    ((Entry)sender).Text = e.NewTextValue.Remove(e.NewTextValue.Length - 1);
                }
            }
        }

        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            // The flag is cleared before navigating, so further taps do nothing until something
            // sets it again.
            if (ViewModel.GroupedButtonControl)
            {
                ViewModel.GroupedButtonControl = false;
                ViewModel.GoToGroupedMeterTypes();
            }
        }
        #endregion
    }
}
