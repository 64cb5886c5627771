/*
 * Draws a two-way switch whose geometry comes from six points that a subclass supplies: the entry,
 * two exits, the swivel and the blade's two end positions. When attributes change, a boolean
 * attribute named "Thrown" is picked out and its value is copied into Thrown. DrawControl then
 * sets the single blade from Thrown, draws the switch and labels it with the device name.
 */
using Android.Graphics;
using Android.Content;
using ControlLib.Droid.Controls;
using System.ComponentModel;
using Android.Views;
using System.Linq;
using Contract.Model;

namespace SwitchCapability.Droid.Controls
{
    public abstract class TwoWaySwitchControl : SwitchControl
    {
        /// <summary>
        /// Local copy of the switch state; DrawControl hands it to the blade.
        /// </summary>
        private bool _thrown = false;
        private LogicalDeviceBooleanAttributeVM _thrownAttribute = null;

        protected abstract Point UnthrownExitPt { get; }
        protected abstract Point ThrownExitPt { get; }
        protected abstract Point EntryPt { get; }
        protected abstract Point SwivelPt { get; }
        protected abstract Point UnthrownBladePt { get; }
        protected abstract Point ThrownBladePt { get; }

        public TwoWaySwitchControl(Context context)
            : base(context)
        {

        }

        protected override void OnAttributesChanged()
        {
            // Only an attribute named exactly "Thrown" and of the boolean view-model type is
            // taken; if none matches, the earlier ThrownAttribute stays.
            LogicalDeviceAttributeVM attr = Attributes.FirstOrDefault(at => at.AttributeName == "Thrown");
            if (attr != null && attr is LogicalDeviceBooleanAttributeVM)
            {
                ThrownAttribute = attr as LogicalDeviceBooleanAttributeVM;
            }
        }

        public bool Thrown
        {
            get { return _thrown; }
            set
            {
                _thrown = value;
                OnThrownValueChanged();
            }
        }

        public LogicalDeviceBooleanAttributeVM ThrownAttribute
        {
            get { return _thrownAttribute; }
            set
            {
                _thrownAttribute = value;
                OnThrownAttributeValueChanged();
            }
        }

        private void OnThrownAttributeValueChanged()
        {
            // Thrown is rewritten only when it differs; for example, Thrown false with the
            // attribute true sets Thrown to true.
            if (Thrown != ThrownAttribute.AttributeValue)
            {
                Thrown = ThrownAttribute.AttributeValue;
                OnThrownValueChanged();
            }
        }

        private void OnThrownValueChanged()
        {
        }

        protected override void MappedLogicalDeviceVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Attributes":
                    // Re-reads the state from the held attribute instead of searching the new
                    // list.
                    Thrown = ThrownAttribute.AttributeValue;
                    break;
            }
        }

        protected override Attachment[] Attachments
        {
            get
            {
                // Ids 1 to 3 name the entry, the unthrown exit and the thrown exit; a new array is
                // built on every read.
                return new Attachment[] {
                    new Attachment(){Id = 1, Point = EntryPt },
                    new Attachment(){Id = 2, Point= UnthrownExitPt},
                    new Attachment(){Id = 3, Point = ThrownExitPt}
                };
            }
        }

        protected override EntryTrack[] EntryTracks
        {
            get
            {
                // Each track joins an attachment point to its blade point: the entry to the
                // swivel, and each exit to the matching blade end.
                return new EntryTrack[] { new EntryTrack() { EntryPoint = EntryPt, BladePoint = SwivelPt },
                new EntryTrack() { EntryPoint = UnthrownExitPt, BladePoint = UnthrownBladePt },
                new EntryTrack() { EntryPoint = ThrownExitPt, BladePoint = ThrownBladePt }};
            }
        }

        protected override SwitchBlade[] Blades
        {
            get
            {
                // Built once and cached, so later reads return the same blade.
                return _blades = _blades ?? new SwitchBlade[] {
                new SwitchBlade(){ Swivel = SwivelPt, UnThrownPos = UnthrownBladePt, ThrownPos = ThrownBladePt} };
            }
        }

        public override void DrawControl(Canvas canvas, bool isEditMode = false, View parent = null)
        {
            var text_paint = new Paint();
            text_paint.TextAlign = Paint.Align.Center;

            // Set just before drawing, so the blade position follows Thrown.
            Blades[0].Thrown =  Thrown;
            this.Draw(canvas, text_paint);
            var x = MappedLogicalDevice.PositionX;
            var y = MappedLogicalDevice.PositionY;
            canvas.DrawText(MappedLogicalDevice.LogicalDeviceName,
                (float)x, (float)y, text_paint);
        }
    }
}
