using Android.Content;
using Android.Graphics;
using Android.Views;
using Contract.Enum;
using Contract.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ControlLib.Droid.Controls
{
    /// <summary>
    /// Base of every control drawn on the track map. A subclass draws its figure at absolute
    /// canvas coordinates, unrotated, around its Centroid; this class turns the drawing, the hit
    /// tests and the attachment points by RotationDegrees about the Centroid, so all three agree.
    /// </summary>
    public abstract class TrackMapItemControl
    {
        /// <summary>
        /// Two attachment points connect when their squared distance is within this, the same
        /// range TrackMapControl snaps them together with.
        /// </summary>
        private const double SqConnectRange = 100;
        static Paint SelectPaint = new Paint() { Color = Color.Red, StrokeWidth = 2 };

        static TrackMapItemControl()
        {
            SelectPaint.SetStyle(Paint.Style.Stroke);
        }

        protected TrackMapItemControl(Context context)
        {
        }

        public bool Selected { get; set; }

        public object DeviceTag { get; set; }

        /// <summary>
        /// The reference point: the device position, or the middle of a static feature.
        /// </summary>
        protected abstract PointD Centroid { get; }

        protected virtual double RotationDegrees => 0;

        protected abstract int FeatureId { get; }

        protected abstract double GetWidth();

        protected abstract double GetHeight();

        public Xamarin.Forms.Size Size => new Xamarin.Forms.Size(GetWidth(), GetHeight());

        /// <summary>
        /// Connection points, in the same unrotated canvas coordinates the figure is drawn in.
        /// </summary>
        protected virtual Attachment[] Attachments => new Attachment[0];

        /// <summary>
        /// The attachments where they show on the map: CanvasLocation is absolute and Location is
        /// relative to the Centroid, both with the rotation applied.
        /// </summary>
        public IEnumerable<AttachmentPoint> AttachmentPoints
        {
            get
            {
                var centroid = Centroid;
                return Attachments.Select(a =>
                {
                    var canvasLocation = Turn(a.Point.X, a.Point.Y, centroid, RotationDegrees);
                    return new AttachmentPoint
                    {
                        LogicalDeviceTypeAttachmentId = a.Id,
                        Location = new PointD(canvasLocation.X - centroid.X, canvasLocation.Y - centroid.Y),
                        CanvasLocation = canvasLocation
                    };
                }).ToArray();
            }
        }

        /// <summary>
        /// One connection for each pair of attachment points, one here and one on the other
        /// control, that lie within snap range of each other. This control is the source.
        /// </summary>
        public IEnumerable<FeatureConnectM> ConnectsWith(TrackMapItemControl other)
        {
            var otherPoints = other.AttachmentPoints.ToArray();
            return AttachmentPoints.SelectMany(ap => otherPoints
                .Where(op => Math.Pow(ap.CanvasLocation.X - op.CanvasLocation.X, 2.0) +
                             Math.Pow(ap.CanvasLocation.Y - op.CanvasLocation.Y, 2.0) <= SqConnectRange)
                .Select(op => new FeatureConnectM
                {
                    SourceFeatureId = FeatureId,
                    DestFeatureId = other.FeatureId,
                    SourceLogicalDeviceTypeAttachmentId = ap.LogicalDeviceTypeAttachmentId,
                    DestLogicalDeviceTypeAttachmentId = op.LogicalDeviceTypeAttachmentId
                })).ToList();
        }

        /// <summary>
        /// Turns the canvas by RotationDegrees about the Centroid, lets the subclass draw, and
        /// outlines the control while it is selected.
        /// </summary>
        public void Draw(Canvas canvas, bool isEditMode, View parent)
        {
            var centroid = Centroid;
            canvas.Save();
            canvas.Translate((float)centroid.X, (float)centroid.Y);
            canvas.Rotate((float)RotationDegrees);
            canvas.Translate(-(float)centroid.X, -(float)centroid.Y);
            DrawControl(canvas, isEditMode, parent);
            if (Selected)
            {
                DrawSelection(canvas, SelectPaint);
            }
            canvas.Restore();
        }

        public virtual void DrawControl(Canvas canvas, bool isEditMode = false, View parent = null)
        {
        }

        protected virtual void DrawSelection(Canvas canvas, Paint paint)
        {
            var centroid = Centroid;
            canvas.DrawRect((float)(centroid.X - GetWidth() / 2), (float)(centroid.Y - GetHeight() / 2),
                (float)(centroid.X + GetWidth() / 2), (float)(centroid.Y + GetHeight() / 2), paint);
        }

        /// <summary>
        /// True when the point, turned back by the rotation, lies in the GetWidth by GetHeight box
        /// around the Centroid, edges included.
        /// </summary>
        public virtual bool IsInFeature(Point locationPosition, bool isEditMode = false)
        {
            var centroid = Centroid;
            var figurePoint = Turn(locationPosition.X, locationPosition.Y, centroid, -RotationDegrees);
            return Math.Abs(figurePoint.X - centroid.X) <= GetWidth() / 2 &&
                   Math.Abs(figurePoint.Y - centroid.Y) <= GetHeight() / 2;
        }

        /// <summary>
        /// Never null: no pad hit is Handle.None.
        /// </summary>
        public virtual HandleHit IsInHandlePad(Point locationPosition, bool isEditMode = false)
        {
            return new HandleHit { Handle = Handle.None, HitDelta = new PointD(0, 0), Control = this };
        }

        public virtual void SetHandleLocation(Handle handle, double newX, double newY)
        {
        }

        /// <summary>
        /// An empty string means the tap does nothing.
        /// </summary>
        public virtual string GetActiveTapFunction(Point locationPosition)
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns true when the key changed the model.
        /// </summary>
        public virtual bool OnKeyPress(KeyboardKey key, bool shiftDown)
        {
            return false;
        }

        public virtual void OnLongPressed()
        {
        }

        /// <summary>
        /// Turns (x, y) about a point; positive degrees turn clockwise on screen, as Canvas.Rotate
        /// does.
        /// </summary>
        protected static PointD Turn(double x, double y, PointD about, double degrees)
        {
            var radians = degrees * Math.PI / 180;
            var dx = x - about.X;
            var dy = y - about.Y;
            return new PointD(about.X + dx * Math.Cos(radians) - dy * Math.Sin(radians),
                about.Y + dx * Math.Sin(radians) + dy * Math.Cos(radians));
        }
    }

    public class PointD
    {
        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>
    /// A grabbed handle. Subject is the model the handle changes: the StaticFeatureM for start and
    /// end pads, the MappedLogicalDeviceVM for size pads. HitDelta is the touch minus the pad
    /// point.
    /// </summary>
    public class HandleHit
    {
        public Handle Handle { get; set; }
        public PointD HitDelta { get; set; }
        public object Subject { get; set; }
        public TrackMapItemControl Control { get; set; }
    }

    /// <summary>
    /// A connection point as a control declares it: Id is the LogicalDeviceTypeAttachmentId.
    /// </summary>
    public class Attachment
    {
        public int Id { get; set; }
        public Point Point { get; set; }
    }

    public class AttachmentPoint
    {
        public int LogicalDeviceTypeAttachmentId { get; set; }
        public PointD Location { get; set; }
        public PointD CanvasLocation { get; set; }
    }
}
