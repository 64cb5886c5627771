/*
 * Supplies the right-hand layout of a two-lens signal, the mirror of the left layout. The lens
 * column sits right of centre and the post left of centre, with each horizontal offset negated.
 * The arrays are built lazily once and cached. All offsets come from the 25 by 80 size set in
 * LightSig2Way and are measured from the device position.
 */
using Android.Content;
using Android.Graphics;
using ControlLib.Droid.Controls;


namespace DiscretesCapability.Droid.Controls
{
    public class LightSig2WayR : LightSig2Way
    {
        private Lens[] _lenses;
        private Post[] _posts;
        private Box[] _boxes;

        public LightSig2WayR(Context context)  : base(context) { }

        protected override Lens[] Lenses
        {
            get
            {
                if (_lenses == null)
                {
                    // Each lens is horizontally offset by 25 * 0.5 - 7.5 = 5, which is +5 instead
                    // of the left layout's -5. Vertically, Danger sits at 40 - 40 - 30 = -30 above
                    // Proceed at -10. Index order matters, because DrawControl assigns Danger to
                    // lens 0 and Proceed to lens 1.
                    _lenses = new[]
                    {
                        new Lens
                        {
                            OnColor = defaultLensDangerPaint,
                            OffColor = defaultLensOffPaint,
                            RimColor = defaultLensRimPaint,
                            VertDiameter = 20,
                            HorizDiameter = 15,
                            HorizOffset = GetWidth() * 0.5 - 7.5,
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
                            HorizOffset = GetWidth() * 0.5 - 7.5,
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
                            // The post's centre is at -(25 - 10) * 0.5 = -7.5, that is 7.5 to the
                            // left, and 40 - 20 = 20 below the device position.
                            Color = defaultPostPaint,
                            Height = DiscretesCapability.LightSig2Way.PostHght,
                            Width = DiscretesCapability.LightSig2Way.PostWdth,
                            HorizOffset = -(GetWidth() - 10) * 0.5,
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
                            // The box's centre is at -(25 - 10 - 7.5) * 0.5 = -3.75 across and -20
                            // down, midway between the lens centres at -30 and -10. With a width
                            // of 17.5 it spans -12.5 to 5.
                            Color = defaultBoxPaint,
                            Height = DiscretesCapability.LightSig2Way.BoxHght,
                            Width = 17.5,
                            HorizOffset = -(GetWidth() - 10 - 7.5) * 0.5,
                            VertOffset = GetHeight() * 0.5 - 40 - 20
                        }
                    };
                }
                return _boxes;
            }
        }
    }
}
