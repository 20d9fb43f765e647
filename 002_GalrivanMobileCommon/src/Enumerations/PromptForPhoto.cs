/*
 * When to prompt for a photo: Flag (0, the default), before, or after.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum PromptForPhoto
    {
        Flag,
        Before,
        After
    };
}
