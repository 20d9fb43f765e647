/*
 * A Xamarin.Forms page whose layout comes from its XAML, with SyncDataViewModel as the base page's
 * type argument.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    /// <summary>
    /// Used to demo SyncData functionality.
    /// </summary>
    public partial class SyncDataView : TelemetryContentPage<SyncDataViewModel>
    {
        /// <summary>
        /// InitializeComponent loads the XAML markup, so the page's controls exist only after this
        /// call.
        /// </summary>
        public SyncDataView()
            => InitializeComponent();
    }
}
