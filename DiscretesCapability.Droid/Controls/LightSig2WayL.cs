/*
 * Supplies the left-hand layout of a two-lens signal. Two lenses are stacked in a column left of
 * centre, a post stands right of centre, and a box sits behind the lenses. Each array is built
 * lazily once and cached. All offsets come from the 25 by 80 size set in LightSig2Way and are
 * measured from the device position.
 */
using Android.Content;
using Android.Graphics;
using ControlLib.Droid.Controls;


namespace DiscretesCapability.Droid.Controls
{
    public class LightSig2WayL : LightSig2Way
    {
        private Lens[] _lenses;
        private Post[] _posts;
        private Box[] _boxes;

        public LightSig2WayL(Context context) : base(context) { }

        protected override Lens[] Lenses
        {
            get
            {
                if (_lenses == null)
                {
                    // Each lens is horizontally offset by -25 * 0.5 + 7.5 = -5. Vertically, 40 -
                    // 40 - 30 = -30 places Danger above Proceed at 40 - 40 - 10 = -10, and the 20
                    // gap between them matches the lens height of 20. Keep Danger at index 0 and
                    // Proceed at index 1, because DrawControl sets On by index.
                    _lenses = new[]
                    {
                        new Lens
                        {
                            OnColor = defaultLensDangerPaint,
                            OffColor = defaultLensOffPaint,
                            RimColor = defaultLensRimPaint,
                            VertDiameter = 20,
                            HorizDiameter = 15,
                            HorizOffset = -GetWidth() * 0.5 + 7.5,
                            VertOffset = GetHeight() * 0.5 - 40 - 30,
                            RimVertDiameter = 20,
                            RimHorizDiameter = 15,
                            On = false
                        },

                        new Lens
                        {
                            OnColor = defaultLensProceedPaint,
                            OffColor = defaultLensOffPaint,
                            RimColor = defaultLensRimPaint,
                            VertDiameter = 20,
                            HorizDiameter = 15,
                            HorizOffset = -GetWidth() * 0.5 + 7.5,
                            VertOffset = GetHeight() * 0.5 - 40 - 10,
                            RimVertDiameter = 20,
                            RimHorizDiameter = 15,
                            On = false
                        }
                    };
                }
                return _lenses;
            }
        }

        protected override Post[] Posts
        {
            get
            {
                if (_posts == null)
                {
                    _posts = new[]
                    {
                        new Post
                        {
                            // The post's centre is at (25 - 10) * 0.5 = 7.5 to the right and 40 -
                            // 20 = 20 below the device position.
                            Color = defaultPostPaint,
                            Height = DiscretesCapability.LightSig2Way.PostHght,
                            Width = DiscretesCapability.LightSig2Way.PostWdth,
                            HorizOffset = (GetWidth() - 10) * 0.5,
                            VertOffset = GetHeight() * 0.5 - 20
                        }
                    };
                }
                return _posts;
            }
        }

        protected override Box[] Boxes
        {
            get
            {
                if (_boxes == null)
                {
                    _boxes = new[]
                    {
                        new Box
                        {
                            // The box's centre is at (25 - 10 - 7.5) * 0.5 = 3.75 across and 40 -
                            // 40 - 20 = -20 down, which is midway between the two lens centres at
                            // -30 and -10. With a width of 17.5 it spans -5 to 12.5.
                            Color = defaultBoxPaint,
                            Height = DiscretesCapability.LightSig2Way.BoxHght,
                            Width = 17.5,
                            HorizOffset = (GetWidth() - 10 - 7.5) * 0.5,
                            VertOffset = GetHeight() * 0.5 - 40 - 20
                        }
                    };
                }
                return _boxes;
            }
        }
    }
}
