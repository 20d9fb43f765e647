/*
 * Holds a key fixed by the constructor and two flags, Handled and CtrlModifier, that start false
 * and that receivers may set.
 */
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class HardwareKeyPressEvent 
    {
        public Key Key { get; private set; }

        public bool Handled { get; set; }

        public bool CtrlModifier { get; set; }

        public HardwareKeyPressEvent(Key key)
        {
            this.Key = key;
        }
    }
}
