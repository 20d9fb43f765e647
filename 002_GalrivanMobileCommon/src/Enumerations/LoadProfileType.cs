namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Enumerator to determine Load Profile requested for IDR
    /// </summary>
    public enum LoadProfileType
    {
        /// <summary>
        /// None is the implicit 0, so by default no load profile is requested.
        /// </summary>
        None,            // NO read should be requested  
        Complete,        // Request complete reads (all rows)
        Partial,         // Request all bulk channel reads (selective rows)
        PartialTIMLocal, // Request Selective bulk channel reads (for TIM request various blocks defined by TIM)
        PartialTimBlockOnly, //Request specific Rows and Block reads for Load Profile - Added for FW 3.31
    }
}
