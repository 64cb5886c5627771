/*
 * Describes a switch figure with one entry and three exits built from two chained blades. Points
 * come from FigurePoint over the same-named constants class in the SwitchCapability namespace.
 * TwoBarSwitchControl drives blade 1 from Thrown1 and blade 2 from Thrown2. The entry track runs
 * to blade 2's swivel, and blade 2's unthrown end is P3, which is also blade 1's swivel, so blade
 * 1's setting decides the route only while blade 2 is unthrown.
 */
using Android.Content;
using Android.Graphics;
using ControlLib.Droid.Controls;

namespace SwitchCapability.Droid.Controls
{
    public class W3SwitchControl : TwoBarSwitchControl
    {
        #region Protected Properties
        protected Point EntryPt { get { return FigurePoint(SwitchCapability.W3SwitchControl.P7X, SwitchCapability.W3SwitchControl.P7Y); } }
        protected Point UnthrownExitPt { get { return FigurePoint(SwitchCapability.W3SwitchControl.P8X, SwitchCapability.W3SwitchControl.P8Y); } }
        protected Point Thrown1ExitPt { get { return FigurePoint(SwitchCapability.W3SwitchControl.P4X, SwitchCapability.W3SwitchControl.P4Y); } }
        protected Point Thrown2ExitPt { get { return FigurePoint(SwitchCapability.W3SwitchControl.P1X, SwitchCapability.W3SwitchControl.P1Y); } }
        protected Point Blade1SwivelPt { get { return FigurePoint(SwitchCapability.W3SwitchControl.P3X, SwitchCapability.W3SwitchControl.P3Y); } }
        protected Point Blade2SwivelPt { get { return FigurePoint(SwitchCapability.W3SwitchControl.P6X, SwitchCapability.W3SwitchControl.P6Y); } }
        protected Point Blade1UnthrownPt { get { return FigurePoint(SwitchCapability.W3SwitchControl.P2X, SwitchCapability.W3SwitchControl.P2Y); } }
        protected Point Blade1ThrownPt { get { return FigurePoint(SwitchCapability.W3SwitchControl.P5X, SwitchCapability.W3SwitchControl.P5Y); } }
        /// <summary>
        /// Same P3 coordinates as Blade1SwivelPt, which is what chains blade 2's unthrown position
        /// into blade 1.
        /// </summary>
        protected Point Blade2UnthrownPt { get { return FigurePoint(SwitchCapability.W3SwitchControl.P3X, SwitchCapability.W3SwitchControl.P3Y); } }
        protected Point Blade2ThrownPt { get { return FigurePoint(SwitchCapability.W3SwitchControl.P9X, SwitchCapability.W3SwitchControl.P9Y); } }
        #endregion

        #region Protected Properties
        protected override Attachment[] Attachments
        {
            get
            {
                // Ids are entry=1, Thrown2ExitPt=2, Thrown1ExitPt=3 and UnthrownExitPt=4; the
                // array is rebuilt on every read.
                return new Attachment[]
                {
                    new Attachment() { Id = 1, Point = EntryPt },
                    new Attachment() { Id = 2, Point = Thrown2ExitPt },
                    new Attachment() { Id = 3, Point = Thrown1ExitPt },
                    new Attachment() { Id = 4, Point = UnthrownExitPt },
                };
            }
        }

        protected override EntryTrack[] EntryTracks
        {
            get
            {

                // Example route with both flags false: entry to P6, blade 2 to P3, blade 1 to P2,
                // then the track from P2 to Thrown2ExitPt. With Thrown2 true, blade 2 reaches P9
                // and the track to UnthrownExitPt.
                return new EntryTrack[]
                {
                    new EntryTrack(){EntryPoint = EntryPt, BladePoint = Blade2SwivelPt},
                    new EntryTrack(){EntryPoint = UnthrownExitPt, BladePoint = Blade2ThrownPt},
                    new EntryTrack(){EntryPoint = Thrown1ExitPt, BladePoint = Blade1ThrownPt},
                    new EntryTrack(){EntryPoint = Thrown2ExitPt, BladePoint = Blade1UnthrownPt}
                };
            }
        }
        protected override SwitchBlade[] Blades
        {
            get
            {
                // Cached in _blades so the Thrown flags set during drawing persist; the order must
                // match TwoBarSwitchControl's use of index 0 for Thrown1 and index 1 for Thrown2.
                return _blades ?? (_blades = new SwitchBlade[]
                {
                    new SwitchBlade(){ Swivel = Blade1SwivelPt, UnThrownPos=Blade1UnthrownPt, ThrownPos = Blade1ThrownPt},
                    new SwitchBlade(){ Swivel = Blade2SwivelPt, UnThrownPos=Blade2UnthrownPt, ThrownPos = Blade2ThrownPt}
                });
            }
        }
        #endregion

        #region Public Methods
        protected override double GetWidth()
        {
            return SwitchCapability.W3SwitchControl.Wdth;
        }

        protected override double GetHeight()
        {
            return SwitchCapability.W3SwitchControl.Hght;
        }
        #endregion

        #region Constructors
        public W3SwitchControl(Context context) : base(context)
        {
        }
        #endregion
    }
}
