/*
 * Read-only flags telling a reading dialog whether its menu command may run and whether the
 * navigation keyboard shows.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public interface IReadingDialogComponents
    {
        bool CanExecuteMenuCommand { get; }
        bool ShowNavigationKeyboard { get; }
    }
}
