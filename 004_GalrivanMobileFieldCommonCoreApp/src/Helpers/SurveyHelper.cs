/*
 * Holds route startup survey answers in two dictionaries with string keys and values, one of them
 * for free-form responses. Both start empty in the constructor, so they can be filled without
 * being assigned first.
 */
using System.Collections.Generic;
using Galrivan.Mobile.Common.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    class SurveyHelper : ISurveyHelper
    {
        public SurveyHelper()
        {
            RouteStartupSurveyResponse = new Dictionary<string, string>();
            RouteStartupSurveyFreeformResponse = new Dictionary<string, string>();
        }

        #region ISurveyHelper Implementation

        public Dictionary<string, string> RouteStartupSurveyResponse
        {
            get;
            set;
        }

        public Dictionary<string, string> RouteStartupSurveyFreeformResponse
        {
            get;
            set;
        }

        #endregion
    }
}
