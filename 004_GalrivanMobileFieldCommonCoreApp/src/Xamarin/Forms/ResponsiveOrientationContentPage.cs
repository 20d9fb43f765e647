namespace Xamarin.Forms
{
    /// <summary>
    /// A base class for responsive pages that depends the view type on the screen orientation.
    /// </summary>
    /// 
    /// <typeparam name="TViewModel">The bindingcontext type for the Page.</typeparam>
    /// <typeparam name="TLandscapeType">The type of the view (Content) for landscape.</typeparam>
    /// <typeparam name="TPortraitType">The type of the view (Content) for portrait.</typeparam>
    public abstract class ResponsiveOrientationContentPage<TViewModel, TLandscapeType, TPortraitType> : ResponsiveContentPage<TViewModel, TLandscapeType, TLandscapeType, TPortraitType, TPortraitType>
        where TViewModel : Galrivan.Mobile.Field.Common.CoreApplication.ViewModels.ViewModelBase
        where TLandscapeType : View, new()
        where TPortraitType : View, new()
    {
    }
}
