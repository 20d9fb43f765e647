using System.Collections.Generic;

namespace Galrivan.Mobile.Common.Interfaces
{
    /// <summary>
    /// Storage location for route startup survey responses.
    /// </summary>
    public interface ISurveyHelper
    {
        /// <summary>
        /// Free-text answers, kept apart from fixed-choice answers; both are keyed by question.
        /// </summary>
        Dictionary<string, string> RouteStartupSurveyFreeformResponse { get; set; }
        Dictionary<string, string> RouteStartupSurveyResponse { get; set; }
    }
}
