/*
 * Gives TelemetryContentPage a subclass limited to ViewModelBase view models, adding no behavior.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public class GalrivanContentPage<T> : TelemetryContentPage<T> where T : ViewModelBase
    {
        public GalrivanContentPage()
        {

        }
    }
}
