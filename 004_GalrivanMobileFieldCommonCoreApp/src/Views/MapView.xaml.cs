/*
 * Shows meter pins on a map and keeps them in step with the view model. Each UpdatePinsEvent from
 * the messenger rebuilds the pins on the main thread from MeterPins and recentres the map. Tapping
 * a pin passes its details to ShowDetailCommand and records the time. A layout tap within 500 ms
 * of that is ignored, so the same touch does not clear the selection it just made.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Extensions;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms.Xaml;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class MapView : TelemetryContentPage<MeterMapViewModel>
  {
    private DateTimeOffset LastPinTappedTime;

    public MapView(MapMode param)
    {
      IAppSettings appSettings = SimpleIoc.Default.GetInstance<IAppSettings>();

      InitializeComponent();

      ToolBarHelper.CheckDriveByStatus(ToolbarItems, appSettings);

      this.MeterMap.Pins.Clear();
      ViewModel.Initialize(param);

	    if (Device.RuntimePlatform == "UWP")
	    {
          this.MeterMap.IsShowingUser = false;
	    }
        else
	    {
          // The map always starts with IsShowingUser false; the requested value is carried in
          // GalrivanIsShowingUser and copied over here on every platform but UWP, where it stays
          // off.
          this.MeterMap.IsShowingUser = this.MeterMap.GalrivanIsShowingUser;
          this.MeterMap.GalrivanIsShowingUser = false;
        }

        Messenger.Default.Register<UpdatePinsEvent>(this, action => this.UpdatePins(action));

    }

    private void CenterMap()
    {
      // The radius is padded by 0.1 mile, so a MapDistance of 2 miles gives a 2.1-mile radius
      // around MapCenterPosition.
      MapSpan mapSpan = MapSpan.FromCenterAndRadius(
        center: this.ViewModel.MapCenterPosition,
        radius: Distance.FromMiles(this.ViewModel.MapDistance.Miles + .1));
      this.MeterMap.MoveToRegion(mapSpan);
    }

    private void MyAbsoluteLayout_Tapped(object sender, EventArgs e)
    {
      // LastPinTappedTime starts at the default value, so the first layout tap always passes. If a
      // pin was tapped 300 ms earlier, the tap is skipped and the selection stays. At 800 ms it is
      // cleared.
      if ((DateTimeOffset.UtcNow - this.LastPinTappedTime) > TimeSpan.FromMilliseconds(500))
      {
        this.ViewModel.CurrentSelectedItem = null;
        // Setting the map back to FillAndExpand and forcing layout re-measures the page at once
        // after the selection is cleared.
        this.MeterMap.VerticalOptions = LayoutOptions.FillAndExpand;
        this.ForceLayout();
      }
    }

    /// <summary>
    /// Handles an UpdatePinsEvent by refreshing the map pins on the main thread.
    /// </summary>
    /// <param name="changeEvent">UpdatePinsEvent</param>
    private void UpdatePins(UpdatePinsEvent changeEvent)
    {
      ThreadHelper.RunOnMainThread(() => this.UpdatePins());
    }

    /// <summary>
    /// Method to set up pins
    /// </summary>
    private void UpdatePins()
    {
      // Clearing first means each event replaces the pin set rather than adding to it.
      this.MeterMap.Pins.Clear();
      foreach (var i in this.ViewModel.MeterPins)
      {
        var pin = i.AsPin();
        pin.Clicked += NewPin_Clicked;
        this.MeterMap.Pins.Add(pin);
      }
      CenterMap();
    }

    private void NewPin_Clicked(object sender, EventArgs e)
    {
      var pin = sender as Pin;
      if (pin == null) { return; }
      // The tapped pin's address, label, position and type are copied into an ExtendedPin for the
      // detail command.
      var p = new AppControllers.ExtendedPin
      {
        Address = pin.Address,
        Name = pin.Label,
        Latitude = pin.Position.Latitude,
        Longitude = pin.Position.Longitude,
        Type = pin.Type
      };

      this.ViewModel.ShowDetailCommand.Execute(p);
      // Set after the command runs, this gives MyAbsoluteLayout_Tapped its 500 ms reference point.
      this.LastPinTappedTime = DateTime.UtcNow;
    }

    protected override void OnAppearing()
    {
      base.OnAppearing();
      // Unregistering first leaves exactly one subscription. Without it, the constructor's
      // registration plus this one could run UpdatePins twice per event.
      Messenger.Default.Unregister<UpdatePinsEvent>(this);
      Messenger.Default.Register<UpdatePinsEvent>(this, action => this.UpdatePins(action));
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();
      // Removed here and registered again in OnAppearing, so a page shown again still receives
      // pin updates.
      Messenger.Default.Unregister<UpdatePinsEvent>(this);
    }
  }
}
