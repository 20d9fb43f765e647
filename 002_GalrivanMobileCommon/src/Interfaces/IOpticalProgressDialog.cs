using Galrivan.Mobile.Common.Logging;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Common.Interfaces
{
    /// <summary>
    /// Progress screen for optical collection: call Show first, then Update as messages arrive,
    /// then await Finish.
    /// </summary>
    public interface IOpticalProgressDialog 
    {
        /// <summary>
        /// Sets the percent complete on the progress dialog.
        /// </summary>
        int PercentComplete { set; }

        /// <summary>
        /// Sets Collecting Message
        /// </summary>
        string Collecting { set; }

        /// <summary>
        /// Sets ID of endpoint that was collected
        /// </summary>
        string TimName { set; }

        /// <summary>
        /// Opens the screen; the setters and Update act on this open screen.
        /// </summary>
        void Show(string title);

        void Update(OpticalProgressMessage message);

        /// <summary>
        /// Awaitable so callers can wait until the screen has closed before they go on.
        /// </summary>
        Task Finish();
    }
}
