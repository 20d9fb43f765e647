/*
 * A popup page reports a collection's progress with a bar, two labels and a history list that
 * shows the newest message first. Show sets the title and pushes the popup, then Update calls add
 * messages. Finish enables Close and waits until a click pops the popup and completes its task.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Dialogs.Xamarin
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class OpticalProgressDialog : Rg.Plugins.Popup.Pages.PopupPage, IOpticalProgressDialog
  {
    public int PercentComplete
    {
      set
      {
        // Callers pass a percentage, which is scaled to the ProgressBar's 0–1 range: 45 becomes
        // 0.45.
        Percent.Progress = value * .01;
      }
    }

    public string Collecting
    {
      set
      {
        CollectingText.Text = value;
      }
    }

    public string TimName
    {
      set
      {
        TimNameText.Text = value;
      }
    }

    private ObservableCollection<string> _history = new ObservableCollection<string>();

    public OpticalProgressDialog()
    {
      InitializeComponent();

      Close.Clicked += CloseClicked;
      History.ItemsSource = _history;

      IsAnimationEnabled = false;
      CloseWhenBackgroundIsClicked = false;

      if(global::Xamarin.Forms.Device.Idiom == TargetIdiom.Phone)
      {
        // On phones the popup takes 80% of the main page's width, so 400 becomes 320.
        WidthRequest = Application.Current.MainPage.Width * .8;
      }
    }

    public void Show(string title)
    { 
      Title.Text = title;

      Navigation.PushPopupAsync(this);
    }

    public void Update(OpticalProgressMessage message)
    {
      if(message != null && message.Message != null)
      {
        // Inserting at index 0 puts the newest message at the top of the list.
        _history.Insert(0, message.Message);
      }
    }

    private TaskCompletionSource<int> _closeTask;
    public async Task Finish()
    {
      _closeTask = new TaskCompletionSource<int>();

      Close.IsEnabled = true;

      await _closeTask.Task;
    }

    private async void CloseClicked(object sender, EventArgs e)
    {
      await Hide();

      // The result is set only after the pop completes, so Finish returns once the dialog is gone.
      _closeTask.SetResult(0);
    }

    private async Task Hide()
    {
      // Unsubscribing keeps a second click from popping again or setting the result twice.
      Close.Clicked -= CloseClicked;

      await Navigation.PopPopupAsync();
    }
  }
}
