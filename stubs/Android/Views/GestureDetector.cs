// Stand-in for Android's Android.Views.GestureDetector and ScaleGestureDetector, written for this
// project. Detection is real for one pointer: a tap, a scroll past the touch slop, a long press.
using System;
using Android.Content;
using Android.OS;

namespace Android.Views
{
    public class GestureDetector : Java.Lang.Object
    {
        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnLongPress(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
        }

        /// <summary>Pixels a finger may move and still tap.</summary>
        public const int TouchSlop = 8;
        public const int TapTimeout = 100;
        /// <summary>
        /// These values are fixed in this stub, while Android takes the touch slop, tap and
        /// long-press timeouts and minimum fling velocity from ViewConfiguration, scaled for the
        /// device.
        /// </summary>
        public const int LongPressTimeout = 500;
        /// <summary>Pixels a second a lifted finger must move for a fling.</summary>
        public const int MinimumFlingVelocity = 50;

        private readonly IOnGestureListener _listener;
        private readonly Handler _handler = new Handler(Looper.MainLooper);
        private readonly Action _showPress;
        private readonly Action _longPress;
        private MotionEvent _down;
        private MotionEvent _previous;
        private float _lastX, _lastY;
        private bool _inTapRegion;
        private bool _inLongPress;

        public GestureDetector(IOnGestureListener listener)
        {
            _listener = listener;
            _showPress = () => _listener.OnShowPress(_down);
            _longPress = DispatchLongPress;
        }

        public bool OnTouchEvent(MotionEvent e)
        {
            var handled = false;
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    CancelTimers();
                    _down = _previous = e;
                    _lastX = e.GetX();
                    _lastY = e.GetY();
                    _inTapRegion = true;
                    _inLongPress = false;
                    var now = SystemClock.UptimeMillis();
                    _handler.PostDelayed(_showPress, e.DownTime + TapTimeout - now);
                    _handler.PostDelayed(_longPress, e.DownTime + LongPressTimeout - now);
                    handled = _listener.OnDown(e);
                    break;

                case MotionEventActions.Move:
                    if (_down == null)
                        break;
                    LongPressIfHeld(e);
                    if (_inLongPress)
                        break;
                    float scrollX = _lastX - e.GetX(), scrollY = _lastY - e.GetY();
                    if (_inTapRegion)
                    {
                        float dx = e.GetX() - _down.GetX(), dy = e.GetY() - _down.GetY();
                        if (dx * dx + dy * dy > TouchSlop * TouchSlop)
                        {
                            _inTapRegion = false;
                            CancelTimers();
                            handled = Scroll(e, scrollX, scrollY);
                        }
                    }
                    else if (Math.Abs(scrollX) >= 1 || Math.Abs(scrollY) >= 1)
                    {
                        handled = Scroll(e, scrollX, scrollY);
                    }
                    _previous = e;
                    break;

                case MotionEventActions.Up:
                    if (_down == null)
                        break;
                    LongPressIfHeld(e);
                    CancelTimers();
                    if (_inLongPress)
                    {
                        _inLongPress = false;
                    }
                    else if (_inTapRegion)
                    {
                        handled = _listener.OnSingleTapUp(e);
                    }
                    else
                    {
                        // The fling velocity comes from the last two events only, whereas
                        // Android's GestureDetector computes it with a VelocityTracker over the
                        // recent moves.
                        var dt = e.EventTime - _previous.EventTime;
                        if (dt > 0)
                        {
                            var vx = (e.GetX() - _previous.GetX()) * 1000f / dt;
                            var vy = (e.GetY() - _previous.GetY()) * 1000f / dt;
                            if (Math.Abs(vx) > MinimumFlingVelocity || Math.Abs(vy) > MinimumFlingVelocity)
                                handled = _listener.OnFling(_down, e, vx, vy);
                        }
                    }
                    _down = null;
                    break;

                case MotionEventActions.Cancel:
                    CancelTimers();
                    _down = null;
                    _inLongPress = false;
                    break;
            }
            return handled;
        }

        private bool Scroll(MotionEvent e, float scrollX, float scrollY)
        {
            _lastX = e.GetX();
            _lastY = e.GetY();
            return _listener.OnScroll(_down, e, scrollX, scrollY);
        }

        /// <summary>
        /// An event stamped past the long-press timeout, with the finger still in the tap region,
        /// means the long press is due even if its timer has not run yet.
        /// </summary>
        private void LongPressIfHeld(MotionEvent e)
        {
            if (_inTapRegion && !_inLongPress && e.EventTime - _down.DownTime >= LongPressTimeout)
                DispatchLongPress();
        }

        private void DispatchLongPress()
        {
            CancelTimers();
            _inLongPress = true;
            _listener.OnLongPress(_down);
        }

        private void CancelTimers()
        {
            _handler.RemoveCallbacks(_showPress);
            _handler.RemoveCallbacks(_longPress);
        }
    }

    /// <summary>Pinch detection: one pointer never scales, so OnScale is never called here.</summary>
    public class ScaleGestureDetector : Java.Lang.Object
    {
        public interface IOnScaleGestureListener
        {
            bool OnScale(ScaleGestureDetector detector);
            bool OnScaleBegin(ScaleGestureDetector detector);
            void OnScaleEnd(ScaleGestureDetector detector);
        }

        private readonly IOnScaleGestureListener _listener;

        public ScaleGestureDetector(Context context, IOnScaleGestureListener listener)
        {
            _listener = listener;
        }

        /// <summary>
        /// Always 1 in this stub, while Android gives the ratio of the current span between
        /// pointers to the previous one.
        /// </summary>
        public float ScaleFactor => 1;
        public float FocusX { get; private set; }
        public float FocusY { get; private set; }

        /// <summary>
        /// Only the pointer position is kept as the focus, and unlike Android no listener method is
        /// ever called, OnScaleBegin and OnScaleEnd included.
        /// </summary>
        public bool OnTouchEvent(MotionEvent e)
        {
            FocusX = e.GetX();
            FocusY = e.GetY();
            return true;
        }
    }
}
