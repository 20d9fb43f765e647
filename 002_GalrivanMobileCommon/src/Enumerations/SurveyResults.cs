namespace Galrivan.Mobile.Common.Enumerations
{
    //Stores a value which indicates whether a surevey was enter or not.

    public enum SurveyResults
    {
        /// <summary>
        /// Values are explicit. NotPerformed is 0 and is the default.
        /// </summary>
        NotPerformed = 0,
        SurveySkipped = 1,
        Failed = 2,
        Passed = 3
    }
}
