/*
 * Dialog view that asks the user for a constant multiplier and calls OnOk when Ok is pressed with
 * non-empty text. Edits to the entry enable or disable the Ok button and keep HasEntry in step
 * with it. On construction, property changes on the entry repeatedly request focus on the main
 * thread until the entry reports focus, after which that handler unsubscribes.
 */
using System;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiplierValidationControl : ContentView, IReadingDialog, IReadingDialogComponents
    {
        public string MessageString { get; set; }
        public IDialogs Dialog { get; set; }
        public bool Beep { get; set; }
        public bool Flash { get; set; }
        public bool Vibrate { get; set; }
        public Action OnOk { get; set; }

        public void Cleanup()
        { }

        public string TitleString
        {
            get { return Title.Text; }
            set { Title.Text = value; }
        }

        public bool HasEntry { get; set; }
        public string ConstantMultiplier
        {
            get { return ConstantMultiplierEntry.Text; }
            set { ConstantMultiplierEntry.Text = value; }
        }

        public bool CanExecuteMenuCommand
        {
            // Menu commands are never allowed while this dialog is shown.
            get { return false; }
        }

        public bool ShowNavigationKeyboard => true;
        /// <summary>
        /// Explicit interface member that forwards to the view's own BindingContext, so setting it
        /// through IReadingDialog rebinds this control.
        /// </summary>
        object IReadingDialog.BindingContext { get => base.BindingContext; set => base.BindingContext = value; }

        public MultiplierValidationControl()
        {
            InitializeComponent();
            ValidateButton.Text = "Ok";
            // Any property change on the entry starts the focus-seeking logic in the handler
            // below.
            ConstantMultiplierEntry.PropertyChanged += ConstantMultiplierEntry_PropertyChanged;
        }

        private void ConstantMultiplierEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // HasEntry always mirrors the button's enabled state: for example, "" gives
            // false/false and "2" gives true/true.
            if (!String.IsNullOrEmpty(ConstantMultiplierEntry.Text))
            {
                ValidateButton.IsEnabled = true;
                HasEntry = true;
            }
            else
            {
                ValidateButton.IsEnabled = false;
                HasEntry = false;
            }
        }

        private void ConstantMultiplierEntry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //if entry changes to empty, disable button
            if (String.IsNullOrEmpty(ConstantMultiplierEntry.Text))
            {
                ValidateButton.IsEnabled = false;
                HasEntry = false;
            }
            // While the entry is unfocused, every property change queues another Focus call, so
            // focus is retried until it succeeds. The first change seen while focused removes this
            // handler, and after that only the TextChanged handler disables the button on empty
            // text.
            if (!ConstantMultiplierEntry.IsFocused)
            {
                Device.BeginInvokeOnMainThread(() =>
                    {
                        ConstantMultiplierEntry.Focus();
                    });
            }
            //unsubscribe after entry is focused
            else
            {
                ConstantMultiplierEntry.PropertyChanged -= ConstantMultiplierEntry_PropertyChanged;
            }
        }

        private void ValidateButton_Clicked(object sender, EventArgs e)
        {
            // Null and empty text are both ignored. OnOk is invoked directly, so it must be
            // assigned before the user can press Ok.
            if (ConstantMultiplierEntry.Text != null && ConstantMultiplierEntry.Text != string.Empty)
            {
                OnOk();
            }
        }
    }
}
