using System.Collections.Generic;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Interface for the survey helper.
    /// </summary>
    public interface ISurveyHelper
    {
        /// <summary>
        /// Gets or sets the route startup survey freeform responses by destination id.
        /// </summary>
        /// <value>The route startup survey freeform response.</value>
        Dictionary<string, string> RouteStartupSurveyFreeformResponse { get; set; }

        /// <summary>
        /// Gets or sets the route startup survey responses by destination id.
        /// </summary>
        /// <value>The route startup survey response.</value>
        Dictionary<string, string> RouteStartupSurveyResponse { get; set; }
    }
}
