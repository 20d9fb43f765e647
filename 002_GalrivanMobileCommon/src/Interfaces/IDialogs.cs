using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Helpers;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Common.Interfaces
{
    /// <summary>
    /// Contract for every modal and progress surface the app shows, so view models can raise
    /// dialogs without a reference to any platform UI type.
    /// </summary>
    public interface IDialogs
    {
        /// <summary>
        /// True while a dialog from this service is showing; callers can check it before opening
        /// another so prompts do not stack.
        /// </summary>
        bool DialogOpen { get; }
        /// <summary>
        /// Progress screen used while optical collection runs; it is exposed here so it shares the
        /// open-dialog state with the other dialogs.
        /// </summary>
        IOpticalProgressDialog OpticalProgress { get; }
        /// <summary>
        /// Progress screen used while the active reader is collecting.
        /// </summary>
        IActiveReaderProgressDialog ActiveReaderProgress { get; }
        /// <summary>
        /// Sign In dialog.
        /// </summary>
        /// <param name="message">Message to display</param>
        /// <param name="title">Dialog title</param>
        /// <param name="okText">Ok button text</param>
        /// <param name="cancelText">Cancel button text</param>
        /// <returns>User's username, password and whether the sign in has passed all validations (can be offline).</returns>
        Task<SignInResult> SignInAsync(string message, string title, string okText, string cancelText);
        /// <summary>
        /// Alert dialog.
        /// </summary>
        /// <param name="message">Message to display</param>
        /// <param name="title">Dialog title</param>
        /// <param name="okText">Ok button text</param>
        /// <param name="beep">Whether or not to beep on alert</param>
        Task AlertAsync(string message, string title = null, string okText = "Ok", bool beep = false, bool flash = false, bool vibrate = false);
        /// <summary>
        /// Alert dialog.
        /// </summary>
        /// <param name="config">AlertConfig with options for alert dialog</param>
        Task AlertAsync(AlertConfig config);
        /// <summary>
        /// Action sheet dialog.
        /// </summary>
        /// <param name="title">Dialog title</param>
        /// <param name="cancel">Cancel button text</param>
        /// <param name="destructive">Destructive option button text</param>
        /// <param name="buttons">Text for buttons to display</param>
        Task<string> ActionSheetAsync(string title, string cancel, string destructive, params string[] buttons);
        /// <summary>
        /// Confirm dialog.
        /// </summary>
        /// <param name="message">Message to display</param>
        /// <param name="title">Dialog title</param>
        /// <param name="okText">Ok button text</param>
        /// <param name="cancelText">Cancel button text</param>
        /// <param name="beep">Whether or not to beep on confirm</param>
        Task<bool> ConfirmAsync(string message, string title = null, string okText = "Ok", string cancelText = "Cancel", bool beep = false, bool flash = false, bool vibrate = false);
        /// <summary>
        /// Confirm dialog.
        /// </summary>
        /// <param name="config">ConfirmConfig with options for confirm dialog</param>
        Task<bool> ConfirmAsync(ConfirmConfig config);
        /// <summary>
        /// Loading dialog.
        /// </summary>
        /// <param name="title">Dialog title</param>
        /// <param name="onCancel">Method to run on cancel</param>
        /// <param name="cancelText">Dialog cancel text</param>
        void ShowLoading(string title = null, Action onCancel = null, string cancelText = "Cancel");
        /// <summary>
        /// Hide dialog.
        /// </summary>
        void HideLoading();
        /// <summary>
        /// Update active loading dialog text
        /// </summary>
        /// <param name="title">Dialog title</param>
        void UpdateLoading(string title);
        /// <summary>
        /// Returns the text of the chosen button, which callers compare against the strings they
        /// passed in.
        /// </summary>
        Task<string> ShowActionSheetAsync(string title, params string[] buttons);
        /// <summary>
        /// A null token means the sheet can only be closed by the user; a token lets the caller
        /// dismiss it from code.
        /// </summary>
        Task<string> ShowActionSheetAsync(string title, CancellationToken? cancelToken, params string[] buttons);
        /// <summary>
        /// defaultItem is the entry shown as the current selection; it is null when nothing is
        /// preselected.
        /// </summary>
        Task<string> ShowSelectActionSheetAsync(string title, string defaultItem = null, params string[] actions);
        /// <summary>
        /// Same as the overload above, with an optional token to close the sheet from code.
        /// </summary>
        Task<string> ShowSelectActionSheetAsync(string title, CancellationToken? cancelToken, string defaultItem = null, params string[] actions);
        /// <summary>
        /// Item1 tells whether the user confirmed and Item2 holds the entered text, so an empty
        /// string can be told apart from a cancel.
        /// </summary>
        Task<Tuple<bool, string>> ShowTextDialogAsync(string title, CancellationToken? cancelToken, string placeholder = "", bool isPassword = false);
        /// <summary>
        /// Show toast
        /// </summary>
        /// <param name="message">Message to show</param>
        /// <param name="title">Toast title</param>
        /// <param name="durationMs">Duration of message</param>
        void ShowToast(string message, string title, ToastType toastType = ToastType.Info, int durationMs = 3000);
    }
}
