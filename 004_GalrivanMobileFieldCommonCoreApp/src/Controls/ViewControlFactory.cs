using Galrivan.Mobile.Field.Common.CoreApplication.Controls.NewServiceSpotRead;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
  /// <summary>
  /// Class to return Custom Controls needed to be shrown on different Screens
  /// </summary>
  public partial class ViewControlFactory : IViewControlFactory
  {
    /// <summary>
    /// Constant to Identify Main Meter Reading Control
    /// </summary>
    public static readonly string MAIN_METER_READING_CONTROL = "MainMeterReadingControl";

    /// <summary>
    /// Constant to Identify Main Survey Controls
    /// </summary>
    public static readonly string SURVEY_CONTROL = "SurveyControl";

    /// <summary>
    /// Constant to Identify Main Reading Dialog Controls
    /// </summary>
    public static readonly string READING_DIALOG_CONTROL = "ReadigDialog";

    /// <summary>
    /// Constant to identify the GPS dialog control
    /// </summary>
    public static readonly string GPS_DIALOG_CONTROL = "GPSDialogControl";

    /// <summary>
    /// Constant to Identify Main Multiplier Validation Controls
    /// </summary>
    public static readonly string Multiplier_Validation_CONTROL = "MultiplierValidationControl";

    /// <summary>
    /// Constant to Identify Customer Message Control - Simple Navigation
    /// </summary>
    public static readonly string CUSTOMER_MESSAGE_CONTROL = "CustomerMessageControl";


    /// <summary>
    /// Constant to Identify Meter Data Control - Simple Navigation
    /// </summary>
    public static readonly string METER_DATA_CONTROL = "MeterDataControl";

    /// <summary>
    /// Constant to Identify Change Meter Read Item Control - Simple Navigation
    /// </summary>
    public static readonly string CHANGE_METER_READITEM_CONTROL = "ChangeMeterReadItemControl";

    /// <summary>
    /// Constant to Identify Customer Info Control - Simple Navigation
    /// </summary>
    public static readonly string SIMPLE_CUSTOMER_INFO_NS_CONTROL = "CustomerInfoControl";

    /// <summary>
    /// Constant to Identify Meter Info Control - Simple Navigation
    /// </summary>
    public static readonly string SIMPLE_METER_INFO_NS_CONTROL = "MeterInfoControl";

    /// <summary>
    /// Constant to Identify New Service Spot Read Navigation Control
    /// </summary>
    public static readonly string SIMPLE_NEW_SERVICE_NAV_NS_CONTROL = "NewServiceSpotReadNavControl";

    /// <summary>
    /// Constant to Identify Read Info Control - Simple Navigation
    /// </summary>
    public static readonly string SIMPLE_READ_INFO_CONTROL = "ReadInfoControl";

    /// <summary>
    /// Constant to Identify Start Info Control - Simple Navigation
    /// </summary>
    public static readonly string SIMPLE_START_NS_CONTROL = "StartControl";

    /// <summary>
    /// Constant to Identify GPS Capture Control - Simple Navigation
    /// </summary>
    public static readonly string SIMPLE_GPS_CAPTURE_CONTROL = "GPSCaptureControl";



    /// <summary>
    /// Constant to Identify Route Selection Control - Simple Navigation
    /// </summary>
    public static readonly string Route_Selection_Control = "RouteSelectionControl";

    /// <summary>
    /// Constant to Identify Skip Code Selection Control - Simple Navigation
    /// </summary>
    public static readonly string SkipCode_Selection_Control = "SkipCodeSelectionControl";

    /// <summary>
    /// Method to Get a Control by Name
    /// </summary>
    /// <param name="controlName"></param>
    /// <returns></returns>
    public IReadingDialog GetControlByName ( string controlName )
    {
      // Stays null when no name matches, so an unknown or null name returns null rather than
      // throwing. Callers must check for null.
      View resultView = null;
      // This is an ordinal, case-sensitive value comparison. The keys are static readonly, not
      // const, so they cannot be used as switch case labels.
      if ( controlName == ViewControlFactory.MAIN_METER_READING_CONTROL )
      {
        resultView = new MainMeterReadEntry ();
      }
      else if ( controlName == ViewControlFactory.SURVEY_CONTROL )
      {
        resultView = new SurveyControl ();
      }
      else if ( controlName == ViewControlFactory.READING_DIALOG_CONTROL )
      {
        resultView = new ReadingDialog ();
      }
      else if ( controlName == ViewControlFactory.Multiplier_Validation_CONTROL )
      {
        resultView = new MultiplierValidationControl ();
      }
      else if ( controlName == ViewControlFactory.GPS_DIALOG_CONTROL )
      {
        resultView = new GPSCaptureControl ();
      }
      // Casting null gives null. A matched view that does not implement IReadingDialog throws
      // InvalidCastException here.
      return (IReadingDialog)resultView;
    }

    /// <summary>
    /// Method to Get a Control by Name
    /// </summary>
    /// <param name="controlName"></param>
    /// <returns></returns>
    public ISimpleNavigationControl GetSimpleNavigationControlByName ( string controlName )
    {
      // Same rule as GetControlByName: no match leaves this null.
      View resultView = null;

      // Only the keys below are recognised here. Keys handled by GetControlByName, apart from the
      // GPS control type, return null.
      if ( controlName == ViewControlFactory.SIMPLE_START_NS_CONTROL )
      {
        resultView = new Controls.NewServiceSpotRead.StartControl ();
      }
      else if ( controlName == ViewControlFactory.SIMPLE_CUSTOMER_INFO_NS_CONTROL )
      {
        resultView = new Controls.NewServiceSpotRead.CustomerInfoControl ();
      }
      else if ( controlName == ViewControlFactory.SIMPLE_METER_INFO_NS_CONTROL )
      {
        resultView = new Controls.NewServiceSpotRead.MeterInfoControl ();
      }
      else if ( controlName == ViewControlFactory.SIMPLE_READ_INFO_CONTROL )
      {
        resultView = new Controls.NewServiceSpotRead.ReadInfoControl ();
      }
      else if ( controlName == ViewControlFactory.CUSTOMER_MESSAGE_CONTROL )
      {
        resultView = new Controls.ChangeMeter.ChangeCustomerMessageControl ();
      }
      else if ( controlName == ViewControlFactory.METER_DATA_CONTROL )
      {
        resultView = new Controls.ChangeMeter.ChangeMeterDataControl ();
      }
      else if ( controlName == ViewControlFactory.CHANGE_METER_READITEM_CONTROL )
      {
        resultView = new Controls.ChangeMeter.ChangeMeterReadItemControl ();
      }
      else if ( controlName == ViewControlFactory.Route_Selection_Control )
      {
        resultView = new Controls.SkipAllMissedReads.RouteSelectionControl ();
      }
      else if ( controlName == ViewControlFactory.SkipCode_Selection_Control )
      {
        resultView = new Controls.SkipAllMissedReads.SkipCodeSelectionControl ();
      }
      else if ( controlName == ViewControlFactory.SIMPLE_GPS_CAPTURE_CONTROL )
      {
        // Same type as GPS_DIALOG_CONTROL but under a different key. GPSCaptureControl must
        // implement both IReadingDialog and ISimpleNavigationControl or one of the casts throws.
        resultView = new GPSCaptureControl ();
      }


      // Null passes through the cast. A matched view that does not implement
      // ISimpleNavigationControl throws here. Every call builds a new view instance.
      return (ISimpleNavigationControl)resultView;
    }
  }
}
