using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Styles
{
    public partial class LightTheme : ResourceDictionary
    {
    }
}
