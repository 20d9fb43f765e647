using System.ComponentModel.DataAnnotations;
using Galrivan.Mobile.Common.Attributes;

namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Unknown is 0 and hidden, so an unset status never appears in choice lists.
    /// For_Test_Do_Not_Use is pinned to 4096 and also hidden.
    /// </summary>
    public enum StatusType
    {
        [EnumVisible(IsHidden = true)]
        Unknown,
        [Display(Description = "All")]
        All,
        [Display(Description = "Missed")]
        Missed,
        [Display(Description = "No Read")]
        No_Read,
        [Display(Description = "Skipped")]
        Skipped,
        [Display(Description = "Done")]
        Done,
        [Display(Description = "Alerts")]
        Alert,
        [Display(Description = "Not Mapped")]
        Not_Mapped,
        /// <summary>
        /// No status condition: every meter session passes, as with All.
        /// </summary>
        [EnumVisible(IsHidden = true)]
        None,
        /// <summary>
        /// Read over the radio (walk-by or drive-by) and no longer missed: the incoming reads
        /// list's own status, hidden from the meter list's choices.
        /// </summary>
        [EnumVisible(IsHidden = true)]
        [Display(Description = "Incoming")]
        Incoming,
        [EnumVisible(IsHidden = true)]
        For_Test_Do_Not_Use = 4096
    }
}
