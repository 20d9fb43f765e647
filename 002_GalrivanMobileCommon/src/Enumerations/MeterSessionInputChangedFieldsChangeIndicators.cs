/*
 * Flags which meter session input field changed; values run zero to six in declaration order, so
 * reordering shifts them.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum MeterSessionInputChangedFieldsChangeIndicators
    {
        ChangedTypeOfValidationInd, // 0
        ChangedReadTypeCode, // 1
        ChangedReadMethod, // 2
        ChangedNumberDials, // 3
        ChangedNumberDecimals, // 4
        ChangedConstantMultiplier, // 5
        ChangedTextPrompt, // 6
    };
}
