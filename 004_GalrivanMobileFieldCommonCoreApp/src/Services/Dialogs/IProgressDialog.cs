using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Dialogs
{
    /// <summary>
    /// The "please wait" dialog behind IDialogs.ShowLoading, UpdateLoading and HideLoading.
    /// </summary>
    public interface IProgressDialog
    {
        /// <summary>
        /// Shows the dialog; a Cancel button is shown only when onCancel is given.
        /// </summary>
        void Show(string title, Action onCancel, string cancelText);

        /// <summary>
        /// Replaces the message under the title.
        /// </summary>
        void Update(string message);

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        void Hide();
    }
}
