/*
 * Supplies the right-hand layout of a three-lens signal, the mirror of the left layout. The lens
 * column sits right of centre and the post left of centre, with each horizontal offset negated.
 * The arrays are built lazily once and cached. All offsets come from the 25 by 100 size set in
 * LightSig3Way and are measured from the device position.
 */
using Android.Content;
using Android.Graphics;
using ControlLib.Droid.Controls;


namespace DiscretesCapability.Droid.Controls
{
    public class LightSig3WayR : LightSig3Way
    {
        private Lens[] _lenses;
        private Post[] _posts;
        private Box[] _boxes;

        public LightSig3WayR(Context context)  : base(context) { }

        protected override Lens[] Lenses
        {
            get
            {
                if (_lenses == null)
                {
                    // Every lens is horizontally offset by 25 * 0.5 - 7.5 = 5. Vertically, Danger
                    // is at -40, Caution at -20 and Proceed at 0, each 20 apart. The order must
                    // stay Danger, Caution, Proceed, because DrawControl assigns the flags to
                    // indexes 0, 1 and 2.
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
                            VertOffset = GetHeight() * 0.5 - 40 - 50,
                            RimVertDiameter = 20,
                            RimHorizDiameter = 15,
                            On = false
                        },
                        new Lens
                        {
                            OnColor = defaultLensCautionPaint,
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
                            // left, and 50 - 20 = 30 below the device position.
                            Color = defaultPostPaint,
                            Height = DiscretesCapability.LightSig3Way.PostHght,
                            Width = DiscretesCapability.LightSig3Way.PostWdth,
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
                            // The box's centre is at -(25 - 10 - 7.5) * 0.5 = -3.75 across and 50
                            // - 40 - 30 = -20 down, which lines up with the middle Caution lens.
                            Color = defaultBoxPaint,
                            Height = DiscretesCapability.LightSig3Way.BoxHght,
                            Width = 17.5,
                            HorizOffset = -(GetWidth() - 10 - 7.5) * 0.5,
                            VertOffset = GetHeight() * 0.5 - 40 - 30
                        }
                    };
                }
                return _boxes;
            }
        }
    }
}
