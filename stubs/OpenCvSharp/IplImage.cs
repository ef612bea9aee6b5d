// Stands in for OpenCvSharp 2.x (not served here): an 8-bit image with 1 or 3 interleaved channels
// (BGR order), an optional region of interest, and the Cv calls and Bitmap conversion 006 uses.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace OpenCvSharp
{
    public class IplImage : IDisposable
    {
        internal readonly byte[] Data;
        private CvRect? _roi;

        public IplImage(CvSize size, BitDepth depth, int channels) : this(size.Width, size.Height, depth, channels) { }

        public IplImage(int width, int height, BitDepth depth, int channels)
        {
            // This stub accepts only 8-bit depth with 1 or 3 channels and throws for anything
            // else, whereas OpenCV also creates images of other depths and channel counts.
            if (depth != BitDepth.U8) throw new NotSupportedException("Only 8-bit images are supported.");
            if (channels != 1 && channels != 3) throw new NotSupportedException("Only 1- or 3-channel images are supported.");
            if (width <= 0 || height <= 0) throw new ArgumentOutOfRangeException(nameof(width), "Image size must be positive.");
            Width = width;
            Height = height;
            NChannels = channels;
            Data = new byte[width * height * channels];
        }

        public int Width { get; }
        public int Height { get; }
        public BitDepth Depth { get { return BitDepth.U8; } }
        public int NChannels { get; }
        public CvSize Size { get { return new CvSize(Width, Height); } }

        /// <summary>Sets the ROI, clipped to the image (an empty intersection is an error).</summary>
        public void SetROI(CvRect rect)
        {
            int x0 = Math.Max(rect.X, 0), y0 = Math.Max(rect.Y, 0);
            int x1 = Math.Min(rect.X + rect.Width, Width), y1 = Math.Min(rect.Y + rect.Height, Height);
            if (x1 <= x0 || y1 <= y0) throw new ArgumentException("ROI lies outside the image.", nameof(rect));
            _roi = new CvRect(x0, y0, x1 - x0, y1 - y0);
        }

        internal void ResetROI() { _roi = null; }

        /// <summary>The ROI, or the whole image when none is set.</summary>
        internal CvRect Region { get { return _roi ?? new CvRect(0, 0, Width, Height); } }

        /// <summary>Offset in Data of pixel (row, col) of the ROI.</summary>
        internal int Offset(int row, int col)
        {
            CvRect r = Region;
            if ((uint)row >= (uint)r.Height || (uint)col >= (uint)r.Width)
                throw new ArgumentOutOfRangeException(nameof(row), "Pixel index outside the image (or its ROI).");
            return ((r.Y + row) * Width + r.X + col) * NChannels;
        }

        /// <summary>Pixel at (row, col) of the ROI; channels in image order.</summary>
        public CvScalar this[int row, int col]
        {
            get
            {
                int o = Offset(row, col);
                return NChannels == 1 ? new CvScalar(Data[o], 0, 0) : new CvScalar(Data[o], Data[o + 1], Data[o + 2]);
            }
            set
            {
                int o = Offset(row, col);
                Data[o] = CvScalar.Saturate(value.Val0);
                if (NChannels == 3)
                {
                    Data[o + 1] = CvScalar.Saturate(value.Val1);
                    Data[o + 2] = CvScalar.Saturate(value.Val2);
                }
            }
        }

        /// <summary>
        /// This stub's Dispose does nothing because the pixels live in a managed array, whereas the
        /// library's Dispose releases the native image.
        /// </summary>
        public void Dispose() { }
    }

    public static class BitmapConverter
    {
        /// <summary>Copies a Bitmap into a new 8-bit, 3-channel (BGR) image.</summary>
        public static IplImage ToIplImage(Bitmap src)
        {
            if (src == null) throw new ArgumentNullException(nameof(src));
            if (src.PixelFormat != PixelFormat.Format24bppRgb)
            {
                using (var rgb = new Bitmap(src.Width, src.Height, PixelFormat.Format24bppRgb))
                {
                    using (Graphics g = Graphics.FromImage(rgb))
                        g.DrawImage(src, new Rectangle(0, 0, src.Width, src.Height), 0, 0, src.Width, src.Height, GraphicsUnit.Pixel);
                    return ToIplImage(rgb);
                }
            }

            var img = new IplImage(src.Width, src.Height, BitDepth.U8, 3);
            BitmapData bd = src.LockBits(new Rectangle(0, 0, src.Width, src.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                int rowBytes = src.Width * 3;
                for (int y = 0; y < src.Height; y++)
                    Marshal.Copy(bd.Scan0 + y * bd.Stride, img.Data, y * rowBytes, rowBytes);
            }
            finally
            {
                src.UnlockBits(bd);
            }
            return img;
        }
    }

    public static partial class Cv
    {
        public static IplImage CreateImage(CvSize size, BitDepth depth, int channels) { return new IplImage(size, depth, channels); }

        public static void SetImageROI(IplImage image, CvRect rect) { image.SetROI(rect); }

        public static void ResetImageROI(IplImage image) { image.ResetROI(); }

        /// <summary>Pixel at (row, col) of the image's ROI.</summary>
        public static CvScalar Get2D(IplImage image, int row, int col) { return image[row, col]; }

        /// <summary>Copies the source ROI into the destination ROI; sizes and channels must match.</summary>
        public static void Copy(IplImage src, IplImage dst)
        {
            CvRect s = src.Region, d = dst.Region;
            if (s.Width != d.Width || s.Height != d.Height || src.NChannels != dst.NChannels)
                throw new ArgumentException("Copy: source and destination differ in size or channels.");
            int rowBytes = s.Width * src.NChannels;
            for (int y = 0; y < s.Height; y++)
                Buffer.BlockCopy(src.Data, src.Offset(y, 0), dst.Data, dst.Offset(y, 0), rowBytes);
        }

        /// <summary>BGR to gray: Y = 0.299 R + 0.587 G + 0.114 B, rounded; ROI to ROI.</summary>
        public static void CvtColor(IplImage src, IplImage dst, ColorConversion code)
        {
            // This stub handles only the BGR-to-gray code and throws NotSupportedException for any
            // other, whereas OpenCV's cvtColor converts between many colour spaces.
            if (code != ColorConversion.BgrToGray) throw new NotSupportedException(code.ToString());
            CvRect s = src.Region, d = dst.Region;
            if (src.NChannels != 3 || dst.NChannels != 1 || s.Width != d.Width || s.Height != d.Height)
                throw new ArgumentException("CvtColor BgrToGray needs a 3-channel source and a 1-channel destination of the same size.");
            for (int y = 0; y < s.Height; y++)
            {
                int so = src.Offset(y, 0), dOff = dst.Offset(y, 0);
                for (int x = 0; x < s.Width; x++, so += 3)
                    dst.Data[dOff + x] = Gray(src.Data[so], src.Data[so + 1], src.Data[so + 2]);
            }
        }

        internal static byte Gray(byte b, byte g, byte r)
        {
            return CvScalar.Saturate(0.114 * b + 0.587 * g + 0.299 * r);
        }
    }
}
