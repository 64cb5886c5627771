/*
 * Adds two thrown states to a switch and ties them to the mapped device's boolean attributes named
 * "Thrown1" and "Thrown2". OnAttributesChanged finds those attributes and stores them. Storing one
 * copies its value into the matching flag when the two differ, and a later "Attributes" property
 * change re-reads both values. At draw time Thrown1 and Thrown2 are pushed into the first and
 * second blade, the switch is drawn, and the device name is written at the device position.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using System.ComponentModel;
using System.Linq;
using Contract.Model;

namespace SwitchCapability.Droid.Controls
{
    public abstract class TwoBarSwitchControl : SwitchControl
    {
        #region Private Fields
        private bool _thrown1;
        private bool _thrown2;
        private LogicalDeviceBooleanAttributeVM _thrown1Attribute;
        private LogicalDeviceBooleanAttributeVM _thrown2Attribute;
        #endregion

        #region Protected Methods
        protected override void OnAttributesChanged()
        {
            // FirstOrDefault takes the first attribute with this name; when none matches, or it is
            // not a boolean attribute, Thrown1Attribute keeps its previous value.
            var thrown1 = Attributes.FirstOrDefault(at => at.AttributeName == "Thrown1");
            if (thrown1 != null && thrown1 is LogicalDeviceBooleanAttributeVM)
            {
                Thrown1Attribute = thrown1 as LogicalDeviceBooleanAttributeVM;
            }
            var thrown2 = Attributes.FirstOrDefault(at => at.AttributeName == "Thrown2");
            if (thrown2 != null && thrown2 is LogicalDeviceBooleanAttributeVM)
            {
                Thrown2Attribute = thrown2 as LogicalDeviceBooleanAttributeVM;
            }
        }
        #endregion

        #region Public Properties
        public bool Thrown1 { get { return _thrown1; } set { _thrown1 = value; OnThrownValueChanged(); } }
        public bool Thrown2 { get { return _thrown2; } set { _thrown2 = value; OnThrownValueChanged(); } }

        public LogicalDeviceBooleanAttributeVM Thrown1Attribute { get { return _thrown1Attribute; } set { _thrown1Attribute = value; OnThrown1AttributeValueChanged(); } }
        public LogicalDeviceBooleanAttributeVM Thrown2Attribute { get { return _thrown2Attribute; } set { _thrown2Attribute = value; OnThrown2AttributeValueChanged(); } }
        #endregion

        #region Private Methods
        private void OnThrown1AttributeValueChanged()
        {
            // Reads AttributeValue straight off the attribute, so the assigned attribute must not
            // be null; the flag is written only when it differs.
            if (Thrown1 != Thrown1Attribute.AttributeValue)
            {
                Thrown1 = Thrown1Attribute.AttributeValue;
                OnThrownValueChanged();
            }
        }
        private void OnThrown2AttributeValueChanged()
        {
            if (Thrown2 != Thrown2Attribute.AttributeValue)
            {
                Thrown2 = Thrown2Attribute.AttributeValue;
                OnThrownValueChanged();
            }
        }

        private void OnThrownValueChanged()
        {
        }
        #endregion

        #region Constructors
        public TwoBarSwitchControl(Context context) : base(context)
        {
        }
        #endregion

        #region Protected Methods
        protected override void MappedLogicalDeviceVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Attributes":
                    // Both attribute properties must already be set, since their values are read
                    // without a check.
                    Thrown1 = Thrown1Attribute.AttributeValue;
                    Thrown2 = Thrown2Attribute.AttributeValue;
                    break;
            }
        }
        #endregion

        #region Public Methods
        public override void DrawControl(Canvas canvas, bool isEditMode = false, View parent = null)
        {
            Paint paint = new Paint();
            paint.TextAlign = Paint.Align.Center;
            // Subclasses must return at least two blades in this order; because Blades is cached,
            // the flags written here are the ones Draw reads next.
            Blades[0].Thrown = Thrown1;
            Blades[1].Thrown = Thrown2;
            Draw(canvas, paint);

            var xCenter = MappedLogicalDevice.PositionX;
            var yCenter = MappedLogicalDevice.PositionY;

            // With the centre alignment set above, the name is centred horizontally on the device
            // X position, with Y as the text baseline.
            canvas.DrawText(MappedLogicalDevice.LogicalDeviceName, (float)xCenter, (float)yCenter, paint);
        }
        #endregion

    }
}
