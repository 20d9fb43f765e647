using System.ComponentModel.DataAnnotations;

namespace Galrivan.Mobile.Common.Enumerations
{
    //Constant which indicates whether a survey should be displayed on request, be before reading,after reading. or before reading if there is an audit failure

    public enum SurveyDisplayIndicator
    {
        /// <summary>
        /// Values are implicit, OnRequest 0 through RouteStartup 4.
        /// </summary>
        [Display(Description = "On Request")]
        OnRequest,
        [Display(Description = "Before Reading")]
        BeforeReading,
        [Display(Description = "After Reading")]
        AfterReading,
        [Display(Description = "Audit Failure")]
        ValidationFailure,
        [Display(Description = "On Route Startup")]
        RouteStartup,
        /// <summary>
        /// Every survey of the meter (editing the answers already given); not a stored value.
        /// </summary>
        [Display(Description = "Any")]
        Any
    }
}
