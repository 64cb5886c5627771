/*
 * Draws a one-row power-district panel onto an Android canvas and maps taps on it to named
 * actions. OnAttributesChanged finds the device's "Mode", "Presence" and "Current" attributes and
 * copies them into Up, Presence and Current. When the mapped device reports an "Attributes"
 * change, those values are read again, and setting Current also rebuilds the CurrentText string.
 * DrawControl then renders, relative to the control's Left and Top: a block or arrow shape chosen
 * by Up, four mode labels with the active one highlighted, a presence lamp, the current text and
 * the device name. The shapes and paints are static, so every instance shares them, and
 * DrawControl stores the label rectangles that GetActiveTapFunction later hit-tests, so tap
 * handling relies on an earlier draw.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Contract.Model;
using ControlLib.Droid;

namespace PowerDistrictCapability.Droid.Controls
{
    public class PwrDistrictControl2Drive : ActiveRectangleControl
    {
        /// <summary>
        /// Offset of the shape's box from the control's Left and Top. The shape's centre sits at x
        /// = Left + 8 + ArrowWidth / 2 = Left + 23 and y = Top + 17, and DrawControl and
        /// GetActiveTapFunction must both use this same offset.
        /// </summary>
        private const double controlBlockLeftPos = 8;
        private const double controlBlockTopPos = 17;

        /// <summary>
        /// Gap between features along the row. Each default X position below follows start =
        /// previous start + previous width + 2: the arrow gives 8 + 30 + 2 = 40 for WTX, and 40 +
        /// 45 + 2 = 87 for CHA.
        /// </summary>
        private const double horizControlBlockFeatureSpacing = 2;

        private const double ArrowWidth = 30;
        private const double ArrowHeight = 30;
        private const double PresenceWidth = 20;
        private const double PresenceHeight = 20;
        private const double ModeButtonWidth = 45;
        private const double CurrentDisplayWidth = 50;

        /// <summary>
        /// The X defaults continue that chain: 181 + 45 + 2 = 228 for the lamp, 228 + 20 + 2 = 250
        /// for the current text, and 250 + 50 + 2 = 302 for the name. Every feature uses Y 17, so
        /// the whole panel is one row centred on Top + 17.
        /// </summary>
        private const double defaultArrowPosX = 8;
        private const double defaultArrowPosY = 17;
        private const double defaultWtxButtonPosX = 40;
        private const double defaultWtxButtonPosY = 17;
        private const double defaultChAButtonPosX = 87;
        private const double defaultChAButtonPosY = 17;
        private const double defaultChBButtonPosX = 134;
        private const double defaultChBButtonPosY = 17;
        private const double defaultExtButtonPosX = 181;
        private const double defaultExtButtonPosY = 17;
        private const double defaultPresencePosX = 228;
        private const double defaultPresencePosY = 17;
        private const double defaultCurrentPosX = 250;
        private const double defaultCurrentPosY = 17;
        private const double defaultNamePosX = 302;
        private const double defaultNamePosY = 17;

        /// <summary>
        /// Colours are fixed here, and the protected colour properties below just return these
        /// fields.
        /// </summary>
        private static Color _defaultArrowColor = Color.Red;
        private static Color _defaultLampOffColor = Color.LightGray;
        private static Color _defaultLampOnColor = Color.Yellow;
        private static Color _defaultCurrentColor = Color.Black;
        private static Color _defaultNameColor = Color.Red;
        private static Color _defaultOffModeButtonTextColor = Color.Yellow;
        private static Color _defaultOnModeButtonTextColor = Color.Red;
        private static Color _defaultModeButtonBackgroundColor = Color.LightGray;

        /// <summary>
        /// Each paint is created lazily by its matching property and then reused by all instances,
        /// so changing a colour or text size on one paint affects every control.
        /// </summary>
        private static Paint _arrowPaint;
        private static Paint _lampOnPaint;
        private static Paint _lampOffPaint;
        private static Paint _modeTextPaint;
        private static Paint _selectedModeTextPaint;
        private static Paint _currentTextPaint;
        private static Paint _nameTextPaint;
        private static Paint _modeTextBackgroundPaint;

        #region paths supporting the Block indication
        /// <summary>
        /// Block is a 20 by 20 square centred on the origin, spanning -10 to 10 on both axes, so
        /// DrawControl only has to translate it to place its centre.
        /// </summary>
        private const float BlockWdth = 20;
        private const float BlockHght = 20;
        private const float BlockLeft = -BlockWdth / 2;
        private const float BlockTop = -BlockHght / 2;
        private const float P1X = BlockLeft;
        private const float P1Y = BlockTop;
        private const float P2X = P1X + BlockWdth;
        private const float P2Y = BlockTop;
        private const float P3X = P2X;
        private const float P3Y = P1Y + BlockHght;
        private const float P4X = P1X;
        private const float P4Y = P3Y;

        /// <summary>
        /// The static constructor builds this outline with one MoveTo and three LineTo calls;
        /// because it is drawn with a filling paint, the fill closes the open contour.
        /// </summary>
        private static Path Block = new Path();

        #endregion paths supporting the Block indication

        #region paths supporting the forward indication
        //                *      (P12X, P12Y)
        //                 *
        //                  *     (P13X, P13Y)
        //  (P10X, P10Y)   *
        //         *      *
        //          *    *
        //   (P11X   *  *
        //    P11Y) * **
        //         *
        //        *    (P14X, P14Y)
        //     ** 
        //    *
        //   *
        // **
        //  *    (P16X, P16Y)
        //   *
        //    *
        //     *   (P15X, P15Y)

        private static double ArrowLeft = -15;
        /// <summary>
        /// These origin and stem fields must stay above the P1x fields. Static initializers run in
        /// text order, so moving them below would compute the points from zero values.
        /// </summary>
        private static double ArrowTop = -15;
        private static double ArrowStemHeight = 15;
        private static double ArrowStemLength = 15;
        /// <summary>
        /// Traced points: P10 (-15, -7.5), P11 (0, -7.5), P12 (0, -15), P13 (15, 0), P14 (0, 15),
        /// P15 (0, 7.5), P16 (-15, 7.5). The result is a right-pointing arrow with a 15-high stem
        /// and a 30-high head, fitting a 30 by 30 box centred on the origin, so a 180 degree turn
        /// about the origin flips it in place.
        /// </summary>
        private static double P10X = ArrowLeft;
        private static double P10Y = ArrowTop + (ArrowHeight - ArrowStemHeight) / 2;
        private static double P11X = P10X + ArrowStemLength;
        private static double P11Y = P10Y;
        private static double P12X = P11X;
        private static double P12Y = ArrowTop;
        private static double P13X = P10X + ArrowWidth;
        private static double P13Y = P12Y + ArrowHeight / 2;
        private static double P14X = P11X;
        private static double P14Y = P12Y + ArrowHeight;
        private static double P15X = P11X;
        private static double P15Y = P12Y + (ArrowHeight + ArrowStemHeight) / 2;
        private static double P16X = P10X;
        private static double P16Y = P15Y;

        /// <summary>
        /// Measured once in the static constructor; DrawControl measures again into locals for its
        /// own layout.
        /// </summary>
        private static double WTXTextLength;
        private static double ModeTextHeight;

        private static Path ForwardArrow = new Path();
        /// <summary>
        /// Label hit rectangles in canvas coordinates. They are reassigned on every DrawControl
        /// call and read by GetActiveTapFunction, so they reflect the last drawn position and stay
        /// null until the first draw.
        /// </summary>
        private Rect WtxRect;
        private Rect ChanARect;
        private Rect ChanBRect;
        private Rect ExtRect;

        #endregion paths supporting the forward indication

        #region paths supporting the presence indication
        //        /    *    \
        //        *        *
        //        *        *
        //        \   (P21X, P21Y)
        //                 %(P22X, P22Y)
        //

        private const double LampWdth = PresenceWidth;
        private const double LampHght = LampWdth;
        private const double LampLeft = -LampWdth / 2;
        private const double LampTop = -LampHght / 2;
        private const double P20X = LampLeft + LampWdth / 2;
        private const double P20Y = LampTop;
        private const double P21X = 0;
        private const double P21Y = 0;
        private const double P22X = P20X;
        private const double P22Y = LampTop + LampHght;

        private static Path PresenceLamp = new Path();
        #endregion paths supporting the presence indication

        protected static Color ArrowColor
        {
            get
            {
                return _defaultArrowColor;
            }
        }

        protected static Color LampOffColor
        {
            get
            {
                return _defaultLampOffColor;
            }
        }

        protected static Color LampOnColor
        {
            get
            {
                return _defaultLampOnColor;
            }
        }

        /// <summary>
        /// Each paint property creates its Paint on first access and caches it in the static field.
        /// The static constructor reads ModeTextPaint, so that paint exists before any instance
        /// does.
        /// </summary>
        protected static Paint ArrowPaint
        {
            get
            {
                if (_arrowPaint == null)
                {
                    _arrowPaint = new Paint()
                    {
                        Color = ArrowColor
                    };
                    _arrowPaint.SetStyle(Paint.Style.FillAndStroke);
                }
                return _arrowPaint;
            }
        }

        protected static Paint LampOnPaint
        {
            get
            {
                if (_lampOnPaint == null)
                {
                    _lampOnPaint = new Paint()
                    {
                        Color = LampOnColor
                    };
                    _lampOnPaint.SetStyle(Paint.Style.FillAndStroke);
                }
                return _lampOnPaint;
            }
        }

        protected static Paint LampOffPaint
        {
            get
            {
                if (_lampOffPaint == null)
                {
                    _lampOffPaint = new Paint()
                    {
                        Color = LampOffColor
                    };
                    _lampOffPaint.SetStyle(Paint.Style.FillAndStroke);
                }
                return _lampOffPaint;
            }
        }

        protected static Paint CurrentTextPaint
        {
            get
            {
                if (_currentTextPaint == null)
                {
                    _currentTextPaint = new Paint()
                    {
                        Color = _defaultCurrentColor,
                        TextSize = 20,
                        TextAlign = Paint.Align.Left
                    };

                    _currentTextPaint.SetStyle(Paint.Style.FillAndStroke);
                }
                return _currentTextPaint;
            }
        }

        /// <summary>
        /// Unselected labels are drawn in this yellow paint and the label matching Up in
        /// SelectedModeTextPaint's red. Both use size 20, so the shared rectangle width fits either
        /// one.
        /// </summary>
        protected static Paint ModeTextPaint
        {
            get
            {
                if (_modeTextPaint == null)
                {
                    _modeTextPaint = new Paint()
                    {
                        Color = _defaultOffModeButtonTextColor,
                        TextSize = 20,
                        TextAlign = Paint.Align.Left
                    };

                    _modeTextPaint.SetStyle(Paint.Style.FillAndStroke);
                }
                return _modeTextPaint;
            }
        }

        protected static Paint SelectedModeTextPaint
        {
            get
            {
                if (_selectedModeTextPaint == null)
                {
                    _selectedModeTextPaint = new Paint()
                    {
                        Color = _defaultOnModeButtonTextColor,
                        TextSize = 20,
                        TextAlign = Paint.Align.Left
                    };

                    _selectedModeTextPaint.SetStyle(Paint.Style.FillAndStroke);
                }
                return _selectedModeTextPaint;
            }
        }

        /// <summary>
        /// Fills each label rectangle. Its TextSize is set, but here it is only used with DrawRect.
        /// </summary>
        protected static Paint ModeTextBackgroundPaint
        {
            get
            {
                if (_modeTextBackgroundPaint == null)
                {
                    _modeTextBackgroundPaint = new Paint()
                    {
                        Color = _defaultModeButtonBackgroundColor,
                        TextSize = 20
                    };

                    _modeTextBackgroundPaint.SetStyle(Paint.Style.FillAndStroke);
                }
                return _modeTextBackgroundPaint;
            }
        }

        protected static Paint NameTextPaint
        {
            get
            {
                if (_nameTextPaint == null)
                {
                    _nameTextPaint = new Paint()
                    {
                        Color = _defaultNameColor,
                        TextSize = 20
                    };
                    _nameTextPaint.SetStyle(Paint.Style.FillAndStroke);
                }
                return _nameTextPaint;
            }
        }

        /// <summary>
        /// Backing values that DrawControl shows; they change only through the properties below, so
        /// the change hooks run.
        /// </summary>
        private int _up;
        private bool _presence;
        private double _current;

        /// <summary>
        /// Attribute view models found by name in OnAttributesChanged; the property-changed handler
        /// reads them again on later updates.
        /// </summary>
        private LogicalDeviceIntegerAttributeVM _upAttribute;
        private LogicalDeviceBooleanAttributeVM _presenceAttribute;
        private LogicalDeviceIntegerAttributeVM _currentAttribute;

        /// <summary>
        /// Up selects the shape and the highlighted label. Values 0 and 21 to 23 give the block, 1
        /// to 8 give the arrow with even values rotated, and any other value draws no shape.
        /// </summary>
        public int Up
        {
            get => _up;
            set
            {
                _up = value;
                OnUpValueChanged();
            }
        }

        /// <summary>
        /// Setting the attribute copies its value into Up at once, so the control shows the device
        /// state without waiting for a change event. The setter reads the attribute's value, so it
        /// must not be given null.
        /// </summary>
        public LogicalDeviceIntegerAttributeVM UpAttribute
        {
            get => _upAttribute;
            set
            {
                _upAttribute = value;
                OnUpAttributeValueChanged();
            }
        }

        /// <summary>
        /// Compares first, so an equal value leaves Up as it is.
        /// </summary>
        private void OnUpAttributeValueChanged()
        {
            if (Up != UpAttribute.AttributeValue)
            {
                Up = UpAttribute.AttributeValue;
                OnUpValueChanged();
            }
        }

        /// <summary>
        /// Same pattern as UpAttribute, feeding the lamp state.
        /// </summary>
        public LogicalDeviceBooleanAttributeVM PresenceAttribute
        {
            get => _presenceAttribute;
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

        /// <summary>
        /// Same pattern again, feeding Current and through it CurrentText.
        /// </summary>
        public LogicalDeviceIntegerAttributeVM CurrentAttribute
        {
            get => _currentAttribute;
            set
            {
                _currentAttribute = value;
                OnCurrentAttributeValueChanged();
            }
        }

        private void OnCurrentAttributeValueChanged()
        {
            if (Current != CurrentAttribute.AttributeValue)
            {
                Current = CurrentAttribute.AttributeValue;
                OnCurrentValueChanged();
            }
        }

        /// <summary>
        /// Empty hook: a new Up value needs no extra work and is picked up by the next DrawControl.
        /// </summary>
        private void OnUpValueChanged()
        {
        }

        public bool Presence
        {
            get => _presence;
            set
            {
                _presence = value;
                OnPresenceValueChanged();
            }
        }

        private void OnPresenceValueChanged()
        {
        }

        /// <summary>
        /// Setting Current always rebuilds CurrentText, even when the value is unchanged.
        /// </summary>
        public double Current
        {
            get => _current;
            set
            {
                _current = value;
                OnCurrentValueChanged();
            }
        }

        public string CurrentText { get; private set; }

        /// <summary>
        /// Negative readings are clamped to zero, then divided by 1000 and printed with two
        /// decimals and an "A" suffix. For example, 1500 gives "1.50A", 1234 gives "1.23A", and 0
        /// or -40 gives "0.00A". The width of 4 never pads, since a non-negative F2 value already
        /// has at least four characters.
        /// </summary>
        private void OnCurrentValueChanged()
        {
            double currentToUse = Current < 0 ? 0 : Current;
            CurrentText = string.Format("{0,4:F2}A", currentToUse / 1000);
        }

        /// <summary>
        /// Looks up each attribute by exact name, taking the first match; the attribute named
        /// "Mode" feeds Up. If a name is missing or bound to another view model type, the earlier
        /// attribute and value stay in place. Each assignment triggers the immediate copy into Up,
        /// Presence or Current.
        /// </summary>
        protected override void OnAttributesChanged()
        {
            var upAttribute = Attributes.FirstOrDefault(at => at.AttributeName == "Mode");
            if (upAttribute != null && upAttribute is LogicalDeviceIntegerAttributeVM)
            {
                UpAttribute = upAttribute as LogicalDeviceIntegerAttributeVM;
            }
            var presenceAttribute = Attributes.FirstOrDefault(at => at.AttributeName == "Presence");
            if (presenceAttribute != null && presenceAttribute is LogicalDeviceBooleanAttributeVM)
            {
                PresenceAttribute = presenceAttribute as LogicalDeviceBooleanAttributeVM;
            }
            var currentAttribute = Attributes.FirstOrDefault(at => at.AttributeName == "Current");
            if (currentAttribute != null && currentAttribute is LogicalDeviceIntegerAttributeVM)
            {
                CurrentAttribute = currentAttribute as LogicalDeviceIntegerAttributeVM;
            }
        }

        /// <summary>
        /// Runs once, before the first instance or static member use. It builds the three shapes in
        /// origin-centred coordinates and measures "WTX" with the mode paint.
        /// </summary>
        static PwrDistrictControl2Drive()
        {
            #region one time setups
            Block.MoveTo(P1X, P1Y);
            Block.LineTo(P2X, P2Y);
            Block.LineTo(P3X, P3Y);
            Block.LineTo(P4X, P4Y);

            ForwardArrow.MoveTo((float)P10X, (float)P10Y);
            ForwardArrow.LineTo((float)P11X, (float)P11Y);
            ForwardArrow.LineTo((float)P12X, (float)P12Y);
            ForwardArrow.LineTo((float)P13X, (float)P13Y);
            ForwardArrow.LineTo((float)P14X, (float)P14Y);
            ForwardArrow.LineTo((float)P15X, (float)P15Y);
            ForwardArrow.LineTo((float)P16X, (float)P16Y);
            ForwardArrow.LineTo((float)P10X, (float)P10Y);

            PresenceLamp.MoveTo((float)P20X, (float)P20Y);
            PresenceLamp.AddCircle((float)P21X, (float)P21Y, (float)(LampWdth / 2), Path.Direction.Cw);

            // fontMetrics.Top is negative (above the baseline) and Bottom is positive (below it),
            // so Bottom - Top is the full line height.
            Paint.FontMetrics fontMetrics = ModeTextPaint.GetFontMetrics();
            WTXTextLength = ModeTextPaint.MeasureText("WTX");
            ModeTextHeight = fontMetrics.Bottom - fontMetrics.Top;

            #endregion one time setups
        }

        public PwrDistrictControl2Drive(Context context) : base(context)
        {
        }

        /// <summary>
        /// On an "Attributes" change all three values are re-read; a value whose attribute the
        /// device lacks is kept.
        /// </summary>
        protected override void MappedLogicalDeviceVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Attributes":
                    // Each assignment goes through its property setter, so a Current update also
                    // rebuilds CurrentText here. This method itself does not request a redraw.
                    Up = UpAttribute?.AttributeValue ?? Up;
                    Presence = PresenceAttribute?.AttributeValue ?? Presence;
                    Current = CurrentAttribute?.AttributeValue ?? Current;
                    break;
                default:
                    break;
            }
        }

        public override void DrawControl(Canvas canvas, bool isEditMode = false, View parent = null)
        {
            base.DrawControl(canvas, isEditMode);
            Path path = null;
            // A fresh matrix is made on each draw. Any rotation is added first and the translation
            // after it, so the shape turns about its own centre and then moves; the opposite order
            // would swing it around the canvas origin.
            Android.Graphics.Matrix translationMatrix = new Android.Graphics.Matrix();
            // draw the images
            switch (Up)
            {
                case 0:
                    {
                        // Copies the static path so the transform below changes only the copy.
                        // Transforming Block itself would shift it further on every draw.
                        path = new Path(Block);
                    }
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    {
                        path = new Path(ForwardArrow);
                        // Even modes turn the arrow to point left, and odd modes keep it pointing
                        // right. For example, Up 3 draws a right arrow and Up 4 a left arrow, both
                        // with EXT highlighted.
                        if (Up == 2 || Up == 4 || Up == 6 || Up == 8)
                        {
                            translationMatrix.PostRotate(180);
                        }
                    }
                    break;
                case 21:
                case 22:
                case 23:
                    {
                        path = new Path(Block);
                    }
                    break;
                default:
                    break;
            }
            // shift to the controls position
            if (path != null)
            {
                // With Left 100 and Top 50, the shape's centre lands at (100 + 8 + 15, 50 + 17) =
                // (123, 67). The block and the arrow are both filled with ArrowPaint.
                translationMatrix.PostTranslate((float)(Left + controlBlockLeftPos + ArrowWidth / 2), (float)(Top + controlBlockTopPos));
                path.Transform(translationMatrix);
                canvas.DrawPath(path, ArrowPaint);
            }
            // Measured on every draw. Each label rectangle uses the width of "WTX", so CHA, CHB
            // and EXT get that same width. Each rectangle spans one text line, centred on Top +
            // 17, with the int casts dropping fractions.
            Paint.FontMetrics fontMetrics = ModeTextPaint.GetFontMetrics();
            float wtxTextLength = ModeTextPaint.MeasureText("WTX");
            float modeTextHeight = fontMetrics.Bottom - fontMetrics.Top;
            WtxRect = new Rect((int)(Left + defaultWtxButtonPosX),
                (int)(Top + controlBlockTopPos - modeTextHeight / 2),
                (int)(Left + defaultWtxButtonPosX + wtxTextLength),
                (int)(Top + controlBlockTopPos + modeTextHeight / 2));
            ChanARect = new Rect((int)(Left + defaultChAButtonPosX),
                (int)(Top + controlBlockTopPos - modeTextHeight / 2),
                (int)(Left + defaultChAButtonPosX + wtxTextLength),
                (int)(Top + controlBlockTopPos + modeTextHeight / 2));
            ChanBRect = new Rect((int)(Left + defaultChBButtonPosX),
                (int)(Top + controlBlockTopPos - modeTextHeight / 2),
                (int)(Left + defaultChBButtonPosX + wtxTextLength),
                (int)(Top + controlBlockTopPos + modeTextHeight / 2));
            canvas.DrawRect(WtxRect, ModeTextBackgroundPaint);
            // WTX is highlighted for Up 1 or 2, EXT for 3 or 4, CHA for 5 or 6, and CHB for 7 or
            // 8. With Up 0 or 21 to 23, no label is highlighted.
            canvas.DrawText("WTX",
                (float)(Left + defaultWtxButtonPosX),
                (float)(Top + controlBlockTopPos + fontMetrics.Bottom),
                (Up == 1 || Up == 2 ? SelectedModeTextPaint : ModeTextPaint));
            canvas.DrawRect(ChanARect, ModeTextBackgroundPaint);
            canvas.DrawText("CHA",
                (float)(Left + defaultChAButtonPosX),
                (float)(Top + controlBlockTopPos + fontMetrics.Bottom),
                (Up == 5 || Up == 6 ? SelectedModeTextPaint : ModeTextPaint));
            canvas.DrawRect(ChanBRect, ModeTextBackgroundPaint);
            canvas.DrawText("CHB",
                (float)(Left + defaultChBButtonPosX),
                (float)(Top + controlBlockTopPos + fontMetrics.Bottom),
                (Up == 7 || Up == 8 ? SelectedModeTextPaint : ModeTextPaint));
            ExtRect = new Rect((int)(Left + defaultExtButtonPosX),
                (int)(Top + controlBlockTopPos - modeTextHeight / 2),
                (int)(Left + defaultExtButtonPosX + wtxTextLength),
                (int)(Top + controlBlockTopPos + modeTextHeight / 2));
            canvas.DrawRect(ExtRect, ModeTextBackgroundPaint);
            canvas.DrawText("EXT",
                (float)(Left + defaultExtButtonPosX),
                (float)(Top + controlBlockTopPos + fontMetrics.Bottom),
                (Up == 3 || Up == 4 ? SelectedModeTextPaint : ModeTextPaint));

            // The lamp is centred at Left + 228 + 10 = Left + 238 and Top + 17. SetTranslate on a
            // new matrix keeps any arrow rotation from carrying over.
            path = new Path(PresenceLamp);
            translationMatrix = new Android.Graphics.Matrix();
            translationMatrix.SetTranslate((float)(Left + defaultPresencePosX + PresenceWidth / 2), (float)(Top + controlBlockTopPos));
            path.Transform(translationMatrix);
            if (Presence)
            {
                canvas.DrawPath(path, LampOnPaint);
            }
            else
            {
                canvas.DrawPath(path, LampOffPaint);
            }
            // CurrentText stays null until Current is first set, so "0.00A" is shown, which
            // matches what a zero reading formats to.
            if (CurrentText != null)
            {
                canvas.DrawText(CurrentText, (float)(Left + defaultCurrentPosX), (float)(Top + controlBlockTopPos + fontMetrics.Bottom), CurrentTextPaint);
            }
            else
            {
                canvas.DrawText("0.00A", (float)(Left + defaultCurrentPosX), (float)(Top + controlBlockTopPos + fontMetrics.Bottom), CurrentTextPaint);
            }
            // The name is drawn only when a device is mapped and has a name.
            if (MappedLogicalDevice?.LogicalDeviceName != null)
            {
                canvas.DrawText(MappedLogicalDevice.LogicalDeviceName, (float)(Left + defaultNamePosX), (float)(Top + controlBlockTopPos + fontMetrics.Bottom), NameTextPaint);
            }
        }

        /// <summary>
        /// Returns an action name for a tap point given in the same coordinates as Left and Top, or
        /// an empty string when nothing is hit. The shape area is tested first, then the labels in
        /// the order WTX, CHA, CHB, EXT.
        /// </summary>
        public override string GetActiveTapFunction(Point locationPosition)
        {
            // The tap is converted into the coordinates of the shape path, with the same offsets as
            // DrawControl, before being tested against its bounds.
            var locationPoint = new PointF((float)(locationPosition.X - Left - controlBlockLeftPos - ArrowWidth / 2), (float)(locationPosition.Y - Top - controlBlockTopPos));
            var pathBounds = new RectF();
            // The arrow's bounds span -15 to 15 on both axes, enclosing both the 20 by 20 block
            // and the arrow in either direction, so one box serves every shape state. With Left
            // 100 and Top 50, a tap at (110, 60) becomes (-13, -7), which is inside.
            ForwardArrow.ComputeBounds(pathBounds, true);
            if (pathBounds.Contains(locationPoint.X, locationPoint.Y))
            {
                // If Up is in neither list (for example 9), nothing is returned here and the tap
                // falls through to the label checks, even though no shape was drawn.
                switch (Up)
                {
                    case 0:
                    case 21:
                    case 22:
                    case 23:
                        return "Block";
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                        return "UpDownArrow";
                }

            }
            if (WtxRect.Contains(locationPosition.X, locationPosition.Y))
            {
                // The WTX label reports "DC" rather than its displayed text; the other labels
                // report their own text.
                return "DC";
            }
            if (ChanARect.Contains(locationPosition.X, locationPosition.Y))
            {
                return "CHA";
            }
            if (ChanBRect.Contains(locationPosition.X, locationPosition.Y))
            {
                return "CHB";
            }
            if (ExtRect.Contains(locationPosition.X, locationPosition.Y))
            {
                return "EXT";
            }
            return string.Empty; 
        }
    }
}
