// Stand-in for Android's Android.Graphics geometry (Point, PointF, Rect, RectF, Matrix, Path),
// written for this project. The maths is real; nothing is drawn.
using System;
using System.Collections.Generic;

namespace Android.Graphics
{
    public class Point : Java.Lang.Object
    {
        public Point()
        {
        }

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }
        public int Y { get; set; }

        public override string ToString()
        {
            return "Point(" + X + ", " + Y + ")";
        }
    }

    public class PointF : Java.Lang.Object
    {
        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        /// <summary>Left and top edges are inside, right and bottom are not; an empty rect contains nothing.</summary>
        public bool Contains(int x, int y)
        {
            return Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;
        }
    }

    public class RectF : Java.Lang.Object
    {
        public RectF()
        {
        }

        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }

        /// <summary>Left and top edges are inside, right and bottom are not; an empty rect contains nothing.</summary>
        public bool Contains(float x, float y)
        {
            return Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;
        }
    }

    /// <summary>
    /// An affine transform: x' = A*x + B*y + C, y' = D*x + E*y + F. Post* operations apply after
    /// the current transform.
    /// </summary>
    public class Matrix : Java.Lang.Object
    {
        private double _a = 1, _b, _c, _d, _e = 1, _f;

        public void SetTranslate(float dx, float dy)
        {
            _a = 1; _b = 0; _c = dx;
            _d = 0; _e = 1; _f = dy;
        }

        public bool PostTranslate(float dx, float dy)
        {
            _c += dx;
            _f += dy;
            return true;
        }

        /// <summary>Scales about the point (px, py).</summary>
        public bool PostScale(float sx, float sy, float px, float py)
        {
            _a *= sx; _b *= sx; _c = sx * (_c - px) + px;
            _d *= sy; _e *= sy; _f = sy * (_f - py) + py;
            return true;
        }

        /// <summary>Rotates by degrees about the origin; positive turns x toward y (clockwise on screen).</summary>
        public bool PostRotate(float degrees)
        {
            return PostRotate(degrees, 0, 0);
        }

        public bool PostRotate(float degrees, float px, float py)
        {
            var radians = degrees * Math.PI / 180.0;
            var cos = Snap(Math.Cos(radians));
            var sin = Snap(Math.Sin(radians));
            double a = _a, b = _b, c = _c - px, d = _d, e = _e, f = _f - py;
            _a = cos * a - sin * d; _b = cos * b - sin * e; _c = cos * c - sin * f + px;
            _d = sin * a + cos * d; _e = sin * b + cos * e; _f = sin * c + cos * f + py;
            return true;
        }

        /// <summary>Sets inverse to the inverse of this transform; false (inverse unchanged) if there is none.</summary>
        public bool Invert(Matrix inverse)
        {
            var det = _a * _e - _b * _d;
            if (det == 0)
                return false;
            double a = _e / det, b = -_b / det, d = -_d / det, e = _a / det;
            inverse._a = a; inverse._b = b; inverse._c = -(a * _c + b * _f);
            inverse._d = d; inverse._e = e; inverse._f = -(d * _c + e * _f);
            return true;
        }

        /// <summary>Maps the (x, y) pairs of pts in place.</summary>
        public void MapPoints(float[] pts)
        {
            for (var i = 0; i + 1 < pts.Length; i += 2)
            {
                double x = pts[i], y = pts[i + 1];
                pts[i] = (float)(_a * x + _b * y + _c);
                pts[i + 1] = (float)(_d * x + _e * y + _f);
            }
        }

        private static double Snap(double v)
        {
            return Math.Abs(v) < 1e-9 ? 0 : v;
        }
    }

    /// <summary>
    /// Records its points (a circle as its four ends and the corners of its square, the control
    /// points of its curves), so Transform and ComputeBounds are real.
    /// </summary>
    public class Path : Java.Lang.Object
    {
        public enum Direction
        {
            Cw,
            Ccw,
        }

        private readonly List<float> _points = new List<float>();

        public Path()
        {
        }

        public Path(Path src)
        {
            _points.AddRange(src._points);
        }

        public void MoveTo(float x, float y)
        {
            _points.Add(x);
            _points.Add(y);
        }

        public void LineTo(float x, float y)
        {
            _points.Add(x);
            _points.Add(y);
        }

        public void AddCircle(float x, float y, float radius, Direction dir)
        {
            float l = x - radius, t = y - radius, r = x + radius, b = y + radius;
            _points.AddRange(dir == Direction.Cw
                ? new[] { r, y, r, b, x, b, l, b, l, y, l, t, x, t, r, t }
                : new[] { r, y, r, t, x, t, l, t, l, y, l, b, x, b, r, b });
        }

        public void Transform(Matrix matrix)
        {
            var pts = _points.ToArray();
            matrix.MapPoints(pts);
            _points.Clear();
            _points.AddRange(pts);
        }

        /// <summary>The bounds of the recorded points; (0, 0, 0, 0) for an empty path.</summary>
        public void ComputeBounds(RectF bounds, bool exact)
        {
            if (_points.Count == 0)
            {
                bounds.Left = bounds.Top = bounds.Right = bounds.Bottom = 0;
                return;
            }
            float l = float.MaxValue, t = float.MaxValue, r = float.MinValue, b = float.MinValue;
            for (var i = 0; i < _points.Count; i += 2)
            {
                l = Math.Min(l, _points[i]);
                r = Math.Max(r, _points[i]);
                t = Math.Min(t, _points[i + 1]);
                b = Math.Max(b, _points[i + 1]);
            }
            bounds.Left = l;
            bounds.Top = t;
            bounds.Right = r;
            bounds.Bottom = b;
        }
    }
}
