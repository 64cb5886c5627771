// Stand-in for Android's Android.Views.View, MotionEvent, DragEvent, KeyEvent and Keycode, and
// Android.Views.InputMethods, written for this project.
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.OS;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        private static Handler _uiHandler;
        private int _drawPending;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public bool Enabled { get; set; } = true;

        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>Places the view (size right-left by bottom-top); a change of size redraws it.</summary>
        public void Layout(int left, int top, int right, int bottom)
        {
            int width = right - left, height = bottom - top;
            if (width == Width && height == Height)
                return;
            Width = width;
            Height = height;
            Invalidate();
        }

        /// <summary>
        /// Asks for a redraw: Draw runs later on the UI thread with a canvas the size of the view.
        /// Repeated calls before it runs give one Draw.
        /// </summary>
        public void Invalidate()
        {
            if (Interlocked.Exchange(ref _drawPending, 1) == 1)
                return;
            (_uiHandler ?? (_uiHandler = new Handler(Looper.MainLooper))).Post(() =>
            {
                Interlocked.Exchange(ref _drawPending, 0);
                Draw(new Canvas(Width, Height));
            });
        }

        public virtual void Draw(Canvas canvas)
        {
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        public virtual bool OnDragEvent(DragEvent e)
        {
            return false;
        }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }

    /// <summary>One pointer's touch event. Times are SystemClock.UptimeMillis() values.</summary>
    public sealed class MotionEvent : Java.Lang.Object
    {
        private readonly float _x;
        private readonly float _y;

        private MotionEvent(long downTime, long eventTime, MotionEventActions action, float x, float y)
        {
            DownTime = downTime;
            EventTime = eventTime;
            Action = action;
            _x = x;
            _y = y;
        }

        /// <summary>Host: makes an event, as Android's MotionEvent.obtain does.</summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y)
        {
            return new MotionEvent(downTime, eventTime, action, x, y);
        }

        public MotionEventActions Action { get; }
        public long DownTime { get; }
        public long EventTime { get; }

        public float GetX()
        {
            return _x;
        }

        public float GetY()
        {
            return _y;
        }
    }

    public class DragEvent : Java.Lang.Object
    {
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    /// <summary>Android's key codes (same values).</summary>
    public enum Keycode
    {
        Unknown = 0,
        Back = 4,
        Num0 = 7, Num1, Num2, Num3, Num4, Num5, Num6, Num7, Num8, Num9,
        DpadUp = 19,
        DpadDown = 20,
        DpadLeft = 21,
        DpadRight = 22,
        A = 29, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Comma = 55,
        Period = 56,
        AltLeft = 57,
        AltRight = 58,
        ShiftLeft = 59,
        ShiftRight = 60,
        Tab = 61,
        Space = 62,
        Enter = 66,
        Del = 67,
        Minus = 69,
        Slash = 76,
        Escape = 111,
        ForwardDel = 112,
        CtrlLeft = 113,
        CtrlRight = 114,
    }
}

namespace Android.Views.InputMethods
{
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2,
    }

    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    /// <summary>Keeps whether the soft keyboard is shown.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager()
        {
        }

        /// <summary>Host: whether the soft keyboard is on screen.</summary>
        public bool SoftInputShown { get; private set; }

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
        {
            SoftInputShown = !SoftInputShown;
        }
    }
}
