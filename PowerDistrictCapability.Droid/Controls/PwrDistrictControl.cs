/*
 * Draws a power district box. On top of the rectangular outline it shows a direction symbol chosen
 * by Up, a presence lamp lit by Presence, a current reading with an A suffix, and the device name.
 * OnAttributesChanged finds the device attributes named Up, Presence and Current and binds them,
 * each binding copying its value into the matching property when it differs; a later Attributes
 * property change re-reads the bound values. Setting Current reformats CurrentText, which
 * DrawControl prints. The symbol and lamp shapes are built once, centred on the origin, and each
 * draw copies them and moves them to fixed offsets from the box's top-left corner, where
 * GetActiveTapFunction also tests taps.
 */
using System;
using System.Linq;

using Android.Content;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using System.ComponentModel;
using Contract.Model;
using Android.Locations;
using ControlLib.Droid.Controls;

namespace PowerDistrictCapability.Droid.Controls
{
    public class PwrDistrictControl : ActiveRectangleControl
    {
        public PwrDistrictControl(Context context) : base(context) { }

        #region attributes
        
        protected Android.Graphics.Color ArrowColor
        {
            get { return _defaultArrowColor; }
        }

        protected Android.Graphics.Color LampOffColor
        {
            get { return _defaultLampOffColor; }
        }
        protected Android.Graphics.Color LampOnColor
        {
            get { return _defaultLampOnColor; }
        }

        /// <summary>
        /// The symbol, lamp and text paints are built on first use and cached per instance, taking
        /// their colours from the static defaults at that moment.
        /// </summary>
        protected Android.Graphics.Paint ArrowPaint
        {
            get
            {
                if (_arrowPaint == null)
                {
                    _arrowPaint = new Android.Graphics.Paint 
                    {
                        Color = ArrowColor
                    };

                    // Fill-and-stroke style fills the arrow and block shapes rather than only
                    // outlining them.
                    _arrowPaint.SetStyle(Paint.Style.FillAndStroke);
                }

                return _arrowPaint;
            }
        }

        protected Android.Graphics.Paint LampOnPaint
        {
            get
            {
                if (_lampOnPaint == null)
                {
                    _lampOnPaint = new Android.Graphics.Paint 
                    {
                        Color = LampOnColor
                    };

                    _lampOnPaint.SetStyle(Paint.Style.FillAndStroke);
                }

                return _lampOnPaint;
            }
        }

        protected Android.Graphics.Paint LampOffPaint
        {
            get
            {
                if (_lampOffPaint == null)
                {
                    _lampOffPaint = new Paint 
                    {
                        Color = LampOffColor 
                    };

                    _lampOffPaint.SetStyle(Paint.Style.FillAndStroke);
                }

                return _lampOffPaint;
            }
        }

        protected Android.Graphics.Paint CurrentTextPaint
        {
            get
            {
                if (_currentTextPaint == null)
                {
                    // Text size 20 is fixed and does not follow the box's expansion.
                    _currentTextPaint = new Paint
                    {
                        Color = _defaultCurrentColor,
                        TextSize = 20f,
                    };

                    _currentTextPaint.SetStyle(Paint.Style.FillAndStroke);
                }

                return _currentTextPaint;
            }
        }

        protected Android.Graphics.Paint NameTextPaint
        {
            get
            {
                if (_nameTextPaint == null)
                {
                    _nameTextPaint = new Paint 
                    {
                        Color = _defaultNameColor,
                        TextSize = 20f,
                    };

                    _nameTextPaint.SetStyle(Paint.Style.FillAndStroke);
                }

                return _nameTextPaint;
            }
        }

        #endregion

        #region private
     
        private Android.Graphics.Paint _arrowPaint;
        private Android.Graphics.Paint _lampOnPaint;
        private Android.Graphics.Paint _lampOffPaint;
        private Android.Graphics.Paint _currentTextPaint;
        private Android.Graphics.Paint _nameTextPaint;

        #endregion
        #region drawing by style

        static private Android.Graphics.Color _defaultArrowColor = Android.Graphics.Color.Red;
        static private Android.Graphics.Color _defaultLampOffColor = Android.Graphics.Color.LightGray;
        static private Android.Graphics.Color _defaultLampOnColor = Android.Graphics.Color.Yellow;
        static private Android.Graphics.Color _defaultCurrentColor = Android.Graphics.Color.Black;
        static private Android.Graphics.Color _defaultNameColor = Android.Graphics.Color.Red;

        /// <summary>
        /// These are offsets from the box's top-left corner (Left, Top). The symbol and lamp values
        /// place shape centres, and the text values are the start point and baseline given to
        /// DrawText. They stay fixed when the box is resized, so a box narrower than 112 units puts
        /// the name's start outside the outline.
        /// </summary>
        private const double defaultArrowPosX = 17;
        private const double defaultArrowPosY = 17;
        private const double defaultPresencePosX = 45;
        private const double defaultPresencePosY = 17;
        private const double defaultCurrentPosX = 60;
        private const double defaultCurrentPosY = 20;
        private const double defaultNamePosX = 112;
        private const double defaultNamePosY = 20;

        #region block

        /// <summary>
        /// Block is a 20 by 20 square centred on the origin, with corners listed clockwise on
        /// screen from the top-left: (-10,-10), (10,-10), (10,10), (-10,10).
        /// </summary>
        static double BlockWdth = 20;
        static double BlockHght = 20;
        static double BlockLeft = -BlockWdth / 2.0;
        static double BlockTop = -BlockHght / 2.0;
        static double P1X = BlockLeft;
        static double P1Y = BlockTop;
        static double P2X = P1X + BlockWdth;
        static double P2Y = BlockTop;
        static double P3X = P2X;
        static double P3Y = P1Y + BlockHght;
        static double P4X = P1X;
        static double P4Y = P3Y;

        /// <summary>
        /// These are shared templates used by every instance. DrawControl copies them before
        /// transforming, so they stay centred on the origin.
        /// </summary>
        static private Android.Graphics.Path Block = new Android.Graphics.Path();

        #endregion

        #region forward arrow

        /// <summary>
        /// The arrow fits a 30 by 30 square centred on the origin and points toward +x. Traced: the
        /// stem runs from (-15,-7.5) to (0,-7.5), the head goes from (0,-15) to the tip at (15,0)
        /// and to (0,15), and the outline returns along the stem bottom at y 7.5 to (-15,7.5).
        /// ArrowStemHeight sets the stem thickness, and ArrowStemLength sets how far the stem runs
        /// before the head.
        /// </summary>
        static double ArrowWidth = 30;
        static double ArrowHeight = 30;
        static double ArrowLeft = -ArrowWidth / 2.0;
        static double ArrowTop = -ArrowHeight / 2.0;
        static double ArrowStemHeight = ArrowHeight / 2.0;
        static double ArrowStemLength = ArrowWidth / 2.0;
        static double P10X = ArrowLeft;
        static double P10Y = ArrowTop + (ArrowHeight - ArrowStemHeight) / 2.0;
        static double P11X = P10X + ArrowStemLength;
        static double P11Y = P10Y;
        static double P12X = P11X;
        static double P12Y = ArrowTop;
        static double P13X = P10X + ArrowWidth;
        static double P13Y = P12Y + ArrowHeight / 2.0;
        static double P14X = P11X;
        static double P14Y = P12Y + ArrowHeight;
        static double P15X = P11X;
        static double P15Y = P12Y + (ArrowHeight + ArrowStemHeight) / 2.0;
        static double P16X = P10X;
        static double P16Y = P15Y;

        static private Android.Graphics.Path ForwardArrow = new Android.Graphics.Path();

        #endregion

        #region lamp

        /// <summary>
        /// The lamp is a circle of radius 10 centred on the origin.
        /// </summary>
        static double LampWdth = 20;
        static double LampHght = LampWdth;
        static double LampLeft = -LampWdth / 2.0;
        static double LampTop = -LampHght / 2.0;
        static double P20X = LampLeft + LampWdth / 2.0;
        static double P20Y = LampTop;
        static double P21X = 0;
        static double P21Y = 0;
        static double P22X = P20X;
        static double P22Y = LampTop + LampHght;

        static private Android.Graphics.Path PresenceLamp = new Android.Graphics.Path();

        #endregion

        #endregion

        /// <summary>
        /// Runs once before the type is first used, filling the shared paths so every instance
        /// draws the same shapes.
        /// </summary>
        static PwrDistrictControl()
        {
            Block.MoveTo((float)P1X, (float)P1Y);
            Block.LineTo((float)P2X, (float)P2Y);
            Block.LineTo((float)P3X, (float)P3Y);
            Block.LineTo((float)P4X, (float)P4Y);

            ForwardArrow.MoveTo((float)P10X, (float)P10Y);
            ForwardArrow.LineTo((float)P11X, (float)P11Y);
            ForwardArrow.LineTo((float)P12X, (float)P12Y);
            ForwardArrow.LineTo((float)P13X, (float)P13Y);
            ForwardArrow.LineTo((float)P14X, (float)P14Y);
            ForwardArrow.LineTo((float)P15X, (float)P15Y);
            ForwardArrow.LineTo((float)P16X, (float)P16Y);
            // Ending at the first point leaves the stroked outline with no gap.
            ForwardArrow.LineTo((float)P10X, (float)P10Y);

            PresenceLamp.MoveTo((float)P20X, (float)P20Y);
            // AddCircle adds its own closed contour, so the circle is centred on (P21X, P21Y)
            // wherever MoveTo left the pen.
            PresenceLamp.AddCircle((float)P21X, (float)P21Y, (float)(LampWdth/2), Path.Direction.Cw);
        }

        #region public
        private int _up;
        /// <summary>
        /// DrawControl and GetActiveTapFunction read Up on each call: 0 selects the block, 1 the
        /// arrow and 2 the reversed arrow.
        /// </summary>
        public int Up 
        {
            get { return _up; }
            set 
            {
                _up = value;
                OnUpValueChanged();
            }
        }
        private Contract.Model.LogicalDeviceIntegerAttributeVM _upAttribute;
        /// <summary>
        /// Assigning an attribute copies its value into Up straight away. The attribute must not be
        /// null, since the change handler reads AttributeValue without a check.
        /// </summary>
        public Contract.Model.LogicalDeviceIntegerAttributeVM UpAttribute
        {
            get { return _upAttribute; }
            set
            {
                _upAttribute = value;
                OnUpAttributeValueChanged();
            }
        }
        /// <summary>
        /// Up is assigned only when the attribute's value differs, so rebinding an attribute whose
        /// value already matches changes nothing.
        /// </summary>
        private void OnUpAttributeValueChanged()
        {
            if (Up != UpAttribute.AttributeValue)
            {
                Up = UpAttribute.AttributeValue;
                OnUpValueChanged();
            }
        }
        private Contract.Model.LogicalDeviceBooleanAttributeVM _presenceAttribute;
        /// <summary>
        /// Same binding rule as UpAttribute: the value is copied into Presence on assignment, and
        /// null is not accepted.
        /// </summary>
        public Contract.Model.LogicalDeviceBooleanAttributeVM PresenceAttribute
        {
            get { return _presenceAttribute; }
            set
            {
                _presenceAttribute = value;
                OnPresenceAttributeValueChanged();
            }
        }
        private void OnPresenceAttributeValueChanged()
        {
            if (Presence != PresenceAttribute.AttributeValue)
            {
                Presence = PresenceAttribute.AttributeValue;
                OnPresenceValueChanged();
            }
        }
        private Contract.Model.LogicalDeviceIntegerAttributeVM _currentAttribute;
        /// <summary>
        /// Same binding rule, copying into Current, which also refreshes CurrentText.
        /// </summary>
        public Contract.Model.LogicalDeviceIntegerAttributeVM CurrentAttribute
        {
            get { return _currentAttribute; }
            set
            {
                _currentAttribute = value;
                OnCurrentAttributeValueChanged();
            }
        }
        private void OnCurrentAttributeValueChanged()
        {
            // The integer attribute value is widened to the double Current.
            if (Current != CurrentAttribute.AttributeValue)
            {
                Current = CurrentAttribute.AttributeValue;
                OnCurrentValueChanged();
            }
        }
        private void OnUpValueChanged() { }

        private bool _presence;
        public bool Presence
        {
            get { return _presence; }
            set
            {
                _presence = value;
                OnPresenceValueChanged();
            }            
        }
        private void OnPresenceValueChanged() { }

        private double _current;
        public double Current
        {
            get { return _current; }
            set
            {
                _current = value;
                OnCurrentValueChanged();
            }
        }

        /// <summary>
        /// Stays null until Current is first set, and DrawControl prints a zero reading in that
        /// case.
        /// </summary>
        public string CurrentText { get; private set; }
        /// <summary>
        /// Negative readings are shown as zero, and the value is divided by 1000 before formatting
        /// with two decimals and an A suffix. Examples: 1234 becomes "1.23A", 500 becomes "0.50A",
        /// and -40 becomes "0.00A".
        /// </summary>
        private void OnCurrentValueChanged() 
        {
            double currentToUse = (Current < 0 ? 0 : Current);
            CurrentText = string.Format("{0,4:F2}A", currentToUse / 1000.0);
        }
        
        /// <summary>
        /// This is an override of the initial processing, the setting of the direct 
        /// linkage of the class attribute data class to the control's data
        /// </summary>
        protected override void OnAttributesChanged()
        {
            // Each attribute is found by exact name, taking the first match. A match of the wrong
            // type, or no match at all, leaves the earlier binding in place.
            LogicalDeviceAttributeVM fwd = Attributes.FirstOrDefault((at) => { return at.AttributeName == "Up"; });
            if (fwd != null && fwd is LogicalDeviceIntegerAttributeVM)
            {
                UpAttribute = fwd as LogicalDeviceIntegerAttributeVM;
            }

            LogicalDeviceAttributeVM pres = Attributes.FirstOrDefault((at) => { return at.AttributeName == "Presence"; });
            if (pres != null && pres is LogicalDeviceBooleanAttributeVM)
            {
                PresenceAttribute = pres as LogicalDeviceBooleanAttributeVM;
            }
            LogicalDeviceAttributeVM curr = Attributes.FirstOrDefault((at) => { return at.AttributeName == "Current"; });
            if (curr != null && curr is LogicalDeviceIntegerAttributeVM)
            {
                CurrentAttribute = curr as LogicalDeviceIntegerAttributeVM;
            }
        }
        #endregion
        #region control implementation
        
        /// <summary>
        /// This is the initial processing, the basic mapping of the incoming Class
        /// class data into the control's data
        /// </summary>
        protected override void MappedLogicalDeviceVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-reads all three bound attributes; a value whose attribute the device lacks is kept.
            switch (e.PropertyName)
            {
                // Changes to any other property are ignored here.
                case "Attributes":
                    this.Up = UpAttribute?.AttributeValue ?? this.Up;
                    this.Presence = PresenceAttribute?.AttributeValue ?? this.Presence;
                    // Each assignment goes through the property setter, so CurrentText is
                    // reformatted even when the value did not change.
                    this.Current = CurrentAttribute?.AttributeValue ?? this.Current;
                    break;
            }
        }

        /// <summary>
        /// drawing the control itself based on the data
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="isEditMode"></param>
        public override void DrawControl(Canvas canvas, bool isEditMode = false, View parent = null)
        {
            // The outline and any selection handles are drawn first, so the content below paints
            // over them.
            base.DrawControl(canvas, isEditMode);

            Android.Graphics.Path path = null;
            Android.Graphics.Matrix matrix = new Android.Graphics.Matrix();
            // Up values other than 0, 1 and 2 leave path null, so no symbol is drawn.
            switch (Up)
            {
                case 0:
                    // Path.Transform changes the path it is called on, so the shared template is
                    // copied first.
                    path = new Android.Graphics.Path(Block);
                    break;
                case 1:
                    path = new Android.Graphics.Path(ForwardArrow);
                    break;
                case 2:
                    path = new Android.Graphics.Path(ForwardArrow);
                    // Rotating about the origin before translating turns the arrow around its own
                    // centre to point toward -x. Applied after the move, the rotation would swing
                    // it around the canvas origin instead.
                    matrix.PostRotate(180);
                    break;
            }

            if (path != null)
            {
                // Example: with Left 100 and Top 50, the symbol centre lands at (117, 67).
                matrix.PostTranslate((float)(Left + defaultArrowPosX), (float)(Top + defaultArrowPosY));
                path.Transform(matrix);

                // draw the arrow
                canvas.DrawPath(path, ArrowPaint);
            }

            // Presence lamp
            path = new Android.Graphics.Path(PresenceLamp);
            matrix = new Android.Graphics.Matrix();
            // A fresh matrix places the lamp centre 45 units right and 17 down from the top-left
            // corner, beside the symbol.
            matrix.SetTranslate((float)(Left + defaultPresencePosX), (float)(Top + defaultPresencePosY));
            path.Transform(matrix);

            // Presence only chooses the paint: a yellow lamp when true, a light grey one when
            // false.
            if (Presence)
            {
                //on
                canvas.DrawPath(path, LampOnPaint);
            }
            else
            {
                //off
                canvas.DrawPath(path, LampOffPaint);
            }

            // Current
            if (CurrentText != null)
                canvas.DrawText(CurrentText, (float)(Left + defaultCurrentPosX), (float)(Top + defaultCurrentPosY), CurrentTextPaint);
            else
                canvas.DrawText("0.00A", (float)(Left + defaultCurrentPosX), (float)(Top + defaultCurrentPosY), CurrentTextPaint);

            // The name is drawn only when a device is mapped and has a name; with no device, the
            // ?. check skips it.
            if (MappedLogicalDevice?.LogicalDeviceName != null)
                // Display the device name
                canvas.DrawText(MappedLogicalDevice.LogicalDeviceName, (float)(Left + defaultNamePosX), (float)(Top + defaultNamePosY), NameTextPaint);
        }
        /// <summary>
        /// Return a string clue signifying which feature of the control was hit
        /// </summary>
        /// <param name="locationPosition"></param>
        /// <returns></returns>
        public override string GetActiveTapFunction(Point locationPosition)
        {
            // convert from Point to PointF
            PointF loc = new PointF(
                (float)(locationPosition.X - Left - defaultArrowPosX),
                (float)(locationPosition.Y - Top - defaultArrowPosY));

            // The hit area is the 30 by 30 bounds of the unrotated arrow, used for every Up value,
            // since the block and the reversed arrow lie within the same square. Example with Left
            // 0 and Top 0: a tap at (20, 10) maps to (3, -7), which is inside the bounds.
            RectF rect = new RectF();
            ForwardArrow.ComputeBounds(rect, true);
            if (rect.Contains(loc.X, loc.Y))
            {
                // Inside the area, 0 reports "Block" and 1 or 2 report "UpDownArrow". Any other Up
                // value, like a tap outside the area, gives an empty string.
                switch (Up)
                {
                    case 0:
                        return "Block";
                    case 1:
                    case 2:
                        return "UpDownArrow";
                    default:
                        break;
                }
            }

            return String.Empty;
        }

        #endregion
    }
}
