namespace Xamarin.Forms
{
    /// <summary>
    /// A base class for responsive pages that depends the view type on the device idiom.
    /// </summary>
    /// 
    /// <typeparam name="TViewModel">The bindingcontext type for the Page.</typeparam>
    /// <typeparam name="TSmallType">The type of the view (Content) for phone idiom.</typeparam>
    /// <typeparam name="TLargeType">The type of the view (Content) for tablet idiom.</typeparam>
    public abstract class ResponsiveIdiomContentPage<TViewModel, TSmallType, TLargeType> : ResponsiveContentPage<TViewModel, TSmallType, TLargeType, TSmallType, TLargeType>
        where TViewModel : Galrivan.Mobile.Field.Common.CoreApplication.ViewModels.ViewModelBase
        where TSmallType : View, new()
        where TLargeType : View, new()
    {
    }
}
