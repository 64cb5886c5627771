/*
 * Shares the logic for three-lens signals. The Danger, Caution and Proceed flags follow the
 * boolean attributes with those names, which are located whenever the attribute set changes. At
 * each draw the flags are copied into lenses 0, 1 and 2, and then the signal base draws the posts,
 * boxes and the rest. Subclasses supply the geometry, and the size is fixed here at 25 by 100.
 */
using Android.Content;
using Android.Graphics;
using Contract.Model;
using System.Linq;

namespace DiscretesCapability.Droid.Controls
{
    public abstract class LightSig3Way : LightSigControl
    {
        #region Attributes
        private bool _proceed;
        private bool _caution;
        private bool _danger;

        private LogicalDeviceBooleanAttributeVM _proceedAttribute;
        private LogicalDeviceBooleanAttributeVM _cautionAttribute;
        private LogicalDeviceBooleanAttributeVM _dangerAttribute;

        protected override void OnAttributesChanged()
        {
            // The base lookup runs first, and then the three named bindings are refreshed.
            base.OnAttributesChanged();
            // Each attribute is matched by its exact name, and a missing or non-boolean match
            // leaves that binding as it was, so the three bindings update independently.
            var pAttr = Attributes.FirstOrDefault(at => at.AttributeName == "Proceed");
            if (pAttr != null && pAttr is LogicalDeviceBooleanAttributeVM)
            {
                ProceedAttribute = pAttr as LogicalDeviceBooleanAttributeVM;
            }
            var cAttr = Attributes.FirstOrDefault(at => at.AttributeName == "Caution");
            if (cAttr != null && cAttr is LogicalDeviceBooleanAttributeVM)
            {
                CautionAttribute = cAttr as LogicalDeviceBooleanAttributeVM;
            }
            var dAttr = Attributes.FirstOrDefault(at => at.AttributeName == "Danger");
            if (dAttr != null && dAttr is LogicalDeviceBooleanAttributeVM)
            {
                DangerAttribute = dAttr as LogicalDeviceBooleanAttributeVM;
            }
        }

        public bool Danger
        {
            get { return _danger; }
            set
            {
                _danger = value;
                OnDangerValueChanged();
            }
        }

        public LogicalDeviceBooleanAttributeVM DangerAttribute
        {
            get { return _dangerAttribute; }
            set
            {
                _dangerAttribute = value;
                OnDangerAttributeValueChanged();
            }
        }

        private void OnDangerAttributeValueChanged()
        {
            // Assigning DangerAttribute copies its value into Danger, but only when the two
            // differ, so an equal value never reruns the setter.
            if (Danger != DangerAttribute.AttributeValue)
            {
                Danger = DangerAttribute.AttributeValue;
            }
        }

        private void OnDangerValueChanged()
        {
        }

        public bool Caution
        {
            get { return _caution; }
            set
            {
                _caution = value;
                OnCautionValueChanged();
            }
        }

        public LogicalDeviceBooleanAttributeVM CautionAttribute
        {
            get { return _cautionAttribute; }
            set
            {
                _cautionAttribute = value;
                OnCautionAttributeValueChanged();
            }
        }

        private void OnCautionAttributeValueChanged()
        {
            // This follows the same compare-then-set rule for Caution.
            if (Caution != CautionAttribute.AttributeValue)
            {
                Caution = CautionAttribute.AttributeValue;
            }
        }

        private void OnCautionValueChanged()
        {
        }

        public bool Proceed
        {
            get { return _proceed; }
            set
            {
                _proceed = value;
                OnProceedValueChanged();
            }
        }

        public LogicalDeviceBooleanAttributeVM ProceedAttribute
        {
            get { return _proceedAttribute; }
            set
            {
                _proceedAttribute = value;
                OnProceedAttributeValueChanged();
            }
        }

        private void OnProceedAttributeValueChanged()
        {
            // This follows the same compare-then-set rule for Proceed.
            if (Proceed != ProceedAttribute.AttributeValue)
            {
                Proceed = ProceedAttribute.AttributeValue;
            }
        }

        private void OnProceedValueChanged()
        {
        }
        #endregion
        public LightSig3Way(Context context) : base(context)
        {
        }

        protected override double GetWidth()
        {
            // With a width of 25, the distance from the centre to either edge is 12.5, and the
            // subclasses place their lenses from that.
            return 25;
        }

        protected override double GetHeight()
        {
            // With a half height of 50, the subclass offsets give lens centres at -40, -20 and 0,
            // and a post centre at 30.
            return 100;
        }

        public override void DrawControl(Canvas canvas, bool isEditMode = false, Android.Views.View parent = null)
        {
            // Drawing needs exactly three lenses. With any other count nothing is drawn at all,
            // including posts and boxes, because the base call is inside this check.
            if (Lenses.Length == 3)
            {
                Lenses[0].On = Danger;
                Lenses[1].On = Caution;
                Lenses[2].On = Proceed;

                base.DrawControl(canvas);
            }
        }
    }
}
