/*
 * Supplies the left-hand layout of a three-lens signal. Three lenses are stacked in a column left
 * of centre, a post stands right of centre, and a box sits behind the lenses. Each array is built
 * lazily once and cached. All offsets come from the 25 by 100 size set in LightSig3Way and are
 * measured from the device position.
 */
using Android.Content;
using Android.Graphics;
using ControlLib.Droid.Controls;


namespace DiscretesCapability.Droid.Controls
{
    public class LightSig3WayL : LightSig3Way
    {
        private Lens[] _lenses;
        private Post[] _posts;
        private Box[] _boxes;

        public LightSig3WayL(Context context) : base(context) { }

        protected override Lens[] Lenses
        {
            get
            {
                if (_lenses == null)
                {
                    // Every lens is horizontally offset by -25 * 0.5 + 7.5 = -5. Vertically, 50 -
                    // 40 - 50 = -40 for Danger, 50 - 40 - 30 = -20 for Caution and 50 - 40 - 10 =
                    // 0 for Proceed, so the lenses are 20 apart, matching their height. Keep this
                    // index order, because DrawControl sets On by index.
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
                            // The post's centre is at (25 - 10) * 0.5 = 7.5 to the right and 50 -
                            // 20 = 30 below the device position.
                            Color = defaultPostPaint,
                            Height = DiscretesCapability.LightSig3Way.PostHght,
                            Width = DiscretesCapability.LightSig3Way.PostWdth,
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
                            // The box's centre is at (25 - 10 - 7.5) * 0.5 = 3.75 across and 50 -
                            // 40 - 30 = -20 down, which lines up with the Caution lens in the
                            // middle.
                            Color = defaultBoxPaint,
                            Height = DiscretesCapability.LightSig3Way.BoxHght,
                            Width = 17.5,
                            HorizOffset = (GetWidth() - 10 - 7.5) * 0.5,
                            VertOffset = GetHeight() * 0.5 - 40 - 30
                        }
                    };
                }
                return _boxes;
            }
        }
    }
}
