/*
 * Holds fixed 2-D point coordinates for six line figures, each about 100 units wide, plus each
 * figure's height, all worked out from an angle and segment lengths. Points are named P1, P2 and
 * so on, with y running from 0 up to Hght. The classes have no methods and share no state.
 * Non-const static fields are set in declaration order, so each one may read only constants or
 * fields declared above it.
 */
using System;

namespace SwitchCapability
{
    public class YSwitchControl
    {
        public const string BladePartName = "PART_Blade";
        // Common size for control
        public const double TotalWidth = 100.0;
        public const double BladeLngth = 60.0;  // Length of blade
        public const double CommonLngth = 20.0; // Length of common line

        /// <summary>
        /// The angle is given in degrees and turned into radians (15° ≈ 0.2618) for Math.Tan, Sin
        /// and Cos. It must stay above every field that reads it, or those fields would see 0.
        /// </summary>
        public static double Angle = 15.0 / 180.0 * Math.PI;
        /// <summary>
        /// 2 × 80 × tan 15° ≈ 42.87, so lines from (0,0) and (0,TotalHeight) rising at the angle
        /// meet halfway, at P3 = (80, 21.44).
        /// </summary>
        public static double TotalHeight = 2.0 * (BladeLngth + CommonLngth) * Math.Tan(Angle);

        public const double P1X = 0.0;
        public const double P1Y = 0.0;
        /// <summary>
        /// P2 sits 60 back from P3 along the line to P1: x = 80 − 57.96 = 22.04, y = 21.44 − 15.53
        /// = 5.91. P6 is its mirror image at y ≈ 36.97.
        /// </summary>
        public static double P2X = (BladeLngth + CommonLngth) - BladeLngth * Math.Cos(Angle);
        public static double P2Y = TotalHeight / 2.0 - BladeLngth * Math.Sin(Angle);
        public const double P3X = BladeLngth + CommonLngth;
        public static double P3Y = TotalHeight / 2.0;
        public const double P4X = TotalWidth;
        public static double P4Y = P3Y;
        public const double P5X = 0.0;
        public static double P5Y = TotalHeight;
        public static double P6X = P2X;
        public static double P6Y = TotalHeight / 2.0 + BladeLngth * Math.Sin(Angle);

        public static double Hght = TotalHeight;
        public static double Wdth = TotalWidth;
    }

    public class RHSwitchControl
    {
        public const string BladePartName = "PART_Blade";
        public const double StraightLngth = 20.0;   // Length on right
        public const double BladeLngth = 60.0;  // Length of blade
        public const double CommonLngth = 20.0; // Length of common line
        public const double P1X = 0.0;
        public const double P2X = StraightLngth;
        public const double P3X = BladeLngth + StraightLngth;
        public const double P4X = CommonLngth + BladeLngth + StraightLngth;
        public const double P5X = 0.0;

        public static double Angle = 30.0 / 180.0 * Math.PI;
        /// <summary>
        /// 80 × tan 30° ≈ 46.19, so P1 to P4 lie on that height at x = 0, 20, 80 and 100, while P5
        /// sits at the origin.
        /// </summary>
        public static double P1Y = (BladeLngth + CommonLngth) * Math.Tan(Angle);
        public static double P2Y = P1Y;
        public static double P3Y = P1Y;
        public static double P4Y = P1Y;

        public const double P5Y = 0.0;
        public const double Wdth = 100.0;
        /// <summary>
        /// Found by stepping 60 back from P3 toward P5 along the slope, which gives (80 − 51.96,
        /// 46.19 − 30) = (28.04, 16.19).
        /// </summary>
        public static double P6X = StraightLngth + BladeLngth * (1.0 - Math.Cos(Angle));
        public static double P6Y = P2Y - BladeLngth * Math.Sin(Angle);

        public static double Hght = P1Y - P5Y;

    }

    public class LHSwitchControl
    {
        public const double StraightLngth = 20.0;   // Length on left
        public const double BladeLngth = 60.0;  // Length of blade
        public const double CommonLngth = 20.0; // Length of common line
        public const double P1X = 0.0;
        public const double P1Y = 0.0;
        public const double P2X = StraightLngth;
        public const double P2Y = 0.0;
        public const double P3X = BladeLngth + StraightLngth;
        public const double P3Y = 0.0;
        public const double P4X = CommonLngth + BladeLngth + StraightLngth;
        public const double P4Y = 0.0;
        public const double P5X = 0.0;

        public static double Angle = 30.0 / 180.0 * Math.PI;
        /// <summary>
        /// Mirror of the right-hand layout: the straight points lie on y = 0 and P5 rises to 46.19.
        /// P6 = (28.04, 30.0) lies on the line from P5 to P3.
        /// </summary>
        public static double P5Y = (BladeLngth + CommonLngth) * Math.Tan(Angle);
        public const double Wdth = 100.0;
        public static double P6X = StraightLngth + BladeLngth * (1.0 - Math.Cos(Angle));
        public static double P6Y = BladeLngth * Math.Sin(Angle);

        public static double Hght = P5Y - P1Y;
    }

    public class DSSwitchControl
    {
        public const double Wdth = 100.0;
        public const double BladeLngth = 35.0;

        public const double P1X = 0.0;
        public const double P1Y = 0.0;
        public const double P2X = 0.0 + Wdth;
        public const double P2Y = 0.0;

        public static double Angle = 15.0 / 180.0 * Math.PI;
        /// <summary>
        /// 100 × tan 15° ≈ 26.79. The diagonals P1–P9 and P8–P2 cross at P5 = (50, 13.40).
        /// </summary>
        public static double Hght = Wdth * Math.Tan(Angle);
        /// <summary>
        /// Points 35 from the centre along each diagonal give x = 16.19 or 83.81 and y = 4.34 or
        /// 22.45. P3 and P7 lie on P1–P9, and P4 and P6 lie on P8–P2.
        /// </summary>
        public static double P3X = Wdth / 2 - BladeLngth * Math.Cos(Angle);
        public static double P4X = Wdth / 2 + BladeLngth * Math.Cos(Angle);
        public static double P5X = Wdth / 2;
        public static double P6X = P3X;
        public static double P7X = P4X;
        public static double P8X = 0.0;
        public static double P9X = Wdth;

        public static double P3Y = Hght / 2 - BladeLngth * Math.Sin(Angle);
        public static double P4Y = P3Y;
        public static double P5Y = Hght / 2;
        public static double P6Y = Hght / 2 + BladeLngth * Math.Sin(Angle);
        public static double P7Y = P6Y;
        public static double P8Y = Hght;
        public static double P9Y = P8Y;
    }

    public class W3SwitchControl
    {
        public const double Wdth = 100.0;
        public const double BladeLngth = 35.0;
        public const double P1X = 0.0;
        public const double P1Y = 0.0;

        public static double Angle = 30.0 / 180.0 * Math.PI;
        /// <summary>
        /// Static rather than const, so it must stay above Hght, which reads it.
        /// </summary>
        public static double StraightLength = 15.0; // Length of one of the straight lines
        /// <summary>
        /// 28.87 + 85 × tan 30° ≈ 77.94. This adds the rise up to P3 and the rise from P6 (85,
        /// 28.87) back to P8 at x = 0.
        /// </summary>
        public static double Hght = (Wdth / 2)*Math.Tan(Angle) + (Wdth-StraightLength) * Math.Tan(Angle);
        public static double P2X = Wdth / 2 - BladeLngth * Math.Cos(Angle);
        /// <summary>
        /// Declared before P2Y because P2Y reads it.
        /// </summary>
        public static double P3Y = Wdth / 2 * Math.Tan(Angle);
        /// <summary>
        /// 35 back from P3 toward P1 gives P2 = (19.69, 11.37).
        /// </summary>
        public static double P2Y = P3Y - BladeLngth * Math.Sin(Angle);
        public static double P3X = Wdth / 2;
        public static double P4X = 0.0;
        public static double P4Y = P3Y;
        /// <summary>
        /// P4 to P7 share y = 28.87, at x = 0, 15, 85 and 100.
        /// </summary>
        public static double P5X = StraightLength;
        public static double P5Y = P3Y;
        public static double P6X = Wdth - StraightLength;
        public static double P6Y = P3Y;
        public static double P7X = Wdth;
        public static double P7Y = P3Y;
        public static double P8X = 0.0;
        public static double P8Y = Hght;
        /// <summary>
        /// 35 from P6 toward P8 gives P9 = (54.69, 46.37).
        /// </summary>
        public static double P9X = Wdth - StraightLength - BladeLngth * Math.Cos(Angle);
        public static double P9Y = P3Y + BladeLngth * Math.Sin(Angle);

    }

    public class GradeXingControl
    {
        public const double Wdth = 100.0;

        public const double P1X = 0.0;
        public const double P1Y = 0.0;
        public const double P2X = Wdth;
        public const double P2Y = 0.0;

        public static double Angle = 15.0 / 180.0 * Math.PI;
        /// <summary>
        /// 26.79 high. Diagonals P1–P5 and P4–P2 cross at P3 = (50, 13.40), with no blade points in
        /// between.
        /// </summary>
        public static double Hght = Wdth * Math.Tan(Angle);
        public static double P3X = Wdth / 2;
        public static double P4X = 0.0;
        public static double P5X = Wdth;
        public static double P3Y = Hght / 2;
        public static double P4Y = Hght;
        public static double P5Y = P4Y;
    }
}
