/*
 * Runs the app's user prompts on Android. Every page prompt goes through Show, which adds one to
 * m_OpenDialogs while the prompt is awaited, so DialogOpen reports whether any prompt is still up;
 * Show(Task) adapts alerts that return no value to the same counter. Prompts target CurrentPage,
 * the top of the modal stack, so a dialog appears over an open modal page rather than behind it.
 * Prompts that take an optional cancellation token pass through Cancellable, which races the
 * prompt against the token. The loading dialog is one replaceable field, while the two progress
 * dialogs are created once on first access and then reused.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Dialogs;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Dialogs.Xamarin;

namespace Galrivan.Mobile.Field.Droid
{
    /// <summary>
    /// User prompts of the Android app: alerts, confirms, action sheets and text prompts go
    /// through the current Xamarin.Forms page; the loading overlay and the radio/optical progress
    /// displays are the shared app's popup dialogs; toasts are Android toasts.
    /// </summary>
    public class Dialogs : IDialogs
    {
        /// <summary>
        /// Prefix that ShowSelectActionSheetAsync adds to the default item and strips again from
        /// the chosen text; its length is exactly what Substring skips.
        /// </summary>
        private const string SelectedMark = "\u2713 ";

        /// <summary>
        /// Number of page prompts being awaited right now. It is changed only through Interlocked
        /// in Show, so overlapping prompts each add one and DialogOpen stays true until the last of
        /// them finishes.
        /// </summary>
        private int m_OpenDialogs;
        /// <summary>
        /// The single loading dialog on screen, or null when none is shown; ShowLoading replaces it
        /// and HideLoading clears it.
        /// </summary>
        private ProgressDialog m_Loading;
        private IOpticalProgressDialog m_OpticalProgress;
        private IActiveReaderProgressDialog m_ActiveReaderProgress;

        public bool DialogOpen
        {
            get { return m_OpenDialogs > 0; }
        }

        public IOpticalProgressDialog OpticalProgress
        {
            // Created on first access and kept, so every caller gets the same dialog instance.
            get { return m_OpticalProgress ?? (m_OpticalProgress = new OpticalProgressDialog()); }
        }

        public IActiveReaderProgressDialog ActiveReaderProgress
        {
            get { return m_ActiveReaderProgress ?? (m_ActiveReaderProgress = new ActiveReaderProgressDialog()); }
        }

        private static Xamarin.Forms.Page CurrentPage
        {
            get
            {
                // Application.Current and its MainPage must already be set; this getter does not
                // check either of them.
                var main = Xamarin.Forms.Application.Current.MainPage;
                var modals = main.Navigation.ModalStack;
                // With two modal pages pushed, index Count - 1 picks the second one pushed; with
                // none, prompts go to the main page.
                return modals.Count > 0 ? modals[modals.Count - 1] : main;
            }
        }

        /// <summary>
        /// Asks for the user id, then the password; cancelling either sets Cancel.
        /// </summary>
        public async Task<SignInResult> SignInAsync(string message, string title, string okText, string cancelText)
        {
            var result = new SignInResult();
            result.UserId = await Show(CurrentPage.DisplayPromptAsync(title, message, okText, cancelText, "User name"));
            // A null user id means that prompt was cancelled, so the password prompt is skipped
            // and Password keeps its default.
            if (result.UserId != null)
            {
                result.Password = await Show(CurrentPage.DisplayPromptAsync(title, "Password", okText, cancelText, "Password"));
            }
            result.Cancel = result.UserId == null || result.Password == null;
            return result;
        }

        public async Task AlertAsync(AlertConfig config)
        {
            await AlertAsync(config.Message, config.Title, config.OkText ?? "Ok", config.Beep, config.Flash, config.Vibrate);
            // OnOk runs only after the awaited alert has been dismissed, never while it is still
            // showing.
            config.OnOk?.Invoke();
        }

        public Task AlertAsync(string message, string title = null, string okText = "Ok", bool beep = false, bool flash = false, bool vibrate = false)
        {
            // The beep or vibration starts before the alert is displayed, not when it is
            // dismissed.
            Attention(beep, vibrate);
            return Show(CurrentPage.DisplayAlert(title, message, okText));
        }

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, params string[] buttons)
        {
            return Show(CurrentPage.DisplayActionSheet(title, cancel, destructive, buttons));
        }

        public async Task<bool> ConfirmAsync(ConfirmConfig config)
        {
            // Missing button texts fall back to Ok and Cancel. OnConfirm receives the same answer
            // that is returned to the caller.
            bool confirmed = await ConfirmAsync(config.Message, config.Title, config.OkText ?? "Ok", config.CancelText ?? "Cancel", config.Beep, config.Flash, config.Vibrate);
            config.OnConfirm?.Invoke(confirmed);
            return confirmed;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = "Ok", string cancelText = "Cancel", bool beep = false, bool flash = false, bool vibrate = false)
        {
            Attention(beep, vibrate);
            // With two buttons, DisplayAlert yields true for the accept button and false for the
            // cancel button.
            return Show(CurrentPage.DisplayAlert(title, message, okText, cancelText));
        }

        public void ShowLoading(string title = null, Action onCancel = null, string cancelText = "Cancel")
        {
            // Hiding first means a second ShowLoading call replaces the earlier dialog rather than
            // leaving it on screen with no reference to it.
            HideLoading();
            m_Loading = new ProgressDialog();
            m_Loading.Show(title, onCancel, cancelText);
        }

        public void HideLoading()
        {
            m_Loading?.Hide();
            // Clearing the field makes a repeated HideLoading call, and any later UpdateLoading,
            // do nothing until ShowLoading runs again.
            m_Loading = null;
        }

        public void UpdateLoading(string title)
        {
            m_Loading?.Update(title);
        }

        /// <summary>
        /// Android toasts are short (2 s) or long (3.5 s); anything over three seconds is long.
        /// </summary>
        public void ShowToast(string message, string title, ToastType toastType = ToastType.Info, int durationMs = 3000)
        {
            // Title and message are joined on a newline; with a null or empty title, only the
            // message is shown.
            string text = string.IsNullOrEmpty(title) ? message : title + "\n" + message;
            // The default of exactly 3000 ms gives a short toast, while 3001 ms gives a long one.
            Toast.MakeText(Application.Context, text, durationMs > 3000 ? ToastLength.Long : ToastLength.Short).Show();
        }

        public Task<string> ShowActionSheetAsync(string title, params string[] buttons)
        {
            // No token is passed, so the sheet waits until the user picks an item or dismisses it.
            return ShowActionSheetAsync(title, null, buttons);
        }

        /// <summary>
        /// A cancelled token ends the wait with null.
        /// </summary>
        public Task<string> ShowActionSheetAsync(string title, CancellationToken? cancelToken, params string[] buttons)
        {
            // No cancel or destructive button is given, so only the listed buttons appear on the
            // sheet.
            return Cancellable(Show(CurrentPage.DisplayActionSheet(title, null, null, buttons)), cancelToken);
        }

        public Task<string> ShowSelectActionSheetAsync(string title, string defaultItem = null, params string[] actions)
        {
            return ShowSelectActionSheetAsync(title, null, defaultItem, actions);
        }

        /// <summary>
        /// The default item is shown with a check mark; the plain action text is returned.
        /// </summary>
        public async Task<string> ShowSelectActionSheetAsync(string title, CancellationToken? cancelToken, string defaultItem = null, params string[] actions)
        {
            // Every action equal to defaultItem gets the mark. For example, actions A and B with
            // default B show A and a marked B.
            string[] shown = actions.Select(a => a == defaultItem ? SelectedMark + a : a).ToArray();
            string chosen = await ShowActionSheetAsync(title, cancelToken, shown);
            // Stripping the mark hands back the exact string the caller passed in; a null result
            // from a cancelled sheet passes through unchanged.
            return chosen != null && chosen.StartsWith(SelectedMark) ? chosen.Substring(SelectedMark.Length) : chosen;
        }

        /// <summary>
        /// The flag is false when the prompt is cancelled (or the token is).
        /// </summary>
        public async Task<Tuple<bool, string>> ShowTextDialogAsync(string title, CancellationToken? cancelToken, string placeholder = "", bool isPassword = false)
        {
            // The prompt always shows Ok and Cancel and has no message text. Cancelling the
            // prompt, or cancelling the token, gives null text.
            string text = await Cancellable(Show(CurrentPage.DisplayPromptAsync(title, null, "Ok", "Cancel", placeholder)), cancelToken);
            // Only null sets the flag to false, so an empty entry still counts as accepted.
            return Tuple.Create(text != null, text);
        }

        private async Task<T> Show<T>(Task<T> dialog)
        {
            // The count goes up before the await, and the finally block takes it back down even
            // when the dialog task faults.
            Interlocked.Increment(ref m_OpenDialogs);
            try
            {
                return await dialog;
            }
            finally
            {
                Interlocked.Decrement(ref m_OpenDialogs);
            }
        }

        private async Task Show(Task dialog)
        {
            // The continuation turns the untyped task into one that yields 0 once the dialog
            // finishes, however it finished, so the counting overload can be reused.
            await Show(dialog.ContinueWith(t => 0, TaskScheduler.Default));
        }

        private static async Task<string> Cancellable(Task<string> dialog, CancellationToken? cancelToken)
        {
            if (cancelToken == null)
            {
                return await dialog;
            }
            var cancelled = new TaskCompletionSource<string>();
            // The registration completes a second task with null when the token is cancelled, and
            // it runs at once if the token is already cancelled. Disposing the registration after
            // the race stops a later cancel from reaching that task.
            using (cancelToken.Value.Register(() => cancelled.TrySetResult(null)))
            {
                // WhenAny returns whichever task finishes first, and the second await takes its
                // string: the user's answer, or null from the token.
                return await await Task.WhenAny(dialog, cancelled.Task);
            }
        }

        private static void Attention(bool beep, bool vibrate)
        {
            if (vibrate)
            {
                var vibrator = (Vibrator)Application.Context.GetSystemService(Context.VibratorService);
                // Vibrates for 500 ms.
                vibrator.Vibrate(500);
            }
            if (beep)
            {
                var player = Android.Media.MediaPlayer.Create(Application.Context, Resource.Raw.psalarm);
                // MediaPlayer.Create yields null when the sound cannot be prepared; in that case
                // the beep is silently skipped.
                if (player != null)
                {
                    player.Start();
                    // The player is released only after its duration in ms has passed, so playback
                    // is not cut off.
                    Task.Delay(player.Duration).ContinueWith(t => player.Release());
                }
            }
        }
    }
}
