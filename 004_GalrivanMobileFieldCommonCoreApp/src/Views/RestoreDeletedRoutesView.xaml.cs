/*
 * Code-behind for a page listing route backups with checkboxes. Each row checkbox change passes
 * that row's route identifiers and checked state to the view model. The select-all checkbox passes
 * only its own state. While the page is visible, it listens for HideBackButtonEvent messages to
 * show or hide the navigation back button.
 */
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using System;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
  public partial class RestoreDeletedRoutesView : TelemetryContentPage<ViewModels.RestoreDeletedRoutesViewModel>
  {
    public RestoreDeletedRoutesView()
    {
      InitializeComponent();
    }

    public RestoreDeletedRoutesView(bool deleteRoutes) : this()
    {

    }
    void Checkbox_PropertyChanged(object sender, EventArgs e)
    {
      // The cast expects the checkbox's BindingContext to be a RouteBackupInfo row; any other
      // context throws InvalidCastException.
      var routeBackupInfo = (Galrivan.Mobile.Common.Data.RouteBackupInfo)((GalrivanCheckBox)sender).BindingContext;


      ViewModel.SetRestoreDeletedRouteList(routeBackupInfo.RouteDisplayId, routeBackupInfo.FileId, routeBackupInfo.RouteId, ((GalrivanCheckBox.CheckChangedArgs)e).IsChecked);

    }
    void SelectCheckbox_PropertyChanged(object sender, EventArgs e)
    {
      ViewModel.PerformSelectAllSelection(((GalrivanCheckBox.CheckChangedArgs)e).IsChecked);
    }


    protected override void OnAppearing()
    {
      base.OnAppearing();
      // Registering here and unregistering in OnDisappearing means only the visible page reacts to
      // these messages.
      Messenger.Default.Register<HideBackButtonEvent>(this, (action) => HideBackButton(action), false);
    }

    private void HideBackButton(HideBackButtonEvent e)
    {
      if (e.State)
        NavigationPage.SetHasBackButton(this, false);
      else
        NavigationPage.SetHasBackButton(this, true);
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();
      Messenger.Default.Unregister<HideBackButtonEvent>(this);
    }
  }
}
