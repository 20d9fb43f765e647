/*
 * How trouble codes are prompted: none (0), choice, message, or code.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum PromptForTroubleCodes
    {
        None,
        Choice,
        Message,
        Code
    };
}
