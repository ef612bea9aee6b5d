using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace BrinoTra.Types.ImageProcessing
{
    /// <summary>
    /// Shade heat map over a workspace of widthPx by heightPx pixels. Each pixel takes the
    /// unshaded fraction interpolated from the survey points by inverse-distance weighting
    /// (weight 1/d²; a pixel on a survey takes that survey's value) and is drawn in the colour of
    /// its 10 percent band, from dark blue for 0-10 % to red for 90-100 %.
    /// </summary>
    public class Heatmap
    {
        private const int BandWidthPercent = 10;

        private static readonly Color[] BandColors =
        {
            Color.FromArgb(0, 0, 128),
            Color.FromArgb(0, 0, 255),
            Color.FromArgb(0, 128, 255),
            Color.FromArgb(0, 255, 255),
            Color.FromArgb(0, 255, 128),
            Color.FromArgb(0, 255, 0),
            Color.FromArgb(128, 255, 0),
            Color.FromArgb(255, 255, 0),
            Color.FromArgb(255, 128, 0),
            Color.FromArgb(255, 0, 0)
        };

        private readonly int _width;
        private readonly int _height;
        // Band index of every pixel, row by row.
        private readonly byte[] _bands;
        private readonly HeatmapColors[] _usedColors;

        /// <summary>
        /// The pixel bands are worked out here, so GenerateBitmap only paints them and can be
        /// called again with another transparency.
        /// </summary>
        /// <param name="points">Survey points in pixel coordinates, UnshadedPercent 0 to 1</param>
        public Heatmap(List<SolarSurveyPosition> points, int widthPx, int heightPx)
        {
            _width = widthPx;
            _height = heightPx;
            _bands = new byte[widthPx * heightPx];
            bool[] used = new bool[BandColors.Length];
            List<InterpolationPoint> surveys = points.ConvertAll(point => new InterpolationPoint(point.Location, point.UnshadedPercent));

            for (int y = 0; y < heightPx; y++)
            {
                for (int x = 0; x < widthPx; x++)
                {
                    double value = Interpolation.DoDistanceWeightedInterpolation(x, y, surveys);
                    // 1.0 (no shade) falls in the top band, 0.95 in 90-100 and 0.1 in 10-20.
                    int band = (int)(value * 100 / BandWidthPercent);
                    if (band < 0)
                    {
                        band = 0;
                    }
                    else if (band >= BandColors.Length)
                    {
                        band = BandColors.Length - 1;
                    }
                    _bands[y * widthPx + x] = (byte)band;
                    used[band] = true;
                }
            }

            List<HeatmapColors> usedColors = new List<HeatmapColors>();
            for (int band = 0; band < BandColors.Length; band++)
            {
                if (used[band])
                {
                    usedColors.Add(new HeatmapColors(BandColors[band], band * BandWidthPercent, (band + 1) * BandWidthPercent));
                }
            }
            _usedColors = usedColors.ToArray();
        }

        /// <summary>
        /// The colour bands that at least one pixel falls in, lowest percent first.
        /// </summary>
        public HeatmapColors[] UsedColors
        {
            get { return _usedColors; }
        }

        /// <summary>
        /// Paints the heat map; transparencyPercent 0 is opaque and 100 fully transparent. A map
        /// with no pixels gives null.
        /// </summary>
        public unsafe Bitmap GenerateBitmap(int transparencyPercent)
        {
            if (_width < 1 || _height < 1)
            {
                return null;
            }

            int alpha = (int)Math.Round(255 * (100 - transparencyPercent) / 100.0);
            int[] argb = new int[BandColors.Length];
            for (int band = 0; band < BandColors.Length; band++)
            {
                argb[band] = Color.FromArgb(alpha, BandColors[band]).ToArgb();
            }

            Bitmap bitmap = new Bitmap(_width, _height, PixelFormat.Format32bppArgb);
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, _width, _height),
                ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < _height; y++)
            {
                int* row = (int*)((byte*)bitmapData.Scan0 + y * bitmapData.Stride);
                for (int x = 0; x < _width; x++)
                {
                    row[x] = argb[_bands[y * _width + x]];
                }
            }
            bitmap.UnlockBits(bitmapData);
            return bitmap;
        }
    }
}
