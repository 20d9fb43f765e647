/*
 * Gives the list view the item_list_selector drawable as its selector and sets it again after
 * every item click.
 */
using Xamarin.Forms.Platform.Android;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Droid.Renderers;
using Android.Content;
using Android.Widget;

[assembly: Xamarin.Forms.ExportRenderer(typeof(GalrivanDeselectableListView), typeof(GalrivanDeselectableListViewRenderer))]
namespace Galrivan.Mobile.Field.Droid.Renderers
{
    public class GalrivanDeselectableListViewRenderer : ListViewRenderer
    {
        public GalrivanDeselectableListViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);
            Control.SetSelector(Resource.Drawable.item_list_selector);
            Control.ItemClick += Control_ItemClick;
        }

        private void Control_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // A fresh selector drawable is set from the same resource on each click, replacing the
            // one the click used.
            Control.SetSelector(Resource.Drawable.item_list_selector);
        }
    }
}
