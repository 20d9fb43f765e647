using System;

namespace Galrivan.Mobile.Common.Interfaces
{
    /// <summary>
    /// Interface to Show ActiveReader progress Dialog.
    /// </summary>
    public interface IActiveReaderProgressDialog
    {

        /// <summary>
        /// To hold the Reads Count
        /// </summary>
        int ReadsCount { set; }

        /// <summary>
        /// Shows the Progress Dialog
        /// </summary>
        /// <param name="title">Title to display</param>
        /// <param name="onCancel">OnCancel funcationality to invoke when TouchUpInside Cancel button of Progress Dialog </param>
        void Show(string title, Action onCancel);

        /// <summary>
        /// To Update the Progress Dialog Progress
        /// </summary>
        /// <param name="count">Count to update in the Progress Bar as Percentage (Exp : 6/10%)</param>
        void Update(int? count);
    }
}
