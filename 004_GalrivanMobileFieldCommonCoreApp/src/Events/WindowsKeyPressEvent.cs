/*
 * Carries one key press whose key is fixed at construction, while Handled and CtrlModifier stay
 * settable after it is created.
 */
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class WindowsKeyPressEvent
    {
        public Key Key { get; private set; }
        public bool Handled { get; set; }
        public bool CtrlModifier { get; set; }

        public WindowsKeyPressEvent(Key key)
        {
            Key = key;
        }


    }

}
