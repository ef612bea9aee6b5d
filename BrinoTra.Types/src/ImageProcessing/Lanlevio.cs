using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace BrinoTra.Types.ImageProcessing
{
    /// <summary>
    /// Width and Height hold the size of the last image made by ClipLanlevioFullRes. PointF
    /// centres its coordinates on them, so a clip must run before PointF is used.
    /// </summary>
    public static class Lanlevio
    {
        public static float Width  { get; set; } 
        public static float Height { get; set; }

        /// <summary>
        /// Clip Lanlevio image (full resolution) down to find circle region (1200x1200 returned)
        /// Rotating version - each Lanlevio image has different rotation, so need to confirm
        /// bearing reference
        /// </summary>
        /// <param name="image"></param>
        /// <param name="offsetHeading"></param>
        public static System.Drawing.Image ClipLanlevioFullRes(System.Drawing.Image image, float offsetHeading)
        {
            Bitmap bitmap, output;
            // The circle is cut out before rotating. A circle centred in the square stays inside
            // it at any angle, so the rotated result never has image content in the corners.
            using (Bitmap temp = new Bitmap(1200, 1200, PixelFormat.Format24bppRgb))
            {
                using (Graphics go = Graphics.FromImage(temp))
                {
                    go.SmoothingMode = SmoothingMode.AntiAlias;
                    go.Clear(System.Drawing.Color.White);

                    // Clip out everything outside of the image circle
                    using (GraphicsPath gpath = new GraphicsPath())
                    {
                        gpath.AddEllipse(new RectangleF(0, 0, 1200, 1200));
                        // From here on, drawing lands only inside the circle inscribed in the
                        // 1200x1200 square. The corners keep the white from Clear.
                        go.SetClip(gpath, CombineMode.Replace);
                    }

                    // Move the image down to left to eliminate the Lanlevio text on the
                    // left-hand side of the Lanlevio image (can write over it)
                    go.DrawImage(image, -283, 0);
                }
                // The caller owns this bitmap and must dispose it. Only temp is disposed here.
                bitmap = new Bitmap(1200, 1200, PixelFormat.Format24bppRgb);

                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(System.Drawing.Color.White);

                    // Move center of image to bitmap 0,0
                    g.TranslateTransform(-600, -600);
                    // With Append, the steps run in order: move the centre (600,600) to the
                    // origin, rotate by offsetHeading degrees, then move back. Example: with 90,
                    // the point (600,0) goes to (0,-600), then (600,0), and ends at (1200,600).
                    g.RotateTransform(offsetHeading, MatrixOrder.Append);                  // Rotate
                    g.TranslateTransform  (600, 600, MatrixOrder.Append); // Move to the same location with the rotation applied
                    g.DrawImage(temp, 0, 0);
                }
            }
            // These are always 1200 here.
            Width  = bitmap.Width; 
            Height = bitmap.Height;
            return bitmap;
        }

        /// <summary>
        /// There are ten values, rising from 0 to 1. They are passed to Fisheye.PointWRTLevel along
        /// with SunpathType.Lanlevio.
        /// </summary>
        public readonly static double[] ElevationFactors = { 0, 0.086, 0.17, 0.27, 0.375, 0.495, 0.62, 0.74, 0.86, 1 };

        /// <summary>
        /// Returns the x,y on a flat image (new or old sunpath)
        /// </summary>
        public static System.Drawing.PointF PointF(double azimuth, double elevation)
        {
            PointF point = Fisheye.PointWRTLevel(azimuth, elevation, Height,
                SunpathType.Lanlevio, ElevationFactors);

            float x =  Width  / 2 + point.X;
            // Subtracting point.Y flips it, because screen rows grow downward.
            float y = Height  / 2 - point.Y;
            return new PointF(x, y);
        }

        /// <summary>
        /// Squeezes the image sideways about the centre column, keeping each pixel's row: x moves
        /// to centre + cos * (x - centre). Example: width 1200, 60 degrees, x 1100 lands at 600 +
        /// 0.5 * 500 = 850. Target pixels that nothing lands on stay white.
        /// </summary>
        public static Image Roll(Bitmap oldBitmap, float degrees)
        {
            System.Drawing.Bitmap newBitmap;
            int oldWidth = oldBitmap.Width;
            int oldHeight = oldBitmap.Height;
            newBitmap = new System.Drawing.Bitmap(oldWidth, oldHeight);

            using (Graphics g = Graphics.FromImage(newBitmap))
            {
                g.Clear(System.Drawing.Color.White);
            }

            double[,] lastMatrix;

            lastMatrix = new double[oldWidth, oldHeight];

            for (var i = 0; i < oldHeight; i++)
            {
                // double.MinValue marks a target pixel as not yet written, so the first source
                // pixel to land there always passes the depth test.
                for (var j = 0; j < oldWidth; j++) lastMatrix[j, i] = double.MinValue;
            }

            var yawRad = degrees * Math.PI / 180.0d;

            //Compute only once sine and cosine of yaw
            var sin = Math.Sin(yawRad);
            var cos = Math.Cos(yawRad);

            //calculate image center in order to rotate around this point
            var center = new System.Drawing.Point(oldWidth / 2, oldHeight / 2);

            for (var y = 0; y < oldHeight; y++)
            {
                for (var x = 0; x < oldWidth; x++)
                {
                    //Translate so origin is 0,0,0 (x,y,z)
                    var tempposX = x - center.X;

                    var cosX = cos * tempposX;
                    // Depth is -sin times the offset. When several source columns round to one
                    // target column, the larger depth wins; on a tie the earlier, leftmost one is
                    // kept.
                    var sinX = -sin * tempposX;

                    // Rounds halves away from zero, e.g. 2.5 to 3 and -2.5 to -3.
                    int tempX = (int)Math.Round(cosX, MidpointRounding.AwayFromZero);
                    int tempZ = (int)Math.Round(sinX, MidpointRounding.AwayFromZero);

                    //Translate back, so origin is our imageCenter
                    tempX += center.X;

                    /***Because of z-buffering for any x, y the pixel will be
                    * only drawn once - at the and of this innermost for loop
                    * otherwise proper z-buffering!  Unexpected pixel color otherwise!***/

                    if (tempZ <= lastMatrix[tempX, y]) continue;

                    //Set current z-buffer z value (max value)
                    lastMatrix[tempX, y] = tempZ;

                    //Store new color value - 
                    var pixel = oldBitmap.GetPixel(x, y);
                    newBitmap.SetPixel(tempX, y, pixel);
                }
            }

            return newBitmap;
        }


        /// <summary>
        /// Same as Roll, but squeezes vertically about the centre row and keeps each pixel's
        /// column. Depth is sin times the offset above the centre.
        /// </summary>
        public static Image Pitch(Bitmap oldBitmap, float degrees)
        {
            System.Drawing.Bitmap newBitmap;
            int oldWidth = oldBitmap.Width;
            int oldHeight = oldBitmap.Height;
            newBitmap = new System.Drawing.Bitmap(oldWidth, oldHeight);
            using (Graphics g = Graphics.FromImage(newBitmap))
            {
                g.Clear(System.Drawing.Color.White);
            }
            double[,] lastMatrix;

            lastMatrix = new double[oldWidth, oldHeight];

            for (var i = 0; i < oldHeight; i++)
            {
                for (var j = 0; j < oldWidth; j++) lastMatrix[j, i] = double.MinValue;
            }

            var yawRad = degrees * Math.PI / 180.0d;

            //Compute only once sine and cosine of yaw
            var sin = Math.Sin(yawRad);
            var cos = Math.Cos(yawRad);

            //calculate image center in order to rotate around this point
            var center = new System.Drawing.Point(oldWidth / 2, oldHeight / 2);

            for (var y = 0; y < oldHeight; y++)
            {
                for (var x = 0; x < oldWidth; x++)
                {
                    //Translate so origin is 0,0,0 (x,y,z)
                    var tempposY = center.Y - y;

                    // tempposY is positive above the centre row, since rows grow downward.
                    var cosY = cos * tempposY;
                    var sinY = sin * tempposY;

                    int tempY = (int)Math.Round(cosY, MidpointRounding.AwayFromZero);
                    int tempZ = (int)Math.Round(sinY, MidpointRounding.AwayFromZero);

                    //Translate back, so origin is our imageCenter
                    tempY = center.Y - tempY;

                    /***Because of z-buffering for any x, y the pixel will be
                    * only drawn once - at the and of this innermost for loop
                    * otherwise proper z-buffering!  Unexpected pixel color otherwise!***/
                    if (tempZ <= lastMatrix[x, tempY]) continue;

                    //Set current z-buffer z value (max value)
                    lastMatrix[x, tempY] = tempZ;

                    //Store new color value - 
                    var pixel = oldBitmap.GetPixel(x, y);
                    newBitmap.SetPixel(x, tempY, pixel);
                }
            }

            return newBitmap;
        }
    }
}
