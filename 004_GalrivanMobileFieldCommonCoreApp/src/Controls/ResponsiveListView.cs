/*
 * A ListView subclass whose constructors pass straight to the base, one with a caching strategy.
 */
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public class ResponsiveListView : ListView
    {
        public ResponsiveListView()
            : base()
        {
        }

        public ResponsiveListView(ListViewCachingStrategy strategy) : base(strategy)
        {
        }
    }
}
