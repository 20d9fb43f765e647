/*
 * Makes the Android search bar run the element's SearchCommand when the keyboard's search action
 * is pressed in its text field.
 */
using Android.Content;
using Android.Widget;
using Galrivan.Mobile.Field.Droid.Renderers;
using Xamarin.Forms.Platform.Android;


[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.SearchBar), typeof(CustomSearchBarRenderer))]
namespace Galrivan.Mobile.Field.Droid.Renderers
{
    public class CustomSearchBarRenderer : SearchBarRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.SearchBar> e)
        {
            base.OnElementChanged(e);

            // event receive for element changed.
            if (e.OldElement == null)
            {
                // The inner text field is found through its platform resource id, which is looked
                // up by name at run time.
                var searchViewId = Control.Context.Resources.GetIdentifier("android:id/search_src_text", null, null);
                EditText searchTextView = Control.FindViewById<EditText>(searchViewId);
                searchTextView.EditorAction += (object sender, TextView.EditorActionEventArgs ee) =>
                {
                    // Other editor actions are ignored. SearchCommand runs with a null parameter
                    // and is skipped when it is null.
                    if (ee.ActionId == Android.Views.InputMethods.ImeAction.Search)
                        Element.SearchCommand?.Execute(null);
                };
            }
        }
    }
}
