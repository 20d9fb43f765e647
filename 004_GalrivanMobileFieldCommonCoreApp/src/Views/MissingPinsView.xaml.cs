using Xamarin.Forms.Xaml;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class MissingPinsView
    {
      #region Public Methods

      /// <summary>
      /// MissingPinsView constructor. Responsible for initializing the components on screen.
      /// </summary>
      /// <param name="timesToNavigateBack">The number of times to navigate.</param>
      public MissingPinsView(int timesToNavigateBack)
      {
        InitializeComponent();
        // InitializeComponent must run first: the XAML sets up the page and its ViewModel; the
        // count stored here is read by each row's Make Current button.
        ViewModel.TimesToNavigateBack = timesToNavigateBack;
      }

      #endregion
    }
}
