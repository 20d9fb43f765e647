namespace Xamarin.Forms
{
    /// <summary>
    /// A base class for responsive pages that depends the view type on the screen orientation and device idiom.
    /// </summary>
    /// 
    /// <typeparam name="TViewModel">The bindingcontext type for the Page.</typeparam>
    /// <typeparam name="TSmallLandscapeType">The type of the view (Content) for phone idiom and landscape orientation.</typeparam>
    /// <typeparam name="TLargeLandscapeType">The type of the view (Content) for tablet idiom and landscape orientation.</typeparam>
    /// <typeparam name="TSmallPortraitType">The type of the view (Content) for phone idiom and portrait orientation.</typeparam>
    /// <typeparam name="TLargePortraitType">The type of the view (Content) for tablet idiom and portrait orientation.</typeparam>
    public abstract class ResponsiveContentPage<TViewModel, TSmallLandscapeType, TLargeLandscapeType, TSmallPortraitType, TLargePortraitType> : TelemetryContentPage<TViewModel>
        where TViewModel : Galrivan.Mobile.Field.Common.CoreApplication.ViewModels.ViewModelBase
        where TSmallLandscapeType : View, new()
        where TLargeLandscapeType : View, new()
        where TSmallPortraitType : View, new()
        where TLargePortraitType : View, new()
    {
        /// <summary>
        /// Holds the view currently shown in the placeholder; it stays null until the first size
        /// allocation picks a layout.
        /// </summary>
        private View ResponsiveView { get; set; }

        /// <summary>
        /// The ContentView placeholder for the responsive View.
        /// Make sure you set the enclosing ContentView object as this property.
        /// </summary>
        public ContentView PlaceHolder { get; set; }

        /// <summary>
        /// Called whenever the page is given a size, including on rotation. A new view is built
        /// only when the current one is not already of the wanted type, so repeated calls with the
        /// same shape keep the existing view and its state.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            // The base call runs first so that the view model hears of the new size before IsPhone
            // and IsLandscape are read below.
            base.OnSizeAllocated(width, height);

            bool viewChanged = false;

            if (ViewModel.IsPhone)
            {
                if (ViewModel.IsLandscape)
                {
                    // For an orientation-only page both landscape types are the same class, so
                    // switching idiom never rebuilds; the same holds for portrait.
                    if (!(ResponsiveView is TSmallLandscapeType))
                    {
                        ResponsiveView = new TSmallLandscapeType();
                        viewChanged = true;
                    }
                }
                else
                {
                    if (!(ResponsiveView is TSmallPortraitType))
                    {
                        ResponsiveView = new TSmallPortraitType();
                        viewChanged = true;
                    }
                }
            }
            else
            {
                if (ViewModel.IsLandscape)
                {
                    if (!(ResponsiveView is TLargeLandscapeType))
                    {
                        ResponsiveView = new TLargeLandscapeType();
                        viewChanged = true;
                    }
                }
                else
                {
                    if (!(ResponsiveView is TLargePortraitType))
                    {
                        ResponsiveView = new TLargePortraitType();
                        viewChanged = true;
                    }
                }
            }

            // When the placeholder is not set, the view is still created but never shown; a later
            // call with the placeholder set will not show it either unless the layout type
            // changes.
            if (PlaceHolder != null && viewChanged)
            {
                PlaceHolder.Content = ResponsiveView;
            }
        }

    }
}
