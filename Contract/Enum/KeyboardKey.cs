/*
 * Defines key codes where letters take their ASCII uppercase values (65–90) and digits their ASCII
 * digit values (48–57), both contiguous, which KeyExtensions.ToChar depends on.
 */
using System;

namespace Contract.Enum
{
    public enum KeyboardKey
    {
        Unrecognized = 0,
        Control = 1,
        Shift = 2,
        Alt = 3,
        Left = 4,
        Right = 5,
        Up = 6,
        Down = 7,
        Delete = 8,
        BackSpace = 9,

        /// <summary>
        /// Only A is set; B to Z follow one apart, so Z is 90.
        /// </summary>
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M,
        N, O, P, Q, R, S, T, U, V, W, X, Y, Z,

        /// <summary>
        /// Minus and the keys after it start at 58, just past Number9, so no code overlaps.
        /// </summary>
        Number0 = 48,
        Number1 = 49,
        Number2 = 50,
        Number3 = 51,
        Number4 = 52,
        Number5 = 53,
        Number6 = 54,
        Number7 = 55,
        Number8 = 56,
        Number9 = 57,

        Minus = 58,
        Slash = 59,
        Ampersand = 60,
        Escape = 61,
        Enter = 62,
    }
}
