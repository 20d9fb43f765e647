/*
 * A XAML-backed view that serves as a reading dialog, holding its title, message, alert flags and
 * OK callback as plain properties, and exposing its binding context through the dialog interface.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMeterReadEntry : ContentView, IReadingDialog
    {
        public string TitleString { get; set; }

        public string MessageString { get; set; }

        public bool Beep { get; set; }

        public bool Flash { get; set; }

        public bool Vibrate { get; set; }

        public Action OnOk { get; set; }

        public MainMeterReadEntry()
        {
            this.InitializeComponent();
        }

        public void Cleanup()
        {
        }

        /// <summary>
        /// Setting the context through the interface sets the view's own BindingContext, so the
        /// XAML bindings update.
        /// </summary>
        object IReadingDialog.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
