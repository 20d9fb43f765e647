/*
 * Declares the dialog service the core application uses for alerts, confirmations, sign-in
 * prompts, action sheets, text entry, loading indicators and toasts, without tying callers to a
 * platform. The prompt methods return tasks that complete with the user's answer. The loading and
 * toast calls return void. Two progress dialogs, one for optical and one for active-reader
 * collection, are exposed as properties.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Dialogs;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IDialogs
    {
        bool DialogOpen { get; }

        IOpticalProgressDialog OpticalProgress { get; }

        IActiveReaderProgressDialog ActiveReaderProgress { get; }

        Task<SignInResult> SignInAsync ( string message, string title, string okText, string cancelText );
        Task AlertAsync ( AlertConfig config );
        /// <summary>
        /// Only the message is required; the beep, flash and vibrate cues are off unless the caller
        /// asks for them.
        /// </summary>
        Task AlertAsync ( string message, string title = null, string okText = "Ok", bool beep = false, bool flash = false, bool vibrate = false );
        Task<string> ActionSheetAsync ( string title, string cancel, string destructive, params string[] buttons );
        Task<bool> ConfirmAsync ( ConfirmConfig config );
        Task<bool> ConfirmAsync ( string message, string title = null, string okText = "Ok", string cancelText = "Cancel", bool beep = false, bool flash = false, bool vibrate = false );
        /// <summary>
        /// The loading indicator is changed with UpdateLoading and removed with HideLoading;
        /// onCancel is optional.
        /// </summary>
        void ShowLoading ( string title = null, Action onCancel = null, string cancelText = "Cancel" );
        void HideLoading ();
        /// <summary>
        /// The default duration of 3000 ms keeps a toast up for three seconds.
        /// </summary>
        void ShowToast ( string message, string title, ToastType toastType = ToastType.Info, int durationMs = 3000 );
        void UpdateLoading ( string title );

        Task<string> ShowActionSheetAsync ( string title, params string[] buttons );
        /// <summary>
        /// These overloads take a nullable token, so a caller may pass null when it has nothing to
        /// cancel with.
        /// </summary>
        Task<string> ShowActionSheetAsync ( string title, CancellationToken? cancelToken, params string[] buttons );
        Task<string> ShowSelectActionSheetAsync ( string title, string defaultItem = null, params string[] actions );
        Task<string> ShowSelectActionSheetAsync ( string title, CancellationToken? cancelToken, string defaultItem = null, params string[] actions );
        /// <summary>
        /// Completes with a pair of a bool and a string rather than a single value.
        /// </summary>
        Task<Tuple<bool, string>> ShowTextDialogAsync ( string title, CancellationToken? cancelToken, string placeholder = "", bool isPassword = false );
    }
}
