/*
 * Shows a modal popup with a live read count and an optional cancel button. Show sets the title,
 * hooks the cancel handler and pushes the popup. Update or ReadsCount refresh the count. Finish
 * enables cancel and waits until Hide pops the popup.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Galrivan.Mobile.Common.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Dialogs.Xamarin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActiveReaderProgressDialog : PopupPage, IActiveReaderProgressDialog
    {
        /// <summary>
        /// Finish creates this and Hide completes it, which ends Finish's wait; a Hide before any
        /// Finish completes nothing.
        /// </summary>
        TaskCompletionSource<int> _closeTask;
        Action _cancelAction;

        public ActiveReaderProgressDialog()
        {
            InitializeComponent();
            // Tapping outside cannot dismiss the popup, so closing goes through Hide.
            CloseWhenBackgroundIsClicked = false;
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // For example, a main page 1000 wide gives a popup 800 wide.
                WidthRequest = Application.Current.MainPage.Width * 0.8;
            }
        }

        public int ReadsCount
        {
            set
            {
                CollectingRead.Text = value.ToString();
            }
        }

        public async Task Finish()
        {
            _closeTask = new TaskCompletionSource<int>();
            Cancel.IsEnabled = true;
            await _closeTask.Task;
        }

        public void Show(string title, Action onCancel)
        { 
            Title.Text = title;
            // Each Show adds this handler and Hide removes it, so the two calls must pair.
            Cancel.Clicked += CancelClicked;
            if (onCancel != null)
            {
                _cancelAction = onCancel;
                Cancel.IsVisible = true;
            }
            Navigation.PushPopupAsync(this, true);
        }

        public void Update(int? count)
        {
            // A null count leaves the shown count as it is.
            if (count.HasValue)
            {
                CollectingRead.Text = count.ToString();
            }
        }

        async void CancelClicked(object sender, EventArgs args)
        {
           Title.Text = "Stopping";
           // Pops the popup and ends any Finish wait before the cancel action runs.
           await Hide();
            _cancelAction.Invoke();
            _cancelAction = null;
        }

        public async Task Hide()
        {
            Cancel.Clicked -= CancelClicked;
            await Navigation.PopPopupAsync(true);
            _closeTask?.TrySetResult(0);
        }
    }
}
