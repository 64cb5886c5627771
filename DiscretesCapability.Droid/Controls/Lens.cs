/*
 * Holds one lens's paints, on/off state, diameters and offset from the device position. The light
 * and signal controls build arrays of these and set On before each draw.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace DiscretesCapability.Droid.Controls
{
    public class Lens
    {
        public bool On { get; set; }
        public Paint OnColor { get; set; }
        public Paint OffColor { get; set; }
        public Paint RimColor { get; set; }
        public double VertDiameter { get; set; }
        public double HorizDiameter { get; set; }
        public double HorizOffset { get; set; }
        public double VertOffset { get; set; }
        public double RimVertDiameter { get; set; }
        public double RimHorizDiameter { get; set; }
    }
}
