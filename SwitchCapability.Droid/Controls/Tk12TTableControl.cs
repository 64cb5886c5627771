using Android.Content;
using Android.Graphics;
using Android.Views;
using Contract.Model;
using ControlLib.Droid.Controls;
using System;
using System.Linq;

namespace SwitchCapability.Droid.Controls
{
    /// <summary>
    /// Turntable with twelve tracks leaving its pit every 30 degrees, track n at (n - 1) * 30
    /// degrees clockwise from the right, its outer end being attachment n. The bridge lies at the
    /// "Angle" integer attribute, which the states Track1 to Track12 set to 0 to 330.
    /// </summary>
    public class Tk12TTableControl : TrackFeatureControl
    {
        #region Constants
        private const int TrackCount = 12;
        private const double PitRadius = 40;
        private const double TrackLngth = 20; // Length of a track outside the pit
        protected Color _defaultBridgeColor = Color.Green;
        protected float _defaultBridgeWidth = 10;
        #endregion

        private LogicalDeviceIntegerAttributeVM _angleAttribute;

        #region Constructors
        public Tk12TTableControl(Context context) : base(context)
        {
        }
        #endregion

        /// <summary>
        /// A missing or non-integer "Angle" attribute keeps the earlier binding.
        /// </summary>
        protected override void OnAttributesChanged()
        {
            var attr = Attributes.FirstOrDefault(at => at.AttributeName == "Angle");
            if (attr != null && attr is LogicalDeviceIntegerAttributeVM)
            {
                _angleAttribute = attr as LogicalDeviceIntegerAttributeVM;
            }
        }

        public int Angle
        {
            get { return _angleAttribute?.AttributeValue ?? 0; }
        }

        protected override double GetWidth()
        {
            return 2 * (PitRadius + TrackLngth);
        }

        protected override double GetHeight()
        {
            return GetWidth();
        }

        /// <summary>
        /// The point at a distance from the pit centre, in the direction of the angle (clockwise
        /// from the right, as screen y grows downward).
        /// </summary>
        private Point RadialPoint(double degrees, double distance)
        {
            var radians = degrees * Math.PI / 180;
            return FigurePoint(GetWidth() / 2 + distance * Math.Cos(radians), GetHeight() / 2 + distance * Math.Sin(radians));
        }

        protected override Attachment[] Attachments
        {
            get
            {
                return Enumerable.Range(1, TrackCount)
                    .Select(n => new Attachment() { Id = n, Point = RadialPoint((n - 1) * 360.0 / TrackCount, PitRadius + TrackLngth) })
                    .ToArray();
            }
        }

        #region Public Methods
        /// <summary>
        /// The pit rim and the tracks first, then the bridge across the pit on top.
        /// </summary>
        public override void DrawControl(Canvas canvas, bool isEditMode = false, View parent = null)
        {
            var x = MappedLogicalDevice.PositionX;
            var y = MappedLogicalDevice.PositionY;
            Paint paint = new Paint();
            paint.TextAlign = Paint.Align.Center;
            paint.Color = TrackColor;
            paint.StrokeWidth = TrackLineWidth;
            paint.SetStyle(Paint.Style.Stroke);
            canvas.DrawOval(new RectF((float)(x - PitRadius), (float)(y - PitRadius), (float)(x + PitRadius), (float)(y + PitRadius)), paint);
            for (var n = 0; n < TrackCount; n++)
            {
                DrawLine(canvas, RadialPoint(n * 360.0 / TrackCount, PitRadius), RadialPoint(n * 360.0 / TrackCount, PitRadius + TrackLngth), paint);
            }

            paint.Color = _defaultBridgeColor;
            paint.StrokeWidth = _defaultBridgeWidth;
            DrawLine(canvas, RadialPoint(Angle + 180, PitRadius), RadialPoint(Angle, PitRadius), paint);

            paint.SetStyle(Paint.Style.FillAndStroke);
            canvas.DrawText(MappedLogicalDevice.LogicalDeviceName, (float)x, (float)y, paint);
        }

        /// <summary>
        /// Every transition of the turntable's states (Track1 to Track2, ... Track12 to Track1) has
        /// the tap function "Nothing", so a tap turns the bridge on to the next track.
        /// </summary>
        public override string GetActiveTapFunction(Point locationPosition)
        {
            return "Nothing";
        }
        #endregion
    }
}
