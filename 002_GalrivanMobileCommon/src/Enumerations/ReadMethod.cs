using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Values are explicit and 6 is unassigned. Members without a Display attribute have no
    /// localized description key.
    /// </summary>
    public enum ReadMethod
    {
        [Display(Description = "Enum_Readmethod_Manual")]
        Manual = 0,
        Optical = 1,
        [Display(Description = "Enum_ReadMethod_Wand")]
        ScannedRemote = 2,
        [Display(Description = "Enum_Readmethod_WalkBy")]
        WalkBy = 3,
        /// <summary>
        /// This mode is not Supported in Mobile, so Drive By = Walk By
        /// since Walk By illustrates indirect reads generated via Radio
        /// </summary>
        DriveBy = 4,
        /// <summary>
        /// New for MC3100 HHF
        /// </summary>
        NoRead = 5,
        /// <summary>
        /// Used to indicatite the method used for reading the meter the user select
        /// This is not Implemneted
        /// </summary>
        MethodSelectedbyCollectorUser = 7,
        /// <summary>
        /// Unique too this device and marks the optical TOU Read
        /// </summary>
        OpticalTOU = 8,
        /// <summary>
        /// For read method direct from ERT Meters
        /// </summary>
        [Display(Description = "Enum_Readmethod_Gen5")]
        Gen5 = 9,
        /// <summary>
        /// Read taken from an electronic meter.
        /// </summary>
        EMeter = 10,
        /// <summary>
        /// The read method is not known (the reading indicators treat it as a handheld read).
        /// </summary>
        Unknown = 11
    };
}
