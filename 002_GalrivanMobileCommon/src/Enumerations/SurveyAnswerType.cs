/*
 * Kinds of survey answer, numbered explicitly from AlphaNumeric (0) to AZ09 (6).
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum SurveyAnswerType
    {
        AlphaNumeric = 0,
        YesNo = 1,
        Numeric = 2,
        Freeform = 3,
        List = 4,
        YesNoOrNumeric = 5,
        AZ09 = 6,
    };
}
