using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Custom implemenation of Xamarin.Forms.ActionSheet, to keep look and feel consistent across devices.
    /// Utilizes the Rg.Plugins.Popup library.
    /// </summary>
    public partial class GalrivanActionSheet : PopupPage
    {
        /// <summary>
        /// Fixed title styling keeps the sheet the same on every platform.
        /// </summary>
        private static Color TITLE_BACKGROUND_COLOR = Color.FromHex("03415F");
        private static Color TITLE_TEXT_COLOR = Color.White;
        private static NamedSize TITLE_FONTSIZE = NamedSize.Medium;

        [SuppressMessage("Microsoft.Reliability", "CA2213:DisposableFieldsShouldBeDisposed",
            Justification = "Disposed in CloseDialogReturnSelection")]
        CancellationTokenRegistration? m_cancellationTokenRegistration;
        TaskCompletionSource<string> m_Tcs;
        bool m_IsShown;


        /// <summary>
        /// Task that represents the value selected from the popup dialog.
        /// </summary>
        /// <returns>Returns the response chosen by the user, or an empty string if the dialog was cancelled.</returns>
        public async Task<string> Show()
        {
            // Cancelled before the first Show: complete without pushing the sheet.
            if (!m_IsShown && m_Tcs.Task.IsCompleted)
                return await m_Tcs.Task;

            // A new source each later time Show runs; the sheet is meant to be shown once per instance.
            if (m_IsShown)
                m_Tcs = new TaskCompletionSource<string>();
            m_IsShown = true;
            await Navigation.PushPopupAsync(this);

            // Completes with the tapped button's text, or an empty string when the token cancels
            // the sheet.
            return await m_Tcs.Task;
        }

        public GalrivanActionSheet(string title, CancellationToken? cancelToken, params string[] buttons)
        {
            InitializeComponent();

            // Background taps are ignored, so the task only completes on a button tap or
            // cancellation.
            CloseWhenBackgroundIsClicked = false;

            titleLabel.Text = title;
            titleLabel.BackgroundColor = TITLE_BACKGROUND_COLOR;
            titleLabel.TextColor = TITLE_TEXT_COLOR;
            titleLabel.FontSize = Device.GetNamedSize(TITLE_FONTSIZE, typeof(Label));

            buttonStack.VerticalOptions = LayoutOptions.FillAndExpand;
            buttonStack.HorizontalOptions = LayoutOptions.FillAndExpand;

            // Dynamically generate buttons
            foreach (var btn in buttons)
            {
                var newBtn = new Button
                {
                    Text = btn
                };
                newBtn.Clicked += OnButton;
                newBtn.HorizontalOptions = LayoutOptions.FillAndExpand;
                newBtn.VerticalOptions = LayoutOptions.FillAndExpand;
                buttonStack.Children.Add(newBtn);
            }

            // When no token is given the registration stays null and only a button tap can close
            // the sheet.
            m_Tcs = new TaskCompletionSource<string>();
            m_cancellationTokenRegistration = cancelToken?.Register(() => { Cancel(); });
        }

        /// <summary>
        /// Maintains the same style on device rotation, dynamically sets the size and padding.
        /// </summary>
        /// <param name="width">New width.</param>
        /// <param name="height">New height.</param>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            //OS/orientation dependant
            int xPadDiv;
            int yPadDiv;

            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                case Device.Android:
                    xPadDiv = 5;
                    yPadDiv = 7;
                    break;
                default:
                    xPadDiv = 3;
                    yPadDiv = 3;
                    break;
            }

            // Height is divided by xPadDiv and width by yPadDiv; on phones a 700-high, 400-wide
            // page gets 140 top and bottom and about 57 left and right.
            var yPadding = height / xPadDiv;
            var xPadding = width / yPadDiv;

            Padding = new Thickness(xPadding, yPadding, xPadding, yPadding);
        }

        void OnButton(object sender, System.EventArgs e)
        {
            var button = sender as Button;
            if (button != null)
                CloseDialogReturnSelection(button.Text);
        }

        void Cancel()
        {
            CloseDialogReturnSelection(string.Empty);
        }

        /// <summary>
        /// TrySetResult lets a button tap and a cancellation race without throwing; only the first
        /// value wins.
        /// </summary>
        void CloseDialogReturnSelection(string selection)
        {
            // The pop is not awaited, so the result is set while the close animation still runs.
            if (m_IsShown)
                Navigation.PopPopupAsync(true);

            m_cancellationTokenRegistration?.Dispose();

            m_Tcs.TrySetResult(selection);
        }
    }
}
