using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
  /// <summary>
  /// The controls of ViewControlFactory whose classes are not in the build yet (the change-meter
  /// controls need ChangeMeterViewModel).
  /// This piece comes into the build with them.
  /// </summary>
  public partial class ViewControlFactory
  {
    partial void CreateSimpleNavigationControlNotInBuild ( string controlName, ref View resultView )
    {
      if ( controlName == ViewControlFactory.METER_DATA_CONTROL )
      {
        resultView = new Controls.ChangeMeter.ChangeMeterDataControl ();
      }
      else if ( controlName == ViewControlFactory.CHANGE_METER_READITEM_CONTROL )
      {
        resultView = new Controls.ChangeMeter.ChangeMeterReadItemControl ();
      }
    }
  }
}
