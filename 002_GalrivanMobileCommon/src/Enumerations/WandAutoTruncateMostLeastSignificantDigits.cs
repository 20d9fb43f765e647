namespace Galrivan.Mobile.Common.Enumerations
{
    public enum WandAutoTruncateMostLeastSignificantDigits
    {
        MostSignificant, //0 Gets only the Most significant digits (reads right side numbers)
        LeastSignificant //1 Gets only the least significant digits (reads left side digits)
    };
}
