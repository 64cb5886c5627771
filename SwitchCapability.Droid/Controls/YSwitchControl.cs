/*
 * Defines three switch shapes on TwoWaySwitchControl, each giving an entry, two exits, a swivel,
 * the two blade ends, and a width and height. Every point is FigurePoint over coordinates from the
 * same-named constants class in the SwitchCapability namespace. RHSwitchControl and
 * LHSwitchControl use the same P-number mapping and differ only in which constants class they
 * read. YSwitchControl swaps the P1/P5 exits and the P2/P6 blade ends relative to them. Only
 * YSwitchControl replaces Attachments.
 */
using Android.Content;
using Android.Graphics;
using ControlLib.Droid.Controls;

namespace SwitchCapability.Droid.Controls
{
    public class YSwitchControl : TwoWaySwitchControl
    {
        #region Protected Properties
        /// <summary>
        /// Rebuilt on each read with ids entry=1, thrown exit=2 and unthrown exit=3; the other two
        /// classes here keep the inherited list.
        /// </summary>
        protected override Attachment[] Attachments
        {
            get
            {
                return new Attachment[]
                {
                    new Attachment() { Id = 1, Point = EntryPt },
                    new Attachment() { Id = 2, Point = ThrownExitPt },
                    new Attachment() { Id = 3, Point = UnthrownExitPt },
                };
            }
        }
        /// <summary>
        /// Here the unthrown exit is P5 and the thrown exit P1, the reverse of RHSwitchControl and
        /// LHSwitchControl.
        /// </summary>
        protected override Point UnthrownExitPt { get { return FigurePoint(SwitchCapability.YSwitchControl.P5X, SwitchCapability.YSwitchControl.P5Y); } }
        protected override Point ThrownExitPt { get { return FigurePoint(SwitchCapability.YSwitchControl.P1X, SwitchCapability.YSwitchControl.P1Y); } }
        protected override Point EntryPt { get { return FigurePoint(SwitchCapability.YSwitchControl.P4X, SwitchCapability.YSwitchControl.P4Y); } }
        protected override Point SwivelPt { get { return FigurePoint(SwitchCapability.YSwitchControl.P3X, SwitchCapability.YSwitchControl.P3Y); } }
        /// <summary>
        /// Blade ends follow the same swap, unthrown at P6 and thrown at P2, whereas
        /// RHSwitchControl and LHSwitchControl use P2 unthrown and P6 thrown.
        /// </summary>
        protected override Point UnthrownBladePt { get { return FigurePoint(SwitchCapability.YSwitchControl.P6X, SwitchCapability.YSwitchControl.P6Y); } }
        protected override Point ThrownBladePt { get { return FigurePoint(SwitchCapability.YSwitchControl.P2X, SwitchCapability.YSwitchControl.P2Y); } }
        #endregion

        #region Public Methods
        /// <summary>
        /// Size comes from the constants class, the same source as the coordinates of the points
        /// above.
        /// </summary>
        protected override double GetWidth()
        {
            return SwitchCapability.YSwitchControl.Wdth;
        }

        protected override double GetHeight()
        {
            return SwitchCapability.YSwitchControl.Hght;
        }
        #endregion

        #region Constructors
        public YSwitchControl(Context context) : base(context)
        {

        }
        #endregion
    }

    public class RHSwitchControl : TwoWaySwitchControl
    {
        #region Protected Properties
        /// <summary>
        /// Mapping: P1 unthrown exit, P5 thrown exit, P4 entry, P3 swivel, P2 unthrown blade end,
        /// P6 thrown blade end.
        /// </summary>
        protected override Point UnthrownExitPt { get { return FigurePoint(SwitchCapability.RHSwitchControl.P1X, SwitchCapability.RHSwitchControl.P1Y); } }
        protected override Point ThrownExitPt { get { return FigurePoint(SwitchCapability.RHSwitchControl.P5X, SwitchCapability.RHSwitchControl.P5Y); } }
        protected override Point EntryPt { get { return FigurePoint(SwitchCapability.RHSwitchControl.P4X, SwitchCapability.RHSwitchControl.P4Y); } }
        protected override Point SwivelPt { get { return FigurePoint(SwitchCapability.RHSwitchControl.P3X, SwitchCapability.RHSwitchControl.P3Y); } }
        protected override Point UnthrownBladePt { get { return FigurePoint(SwitchCapability.RHSwitchControl.P2X, SwitchCapability.RHSwitchControl.P2Y); } }
        protected override Point ThrownBladePt { get { return FigurePoint(SwitchCapability.RHSwitchControl.P6X, SwitchCapability.RHSwitchControl.P6Y); } }
        #endregion

        #region Public Methods
        protected override double GetWidth()
        {
            return SwitchCapability.RHSwitchControl.Wdth;
        }

        protected override double GetHeight()
        {
            return SwitchCapability.RHSwitchControl.Hght;
        }
        #endregion

        #region Contructors
        public RHSwitchControl(Context context) : base(context)
        {
        }
        #endregion
    }

    public class LHSwitchControl : TwoWaySwitchControl
    {
        #region Protected Properties
        /// <summary>
        /// Identical P-number mapping to RHSwitchControl; only the SwitchCapability.LHSwitchControl
        /// constants differ, so any difference in shape comes from those values.
        /// </summary>
        protected override Point UnthrownExitPt { get { return FigurePoint(SwitchCapability.LHSwitchControl.P1X, SwitchCapability.LHSwitchControl.P1Y); } }
        protected override Point ThrownExitPt { get { return FigurePoint(SwitchCapability.LHSwitchControl.P5X, SwitchCapability.LHSwitchControl.P5Y); } }
        protected override Point EntryPt { get { return FigurePoint(SwitchCapability.LHSwitchControl.P4X, SwitchCapability.LHSwitchControl.P4Y); } }
        protected override Point SwivelPt { get { return FigurePoint(SwitchCapability.LHSwitchControl.P3X, SwitchCapability.LHSwitchControl.P3Y); } }
        protected override Point UnthrownBladePt { get { return FigurePoint(SwitchCapability.LHSwitchControl.P2X, SwitchCapability.LHSwitchControl.P2Y); } }
        protected override Point ThrownBladePt { get { return FigurePoint(SwitchCapability.LHSwitchControl.P6X, SwitchCapability.LHSwitchControl.P6Y); } }
        #endregion
        #region Public Methods
        protected override double GetWidth()
        {
            return SwitchCapability.LHSwitchControl.Wdth;
        }

        protected override double GetHeight()
        {
            return SwitchCapability.LHSwitchControl.Hght;
        }
        #endregion

        #region Constructors
        public LHSwitchControl(Context context) : base(context)
        {
        }
        #endregion
    }
}
