using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Comms.Messages
{
    /// <summary>
    /// Simple enum specifying contents of a license and consumption behvior.
    /// </summary>
    public enum LicenseType
    {
        /// <summary>
        /// Walk-by
        /// </summary>
        [Display(Description = "Walk-by")]
        WalkBy,

        /// <summary>
        /// Drive-by
        /// </summary>
        [Display(Description = "Drive-by")]
        DriveBy,

        /// <summary>
        /// Drive-by Plus
        /// </summary>
        [Display(Description = "Drive-by Plus")]
        DriveByPlus,

        /// <summary>
        /// Optical
        /// </summary>
        [Display(Description = "Optical")]
        Optical,
    }
}
