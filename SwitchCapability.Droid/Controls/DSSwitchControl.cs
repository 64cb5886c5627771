/*
 * Describes a four-ended switch figure with two moving blades for the shared two-bar switch
 * drawing. Every point comes from FigurePoint over coordinate constants of the same-named class in
 * the SwitchCapability namespace, so the geometry lives there and this class only wires it up.
 * Four exit points become attachments 1 to 4, and each is joined by an entry track to a blade tip.
 * Blade 1 swings between the NW and SW tips and blade 2 between the NE and SE tips.
 * TwoBarSwitchControl sets the first blade from Thrown1 and the second from Thrown2 before
 * drawing.
 */
using Android.Content;
using Android.Graphics;
using ControlLib.Droid.Controls;

namespace SwitchCapability.Droid.Controls
{
    public class DSSwitchControl : TwoBarSwitchControl
    {
        #region Protected Properties
        protected Point NWExitPt { get { return FigurePoint(SwitchCapability.DSSwitchControl.P1X, SwitchCapability.DSSwitchControl.P1Y); } }
        protected Point SWExitPt { get { return FigurePoint(SwitchCapability.DSSwitchControl.P8X, SwitchCapability.DSSwitchControl.P8Y); } }
        protected Point NEExitPt { get { return FigurePoint(SwitchCapability.DSSwitchControl.P2X, SwitchCapability.DSSwitchControl.P2Y); } }
        protected Point SEExitPt { get { return FigurePoint(SwitchCapability.DSSwitchControl.P9X, SwitchCapability.DSSwitchControl.P9Y); } }
        protected Point Blade1SwivelPt { get { return FigurePoint(SwitchCapability.DSSwitchControl.P5X, SwitchCapability.DSSwitchControl.P5Y); } }
        /// <summary>
        /// Uses the same P5 coordinates as Blade1SwivelPt, so both blades pivot about one point and
        /// their drawn lines start together.
        /// </summary>
        protected Point Blade2SwivelPt { get { return FigurePoint(SwitchCapability.DSSwitchControl.P5X, SwitchCapability.DSSwitchControl.P5Y); } }
        /// <summary>
        /// NWBlade1Pt and SWBlade1Pt are blade 1's unthrown and thrown ends; the NE and SE points
        /// below play the same roles for blade 2.
        /// </summary>
        protected Point NWBlade1Pt { get { return FigurePoint(SwitchCapability.DSSwitchControl.P3X, SwitchCapability.DSSwitchControl.P3Y); } }
        protected Point SWBlade1Pt { get { return FigurePoint(SwitchCapability.DSSwitchControl.P6X, SwitchCapability.DSSwitchControl.P6Y); } }
        protected Point NEBlade2Pt { get { return FigurePoint(SwitchCapability.DSSwitchControl.P4X, SwitchCapability.DSSwitchControl.P4Y); } }
        protected Point SEBlade2Pt { get { return FigurePoint(SwitchCapability.DSSwitchControl.P7X, SwitchCapability.DSSwitchControl.P7Y); } }

        #endregion

        #region Protected Properties
        /// <summary>
        /// Rebuilt on every read, so attachment points follow whatever FigurePoint returns at that
        /// moment; ids run NW=1, NE=2, SW=3, SE=4.
        /// </summary>
        protected override Attachment[] Attachments
        {
            get
            {
                return new Attachment[]
                {
                    new Attachment() { Id = 1, Point = NWExitPt },
                    new Attachment() { Id = 2, Point = NEExitPt },
                    new Attachment() { Id = 3, Point = SWExitPt },
                    new Attachment() { Id = 4, Point = SEExitPt },
                };
            }
        }

        protected override EntryTrack[] EntryTracks
        {
            get
            {

                return new EntryTrack[]
                {
                    new EntryTrack(){EntryPoint = NWExitPt, BladePoint = NWBlade1Pt},
                    new EntryTrack(){EntryPoint = SWExitPt, BladePoint = SWBlade1Pt},
                    new EntryTrack(){EntryPoint = NEExitPt, BladePoint = NEBlade2Pt},
                    new EntryTrack(){EntryPoint = SEExitPt, BladePoint = SEBlade2Pt}
                };
            }
        }
        protected override SwitchBlade[] Blades
        {
            get
            {
                // Built once and kept in _blades, so the Thrown flags set on these instances
                // before drawing are the ones Draw reads; blade points are fixed at the first
                // read, unlike the attachments and entry tracks.
                return _blades ?? (_blades = new SwitchBlade[]
                {
                    new SwitchBlade(){ Swivel = Blade1SwivelPt, UnThrownPos=NWBlade1Pt, ThrownPos = SWBlade1Pt},
                    new SwitchBlade(){ Swivel = Blade2SwivelPt, UnThrownPos=NEBlade2Pt, ThrownPos = SEBlade2Pt}
                });
            }
        }
        #endregion

        #region Public Methods
        protected override double GetWidth()
        {
            return SwitchCapability.DSSwitchControl.Wdth;
        }

        protected override double GetHeight()
        {
            return SwitchCapability.DSSwitchControl.Hght;
        }
        #endregion

        #region Constructors
        public DSSwitchControl(Context context) : base(context)
        {
        }
        #endregion
    }
}
