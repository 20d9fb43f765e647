using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;

namespace Galrivan.Mobile.Field.Common.CoreApplication
{
    /// <summary>
    /// Hands each page its view model (FieldApplication.Locator.GetViewModel&lt;T&gt;() in
    /// TelemetryContentPage and MainView).
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// A new view model for each page: view models take the current model (for example the
        /// current meter) when they are built, and pages are built anew on every navigation. The
        /// services they are built from are the container's shared instances.
        /// </summary>
        public T GetViewModel<T>() where T : ViewModelBase
        {
            return SimpleIoc.Default.GetInstanceWithoutCaching<T>();
        }
    }
}
