/*
 * Minimal navigation control contract that exposes only a settable binding context.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public interface ISimpleNavigationControl
    {
        object BindingContext { get; set; }
    }
}
