/*
 * Declares soft-keyboard dismissal plus read-only checks for a physical keyboard and whether the
 * soft keyboard can be shown.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IKeyboardManager
    {
        void DismissSoftKeyboard();

        bool PhysicalKeyboardPresent { get; }

        bool IsSoftKeyboardDisplayable { get; }
    }
}
