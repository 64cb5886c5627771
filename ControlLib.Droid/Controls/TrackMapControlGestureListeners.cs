using Android.Views;

namespace ControlLib.Droid.Controls
{
    /// <summary>
    /// Passes the detected tap, long press and scroll on to the map.
    /// </summary>
    public class TrackMapControlGestureListener : Java.Lang.Object, GestureDetector.IOnGestureListener
    {
        private TrackMapControl _trackMapControl;

        public TrackMapControlGestureListener(TrackMapControl trackMapControl)
        {
            _trackMapControl = trackMapControl;
        }

        /// <summary>
        /// True, so that the detector goes on to report the rest of the gesture.
        /// </summary>
        public bool OnDown(MotionEvent e)
        {
            return true;
        }

        public void OnShowPress(MotionEvent e)
        {
        }

        public bool OnSingleTapUp(MotionEvent e)
        {
            return _trackMapControl.OnSingleTapUp(e);
        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            _trackMapControl.OnScroll(distanceX, distanceY);
            return true;
        }

        public void OnLongPress(MotionEvent e)
        {
            _trackMapControl.OnLongPress(e);
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            return false;
        }
    }

    /// <summary>
    /// Passes a pinch's scale factor and focus on to the map.
    /// </summary>
    public class TrackMapControlScaleGestureListener : Java.Lang.Object, ScaleGestureDetector.IOnScaleGestureListener
    {
        private TrackMapControl _trackMapControl;

        public TrackMapControlScaleGestureListener(TrackMapControl trackMapControl)
        {
            _trackMapControl = trackMapControl;
        }

        public bool OnScale(ScaleGestureDetector detector)
        {
            _trackMapControl.OnScale(detector.ScaleFactor, detector.FocusX, detector.FocusY);
            return true;
        }

        public bool OnScaleBegin(ScaleGestureDetector detector)
        {
            return true;
        }

        public void OnScaleEnd(ScaleGestureDetector detector)
        {
        }
    }
}
