/*
 * Wraps a ScrollType in a public field that the constructor sets and that stays writable.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    internal class ScrollEvent 
    {
        public ScrollType ScrollType;

        public ScrollEvent(ScrollType scrollType)
        {
            this.ScrollType = scrollType;
        }
    }
}
