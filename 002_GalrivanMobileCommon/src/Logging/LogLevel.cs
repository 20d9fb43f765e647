/*
 * Mobile log levels numbered from Critical (1) to Debug (5), with Undefined as a hidden zero
 * default.
 */
using Galrivan.Mobile.Common.Attributes;
using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Common.Logging
{
    /// <summary>
    /// Mobile log levels
    /// </summary>
    public enum LogLevel
    {
        [EnumVisible(IsHidden = true)]
        Undefined = 0,
        Critical = 1,
        Error = 2,
        [Display(Description="Warning")]
        Warn = 3,
        [Display(Description = "Information")]
        Info = 4,
        /// <summary>
        /// The description here differs from the member name: Verbose.
        /// </summary>
        [Display(Description = "Verbose")]
        Debug = 5,
    }
}
