using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Dialogs
{
    /// <summary>
    /// This is used for communication progress
    /// </summary>
    public interface IActiveReaderProgressDialog
    {
        /// <summary>
        /// Number of Reads.
        /// 0 if none read.
        /// -1 if Read Count is not known
        /// </summary>
        int ReadsCount { set; }

        /// <summary>
        /// This is used for displaying progress dialog
        /// </summary>
        /// <param name="title">Title of the progress dialog</param>
        /// <param name="onCancel">Action launched on cancel</param>
        void Show( string title, Action onCancel );

        /// <summary>
        /// Called when a new message about progress is sent
        /// </summary>
        /// <param name="count">
        /// Meter collected count.
        /// If not set (-1 or null) collected meter count is not updated
        /// </param>
        void Update( int? count );
    }
}
