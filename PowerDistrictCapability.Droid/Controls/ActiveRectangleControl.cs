/*
 * Draws a rectangular outline around a control's centroid and lets the user resize it through four
 * square handles at the edge midpoints. The box size is a 200 by 100 base scaled by the mapped
 * device's ExpansionX and ExpansionY, recomputed in OnMappedLogicalDeviceChanged. All edges,
 * handle points and handle squares are derived from that size and Centroid on every read.
 * IsInHandlePad turns a touch into a HandleHit naming the handle, and IsInFeature adds the handle
 * squares to the base hit test. SetHandleLocation writes a drag back to the device model as new
 * expansion and position values, and DrawControl outlines the box, adding the handles only while
 * the control is selected.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using Contract.Model;
using ControlLib.Droid.Controls;

namespace PowerDistrictCapability.Droid.Controls
{
    /// <summary>
    /// Base class for data displays drawn as rectangles (boxes)
    /// which is based on ActiveFeatureControl, providing the handles for the rectangle
    /// </summary>
    public class ActiveRectangleControl : ActiveFeatureControl
    {
        /// <summary>
        /// Geometry starts at the 200 by 100 base size until OnMappedLogicalDeviceChanged rescales
        /// it from the device.
        /// </summary>
        public ActiveRectangleControl(Context context)
            : base(context)
        {
        }
        
        #region public

        /// <summary>
        /// Return TRUE iff the given screen Point is in the features area,
        /// which for a rectangle includes the interior as well as its handles
        /// </summary>
        public override bool IsInFeature(Point locationPosition, bool isEditMode = false)
        {
            // A point inside a handle square counts even when it lies outside the box, because
            // each handle square reaches 25 units past its edge.
            return base.IsInFeature(locationPosition, isEditMode) || IsInHandlePad(locationPosition).Handle != 0;
        }

        /// <summary>
        /// For the requested handle on this rectangular control, change the
        /// device's model in response to the handle's requested new position.
        /// </summary>
        public override void SetHandleLocation(Handle handle, double newX, double newY)
        {
            // Each case measures the drag from the current handle point and converts it to a
            // change of expansion relative to the 200 or 100 base. It then shifts the model
            // position by half the drag, which is the centre shift that keeps the opposite edge in
            // place when the size changes by the full drag. Example for the left handle with
            // ExpansionX 1 and the handle at x 100: dragging to x 80 gives dx -20 and scale -0.1,
            // so ExpansionX becomes 1.1 (width 220) and PositionX moves by -10.
            double dx, scale;

            // Handles other than the four size pads fall through and leave the model unchanged.
            switch (handle)
            {
                // The left edge moves opposite to the width, so the scale is subtracted: dragging
                // left gives a negative dx and widens the box.
                case Handle.LeftSizePad:
                    dx = newX - LeftHandlePos.X;
                    scale = dx / _defaultWdth;
                    MappedLogicalDevice.ExpansionX -= scale;
                    MappedLogicalDevice.PositionX += dx / 2;
                    break;
                // Screen y grows downward, so dx is handle y minus new y, which makes an upward
                // drag positive and grows the height; the centre then moves up by half of it.
                case Handle.TopSizePad:
                    dx = TopHandlePos.Y - newY;
                    scale = dx / _defaultHght;
                    MappedLogicalDevice.ExpansionY += scale;
                    MappedLogicalDevice.PositionY -= dx / 2;
                    break;
                case Handle.RightSizePad:
                    dx = newX - RightHandlePos.X;
                    scale = dx / _defaultWdth;
                    MappedLogicalDevice.ExpansionX += scale;
                    MappedLogicalDevice.PositionX += dx / 2;
                    break;
                // Dragging down makes dx positive, increasing the height and moving the centre
                // down by half the drag.
                case Handle.BottomSizePad:
                    dx = newY - BottomHandlePos.Y;
                    scale = dx / _defaultHght;
                    MappedLogicalDevice.ExpansionY += scale;
                    MappedLogicalDevice.PositionY += dx / 2;
                    break;
            }
        }

        #endregion

        #region private
        /// <summary>
        /// unit-size rectangle display default
        /// </summary>
        static private double _defaultWdth = 200;
        /// <summary>
        /// These are the sizes at expansion 1. SetHandleLocation divides by them and
        /// OnMappedLogicalDeviceChanged multiplies by them, so changing them rescales every box.
        /// </summary>
        static private double _defaultHght = 100;
        /// <summary>
        /// rectangle minimum, so no display is lost
        /// </summary>
        static private double MinWdth = 100;
        static private double MinHght = 50;

        #region color

        /// <summary>
        /// Colours are read once, when each paint is first created, so later changes to these
        /// fields do not reach a paint that already exists.
        /// </summary>
        private Android.Graphics.Color _defaultTextColor = Android.Graphics.Color.Yellow;
        private Android.Graphics.Color _defaultBorderColor = Android.Graphics.Color.Red;
        private Android.Graphics.Color _defaultHandleColor = Android.Graphics.Color.Red;

        #endregion

        #region public computed

        protected Android.Graphics.Color TextColor { get { return _defaultTextColor; } }
        protected Android.Graphics.Color BorderColor { get { return _defaultBorderColor; } }
        protected Android.Graphics.Color HandleColor { get { return _defaultHandleColor; } }

        protected double BorderWidth { get { return _defaultBorderWidth; } }

        /// <summary>
        /// Each paint is built on first use and cached in its backing field, so every draw reuses
        /// the same object.
        /// </summary>
        protected Android.Graphics.Paint TextPaint
        {
            get
            {
                if (_textPaint == null)
                {
                    _textPaint = new Android.Graphics.Paint 
                    {
                        Color = TextColor,
                        TextSize = 20,
                    };

                }

                return _textPaint;
            }
        }

        protected Android.Graphics.Paint BorderPaint
        {
            get
            {
                if (_borderPaint == null)
                {
                    _borderPaint = new Android.Graphics.Paint 
                    {
                        Color = BorderColor,
                        StrokeWidth = (float)BorderWidth,
                    };

                    // Stroke style makes DrawRect outline the box instead of filling it, so
                    // anything drawn inside stays visible.
                    _borderPaint.SetStyle(Paint.Style.Stroke);
                }

                return _borderPaint;
            }
        }

        protected Android.Graphics.Paint HandlePaint
        {
            get
            {
                if (_handlePaint == null)
                {
                    _handlePaint = new Android.Graphics.Paint 
                    {
                        Color = HandleColor,
                        StrokeWidth = (float)BorderWidth,
                    };

                    // The handles use the same outline style and stroke width as the border.
                    _handlePaint.SetStyle(Paint.Style.Stroke);
                }

                return _handlePaint;
            }
        }

        /// <summary>
        /// Returns the cached size set in OnMappedLogicalDeviceChanged, not a value read live from
        /// the device.
        /// </summary>
        protected override double GetWidth()
        {
            return _width;
        }

        protected override double GetHeight()
        {
            return _height;
        }

        #endregion


        private double _defaultBorderWidth = 2;
        /// <summary>
        /// Handle squares are 50 by 50 and centred on each edge midpoint, so half of each lies
        /// outside the box.
        /// </summary>
        private double _defaultHandleWidth = 50;
        private double _defaultHandleHeight = 50;

        /// <summary>
        /// Instance fields may start from the static defaults because static initializers run
        /// before any instance is built.
        /// </summary>
        private double _width = _defaultWdth;
        private double _height = _defaultHght;

        private Android.Graphics.Paint _textPaint;
        private Android.Graphics.Paint _borderPaint;
        private Android.Graphics.Paint _handlePaint;

        #region handle positions

        /// <summary>
        /// convenience locations around the center for rectangular features
        /// </summary>
        protected double Left { get { return this.Centroid.X - GetWidth() / 2; } }
        /// <summary>
        /// Edges are recomputed on every read from Centroid and the cached size, so moving the
        /// centroid moves the box and all handles without further updates.
        /// </summary>
        protected double Right { get { return this.Centroid.X + GetWidth() / 2; } }
        protected double Top { get { return this.Centroid.Y - GetHeight() / 2; } }
        protected double Bottom { get { return this.Centroid.Y + GetHeight() / 2; } }

        /// <summary>
        /// handle positions around the control feature
        /// </summary>
        protected PointF LeftHandlePos { get { return new PointF((float)this.Left, (float)this.Centroid.Y); } }
        /// <summary>
        /// Handle points are the midpoints of the four edges. SetHandleLocation measures drags from
        /// them, and IsInHandlePad measures HitDelta from them.
        /// </summary>
        protected PointF RightHandlePos { get { return new PointF((float)this.Right, (float)this.Centroid.Y); } }
        protected PointF TopHandlePos { get { return new PointF((float)this.Centroid.X, (float)this.Top); } }
        protected PointF BottomHandlePos { get { return new PointF((float)this.Centroid.X, (float)this.Bottom); } }

        /// <summary>
        /// handle rectangles around the control feature
        /// </summary>
        protected RectF LeftHandleRect { get { return new RectF(
            (float)(this.Left - _defaultHandleWidth / 2), (float)(this.Centroid.Y - _defaultHandleHeight / 2),
            (float)(this.Left + _defaultHandleWidth / 2), (float)(this.Centroid.Y + _defaultHandleHeight / 2)); } }
        /// <summary>
        /// Example with Centroid (300, 200) and the base 200 by 100 size: Right is 400, so the
        /// right handle square spans x 375 to 425 and y 175 to 225.
        /// </summary>
        protected RectF RightHandleRect { get { return new RectF(
            (float)(this.Right - _defaultHandleWidth / 2), (float)(this.Centroid.Y - _defaultHandleHeight / 2),
            (float)(this.Right + _defaultHandleWidth / 2), (float)(this.Centroid.Y + _defaultHandleHeight / 2)); } }
        protected RectF TopHandleRect { get { return new RectF(
            (float)(this.Centroid.X - _defaultHandleWidth / 2), (float)(this.Top - _defaultHandleHeight / 2),
            (float)(this.Centroid.X + _defaultHandleWidth / 2), (float)(this.Top + _defaultHandleHeight / 2)); } }
        protected RectF BottomHandleRect { get { return new RectF(
            (float)(this.Centroid.X - _defaultHandleWidth / 2), (float)(this.Bottom - _defaultHandleHeight / 2),
            (float)(this.Centroid.X + _defaultHandleWidth / 2), (float)(this.Bottom + _defaultHandleHeight / 2)); } }

        #endregion
        #region private

        /// <summary>
        /// special feature for rectangles, since the rectangle has a specific feature type
        /// </summary>
        /// <returns></returns>
        protected override void OnMappedLogicalDeviceChanged()
        {
            // Base handling runs first, and then the size is rescaled. Example: ExpansionX 1.5 and
            // ExpansionY 0.8 give a 300 by 80 box.
            base.OnMappedLogicalDeviceChanged();
            _width = _defaultWdth * MappedLogicalDevice.ExpansionX;
            _height = _defaultHght * MappedLogicalDevice.ExpansionY;
        }
        #endregion

        #endregion
        #region specific needed 

        /// <summary>
        /// base capability to have the handles on a rectangle drawn
        /// </summary>
        /// <returns></returns>
        public override HandleHit IsInHandlePad(Point locationPosition, bool isEditMode = false)
        {
            // Handles are tested in the order left, top, right, bottom. On a box smaller than 100
            // by 100, neighbouring squares overlap and the first match wins. HitDelta is the
            // touch's offset from that handle's edge midpoint.
            if (LeftHandleRect.Contains((float)locationPosition.X, (float)locationPosition.Y))
            {
                return new HandleHit 
                {
                    Handle = Handle.LeftSizePad,
                    HitDelta = new PointD(locationPosition.X - LeftHandlePos.X, locationPosition.Y - LeftHandlePos.Y),
                    Subject = this.MappedLogicalDevice,
                    Control = this,
                };
            }
            else if (TopHandleRect.Contains((float)locationPosition.X, (float)locationPosition.Y))
            {
                return new HandleHit 
                {
                    Handle = Handle.TopSizePad,
                    HitDelta = new PointD(locationPosition.X - TopHandlePos.X, locationPosition.Y - TopHandlePos.Y),
                    Subject = this.MappedLogicalDevice,
                    Control = this,
                };

            }
            else if (RightHandleRect.Contains((float)locationPosition.X, (float)locationPosition.Y))
            {
                return new HandleHit 
                {
                    Handle = Handle.RightSizePad,
                    HitDelta = new PointD(locationPosition.X - RightHandlePos.X, locationPosition.Y - RightHandlePos.Y),
                    Subject = this.MappedLogicalDevice,
                    Control = this,
                };

            }
            else if (BottomHandleRect.Contains((float)locationPosition.X, (float)locationPosition.Y))
            {
                return new HandleHit 
                {
                    Handle = Handle.BottomSizePad,
                    HitDelta = new PointD(locationPosition.X - BottomHandlePos.X, locationPosition.Y - BottomHandlePos.Y),
                    Subject = this.MappedLogicalDevice,
                    Control = this,
                };

            }

            // A touch outside all four squares gets the base class result.
            return base.IsInHandlePad(locationPosition, isEditMode);
        }

        /// <summary>
        /// Some minimal activity, such as apparacance of the border and the handles when selected,
        /// a rectangular shape
        /// </summary>

        public override void DrawControl(Canvas canvas, bool isEditMode = false, View parent = null)
        {
            // The outline is drawn on every call, whether or not the control is selected.
            canvas.DrawRect((float)Left, (float)Top, (float)Right, (float)Bottom, BorderPaint);

            // if selected, draw the 4 handles
            if (Selected)
            {
                canvas.DrawRect(LeftHandleRect, HandlePaint);
                canvas.DrawRect(TopHandleRect, HandlePaint);
                canvas.DrawRect(RightHandleRect, HandlePaint);
                canvas.DrawRect(BottomHandleRect, HandlePaint);
            }
        }

        #endregion
    }
}
