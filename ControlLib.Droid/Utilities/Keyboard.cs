using Android.Views;
using Contract.Enum;

namespace ControlLib.Droid.Utilities
{
    /// <summary>
    /// Android key codes as the app's KeyboardKey.
    /// </summary>
    public static class Keyboard
    {
        /// <summary>
        /// Left and right modifiers give the same key; a key the app has no name for is
        /// Unrecognized.
        /// </summary>
        public static KeyboardKey GetKey(Keycode keycode)
        {
            switch (keycode)
            {
                case Keycode.CtrlLeft:
                case Keycode.CtrlRight:
                    return KeyboardKey.Control;
                case Keycode.ShiftLeft:
                case Keycode.ShiftRight:
                    return KeyboardKey.Shift;
                case Keycode.AltLeft:
                case Keycode.AltRight:
                    return KeyboardKey.Alt;
                case Keycode.DpadLeft:
                    return KeyboardKey.Left;
                case Keycode.DpadRight:
                    return KeyboardKey.Right;
                case Keycode.DpadUp:
                    return KeyboardKey.Up;
                case Keycode.DpadDown:
                    return KeyboardKey.Down;
                case Keycode.Del:
                    return KeyboardKey.BackSpace;
                case Keycode.ForwardDel:
                    return KeyboardKey.Delete;
                case Keycode.Minus:
                    return KeyboardKey.Minus;
                case Keycode.Slash:
                    return KeyboardKey.Slash;
                case Keycode.Escape:
                    return KeyboardKey.Escape;
                case Keycode.Enter:
                    return KeyboardKey.Enter;
            }

            // Letters and digits run in the same order in both enums.
            if (keycode >= Keycode.A && keycode <= Keycode.Z)
            {
                return KeyboardKey.A + (keycode - Keycode.A);
            }

            if (keycode >= Keycode.Num0 && keycode <= Keycode.Num9)
            {
                return KeyboardKey.Number0 + (keycode - Keycode.Num0);
            }

            return KeyboardKey.Unrecognized;
        }
    }
}
