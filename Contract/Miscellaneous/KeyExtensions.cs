/*
 * Turns a KeyboardKey and the shift state into the character it types, using arithmetic on the
 * enum's contiguous letter and digit codes; a key with no character gives null.
 */
using System;

using Contract.Enum;

namespace Contract.Miscellaneous
{
    /// <summary>
    /// Key extensions.
    /// </summary>
    public static class KeyExtensions
    {
        /// <summary>
        /// Convert a KeyboardKey to a character.
        /// </summary>
        /// <returns>a character or null</returns>
        /// <param name="key">Keyboard key that was pressed</param>
        /// <param name="shiftDown">If set to <c>true</c> the shift key was down during keypress.</param>
        public static char? ToChar(this KeyboardKey key, bool shiftDown)
        {
            // The branches are tried in order: letters use their offset from A, e.g. C (67)
            // unshifted gives 67 - 65 + 'a' = 'c'; unshifted digits use their offset from Number0,
            // e.g. Number7 gives 55 - 48 + '0' = '7'; Minus and Slash give the same character in
            // either shift state; shifted digits are handled last.
            if (key >= KeyboardKey.A && key <= KeyboardKey.Z)
                return (char)(key - KeyboardKey.A + (shiftDown ? 'A' : 'a'));
            else if (!shiftDown && key >= KeyboardKey.Number0 && key <= KeyboardKey.Number9)
                return (char)(key - KeyboardKey.Number0 + '0');
            else if (key == KeyboardKey.Minus)
                return '-';
            else if (key == KeyboardKey.Slash)
                return '/';

            else if (shiftDown && key >= KeyboardKey.Number0 && key <= KeyboardKey.Number9)
                switch (key)
                {
                    // Each shifted digit maps to a fixed symbol, e.g. Number2 gives '@'.
                    case KeyboardKey.Number0:
                        return ')';
                    case KeyboardKey.Number1:
                        return '-';
                    case KeyboardKey.Number2:
                        return '@';
                    case KeyboardKey.Number3:
                        return '#';
                    case KeyboardKey.Number4:
                        return '/';
                    case KeyboardKey.Number5:
                        return '%';
                    case KeyboardKey.Number6:
                        return '^';
                    case KeyboardKey.Number7:
                        return '&';
                    case KeyboardKey.Number8:
                        return '*';
                    case KeyboardKey.Number9:
                        return '(';
                }

            // Reached for Control, Shift, Alt, arrows, Delete, BackSpace, Ampersand, Escape, Enter
            // and Unrecognized, shifted or not.
            return null;
        }
    }
}
