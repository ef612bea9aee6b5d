using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace BrinoTra.Controls.FreeTransform
{
    /// <summary>
    /// Perspective warp of an image onto four corner points.
    /// </summary>
    public static class FreeTransform
    {
        /// <summary>
        /// Warps the overlay so that its corners land on the four points. The result is the size of
        /// the points' bounding rectangle, with its top-left pixel at that rectangle's top-left
        /// corner, and is transparent outside the four-sided shape. The ratios crop the overlay
        /// first: the part used runs from (1 - start ratio) to the end ratio of its width and of its
        /// height, so ratios of 1 use all of it. highQuality samples bilinearly, otherwise the
        /// nearest pixel is taken, which is faster while a corner is being dragged.
        /// </summary>
        public static Image Distort(Bitmap overlay, PointF topLeft, PointF topRight, PointF bottomLeft, PointF bottomRight,
            double widthStartRatio, double widthEndRatio, double heightStartRatio, double heightEndRatio, bool highQuality)
        {
            float minX = Math.Min(Math.Min(topLeft.X, topRight.X), Math.Min(bottomLeft.X, bottomRight.X));
            float maxX = Math.Max(Math.Max(topLeft.X, topRight.X), Math.Max(bottomLeft.X, bottomRight.X));
            float minY = Math.Min(Math.Min(topLeft.Y, topRight.Y), Math.Min(bottomLeft.Y, bottomRight.Y));
            float maxY = Math.Max(Math.Max(topLeft.Y, topRight.Y), Math.Max(bottomLeft.Y, bottomRight.Y));
            int width = Math.Max(1, (int)Math.Ceiling(maxX - minX));
            int height = Math.Max(1, (int)Math.Ceiling(maxY - minY));
            // The bitmap is drawn stretched over the bounding rectangle, so its pixels are spread
            // evenly over it.
            double pixelWidth = (maxX - minX) / width;
            double pixelHeight = (maxY - minY) / height;

            // The projective map of the unit square onto the corners: (0,0) top left, (1,0) top
            // right, (1,1) bottom right, (0,1) bottom left, with
            // x = (a u + b v + c) / (g u + h v + 1) and y = (d u + e v + f) / (g u + h v + 1).
            double x0 = topLeft.X, y0 = topLeft.Y;
            double x1 = topRight.X, y1 = topRight.Y;
            double x2 = bottomRight.X, y2 = bottomRight.Y;
            double x3 = bottomLeft.X, y3 = bottomLeft.Y;
            double sx = x0 - x1 + x2 - x3;
            double sy = y0 - y1 + y2 - y3;
            double dx1 = x1 - x2, dx2 = x3 - x2;
            double dy1 = y1 - y2, dy2 = y3 - y2;
            double den = dx1 * dy2 - dx2 * dy1;
            double g = (sx * dy2 - dx2 * sy) / den;
            double h = (dx1 * sy - sx * dy1) / den;
            double a = x1 - x0 + g * x1, b = x3 - x0 + h * x3, c = x0;
            double d = y1 - y0 + g * y1, e = y3 - y0 + h * y3, f = y0;

            // Its inverse (the adjugate) takes each result pixel back to the unit square.
            double ia = e - f * h, ib = c * h - b, ic = b * f - c * e;
            double id = f * g - d, ie = a - c * g, iF = c * d - a * f;
            double ig = d * h - e * g, ih = b * g - a * h, ii = a * e - b * d;

            int sourceWidth = overlay.Width;
            int sourceHeight = overlay.Height;
            int[] source = ReadPixels(overlay);
            double cropLeft = (1 - widthStartRatio) * sourceWidth;
            double cropWidth = widthEndRatio * sourceWidth - cropLeft;
            double cropTop = (1 - heightStartRatio) * sourceHeight;
            double cropHeight = heightEndRatio * sourceHeight - cropTop;

            var pixels = new int[width * height];
            for (int row = 0; row < height; row++)
            {
                double py = minY + (row + 0.5) * pixelHeight;
                for (int column = 0; column < width; column++)
                {
                    double px = minX + (column + 0.5) * pixelWidth;
                    double w = ig * px + ih * py + ii;
                    double u = (ia * px + ib * py + ic) / w;
                    double v = (id * px + ie * py + iF) / w;
                    // Also false for NaN, which a shape folded flat gives.
                    if (!(u >= 0 && u <= 1 && v >= 0 && v <= 1))
                        continue;
                    double sourceX = cropLeft + u * cropWidth;
                    double sourceY = cropTop + v * cropHeight;
                    pixels[row * width + column] = highQuality
                        ? SampleBilinear(source, sourceWidth, sourceHeight, sourceX, sourceY)
                        : SampleNearest(source, sourceWidth, sourceHeight, sourceX, sourceY);
                }
            }

            var result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData data = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int row = 0; row < height; row++)
            {
                Marshal.Copy(pixels, row * width, data.Scan0 + row * data.Stride, width);
            }
            result.UnlockBits(data);
            return result;
        }

        private static int[] ReadPixels(Bitmap bitmap)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            var pixels = new int[width * height];
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            for (int row = 0; row < height; row++)
            {
                Marshal.Copy(data.Scan0 + row * data.Stride, pixels, row * width, width);
            }
            bitmap.UnlockBits(data);
            return pixels;
        }

        /// <summary>
        /// Source coordinates are in pixels, with pixel centres at half steps; edge pixels are
        /// repeated past the edges.
        /// </summary>
        private static int SampleNearest(int[] source, int width, int height, double x, double y)
        {
            int column = Math.Min(Math.Max((int)Math.Floor(x), 0), width - 1);
            int row = Math.Min(Math.Max((int)Math.Floor(y), 0), height - 1);
            return source[row * width + column];
        }

        private static int SampleBilinear(int[] source, int width, int height, double x, double y)
        {
            double fx = x - 0.5;
            double fy = y - 0.5;
            int left = (int)Math.Floor(fx);
            int top = (int)Math.Floor(fy);
            double tx = fx - left;
            double ty = fy - top;
            int right = Math.Min(Math.Max(left + 1, 0), width - 1);
            int bottom = Math.Min(Math.Max(top + 1, 0), height - 1);
            left = Math.Min(Math.Max(left, 0), width - 1);
            top = Math.Min(Math.Max(top, 0), height - 1);

            int topLeft = source[top * width + left];
            int topRight = source[top * width + right];
            int bottomLeft = source[bottom * width + left];
            int bottomRight = source[bottom * width + right];

            int result = 0;
            // Each of the four 8-bit channels (B, G, R, A from the low byte up) is blended on its own.
            for (int shift = 0; shift < 32; shift += 8)
            {
                double upper = ((topLeft >> shift) & 0xFF) * (1 - tx) + ((topRight >> shift) & 0xFF) * tx;
                double lower = ((bottomLeft >> shift) & 0xFF) * (1 - tx) + ((bottomRight >> shift) & 0xFF) * tx;
                int channel = (int)(upper * (1 - ty) + lower * ty + 0.5);
                result |= channel << shift;
            }
            return result;
        }
    }
}
