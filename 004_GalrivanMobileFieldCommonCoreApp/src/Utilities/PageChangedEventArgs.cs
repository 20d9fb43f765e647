using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Utilities
{
    /// <summary>
    /// Carries the view model of a page that appeared or disappeared.
    /// </summary>
    public class PageChangedEventArgs<T> : EventArgs
    {
        public PageChangedEventArgs(T viewModel)
        {
            ViewModel = viewModel;
        }

        public T ViewModel { get; }
    }
}
