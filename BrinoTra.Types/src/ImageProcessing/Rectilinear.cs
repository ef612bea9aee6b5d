/*
 * Converts a fisheye sky photo, or a 360-degree panorama from a phone app, into a rectilinear
 * bitmap where x is azimuth and y is elevation, with 0 degrees at the bottom and 90 at the top,
 * and maps points between these spaces. All state is static and shared. Each converter, and
 * SetRectilinearDimensions, first sets the azimuth span from latitude, then derives Width, Height
 * and the integer pixels-per-degree values. Point, TranslateFisheyePoint, GetRectAzimuth and
 * GetRectElevation read that state, so their results match whichever image was sized last.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Imaging;

#endregion

namespace BrinoTra.Types.ImageProcessing
{
    public static class Rectilinear
    {
        #region Properties

        public const int MaxWidth = 1500;

        public static int Width { get; private set; }
        public static int Height { get; private set; }

        // Cache this away since it's used a lot when drawing obstructions
        private static int _pixelsPerDegreeElevation;
        private static int _pixelsPerDegreeAzimuth;

        /// <summary>
        /// The output's vertical span: rows cover elevations from the horizon (0) up to 90 degrees.
        /// </summary>
        private const int MaxRectilinearElevation = 90;

        #endregion

        #region Public static methods

        public static Image FisheyeToRectilinear(Image fisheye, double latitude)
        {
            return FisheyeToRectilinear(fisheye, latitude, Fisheye.ElevationFactors);
        }

        public static unsafe Image FisheyeToRectilinear(Image fisheye, double latitude,
            double[] elevationFactors)
        {
            // This must run first, because it sets _maxAzimuth and TotalAzimuthDegrees, and the
            // output size below depends on them.
            SetAzimuthFromLatitude(latitude);

            // The radius is half the shorter side, so the circle fits inside the image; the center
            // uses integer division.
            int fisheyeRadius = fisheye.Width > fisheye.Height ? fisheye.Height / 2 : fisheye.Width / 2;
            int xCenter = fisheye.Width / 2;
            int yCenter = fisheye.Height / 2;
            var center = new PointF(xCenter, yCenter);

            // Read maximum dimensions from current user
            var userConfig = UserConfiguration.GetSingleton();
            int maxRectilinearWidth = userConfig.RectilinearMaxWidth;
            int maxRectilinearHeight = userConfig.RectilinearMaxHeight;

            // Create rectilinear
            _pixelsPerDegreeAzimuth = maxRectilinearWidth / TotalAzimuthDegrees;
            // Integer division drops the remainder, so Width can fall short of the configured
            // maximum. For example, width 1500 at latitude 40 gives a 260-degree span, 5 pixels
            // per degree and a Width of 1300; Height is derived the same way over 90 degrees.
            Width = _pixelsPerDegreeAzimuth * TotalAzimuthDegrees;
            _pixelsPerDegreeElevation = maxRectilinearHeight / MaxRectilinearElevation;
            Height = _pixelsPerDegreeElevation * MaxRectilinearElevation;

            // Turns each elevation factor into a pixel distance along the radius; the inner loop
            // compares k against these to detect band boundaries. ElevationPoint has ten slots, so
            // more than ten factors would not fit.
            for (int i = 0; i < elevationFactors.Length; i++)
            {
                ElevationPoint[i] = (int)Math.Round(fisheyeRadius * elevationFactors[i], MidpointRounding.AwayFromZero);
            }

            // Caches the source colors so the per-pixel reads below are indexed lookups by x and
            // y.
            var fisheyeColors = new BitmapColorCache((Bitmap)fisheye);

            // Create a rectilinear projection of our source image
            var rectilinear = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
            rectilinear.SetResolution(96.0f, 96.0f);
            // Columns start at the leftmost azimuth, -_maxAzimuth, and each column advances by
            // 1/_pixelsPerDegreeAzimuth degrees.
            float currentAzimuth = -_maxAzimuth;
            int x = 0;

            var data = rectilinear.LockBits(new Rectangle(0, 0, rectilinear.Width, rectilinear.Height),
                ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            IntPtr firstPixel = data.Scan0;
            // Stride is the number of bytes per row, including padding, and is used to step from
            // row to row.
            int pixelsPerRow = data.Stride;  // inc empties

            int fisheyeWidth = fisheye.Width;
            int fisheyeHeight = fisheye.Height;

            // Together the two outer loops make TotalAzimuthDegrees times _pixelsPerDegreeAzimuth
            // passes, one per column, which equals Width.
            for (int i = 0; i < TotalAzimuthDegrees; i++)
            {
                for (int j = 0; j < _pixelsPerDegreeAzimuth; j++)
                {
                    float angleInRadians = GetSweepAngleInRadians(currentAzimuth);
                    // Gives the rim point at this azimuth relative to the center with y pointing
                    // up. The next lines shift it to image coordinates with y pointing down and
                    // clamp it inside the bitmap.
                    PointF outer = GetOuterPointF(fisheyeRadius, angleInRadians);
                    outer.X += xCenter;
                    outer.Y = yCenter - outer.Y;
                    if (outer.X >= fisheye.Width) outer.X = fisheye.Width - 1;
                    else if (outer.X < 0) outer.X = 0;
                    if (outer.Y >= fisheye.Height) outer.Y = fisheye.Height - 1;
                    else if (outer.Y < 0) outer.Y = 0;

                    // Rows are filled from the bottom upward, so the source pixels sampled first
                    // become the lowest elevations in this column.
                    int fillInHeight = Height;
                    int currentLevel = 0;
                    double pixelsPerElevation = 0;
                    double fractionalPixel = 0;
                    int rectOffset = x * 3;
                    // k walks fisheyeRadius steps, sampling the line between the rim point and the
                    // center at the fraction k/fisheyeRadius, which runs from 0 to just under 1.
                    for (int k = 0; k < fisheyeRadius; k++)
                    {
                        // Find where the current fisheye azimuth line intersects with this
                        // elevation level, and set in rectilinear at x and y.
                        if (k == ElevationPoint[currentLevel])
                        {
                            // Entering a new band, which spans 10 degrees, so it must fill
                            // _pixelsPerDegreeElevation*10 output rows from elevationPixels source
                            // pixels. For example, 5 pixels per degree over a 20-pixel band gives
                            // 2.5 rows per source pixel. Until k reaches ElevationPoint[0],
                            // pixelsPerElevation stays 0 and nothing is written.
                            currentLevel++;

                            int elevationPixels = ElevationPoint[currentLevel] - ElevationPoint[currentLevel - 1];
                            pixelsPerElevation = (double)(_pixelsPerDegreeElevation * 10) / elevationPixels;
                            fractionalPixel = 0;
                        }

                        // Get color of source image
                        PointF current = GeneralHelpers.GetPointAlongLine(outer, center, (float)k / (float)fisheyeRadius);
                        int sourceX = (int)Math.Round(current.X, MidpointRounding.AwayFromZero);
                        int sourceY = (int)Math.Round(current.Y, MidpointRounding.AwayFromZero);
                        if (sourceX >= fisheyeWidth) sourceX = fisheyeWidth - 1;
                        else if (sourceX < 0) sourceX = 0;
                        if (sourceY >= fisheyeHeight) sourceY = fisheyeHeight - 1;
                        else if (sourceY < 0) sourceY = 0;
                        Color currentColor = fisheyeColors[sourceX, sourceY];
                        byte blue = currentColor.B;
                        byte green = currentColor.G;
                        byte red = currentColor.R;

                        // Translate between source and destination image pixel count
                        fractionalPixel += pixelsPerElevation;
                        // On the band's last source pixel, rounding settles the leftover fraction
                        // so the band writes a whole number of rows. For example, 2.5 per pixel
                        // over 20 pixels totals 50 rows.
                        if (k == ElevationPoint[currentLevel] - 1)
                            // Last of this group of pixels, make up remaining
                            fractionalPixel = Math.Round(fractionalPixel);

                        // Whole rows are written and the fraction is carried over. A value of 2.5
                        // writes 2 rows and keeps 0.5; the next pixel then reaches 3.0 and writes
                        // 3 rows.
                        if (fractionalPixel >= 1.0)
                        {
                            int intPixelsPerElevation = (int)fractionalPixel;
                            fractionalPixel -= intPixelsPerElevation;
                            for (int l = 0; l < intPixelsPerElevation; l++)
                            {
                                // The pre-decrement moves up one row before each write; bytes go
                                // in blue, green, red order, as the 24-bit format stores them.
                                byte* row = (byte*)(void*)firstPixel + (--fillInHeight) * pixelsPerRow;
                                row[rectOffset] = blue;
                                row[rectOffset + 1] = green;
                                row[rectOffset + 2] = red;
                            }
                        }
                    }
                    currentAzimuth += (float)1 / _pixelsPerDegreeAzimuth;
                    x++;
                }
            }

            // Unlocking commits the written bytes to the bitmap before it is returned.
            rectilinear.UnlockBits(data);

            return rectilinear;
        }

        /// <summary>
        /// Use an Iphone app image (rotated clockwise 90 degrees) placed anywhere in the supplied
        /// 360-degree image, and return it as a rectilinear.
        /// </summary>
        /// <param name="iphone">Image to work on, 180x360 but can be anywhere (wrap around)</param>
        /// <param name="latitude"></param>
        /// <returns></returns>
        public static Image IphoneAppToRectilinear(Image iphone, double latitude)
        {
            SetAzimuthFromLatitude(latitude);

            // The center of Iphone app image is what will get 0 degrees, and it will be on a left edge
            float iphonePixelsPerDegree = iphone.Width / 360.0f;

            // Read maximum dimensions from current user
            var userConfig = UserConfiguration.GetSingleton();
            int maxRectilinearWidth = userConfig.RectilinearMaxWidth;
            int maxRectilinearHeight = userConfig.RectilinearMaxHeight;

            // Create rectilinear
            _pixelsPerDegreeAzimuth = maxRectilinearWidth / TotalAzimuthDegrees;
            Width = _pixelsPerDegreeAzimuth * TotalAzimuthDegrees;
            _pixelsPerDegreeElevation = maxRectilinearHeight / MaxRectilinearElevation;
            Height = _pixelsPerDegreeElevation * MaxRectilinearElevation;

            var rectilinear = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
            rectilinear.SetResolution(96.0f, 96.0f);

            var destRect = new RectangleF(0, 0, Width, Height);
            // Crops the middle 2*MaxAzimuth degrees of the panorama, centered on its midpoint, and
            // keeps only its top half. For example, a 3600-pixel-wide image (10 pixels per degree)
            // at MaxAzimuth 130 is cropped from x 500 with width 2600. DrawImage then stretches
            // that crop to fill the whole output.
            var srcRect = new RectangleF((180 - MaxAzimuth) * iphonePixelsPerDegree, 0,
                                         MaxAzimuth * 2 * iphonePixelsPerDegree, iphone.Height / 2.0f);

            using (Graphics g = Graphics.FromImage(rectilinear))
            {
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                g.DrawImage(iphone, destRect, srcRect, GraphicsUnit.Pixel);
            }

            return rectilinear;
        }
        #endregion

        private static readonly int[] ElevationPoint = new int[10];
        /// <summary>
        /// SetAzimuthFromLatitude sets this to _maxAzimuth*2, and the converters and
        /// SetRectilinearDimensions call it before this value is used.
        /// </summary>
        public static int TotalAzimuthDegrees = MaxAzimuth * 2;

        private static void SetAzimuthFromLatitude(double latitude)
        {
            // Get max azimuth (left or right) corresponding with latitude
            double absLat = Math.Abs(latitude);
            // The span depends on absolute latitude: below 25, or 60 and above, gives plus or
            // minus 180 (a full circle); 25 to under 50 gives 130; 50 to under 60 gives 145.
            if (absLat < 25.0)
                _maxAzimuth = 180;
            else if (absLat < 50.0)
                _maxAzimuth = 130;
            else if (absLat < 60.0)
                _maxAzimuth = 145;
            else
                _maxAzimuth = 180;
            TotalAzimuthDegrees = _maxAzimuth * 2;
        }

        /// <summary>
        /// Set Width, Height, and cached _pixelsPerDegree's.
        /// Max azimuth (left or right) is set according to latitude.
        /// </summary>
        /// <param name="rectilinear"></param>
        /// <param name="latitude"></param>
        public static void SetRectilinearDimensions(Image rectilinear, double latitude)
        {
            SetAzimuthFromLatitude(latitude);

            // Sizes the shared state from an existing rectilinear so the point helpers match it.
            // It uses the same integer division as the converters, so a 1300-wide image at plus or
            // minus 130 gives 5 pixels per degree.
            int totalAzimuthDegrees = _maxAzimuth * 2;
            _pixelsPerDegreeAzimuth = rectilinear.Width / totalAzimuthDegrees;
            Width = _pixelsPerDegreeAzimuth * totalAzimuthDegrees;
            _pixelsPerDegreeElevation = rectilinear.Height / MaxRectilinearElevation;
            Height = _pixelsPerDegreeElevation * MaxRectilinearElevation;
        }

        public static double GetRectElevation(PointF unscaledPoint)
        {
            double elevation = 0;
            // Returns 0 until dimensions are set, which avoids dividing by zero. For example,
            // Height 450 at 5 pixels per degree with y 200 gives 50 degrees; the result is clamped
            // to 0..90.
            if (_pixelsPerDegreeElevation > 0)
            {
                elevation = (Height - unscaledPoint.Y) / _pixelsPerDegreeElevation;
                if (elevation < 0) elevation = 0;
                else if (elevation > 90) elevation = 90;
            }
            return elevation;
        }

        public static double GetRectAzimuth(PointF unscaledPoint)
        {
            double azimuth = 0;
            // The left edge is -_maxAzimuth, so x 650 at 5 pixels per degree with a span of plus
            // or minus 130 gives 0. The result is clamped to the span, and is 0 while the image is
            // unsized.
            if (_pixelsPerDegreeAzimuth > 0)
            {
                azimuth = unscaledPoint.X / _pixelsPerDegreeAzimuth;
                azimuth -= _maxAzimuth;
            }
            if (azimuth > _maxAzimuth) azimuth = _maxAzimuth;
            if (azimuth < -_maxAzimuth) azimuth = -_maxAzimuth;

            return azimuth;
        }

        #region Private static methods

        private static float GetSweepAngleInRadians(float sweepDegree)
        {
            // 0 degrees is north
            float angleTranslated;
            // Converts a compass sweep (0 is north, positive values turn toward the right of the
            // image) into a math angle measured counterclockwise from +x. For example, -30 gives
            // 120, 45 gives 45 and 120 gives 330.
            if (sweepDegree <= 0)
                angleTranslated = Math.Abs(sweepDegree) + 90;
            else if (sweepDegree <= 90)
                angleTranslated = 90 - sweepDegree;
            else
                angleTranslated = 360 - (sweepDegree - 90);

            // Degrees to Radians
            angleTranslated *= (float)(Math.PI / 180.0f);

            return angleTranslated;
        }

        /// <summary>
        /// Standard conversion from polar to Cartesian coordinates with y pointing up; the caller
        /// flips y for image coordinates.
        /// </summary>
        private static PointF GetOuterPointF(float radius, float angleInRadians)
        {
            // Point on circumference from center at this radius
            float x = (radius * (float)Math.Cos(angleInRadians));
            float y = (radius * (float)Math.Sin(angleInRadians));

            return new PointF(x, y);
        }

        /// <summary>
        /// Translate a point in the supplied fisheye to a spot in the rectilinear.
        /// </summary>
        /// <param name="levelPoint"></param>
        /// <param name="referencePoint"></param>
        /// <param name="sunpathType">Elevation correction factor to use.</param>
        public static PointF TranslateFisheyePoint(PointF levelPoint, PointF referencePoint, SunpathType sunpathType)
        {
            // Both angles come from the Fisheye helpers. Only azimuth is clamped here; elevation
            // is used as returned.
            double elevation = Fisheye.Elevation(levelPoint, referencePoint, sunpathType);
            double azimuth = Fisheye.Azimuth(levelPoint, referencePoint);
            if (azimuth < -_maxAzimuth) azimuth = -_maxAzimuth;
            else if (azimuth > _maxAzimuth) azimuth = _maxAzimuth;

            float x = (float)((azimuth + _maxAzimuth) * _pixelsPerDegreeAzimuth);

            float y = (float)(Height - (elevation * _pixelsPerDegreeElevation));

            return new PointF(x, y);
        }

        /// <summary>
        /// The inverse of GetRectAzimuth and GetRectElevation, with clamping. For example, azimuth
        /// 0 and elevation 50 at plus or minus 130, 5 pixels per degree and Height 450 give (650,
        /// 200). Elevation 0 maps to y equal to Height, which the final check pulls back to
        /// Height-1 so the point lies inside the bitmap.
        /// </summary>
        public static PointF Point(double azimuth, double elevation)
        {
            double clippedElevation = elevation;
            if (clippedElevation < 0) clippedElevation = 0;
            else if (clippedElevation > 90) clippedElevation = 90;
            double clippedAzimuth = azimuth;
            if (clippedAzimuth < -_maxAzimuth) clippedAzimuth = -_maxAzimuth;
            if (clippedAzimuth > _maxAzimuth) clippedAzimuth = _maxAzimuth;

            float x = (float)((clippedAzimuth + _maxAzimuth) * _pixelsPerDegreeAzimuth);
            float y = (float)(Height - clippedElevation * _pixelsPerDegreeElevation);

            if (x >= Width - 1)
                x = Width - 1;
            if (y >= Height - 1)
                y = Height - 1;

            return new PointF(x, y);
        }

        /// <summary>
        /// This is the span in use until a latitude is applied.
        /// </summary>
        private static int _maxAzimuth = 130;
        public static int MaxAzimuth { get { return _maxAzimuth; } }

        #endregion
    }
}
