using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
  /// <summary>
  /// The controls of ViewControlFactory whose classes are not in the build yet (the GPS capture
  /// control needs the map control GalrivanMap; the change-meter controls ChangeMeterViewModel).
  /// This piece comes into the build with them.
  /// </summary>
  public partial class ViewControlFactory
  {
    partial void CreateControlNotInBuild ( string controlName, ref View resultView )
    {
      if ( controlName == ViewControlFactory.GPS_DIALOG_CONTROL )
      {
        resultView = new GPSCaptureControl ();
      }
    }

    partial void CreateSimpleNavigationControlNotInBuild ( string controlName, ref View resultView )
    {
      if ( controlName == ViewControlFactory.SIMPLE_GPS_CAPTURE_CONTROL )
      {
        // Same type as GPS_DIALOG_CONTROL but under a different key. GPSCaptureControl must
        // implement both IReadingDialog and ISimpleNavigationControl or one of the casts throws.
        resultView = new GPSCaptureControl ();
      }
      else if ( controlName == ViewControlFactory.METER_DATA_CONTROL )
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
