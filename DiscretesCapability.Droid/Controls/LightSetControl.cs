/*
 * Draws a light as oval lenses placed around the mapped device's position, each filled with its on
 * or off paint and then overlaid with its rim paint. Subclasses supply the lenses, and taps
 * resolve to the lens function wherever they land.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using ControlLib.Droid.Controls;

namespace DiscretesCapability.Droid.Controls
{
    public abstract class LightSetControl : ActiveFeatureControl
    {
        /// <summary>
        /// Lenses are drawn in array order, so a later lens paints over an earlier one where they
        /// overlap.
        /// </summary>
        protected abstract Lens[] Lenses { get; }

        public LightSetControl(Context context) : base(context)
        {
        }

        public override void DrawControl(Canvas canvas, bool isEditMode = false, View parent = null)
        {
            var posX = MappedLogicalDevice.PositionX;
            var posY = MappedLogicalDevice.PositionY;
            
            foreach (var lens in Lenses)
            {
                var lensPaint = lens.On ? lens.OnColor : lens.OffColor;
                // The oval is centred on the device position plus the lens offset; with posX 100,
                // HorizOffset 10 and HorizDiameter 20, Left is 100 and Right is 120.
                var ovalRect = new RectF
                {
                    Left = (float)(posX + lens.HorizOffset - lens.HorizDiameter / 2),
                    Top = (float)(posY + lens.VertOffset - lens.VertDiameter / 2),
                    Right = (float)(posX + lens.HorizOffset + lens.HorizDiameter / 2),
                    Bottom = (float)(posY + lens.VertOffset + lens.VertDiameter / 2),
                };
                canvas.DrawOval(ovalRect, lensPaint);

                ovalRect = new RectF
                {
                    Left = (float)(posX + lens.HorizOffset - lens.RimHorizDiameter / 2),
                    Top = (float)(posY + lens.VertOffset - lens.RimVertDiameter / 2),
                    Right = (float)(posX + lens.HorizOffset + lens.RimHorizDiameter / 2),
                    Bottom = (float)(posY + lens.VertOffset + lens.RimVertDiameter / 2),
                };
                // The rim is drawn after the fill, so it sits on top of it.
                canvas.DrawOval(ovalRect, lens.RimColor);
            }
        }

        /// <summary>
        /// The tap location is ignored, so every tap selects "Lens", the light's tap function.
        /// </summary>
        public override string GetActiveTapFunction(Point locationPosition)
        {
            return "Lens";
        }
    }
}
