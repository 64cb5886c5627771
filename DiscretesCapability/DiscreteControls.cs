/*
 * Holds size constants, in drawing units, for the signal and light shapes drawn in the editor
 * palettes. The two signal classes match in every value except the box height. LightControl works
 * out its lens size and four points from its own static defaults, and these static initializers
 * run in the order they are written.
 */
namespace DiscretesCapability
    {
    /// <summary>
    /// A signal drawn as a stop/proceed 3-way.
    /// </summary>

    public class LightSig3Way
        {

        #region Default Size

        // The default image drawn in the editor palettes.

        public const double DefaultWidth = 20.0;
        public const double DefaultHeight = 80.0;

        public const double PostHght = 40.0;
        public const double PostWdth = 8.0;
        public const double BoxWdth = 10.0; 
        /// <summary>
        /// The three-way box is 60 tall, against 40 for the two-way box.
        /// </summary>
        public const double BoxHght = 60.0; 
        public const double BorderWdth = 2.0;

        public const double LampHght = 20.0;
        public const double LampWdth = 20.0;

        public const double LensWdth = 12.0;
        public const double LensHght = 16.0;

        public const double RimWdth = 15.0;
        public const double RimHght = 20.0;

        #endregion
        }

    public class LightSig2Way
        {

        #region Default Size

        // The default image drawn in the editor palettes.

        public const double DefaultWidth = 20.0;
        public const double DefaultHeight = 80.0;

        public const double PostHght = 40.0;
        public const double PostWdth = 8.0;
        public const double BoxWdth = 10.0;
        public const double BoxHght = 40.0;
        public const double BorderWdth = 2.0;

        public const double LampHght = 20.0;
        public const double LampWdth = 20.0;

        public const double LensWdth = 12.0;
        public const double LensHght = 16.0;

        public const double RimWdth = 15.0;
        public const double RimHght = 20.0;

        #endregion
        }

    public class LightControl
        {
        public LightControl()
            {
            }

        public static double BorderWidth = 2.0;
        public static double DefaultWdth = 20.0;
        public static double DefaultHght = 20.0;
        /// <summary>
        /// The lens is the default width less a border on each side: 20 - 2 * 2 = 16. BorderWidth
        /// and DefaultWdth must stay declared above this line. Assigning them later does not
        /// recompute this value or the points below.
        /// </summary>
        public static double LensWdth = DefaultWdth - 2 * BorderWidth;
        public static double LensHght = DefaultHght - 2 * BorderWidth;
        public static double MinWdth = 10.0;
        public static double MinHght = 10.0;

        /// <summary>
        /// P1 and P2 both sit at x = 10, from the top (y 0) to the bottom (y 20).
        /// </summary>
        public static double P1X = DefaultWdth / 2.0;
        public static double P1Y = 0;
        public static double P2X = P1X;
        public static double P2Y = DefaultHght;
        /// <summary>
        /// P3 is (2 + 16 / 2, 2) = (10, 2), and P4 is (10, 2 + 16) = (10, 18).
        /// </summary>
        public static double P3X = BorderWidth + LensWdth / 2.0;
        public static double P3Y = BorderWidth;
        public static double P4X = P3X;
        public static double P4Y = BorderWidth + LensWdth;
        }       
    }
