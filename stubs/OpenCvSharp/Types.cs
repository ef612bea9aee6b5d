// Stands in for OpenCvSharp 2.x (not served here): the small value types and enums that
// BrinoTra.Controls uses (CroppingControl, HaarDetect, ImageResizer).
using System;

namespace OpenCvSharp
{
    /// <summary>Pixel depth; only unsigned 8-bit images are used.</summary>
    public enum BitDepth { U8 = 8 }

    public enum ColorConversion { BgrToGray }

    public enum HaarDetectionType { Zero = 0 }

    public struct CvSize
    {
        public int Width;
        public int Height;
        public CvSize(int width, int height) { Width = width; Height = height; }
    }

    public struct CvPoint
    {
        public int X;
        public int Y;
        public CvPoint(int x, int y) { X = x; Y = y; }
    }

    /// <summary>
    /// Rectangle with 2.x edge semantics: Left/Top are X/Y and setting them moves the rectangle
    /// (size kept); Right/Bottom are the last column/row inside (X + Width - 1, Y + Height - 1)
    /// and setting them resizes with X/Y kept.
    /// </summary>
    public struct CvRect
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public CvRect(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public int Left { get { return X; } set { X = value; } }
        public int Top { get { return Y; } set { Y = value; } }
        public int Right { get { return X + Width - 1; } set { Width = value - X + 1; } }
        public int Bottom { get { return Y + Height - 1; } set { Height = value - Y + 1; } }
        public CvSize Size { get { return new CvSize(Width, Height); } }
    }

    /// <summary>Per-channel pixel value; channels in image order (B, G, R for colour images).</summary>
    public struct CvScalar
    {
        public double Val0;
        internal double Val1;
        internal double Val2;

        internal CvScalar(double v0, double v1, double v2) { Val0 = v0; Val1 = v1; Val2 = v2; }

        internal static byte Saturate(double v)
        {
            return v <= 0 ? (byte)0 : v >= 255 ? (byte)255 : (byte)Math.Round(v, MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>8-bit RGB colour; as a CvScalar it is in BGR order (Val0 = B).</summary>
    public struct CvColor
    {
        public byte R;
        public byte G;
        public byte B;

        public CvColor(int r, int g, int b)
        {
            R = CvScalar.Saturate(r);
            G = CvScalar.Saturate(g);
            B = CvScalar.Saturate(b);
        }

        public static explicit operator CvScalar(CvColor c) { return new CvScalar(c.B, c.G, c.R); }

        public static explicit operator CvColor(CvScalar s)
        {
            return new CvColor { B = CvScalar.Saturate(s.Val0), G = CvScalar.Saturate(s.Val1), R = CvScalar.Saturate(s.Val2) };
        }
    }

    /// <summary>One detected object.</summary>
    public struct CvAvgComp
    {
        public CvRect Rect;
    }

    /// <summary>Result sequence of Cv.HaarDetectObjects.</summary>
    public class CvSeq<T> where T : struct
    {
        private readonly T[] _items;

        internal CvSeq(T[] items) { _items = items; }

        /// <summary>Non-zero: the sequence always exists (possibly empty).</summary>
        public IntPtr Ptr { get { return new IntPtr(1); } }

        public int Total { get { return _items.Length; } }

        public T? this[int index] { get { return _items[index]; } }
    }

    /// <summary>Detection results are managed objects, so the storage holds nothing.</summary>
    public class CvMemStorage : IDisposable
    {
        internal CvMemStorage() { }
        public void Clear() { }
        public void Dispose() { }
    }
}
