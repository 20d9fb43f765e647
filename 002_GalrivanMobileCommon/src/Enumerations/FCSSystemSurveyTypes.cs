/*
 * Four surveys numbered 1 to 4; the default 0 names none of them.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum FCSSystemSurveyTypes
    {
        SystemSurvey1 = 1,
        SystemSurvey2 = 2,
        SystemSurvey3 = 3,
        SystemSurvey4 = 4
    }
}
