/*
 * Draws a single-lens light. The lens is built once on first access, and at each draw its On flag
 * is copied from the control's On value. On itself follows the boolean attribute named "On", which
 * is picked out whenever the attribute set changes. The lens sits on the device position with no
 * offset, and the control's width and height both equal the lens width plus the border width.
 */
using Android.Content;
using Android.Graphics;
using Contract.Model;
using System.Linq;


namespace DiscretesCapability.Droid.Controls
{
    public class LightControl : LightSetControl
    {
        #region Colors
        protected static Color defaultLensOnColor = Color.Yellow;
        protected static Color defaultLensOffColor = Color.DarkGray;
        protected static Color defaultLensRimColor = Color.Black;

        /// <summary>
        /// These paints are static, so every instance shares them; the static constructor switches
        /// the rim paint to stroke style so it outlines the lens instead of filling it.
        /// </summary>
        protected static Paint defaultLensOnPaint = new Paint { Color = defaultLensOnColor, StrokeWidth = 0.0f };
        protected static Paint defaultLensOffPaint = new Paint { Color = defaultLensOffColor, StrokeWidth = 0.0f };
        protected static Paint defaultLensRimPaint = new Paint { Color = defaultLensRimColor, StrokeWidth = 2.0f };

        static LightControl()
        {
            // This runs once before the class is first used, so every rim drawn by any
            // LightControl is an outline with a 2.0 stroke width.
            defaultLensRimPaint.SetStyle(Paint.Style.Stroke);
        }
        #endregion
        public LightControl(Context context) : base(context) { }

        #region Attributes
        private bool _on;

        private Lens[] _lenses;

        private LogicalDeviceBooleanAttributeVM _onAttribute;

        /// <summary>
        /// Takes the first attribute whose name is exactly "On". If it is missing or is not a
        /// boolean attribute VM, OnAttribute keeps its previous binding. This override does not
        /// call the base method.
        /// </summary>
        protected override void OnAttributesChanged()
        {
            var pAttr = Attributes.FirstOrDefault(at => at.AttributeName == "On");
            if (pAttr != null && pAttr is LogicalDeviceBooleanAttributeVM)
            {
                OnAttribute = pAttr as LogicalDeviceBooleanAttributeVM;
            }
        }

        public bool On
        {
            get { return _on; }
            set
            {
                _on = value;
                OnOnValueChanged();
            }
        }

        public LogicalDeviceBooleanAttributeVM OnAttribute
        {
            get { return _onAttribute; }
            set
            {
                _onAttribute = value;
                // Assigning the binding immediately pulls the attribute's current value into On,
                // so the value is expected to be non-null; OnAttributesChanged only ever assigns a
                // non-null match.
                OnOnAttributeValueChanged();
            }
        }

        private void OnOnAttributeValueChanged()
        {
            // Writing only a differing value keeps On's setter and its change hook from running
            // when nothing has changed.
            if (On != OnAttribute.AttributeValue)
            {
                On = OnAttribute.AttributeValue;
            }
        }

        private void OnOnValueChanged()
        {
        }
        #endregion

        protected override Lens[] Lenses
        {
            get
            {
                // The array is built lazily on the first read and then cached. It holds exactly
                // one lens, which DrawControl addresses as Lenses[0]. The rim diameter is the lens
                // width plus the border width, so a lens width of 20 with a border of 4 would give
                // a rim of 24.
                if (_lenses == null)
                {
                    _lenses = new[]
                    {
                        new Lens
                        {
                            OnColor = defaultLensOnPaint,
                            OffColor = defaultLensOffPaint,
                            RimColor = defaultLensRimPaint,
                            VertDiameter = global::DiscretesCapability.LightControl.LensWdth,
                            HorizDiameter = global::DiscretesCapability.LightControl.LensWdth,
                            HorizOffset = 0,
                            VertOffset = 0,
                            RimVertDiameter = global::DiscretesCapability.LightControl.BorderWidth + global::DiscretesCapability.LightControl.LensWdth,
                            RimHorizDiameter = global::DiscretesCapability.LightControl.BorderWidth + global::DiscretesCapability.LightControl.LensWdth,
                            On = false
                        }
                    };
                }
                return _lenses;
            }
        }

        protected override double GetWidth()
        {
            // This is the same sum as the rim diameter, so the square bounds just contain the rim.
            return global::DiscretesCapability.LightControl.LensWdth + global::DiscretesCapability.LightControl.BorderWidth;
        }

        protected override double GetHeight()
        {
            return global::DiscretesCapability.LightControl.LensWdth + global::DiscretesCapability.LightControl.BorderWidth;
        }

        public override void DrawControl(Canvas canvas, bool isEditMode = false, Android.Views.View parent = null)
        {
            // The lens state is refreshed from On just before the base draws; isEditMode and
            // parent are not passed on, so the base gets its defaults.
            Lenses[0].On = On;
            base.DrawControl(canvas);
        }
    }
}
