/*
 * Wraps one boolean, State, set once by the constructor and read-only afterwards.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    internal class HideBackButtonEvent
    {
        public bool State { get; private set; }

        public HideBackButtonEvent(bool state)
        {
            State = state;
        }
    }
}
