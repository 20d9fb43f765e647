namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Determines whether survey is route or system survey and which survey index to select from the list
    ///   - Route Survey 1
    ///   - Route Survey 2
    ///   - System Survey 1
    ///   - System Survey 2
    ///   - System Survey 3
    ///   - System Survey 4
    /// </summary>
    public enum SurveyType
    {
        /// <summary>
        /// The value is the survey's index: route surveys are 0 and 1, and system surveys are 2 to
        /// 5.
        /// </summary>
        RouteSurvey1 = 0,
        RouteSurvey2 = 1,
        SystemSurvey1 = 2,
        SystemSurvey2 = 3,
        SystemSurvey3 = 4,
        SystemSurvey4 = 5
    }
}
