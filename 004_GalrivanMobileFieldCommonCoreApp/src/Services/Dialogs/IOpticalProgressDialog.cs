using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Dialogs
{
    /// <summary>
    /// This interface is used in optical flow for communication between OpticalCommunicationDispacher and iOS version of ProgressDialog
    /// </summary>
    public interface IOpticalProgressDialog
    {
        /// <summary>
        /// Progress percentage shown in the dialog, usually from 0 to 100.
        /// </summary>
        int PercentComplete { set; }
        /// <summary>
        /// Text describing what is being collected.
        /// </summary>
        string Collecting { set; }
        /// <summary>
        /// Name of the device being read, shown in the dialog.
        /// </summary>
        string TimName { set; }

        /// <summary>
        /// This is used for displaying progress dialog
        /// </summary>
        /// <param name="title">Title of the progress dialog</param>
        void Show( string title );

        /// <summary>
        /// Called when a new message about progress is recived
        /// </summary>
        /// <param name="message"></param>
        void Update( OpticalProgressMessage message );

        /// <summary>
        /// Closes the dialog; callers await it so the close completes before the next screen
        /// appears.
        /// </summary>
        Task Finish();
    }
}
