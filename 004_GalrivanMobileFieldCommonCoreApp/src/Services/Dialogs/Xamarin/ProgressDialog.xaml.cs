/*
 * Modal progress popup with a title, a message and an optional cancel button. Show pushes it,
 * Update replaces the message, and Hide unhooks cancel and pops it.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Galrivan.Mobile.Field.Common.CoreApplication.Properties;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Dialogs.Xamarin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgressDialog : PopupPage, IProgressDialog
    {
        /// <summary>
        /// Assigned only when Show receives a non-null callback; CancelClicked invokes it directly.
        /// </summary>
        private Action _cancelAction;

        public ProgressDialog()
        {
            this.InitializeComponent();
            this.Message.Text = Properties.Resources.Please_Wait;
            this.Cancel.Clicked += this.CancelClicked;
            // Skips animation and ignores background taps, so tapping outside does not dismiss it.
            this.IsAnimationEnabled = false;
            this.CloseWhenBackgroundIsClicked = false;

            if (Device.Idiom == TargetIdiom.Phone)
            {
                // On phones the frame is 80% of the main page width, e.g. 400 gives 320.
                this.Frame.WidthRequest = Application.Current.MainPage.Width * .8;
            }
        }

        public void Show(string title, Action onCancel, string cancelText)
        {
            this.Title.Text = title;
            if (onCancel != null)
            {
                this._cancelAction = onCancel;
                this.Cancel.IsVisible = true;
                this.Cancel.Text = cancelText;
            }

            // Not awaited, so Show returns before the popup appears.
            this.Navigation.PushPopupAsync(this);
        }

        public void Update(string message)
        {
            this.Message.Text = message;
        }

        public void Hide()
        {
            // After this, clicking cancel no longer invokes the callback.
            this.Cancel.Clicked -= this.CancelClicked;
            this.Navigation.PopPopupAsync();
        }

        private void CancelClicked(object sender, EventArgs args)
        {
            this._cancelAction();
        }
    }
}
