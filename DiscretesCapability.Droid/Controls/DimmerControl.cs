using Android.Content;
using Android.Graphics;
using Contract.Model;
using System.Linq;


namespace DiscretesCapability.Droid.Controls
{
    /// <summary>
    /// Dimmed lamp driven by the "DutyCycle" integer attribute (0 when Off, 100 when On): lit while
    /// the duty cycle is above 0, with the duty cycle written beneath it.
    /// </summary>
    public class DimmerControl : LightControl
    {
        protected static Paint defaultDutyCyclePaint = new Paint { Color = defaultLensRimColor, TextSize = 12, TextAlign = Paint.Align.Center };

        public DimmerControl(Context context) : base(context) { }

        #region Attributes
        private LogicalDeviceIntegerAttributeVM _dutyCycleAttribute;

        /// <summary>
        /// A missing or non-integer "DutyCycle" attribute keeps the earlier binding.
        /// </summary>
        protected override void OnAttributesChanged()
        {
            var pAttr = Attributes.FirstOrDefault(at => at.AttributeName == "DutyCycle");
            if (pAttr != null && pAttr is LogicalDeviceIntegerAttributeVM)
            {
                _dutyCycleAttribute = pAttr as LogicalDeviceIntegerAttributeVM;
            }
        }

        public int DutyCycle
        {
            get { return _dutyCycleAttribute?.AttributeValue ?? 0; }
        }
        #endregion

        public override void DrawControl(Canvas canvas, bool isEditMode = false, Android.Views.View parent = null)
        {
            On = DutyCycle > 0;
            base.DrawControl(canvas);
            canvas.DrawText(DutyCycle + "%", (float)MappedLogicalDevice.PositionX,
                (float)(MappedLogicalDevice.PositionY + GetHeight() / 2 + defaultDutyCyclePaint.TextSize), defaultDutyCyclePaint);
        }

        /// <summary>
        /// The dimmer's states have no transitions, so a tap does nothing.
        /// </summary>
        public override string GetActiveTapFunction(Point locationPosition)
        {
            return string.Empty;
        }
    }
}
