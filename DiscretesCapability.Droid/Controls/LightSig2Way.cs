/*
 * Shares the logic for two-lens signals. The Danger and Proceed flags follow the boolean
 * attributes with those names, which are located whenever the attribute set changes. At each draw
 * the flags are copied into lens 0 and lens 1, and then the signal base draws the posts, boxes and
 * the rest. Subclasses supply the part geometry, while the size is fixed here at 25 by 80.
 */
using Android.Content;
using Android.Graphics;
using Contract.Model;
using System.Linq;

namespace DiscretesCapability.Droid.Controls
{
    public abstract class LightSig2Way : LightSigControl
    {
        #region Attributes
        private bool _proceed;
        private bool _danger;

        private LogicalDeviceBooleanAttributeVM _proceedAttribute;
        private LogicalDeviceBooleanAttributeVM _dangerAttribute;

        /// <summary>
        /// Each attribute is matched by its exact name, and a missing or non-boolean match leaves
        /// the current binding unchanged. Unlike the three-lens signal, this override does not call
        /// the base first.
        /// </summary>
        protected override void OnAttributesChanged()
        {
            var pAttr = Attributes.FirstOrDefault(at => at.AttributeName == "Proceed");
            if (pAttr != null && pAttr is LogicalDeviceBooleanAttributeVM)
            {
                ProceedAttribute = pAttr as LogicalDeviceBooleanAttributeVM;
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
            // This works the same way as the Danger sync: the Proceed setter runs only on a real
            // difference.
            if (Proceed != ProceedAttribute.AttributeValue)
            {
                Proceed = ProceedAttribute.AttributeValue;
            }
        }

        private void OnProceedValueChanged()
        {
        }
        #endregion
        public LightSig2Way(Context context) : base(context)
        {
        }

        protected override double GetWidth()
        {
            // The subclasses derive their offsets from this fixed width, for example half of 25 is
            // 12.5 from the centre to either edge.
            return 25;
        }

        protected override double GetHeight()
        {
            // With a half height of 40, a post offset of 40 - 20 places its centre 20 below the
            // device position.
            return 80;
        }

        public override void DrawControl(Canvas canvas, bool isEditMode = false, Android.Views.View parent = null)
        {
            // If a subclass supplies fewer than two lenses, the base drawing is skipped entirely,
            // so no posts or boxes appear either. Index 0 is Danger and index 1 is Proceed.
            if (Lenses.Length >= 2)
            {
                Lenses[0].On = Danger;
                Lenses[1].On = Proceed;

                base.DrawControl(canvas);
            }
        }
    }
}
