/*
 * Draws a crossing as two straight tracks with no moving parts. Subclasses give four corner
 * points. CrossTracks pairs NW with SE and NE with SW, Draw strokes both in the track colour and
 * width, and the corners are exposed as attachments 1 to 4 in NW, NE, SW, SE order.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Contract.Model;
using ControlLib.Droid.Controls;

namespace SwitchCapability.Droid.Controls
{
    public class CrossTrack
    {
        public Point EntryPoint { get; set; }
        public Point ExitPoint { get; set; }
    }

    public abstract class XIngControl : TrackFeatureControl
    {
        #region Abstract Properties
        protected abstract Point NWExitPt { get; }
        protected abstract Point SWExitPt { get; }
        protected abstract Point NEExitPt { get; }
        protected abstract Point SEExitPt { get; }
        #endregion

        #region Constructors
        public XIngControl(Context context) : base(context)
        {
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// Virtual, so a subclass can replace the pair of lines; rebuilt on each read, so it always
        /// uses the current corner points.
        /// </summary>
        protected virtual CrossTrack[] CrossTracks
        {
            get
            {
                return new CrossTrack[]
                {
                    new CrossTrack() { EntryPoint = NWExitPt, ExitPoint = SEExitPt },
                    new CrossTrack() {  EntryPoint = NEExitPt, ExitPoint = SWExitPt }
                };
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Unlike the two-bar switch, no device name is drawn, and isEditMode and parent are
        /// ignored.
        /// </summary>
        public override void DrawControl(Canvas canvas, bool isEditMode = false, View parent = null)
        {
            Paint paint = new Paint();
            paint.TextAlign = Paint.Align.Center;

            Draw(canvas, paint);
        }

        protected override Attachment[] Attachments
        {
            get
            {
                // Same id order as DSSwitchControl: NW=1, NE=2, SW=3, SE=4.
                return new Attachment[]
                {
                    new Attachment() { Id = 1, Point = NWExitPt },
                    new Attachment() { Id = 2, Point = NEExitPt },
                    new Attachment() { Id = 3, Point = SWExitPt },
                    new Attachment() { Id = 4, Point = SEExitPt },
                };
            }
        }

        /// <summary>
        /// Only the track colour, track width and CrossTracks shape the output.
        /// </summary>
        public virtual void Draw(Canvas canvas, Paint paint)
        {
            var xCenter = MappedLogicalDevice.PositionX;
            var xHalfWidth = GetWidth() / 2;
            var yCenter = MappedLogicalDevice.PositionY;
            var yHalfHeight = GetHeight() / 2;
            paint.Color = TrackColor;
            paint.StrokeWidth = TrackLineWidth;

            //draw tracks
            foreach (var track in CrossTracks)
            {
                DrawLine(canvas, track.EntryPoint, track.ExitPoint, paint);
            }
        }
        #endregion

    }
}
