// Stand-in for Android's Android.Graphics drawing types (Color, Paint, Canvas, Region), written
// for this project. Paint measures text deterministically from TextSize; Canvas draws nothing.
using System;

namespace Android.Graphics
{
    /// <summary>
    /// Paint measures text and font metrics as fixed fractions of TextSize, and Canvas keeps only
    /// its size and save count, so all drawing, transform and clip-op calls have no effect.
    /// </summary>
    public struct Color
    {
        public Color(int r, int g, int b, int a = 255)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Black => new Color(0, 0, 0);
        public static Color Blue => new Color(0, 0, 255);
        public static Color Brown => new Color(165, 42, 42);
        public static Color DarkGray => new Color(169, 169, 169);
        public static Color Gray => new Color(128, 128, 128);
        public static Color Green => new Color(0, 128, 0);
        public static Color LightGray => new Color(211, 211, 211);
        public static Color Red => new Color(255, 0, 0);
        public static Color Yellow => new Color(255, 255, 0);
    }

    public class Paint : Java.Lang.Object
    {
        public enum Style
        {
            Fill,
            Stroke,
            FillAndStroke,
        }

        public enum Align
        {
            Left,
            Center,
            Right,
        }

        /// <summary>Distances from the baseline (y grows downward), as Android reports them.</summary>
        public class FontMetrics
        {
            public float Top;
            public float Ascent;
            public float Descent;
            public float Bottom;
            public float Leading;
        }

        private Style _style = Style.Fill;

        public Color Color { get; set; } = Color.Black;
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; } = 12;
        public Align TextAlign { get; set; } = Align.Left;

        public void SetStyle(Style style)
        {
            _style = style;
        }

        /// <summary>Every character advances 0.6 of TextSize.</summary>
        public float MeasureText(string text)
        {
            return text.Length * TextSize * 0.6f;
        }

        public FontMetrics GetFontMetrics()
        {
            // Fixed ratios of TextSize stand in for the metrics Android reads from the typeface.
            return new FontMetrics
            {
                Top = -1.06f * TextSize,
                Ascent = -0.93f * TextSize,
                Descent = 0.24f * TextSize,
                Bottom = 0.27f * TextSize,
                Leading = 0,
            };
        }
    }

    public class Region : Java.Lang.Object
    {
        public enum Op
        {
            Difference,
            Intersect,
            Union,
            Xor,
            ReverseDifference,
            Replace,
        }
    }

    /// <summary>
    /// Draws nothing. It has the size of the view it was made for and counts Save/Restore as
    /// Android does (Restore without a matching Save throws).
    /// </summary>
    public class Canvas : Java.Lang.Object
    {
        private int _saveCount = 1;

        public Canvas()
        {
        }

        internal Canvas(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        public int Save()
        {
            return _saveCount++;
        }

        public void Restore()
        {
            if (_saveCount <= 1)
                throw new InvalidOperationException("Underflow in restore");
            _saveCount--;
        }

        /// <summary>
        /// Translate, Scale and Rotate keep no matrix, unlike Android, so ClipRect takes its
        /// coordinates untransformed.
        /// </summary>
        public void Translate(float dx, float dy)
        {
        }

        public void Scale(float sx, float sy, float px, float py)
        {
        }

        public void Rotate(float degrees)
        {
        }

        /// <summary>True if the clip left is not empty (judged from the given rect alone).</summary>
        public bool ClipRect(float left, float top, float right, float bottom, Region.Op op)
        {
            return left < right && top < bottom;
        }

        public bool ClipRect(RectF rect, Region.Op op)
        {
            return ClipRect(rect.Left, rect.Top, rect.Right, rect.Bottom, op);
        }

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
        }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint)
        {
        }

        public void DrawRect(RectF rect, Paint paint)
        {
        }

        public void DrawRect(Rect rect, Paint paint)
        {
        }

        public void DrawOval(RectF oval, Paint paint)
        {
        }

        public void DrawPath(Path path, Paint paint)
        {
        }

        public void DrawText(string text, float x, float y, Paint paint)
        {
        }
    }
}
