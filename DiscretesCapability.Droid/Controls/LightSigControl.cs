/*
 * Defines the part shapes and shared paints for the signal controls, and draws the posts and
 * boxes. At each draw, every post and then every box is filled as a rectangle centred on the
 * mapped device's position plus its offsets. The base drawing is called after that, so the posts
 * and boxes lie beneath whatever it draws. Subclasses supply the three part arrays and choose
 * which lens paint each index uses when on.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace DiscretesCapability.Droid.Controls
{
    /// <summary>
    /// A post's centre lies HorizOffset and VertOffset from the device position, and its Width and
    /// Height extend equally on both sides of that centre.
    /// </summary>
    public class Post
    {
        public Paint Color { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public double HorizOffset { get; set; }
        public double VertOffset { get; set; }
    }

    /// <summary>
    /// A box uses the same centre-plus-size convention as a post.
    /// </summary>
    public class Box
    {
        public Paint Color { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public double HorizOffset { get; set; }
        public double VertOffset { get; set; }
    }

    public abstract class LightSigControl : LightSetControl
    {
        #region Colors
        protected static Color defaultLensDangerColor = Color.Red;
        protected static Color defaultLensCautionColor = Color.Yellow;
        protected static Color defaultLensProceedColor = Color.Green;
        protected static Color defaultLensOffColor = Color.Black;
        protected static Color defaultLensRimColor = Color.Black;
        protected static Color defaultPostColor = Color.Brown;
        protected static Color defaultBoxColor = Color.Gray;

        /// <summary>
        /// These static paints are shared by every signal instance, so changing one at run time
        /// changes all signals.
        /// </summary>
        protected static Paint defaultLensDangerPaint = new Paint { Color = defaultLensDangerColor, StrokeWidth = 0.0f };
        protected static Paint defaultLensCautionPaint = new Paint { Color = defaultLensCautionColor, StrokeWidth = 0.0f };
        protected static Paint defaultLensProceedPaint = new Paint { Color = defaultLensProceedColor, StrokeWidth = 0.0f };
        protected static Paint defaultLensOffPaint = new Paint { Color = defaultLensOffColor, StrokeWidth = 0.0f };
        protected static Paint defaultLensRimPaint = new Paint { Color = defaultLensRimColor, StrokeWidth = 2.0f };
        protected static Paint defaultPostPaint = new Paint { Color = defaultPostColor, StrokeWidth = 0.0f };
        protected static Paint defaultBoxPaint = new Paint { Color = defaultBoxColor, StrokeWidth = 0.0f };

        #endregion
        protected abstract Post[] Posts { get; }
        protected abstract Box[] Boxes { get; }

        static LightSigControl()
        {
            // Only the rim paint draws as an outline; the others keep the default fill style.
            defaultLensRimPaint.SetStyle(Paint.Style.Stroke);
        }

        public LightSigControl(Context context) : base(context) { }

        public override void DrawControl(Canvas canvas, bool isEditMode = false, View parent = null)
        {
            // Every part is placed relative to the mapped device's position, so
            // MappedLogicalDevice must be set before any draw.
            var x1 = MappedLogicalDevice.PositionX;
            var y1 = MappedLogicalDevice.PositionY;
            foreach (var post in Posts)
            {
                // The centre and size are converted to edges. For example, a post of width 10 at
                // offset 7.5 with x1 = 100 spans 97.5 to 107.5.
                var rect = new RectF((float)(x1 + post.HorizOffset - post.Width / 2), (float)(y1 + post.VertOffset - post.Height / 2), (float)(x1 + post.HorizOffset + post.Width / 2), (float)(y1 + post.VertOffset + post.Height / 2));
                canvas.DrawRect(rect, post.Color);
            }
            // Boxes are drawn after the posts, so where the two overlap, the box covers the post.
            foreach (var box in Boxes)
            {
                var rect = new RectF((float)(x1 + box.HorizOffset - box.Width / 2), (float)(y1 + box.VertOffset - box.Height / 2), (float)(x1 + box.HorizOffset + box.Width / 2), (float)(y1 + box.VertOffset + box.Height / 2));
                canvas.DrawRect(rect, box.Color);
            }

            // isEditMode and parent are not forwarded, so the base drawing receives its default
            // values.
            base.DrawControl(canvas);
        }

        /// <summary>
        /// The signals' transitions step the aspects under "Throw".
        /// </summary>
        public override string GetActiveTapFunction(Point locationPosition)
        {
            // The tap location is never examined, so every tap anywhere on a signal returns this
            // one name.
            return "Throw";
        }
    }
}
