using System;
using System.Threading;
using System.Threading.Tasks;

using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GalrivanSelectActionSheet : Rg.Plugins.Popup.Pages.PopupPage
    {
        private CancellationTokenRegistration? m_cancellationTokenRegistration;

        private CancellationToken? m_cancelToken;

        private static Color TITLE_BACKGROUND_COLOR = Color.FromHex("03415F");
        private static Color TITLE_TEXT_COLOR = Color.White;
        private static NamedSize TITLE_FONTSIZE = NamedSize.Medium;


        private TaskCompletionSource<string> m_Tcs;

        public async Task<string> Show()
        {
            // A new completion source per call, so each Show awaits its own answer. Created before
            // the push so a close during the push still finds it set.
            m_Tcs = new TaskCompletionSource<string>();

            await Navigation.PushPopupAsync(this);

            // Registered once m_Tcs exists and the popup is shown, so an already cancelled token
            // closes it at once with an empty string.
            m_cancellationTokenRegistration = m_cancelToken?.Register(() =>
            {
                //If Cancel was fired by the mobile
                CancelFromToken();
            });

            //When the user click on Cancel (even if this code was triggered from here), the 'Navigation.PopPopupAsync' will be triggered from CloseDialogReturnSelection

            return await m_Tcs.Task;
        }

        /// <summary>
        /// Actions fill the picker in the given order. The default is selected only if it matches
        /// one of them exactly; otherwise OK stays disabled until the user picks.
        /// </summary>
        public GalrivanSelectActionSheet(string title, CancellationToken? cancelToken, string defautItem = null, params string[] actions)
        {            
            InitializeComponent();

            CloseWhenBackgroundIsClicked = false;

            titleLabel.Text = title;
            titleLabel.BackgroundColor = TITLE_BACKGROUND_COLOR;
            titleLabel.TextColor = TITLE_TEXT_COLOR;
            titleLabel.FontSize = Device.GetNamedSize(TITLE_FONTSIZE, typeof(Label));

            foreach (string action in actions)
            {
                actionPicker.Items.Add(action);
            }

            if (defautItem != null && actionPicker.Items.Contains(defautItem))
            {
                actionPicker.SelectedItem = defautItem;
            }

            // A cancelled token closes the popup with an empty string. When no token is given,
            // nothing is registered and only the buttons can close it. The token is registered in Show.
            m_cancelToken = cancelToken;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            //Configure size here to be based on device size

            //On Windows the layout is different (cancel at right, take the full width, ...) so the propartions are not the previous ones.
            int nbDevisor;
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                case Device.Android:
                    nbDevisor = 5;
                    break;
                default:
                    nbDevisor = 3;
                    break;
            }

            // With a divisor of 5 on a 500-high screen the top and bottom margins are 100 each,
            // leaving 300 for the content. A divisor of 3 leaves a third.
            var heightMargin = height / nbDevisor;
            var widthMargin = width / nbDevisor;

            Padding = new Thickness(widthMargin, heightMargin, widthMargin, heightMargin);
        }

        //The token was canceled by the mobile (they timeout)
        private void CancelFromToken()
        {
            CloseDialogReturnSelection(string.Empty);
        }

        private void OnCancel(object sender, EventArgs e)
        {
            CloseDialogReturnSelection(string.Empty);
        }

        private void OnOk(object sender, EventArgs e)
        {
            // Reached only when OK is enabled, which requires a selected item, so SelectedItem is
            // not null here.
            CloseDialogReturnSelection(actionPicker.SelectedItem.ToString());
        }

        private void CloseDialogReturnSelection(string selection)
        {
            //Pop page
            Navigation.PopPopupAsync();

            //Mark the task with answer for the caller
            m_cancellationTokenRegistration?.Dispose();

            // TrySetResult ignores a second close (token firing after a button press), so the
            // caller always gets the first answer.
            m_Tcs.TrySetResult(selection);
        }

        private void ActionPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnOk.IsEnabled = actionPicker.SelectedItem != null;
        }
    }
}
