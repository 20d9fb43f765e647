/*
 * Translates Android hardware key codes into the app's platform-neutral Key enumeration, so shared
 * code can react to key presses without touching Android types. The single extension method is a
 * flat switch: each recognised Keycode sets one Key value, and every other code is left at
 * Key.Undefined. Only a fixed subset is mapped: top-row and keypad digits, letters A to Z, F1 to
 * F12, Enter, Del, D-pad up and down, Escape, Space, keypad plus, left Shift, Period and Tab. The
 * method keeps no state, so calls can come in any order from any input handler.
 */
using Android.Views;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Droid.Extensions
{
    /// <summary>
    /// Holds only the stateless extension method, with no fields or caches, so the same key code
    /// always yields the same Key.
    /// </summary>
    public static class AndroidKeycodeExtensions
    {
        /// <summary>
        /// Called as keycode.ToIMAKey(). The result comes from one switch whose cases never fall
        /// through into each other, and no path throws.
        /// </summary>
        public static Key ToIMAKey(this Keycode keycode)
        {
            // Default result for any key code the switch does not list, such as Keycode.DpadLeft,
            // Keycode.ShiftRight or Keycode.Comma. Callers receive Key.Undefined for an
            // unrecognised key rather than an exception.
            Key returnKey = Key.Undefined;

            switch (keycode)
            {
                // Top-row digit keys map to Number0 to Number9 and stay separate from the keypad
                // cases below. Pressing 5 above the letters gives Number5, while keypad 5 gives
                // NumberPad5.
                case Keycode.Num0:
                    {
                        returnKey = Key.Number0;
                        break;
                    }
                case Keycode.Num1:
                    {
                        returnKey = Key.Number1;
                        break;
                    }
                case Keycode.Num2:
                    {
                        returnKey = Key.Number2;
                        break;
                    }
                case Keycode.Num3:
                    {
                        returnKey = Key.Number3;
                        break;
                    }
                case Keycode.Num4:
                    {
                        returnKey = Key.Number4;
                        break;
                    }
                case Keycode.Num5:
                    {
                        returnKey = Key.Number5;
                        break;
                    }
                case Keycode.Num6:
                    {
                        returnKey = Key.Number6;
                        break;
                    }
                case Keycode.Num7:
                    {
                        returnKey = Key.Number7;
                        break;
                    }
                case Keycode.Num8:
                    {
                        returnKey = Key.Number8;
                        break;
                    }
                case Keycode.Num9:
                    {
                        returnKey = Key.Number9;
                        break;
                    }
                // Numeric keypad digits map to their own NumberPad values, so a caller that wants
                // any digit has to check both groups.
                case Keycode.Numpad0:
                    {
                        returnKey = Key.NumberPad0;
                        break;
                    }
                case Keycode.Numpad1:
                    {
                        returnKey = Key.NumberPad1;
                        break;
                    }
                case Keycode.Numpad2:
                    {
                        returnKey = Key.NumberPad2;
                        break;
                    }
                case Keycode.Numpad3:
                    {
                        returnKey = Key.NumberPad3;
                        break;
                    }
                case Keycode.Numpad4:
                    {
                        returnKey = Key.NumberPad4;
                        break;
                    }
                case Keycode.Numpad5:
                    {
                        returnKey = Key.NumberPad5;
                        break;
                    }
                case Keycode.Numpad6:
                    {
                        returnKey = Key.NumberPad6;
                        break;
                    }
                case Keycode.Numpad7:
                    {
                        returnKey = Key.NumberPad7;
                        break;
                    }
                case Keycode.Numpad8:
                    {
                        returnKey = Key.NumberPad8;
                        break;
                    }
                case Keycode.Numpad9:
                    {
                        returnKey = Key.NumberPad9;
                        break;
                    }
                // Only Keycode.Enter is listed, so the keypad Enter key (Keycode.NumpadEnter)
                // returns Undefined.
                case Keycode.Enter:
                    {
                        returnKey = Key.Enter;
                        break;
                    }
                // Android's Del is the backspace key, so it maps to Key.Back. The forward-delete
                // code (Keycode.ForwardDel) has no case and returns Undefined.
                case Keycode.Del:
                    {
                        returnKey = Key.Back;
                        break;
                    }
                // Only vertical D-pad movement is recognised. DpadLeft, DpadRight and DpadCenter
                // all return Undefined.
                case Keycode.DpadDown:
                    {
                        returnKey = Key.Down;
                        break;
                    }
                case Keycode.DpadUp:
                    {
                        returnKey = Key.Up;
                        break;
                    }
                // The Android Back button (Keycode.Back) is a different code with no case here, so
                // it yields Undefined. Key.Back comes only from Del.
                case Keycode.Escape:
                    {
                        returnKey = Key.Escape;
                        break;
                    }
                // Function keys map one-to-one by number, for example Keycode.F7 gives Key.F7.
                case Keycode.F1:
                    {
                        returnKey = Key.F1;
                        break;
                    }
                case Keycode.F2:
                    {
                        returnKey = Key.F2;
                        break;
                    }
                case Keycode.F3:
                    {
                        returnKey = Key.F3;
                        break;
                    }
                case Keycode.F4:
                    {
                        returnKey = Key.F4;
                        break;
                    }
                case Keycode.F5:
                    {
                        returnKey = Key.F5;
                        break;
                    }
                case Keycode.F6:
                    {
                        returnKey = Key.F6;
                        break;
                    }
                case Keycode.F7:
                    {
                        returnKey = Key.F7;
                        break;
                    }
                case Keycode.F8:
                    {
                        returnKey = Key.F8;
                        break;
                    }
                case Keycode.F9:
                    {
                        returnKey = Key.F9;
                        break;
                    }
                case Keycode.F10:
                    {
                        returnKey = Key.F10;
                        break;
                    }
                case Keycode.F11:
                    {
                        returnKey = Key.F11;
                        break;
                    }
                case Keycode.F12:
                    {
                        returnKey = Key.F12;
                        break;
                    }
                // Each letter maps to the matching letter-plus-Key value, e.g. Keycode.Q gives
                // Key.QKey. The key code carries no case, so a Shift-modified letter produces the
                // same Key.
                case Keycode.A:
                    {
                        returnKey = Key.AKey;
                        break;
                    }
                case Keycode.B:
                    {
                        returnKey = Key.BKey;
                        break;
                    }
                case Keycode.C:
                    {
                        returnKey = Key.CKey;
                        break;
                    }
                case Keycode.D:
                    {
                        returnKey = Key.DKey;
                        break;
                    }
                case Keycode.E:
                    {
                        returnKey = Key.EKey;
                        break;
                    }
                case Keycode.F:
                    {
                        returnKey = Key.FKey;
                        break;
                    }
                case Keycode.G:
                    {
                        returnKey = Key.GKey;
                        break;
                    }
                case Keycode.H:
                    {
                        returnKey = Key.HKey;
                        break;
                    }
                case Keycode.I:
                    {
                        returnKey = Key.IKey;
                        break;
                    }
                case Keycode.J:
                    {
                        returnKey = Key.JKey;
                        break;
                    }
                case Keycode.K:
                    {
                        returnKey = Key.KKey;
                        break;
                    }
                case Keycode.L:
                    {
                        returnKey = Key.LKey;
                        break;
                    }
                case Keycode.M:
                    {
                        returnKey = Key.MKey;
                        break;
                    }
                case Keycode.N:
                    {
                        returnKey = Key.NKey;
                        break;
                    }
                case Keycode.O:
                    {
                        returnKey = Key.OKey;
                        break;
                    }
                case Keycode.P:
                    {
                        returnKey = Key.PKey;
                        break;
                    }
                case Keycode.Q:
                    {
                        returnKey = Key.QKey;
                        break;
                    }
                case Keycode.R:
                    {
                        returnKey = Key.RKey;
                        break;
                    }
                case Keycode.S:
                    {
                        returnKey = Key.SKey;
                        break;
                    }
                case Keycode.T:
                    {
                        returnKey = Key.TKey;
                        break;
                    }
                case Keycode.U:
                    {
                        returnKey = Key.UKey;
                        break;
                    }
                case Keycode.V:
                    {
                        returnKey = Key.VKey;
                        break;
                    }
                case Keycode.W:
                    {
                        returnKey = Key.WKey;
                        break;
                    }
                case Keycode.X:
                    {
                        returnKey = Key.XKey;
                        break;
                    }
                case Keycode.Y:
                    {
                        returnKey = Key.YKey;
                        break;
                    }
                case Keycode.Z:
                    {
                        returnKey = Key.ZKey;
                        break;
                    }
                case Keycode.Space:
                    {
                        returnKey = Key.Space;
                        break;
                    }
                // Only the keypad plus sign is mapped. Other keypad operators such as
                // NumpadSubtract return Undefined.
                case Keycode.NumpadAdd:
                    {
                        returnKey = Key.NumpadAdd;
                        break;
                    }
                // Only the left Shift key is recognised. Keycode.ShiftRight returns Undefined, so
                // code that checks for Shift through this mapping sees only one side.
                case Keycode.ShiftLeft:
                    {
                        returnKey = Key.ShiftLeft;
                        break;
                    }
                // Period is the only punctuation key mapped. Comma, Minus and similar keys return
                // Undefined.
                case Keycode.Period:
                    {
                        returnKey = Key.Period;
                        break;
                    }
                // Tab is the last listed case. There is no default branch, so any unmatched code
                // leaves returnKey at its initial Undefined.
                case Keycode.Tab:
                    {
                        returnKey = Key.Tab;
                        break;
                    }
            }
            // Every path reaches this single exit with either the mapped Key or Key.Undefined.
            return returnKey;
        }
    }
}
