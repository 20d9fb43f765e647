using Android.Views;
using Galrivan.Mobile.Common.Constants;
using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Droid.Extensions
{
    public static class AndroidKeycodeExtensions
    {
        public static Key ToIMAKey(this Keycode keycode)
        {
            Key returnKey = (Key)0;

            switch (keycode)
            {
                case Keycode.Num0:
                    {
                        returnKey = Key.D0;
                        break;
                    }
                case Keycode.Num1:
                    {
                        returnKey = Key.D1;
                        break;
                    }
                case Keycode.Num2:
                    {
                        returnKey = Key.D2;
                        break;
                    }
                case Keycode.Num3:
                    {
                        returnKey = Key.D3;
                        break;
                    }
                case Keycode.Num4:
                    {
                        returnKey = Key.D4;
                        break;
                    }
                case Keycode.Num5:
                    {
                        returnKey = Key.D5;
                        break;
                    }
                case Keycode.Num6:
                    {
                        returnKey = Key.D6;
                        break;
                    }
                case Keycode.Num7:
                    {
                        returnKey = Key.D7;
                        break;
                    }
                case Keycode.Num8:
                    {
                        returnKey = Key.D8;
                        break;
                    }
                case Keycode.Num9:
                    {
                        returnKey = Key.D9;
                        break;
                    }
                case Keycode.Numpad0:
                    {
                        returnKey = Key.NumPad0;
                        break;
                    }
                case Keycode.Numpad1:
                    {
                        returnKey = Key.NumPad1;
                        break;
                    }
                case Keycode.Numpad2:
                    {
                        returnKey = Key.NumPad2;
                        break;
                    }
                case Keycode.Numpad3:
                    {
                        returnKey = Key.NumPad3;
                        break;
                    }
                case Keycode.Numpad4:
                    {
                        returnKey = Key.NumPad4;
                        break;
                    }
                case Keycode.Numpad5:
                    {
                        returnKey = Key.NumPad5;
                        break;
                    }
                case Keycode.Numpad6:
                    {
                        returnKey = Key.NumPad6;
                        break;
                    }
                case Keycode.Numpad7:
                    {
                        returnKey = Key.NumPad7;
                        break;
                    }
                case Keycode.Numpad8:
                    {
                        returnKey = Key.NumPad8;
                        break;
                    }
                case Keycode.Numpad9:
                    {
                        returnKey = Key.NumPad9;
                        break;
                    }
                case Keycode.Enter:
                    {
                        returnKey = Key.Enter;
                        break;
                    }
                case Keycode.Del:
                    {
                        returnKey = Key.Backspace;
                        break;
                    }
                case Keycode.DpadDown:
                    {
                        returnKey = Key.Down;
                        break;
                    }
                case Keycode.DpadUp:
                    {
                        returnKey = Key.Left;
                        break;
                    }
                case Keycode.Escape:
                    {
                        returnKey = Key.Escape;
                        break;
                    }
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
                case Keycode.A:
                    {
                        returnKey = Key.A;
                        break;
                    }
                case Keycode.B:
                    {
                        returnKey = Key.B;
                        break;
                    }
                case Keycode.C:
                    {
                        returnKey = Key.C;
                        break;
                    }
                case Keycode.D:
                    {
                        returnKey = Key.D;
                        break;
                    }
                case Keycode.E:
                    {
                        returnKey = Key.E;
                        break;
                    }
                case Keycode.F:
                    {
                        returnKey = Key.F;
                        break;
                    }
                case Keycode.G:
                    {
                        returnKey = Key.G;
                        break;
                    }
                case Keycode.H:
                    {
                        returnKey = Key.H;
                        break;
                    }
                case Keycode.I:
                    {
                        returnKey = Key.I;
                        break;
                    }
                case Keycode.J:
                    {
                        returnKey = Key.J;
                        break;
                    }
                case Keycode.K:
                    {
                        returnKey = Key.K;
                        break;
                    }
                case Keycode.L:
                    {
                        returnKey = Key.L;
                        break;
                    }
                case Keycode.M:
                    {
                        returnKey = Key.M;
                        break;
                    }
                case Keycode.N:
                    {
                        returnKey = Key.N;
                        break;
                    }
                case Keycode.O:
                    {
                        returnKey = Key.O;
                        break;
                    }
                case Keycode.P:
                    {
                        returnKey = Key.P;
                        break;
                    }
                case Keycode.Q:
                    {
                        returnKey = Key.Q;
                        break;
                    }
                case Keycode.R:
                    {
                        returnKey = Key.R;
                        break;
                    }
                case Keycode.S:
                    {
                        returnKey = Key.S;
                        break;
                    }
                case Keycode.T:
                    {
                        returnKey = Key.T;
                        break;
                    }
                case Keycode.U:
                    {
                        returnKey = Key.U;
                        break;
                    }
                case Keycode.V:
                    {
                        returnKey = Key.V;
                        break;
                    }
                case Keycode.W:
                    {
                        returnKey = Key.W;
                        break;
                    }
                case Keycode.X:
                    {
                        returnKey = Key.X;
                        break;
                    }
                case Keycode.Y:
                    {
                        returnKey = Key.Y;
                        break;
                    }
                case Keycode.Z:
                    {
                        returnKey = Key.Z;
                        break;
                    }
                case Keycode.Space:
                    {
                        returnKey = Key.Space;
                        break;
                    }
                case Keycode.NumpadAdd:
                    {
                        returnKey = Key.LeftAlt;
                        break;
                    }
                case Keycode.ShiftLeft:
                    {
                        returnKey = Key.LeftShift;
                        break;
                    }
                case Keycode.Period:
                    {
                        returnKey = Key.RightAlt;
                        break;
                    }
                case Keycode.Tab:
                    {
                        returnKey = Key.Tab;
                        break;
                    }
            }
            return returnKey;
        }
    }
}
