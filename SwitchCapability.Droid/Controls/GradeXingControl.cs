/*
 * Supplies the four corner points and the size of a plain crossing drawn by XIngControl, which
 * joins NW to SE and NE to SW and exposes the corners as attachments 1 to 4.
 */
using Android.Content;
using Android.Graphics;

namespace SwitchCapability.Droid.Controls
{
    public class GradeXingControl : XIngControl
    {
        #region Protected Properties
        /// <summary>
        /// Corner coordinates come from the same-named class in the SwitchCapability namespace; SW
        /// reads P4 and SE reads P5.
        /// </summary>
        protected override Point NWExitPt { get { return FigurePoint(SwitchCapability.GradeXingControl.P1X, SwitchCapability.GradeXingControl.P1Y); } }
        protected override Point SWExitPt { get { return FigurePoint(SwitchCapability.GradeXingControl.P4X, SwitchCapability.GradeXingControl.P4Y); } }
        protected override Point NEExitPt { get { return FigurePoint(SwitchCapability.GradeXingControl.P2X, SwitchCapability.GradeXingControl.P2Y); } }
        protected override Point SEExitPt { get { return FigurePoint(SwitchCapability.GradeXingControl.P5X, SwitchCapability.GradeXingControl.P5Y); } }
        #endregion

        #region Public Methods
        protected override double GetWidth()
        {
            return SwitchCapability.GradeXingControl.Wdth;
        }

        protected override double GetHeight()
        {
            return SwitchCapability.GradeXingControl.Hght;
        }
        #endregion

        #region Constructors
        public GradeXingControl(Context context) : base(context)
        {
        }
        #endregion
    }
}
