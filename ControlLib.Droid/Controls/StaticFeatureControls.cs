using Android.Content;
using Android.Graphics;
using Android.Views;
using Contract.Enum;
using Contract.Miscellaneous;
using Contract.Model;
using System;

namespace ControlLib.Droid.Controls
{
    /// <summary>
    /// Base of the controls that show a StaticFeatureM (no device).
    /// </summary>
    public abstract class StaticFeatureControl : TrackMapItemControl
    {
        protected StaticFeatureControl(Context context) : base(context)
        {
        }

        public StaticFeatureM StaticFeature { get; set; }

        protected override int FeatureId => StaticFeature.FeatureId;
    }

    /// <summary>
    /// A static feature given by two points, copied from the model before every draw. Its
    /// Centroid is their middle. While selected it has a square pad on each point for dragging
    /// that point.
    /// </summary>
    public abstract class TwoPointControl : StaticFeatureControl
    {
        /// <summary>
        /// Width of a touch: a line is hit within half of it, and a pad is a square this wide.
        /// </summary>
        protected const double TouchWidth = 20;
        protected static Paint TrackPaint = new Paint() { Color = Color.Black, StrokeWidth = 8 };

        protected TwoPointControl(Context context) : base(context)
        {
        }

        public double StartX { get; set; }
        public double StartY { get; set; }
        public double EndX { get; set; }
        public double EndY { get; set; }

        protected double Left => Math.Min(StartX, EndX);
        protected double Top => Math.Min(StartY, EndY);
        protected double Right => Math.Max(StartX, EndX);
        protected double Bottom => Math.Max(StartY, EndY);

        protected override PointD Centroid => new PointD((StartX + EndX) / 2, (StartY + EndY) / 2);

        protected override double GetWidth()
        {
            return Right - Left;
        }

        protected override double GetHeight()
        {
            return Bottom - Top;
        }

        /// <summary>
        /// Within half a touch width of the segment from start to end.
        /// </summary>
        public override bool IsInFeature(Point locationPosition, bool isEditMode = false)
        {
            double dx = EndX - StartX, dy = EndY - StartY;
            var lengthSq = dx * dx + dy * dy;
            // The nearest point of the segment, as a fraction of the way from start to end.
            var t = lengthSq == 0 ? 0 : Math.Max(0, Math.Min(1, ((locationPosition.X - StartX) * dx + (locationPosition.Y - StartY) * dy) / lengthSq));
            var nearX = StartX + t * dx - locationPosition.X;
            var nearY = StartY + t * dy - locationPosition.Y;
            return nearX * nearX + nearY * nearY <= TouchWidth * TouchWidth / 4;
        }

        /// <summary>
        /// The start pad is tested first, so it wins where the pads overlap.
        /// </summary>
        public override HandleHit IsInHandlePad(Point locationPosition, bool isEditMode = false)
        {
            if (Selected)
            {
                if (IsInPad(locationPosition, StartX, StartY))
                {
                    return new HandleHit
                    {
                        Handle = Handle.StartPad,
                        HitDelta = new PointD(locationPosition.X - StartX, locationPosition.Y - StartY),
                        Subject = StaticFeature,
                        Control = this,
                    };
                }

                if (IsInPad(locationPosition, EndX, EndY))
                {
                    return new HandleHit
                    {
                        Handle = Handle.EndPad,
                        HitDelta = new PointD(locationPosition.X - EndX, locationPosition.Y - EndY),
                        Subject = StaticFeature,
                        Control = this,
                    };
                }
            }

            return base.IsInHandlePad(locationPosition, isEditMode);
        }

        private static bool IsInPad(Point locationPosition, double x, double y)
        {
            return Math.Abs(locationPosition.X - x) <= TouchWidth / 2 && Math.Abs(locationPosition.Y - y) <= TouchWidth / 2;
        }

        protected override void DrawSelection(Canvas canvas, Paint paint)
        {
            canvas.DrawRect(new RectF((float)(StartX - TouchWidth / 2), (float)(StartY - TouchWidth / 2), (float)(StartX + TouchWidth / 2), (float)(StartY + TouchWidth / 2)), paint);
            canvas.DrawRect(new RectF((float)(EndX - TouchWidth / 2), (float)(EndY - TouchWidth / 2), (float)(EndX + TouchWidth / 2), (float)(EndY + TouchWidth / 2)), paint);
        }

        /// <summary>
        /// Within the box spanned by the two points, for the features drawn as boxes.
        /// </summary>
        protected bool IsInBox(Point locationPosition)
        {
            return locationPosition.X >= Left && locationPosition.X <= Right &&
                   locationPosition.Y >= Top && locationPosition.Y <= Bottom;
        }
    }

    /// <summary>
    /// A straight track from start to end. Its ends are attachments 1 (start) and 2 (end), so
    /// track pieces snap and connect end to end.
    /// </summary>
    public class TrackControl : TwoPointControl
    {
        public TrackControl(Context context) : base(context)
        {
        }

        protected override Attachment[] Attachments => new Attachment[]
        {
            new Attachment() { Id = 1, Point = new Point((int)Math.Round(StartX), (int)Math.Round(StartY)) },
            new Attachment() { Id = 2, Point = new Point((int)Math.Round(EndX), (int)Math.Round(EndY)) },
        };

        public override void DrawControl(Canvas canvas, bool isEditMode = false, View parent = null)
        {
            canvas.DrawLine((float)StartX, (float)StartY, (float)EndX, (float)EndY, TrackPaint);
        }
    }

    /// <summary>
    /// A building: a filled box with the two points at opposite corners.
    /// </summary>
    public class BuildingControl : TwoPointControl
    {
        static Paint BuildingPaint = new Paint() { Color = Color.LightGray };

        public BuildingControl(Context context) : base(context)
        {
        }

        public override bool IsInFeature(Point locationPosition, bool isEditMode = false)
        {
            return IsInBox(locationPosition);
        }

        public override void DrawControl(Canvas canvas, bool isEditMode = false, View parent = null)
        {
            canvas.DrawRect((float)Left, (float)Top, (float)Right, (float)Bottom, BuildingPaint);
        }
    }

    /// <summary>
    /// A bridge drawn over the tracks beneath it: two parapet lines either side of the line from
    /// start to end.
    /// </summary>
    public class OverpassControl : TwoPointControl
    {
        private const double ParapetOffset = 10;
        static Paint ParapetPaint = new Paint() { Color = Color.DarkGray, StrokeWidth = 4 };

        public OverpassControl(Context context) : base(context)
        {
        }

        public override void DrawControl(Canvas canvas, bool isEditMode = false, View parent = null)
        {
            var length = Math.Sqrt(Math.Pow(EndX - StartX, 2.0) + Math.Pow(EndY - StartY, 2.0));
            if (length == 0)
            {
                return;
            }

            // The unit normal of the line, scaled to the parapet offset.
            var offsetX = -(EndY - StartY) / length * ParapetOffset;
            var offsetY = (EndX - StartX) / length * ParapetOffset;
            canvas.DrawLine((float)(StartX + offsetX), (float)(StartY + offsetY), (float)(EndX + offsetX), (float)(EndY + offsetY), ParapetPaint);
            canvas.DrawLine((float)(StartX - offsetX), (float)(StartY - offsetY), (float)(EndX - offsetX), (float)(EndY - offsetY), ParapetPaint);
        }
    }

    /// <summary>
    /// Text in the box spanned by the two points. Typed keys edit the text of the model while the
    /// label is selected.
    /// </summary>
    public class LabelControl : TwoPointControl
    {
        static Paint TextPaint = new Paint() { Color = Color.Black, TextSize = 20, TextAlign = Paint.Align.Left };

        public LabelControl(Context context) : base(context)
        {
        }

        public override bool IsInFeature(Point locationPosition, bool isEditMode = false)
        {
            return IsInBox(locationPosition);
        }

        public override void DrawControl(Canvas canvas, bool isEditMode = false, View parent = null)
        {
            canvas.DrawText(StaticFeature?.Text ?? string.Empty, (float)Left, (float)Centroid.Y, TextPaint);
        }

        /// <summary>
        /// A character key appends its character and BackSpace removes the last one; other keys
        /// change nothing and return false.
        /// </summary>
        public override bool OnKeyPress(KeyboardKey key, bool shiftDown)
        {
            var text = StaticFeature.Text ?? string.Empty;
            if (key == KeyboardKey.BackSpace)
            {
                if (text.Length == 0)
                {
                    return false;
                }

                StaticFeature.Text = text.Substring(0, text.Length - 1);
                return true;
            }

            var character = key.ToChar(shiftDown);
            if (character == null)
            {
                return false;
            }

            StaticFeature.Text = text + character;
            return true;
        }
    }
}
