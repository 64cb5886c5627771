/*
 * Holds the shared drawing for switch figures made of fixed track lines and movable blades.
 * Subclasses supply EntryTracks and Blades. Draw strokes every entry track in the track colour and
 * width, then every blade from its swivel to either its thrown or unthrown end, so the blades
 * paint over the tracks where they meet. BladeColor and BladeWidth default to green and 10 and can
 * be overridden.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using ControlLib.Droid.Controls;
using Contract.Model;


namespace SwitchCapability.Droid.Controls
{
    /// <summary>
    /// One movable bar; Thrown picks whether Draw ends it at ThrownPos or UnThrownPos, and Swivel
    /// is the common start of both lines.
    /// </summary>
    public class SwitchBlade
    {
        public bool Thrown { get; set; }
        public Point Swivel { get; set; }
        public Point UnThrownPos { get; set; }
        public Point ThrownPos { get; set; }
    }

    public class EntryTrack
    {
        public Point EntryPoint { get; set; }
        public Point BladePoint { get; set; }
    }

    public class AttachmentDefinition
    {
        public Point Point { get; set; }
        public int AttachmentId { get; set; }
    }

    public abstract class SwitchControl : TrackFeatureControl
    {
        #region Constants
        /// <summary>
        /// Backing cache for subclasses' Blades, filled on first access; reusing the same instances
        /// is what lets Thrown values set before Draw reach it.
        /// </summary>
        protected SwitchBlade[] _blades;
        protected Color _defaultBladeColor = Color.Green;
        protected float _defaultBladeWidth = 10;
        #endregion

        #region Abstract Properties
        /// <summary>
        /// Contains a collection of switch blades and their diverging point, swivel point and thrown point.
        /// </summary>
        protected abstract SwitchBlade[] Blades { get; }

        /// <summary>
        /// Contains a collection of entry tracks relatative to the blade they move.
        /// If there is no moving blade, the track point should be returned as the blade point.
        /// </summary>
        protected abstract EntryTrack[] EntryTracks { get; }
        #endregion

        #region Constructors
        public SwitchControl(Context context) : base(context)
        {
        }
        #endregion

        #region Protected Properties
        protected virtual Color BladeColor { get { return _defaultBladeColor; } }
        protected virtual float BladeWidth { get { return _defaultBladeWidth; } }

        #endregion

        #region Public Methods
        public override void DrawControl(Canvas canvas, bool isEditMode = false, View parent = null)
        {
            // Neither isEditMode nor parent affects the result; a fresh Paint is set up and handed
            // to Draw, which sets its own colour and stroke.
            Paint paint = new Paint();
            paint.TextAlign = Paint.Align.Center;
            Draw(canvas, paint);
        }

        public virtual void Draw(Canvas canvas, Paint paint)
        {
            var xCenter = MappedLogicalDevice.PositionX;
            var xHalfWidth = GetWidth() / 2;
            var yCenter = MappedLogicalDevice.PositionY;
            var yHalfHeight = GetHeight() / 2;

            //draw track: entry to track point
            paint.Color = TrackColor;
            paint.StrokeWidth = TrackLineWidth;

            //draw all entry tracks
            foreach (var entryTrack in EntryTracks)
            {
                DrawLine(canvas, entryTrack.EntryPoint, entryTrack.BladePoint, paint);
            }

            //draw switch blades
            paint.Color = BladeColor;
            paint.StrokeWidth = BladeWidth;
            // Each blade is one line: swivel to ThrownPos when Thrown is true, otherwise swivel to
            // UnThrownPos.
            foreach (var blade in Blades)
            {
                if (blade.Thrown)
                {
                    DrawLine(canvas, blade.Swivel, blade.ThrownPos, paint);
                }
                else
                {
                    DrawLine(canvas, blade.Swivel, blade.UnThrownPos, paint);
                }
            }
        }

        /// <summary>
        /// Every tap location yields the same "Throw" function.
        /// </summary>
        public override string GetActiveTapFunction(Point locationPosition)
        {
            return "Throw";
        }
        #endregion
    }
}
