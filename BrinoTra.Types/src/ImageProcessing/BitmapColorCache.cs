/*
 * Reads a bitmap's pixels once into a two-dimensional Color array, so later per-pixel lookups
 * avoid further GDI+ calls. Equal colours share one Color value through a dictionary keyed by
 * packed RGB. The indexer then reads and writes that array by column and row.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace BrinoTra.Types.ImageProcessing
{
    public class BitmapColorCache
    {
        /// <summary>
        /// Keyed by r&lt;&lt;16 | g&lt;&lt;8 | b, so r=255, g=128, b=0 gives 0xFF8000, and every
        /// later pixel with that triple reuses the same entry.
        /// </summary>
        private readonly Dictionary<long, Color> colorDict = new Dictionary<long, System.Drawing.Color>();
        private readonly Color[,] bitmapColorCache;

        private readonly int width;
        private readonly int height;

        public unsafe BitmapColorCache(System.Drawing.Bitmap bitmap)
        {
            width  = bitmap.Width;
            height = bitmap.Height;

            bitmapColorCache = new Color[bitmap.Width, bitmap.Height];

            // Locking as Format24bppRgb gives each pixel three bytes, whatever the source format,
            // which the index arithmetic below relies on.
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

            int bitmapWidth = bitmap.Width;

            for (int bitmapHeight = bitmap.Height, rowIndex = 0; rowIndex < bitmapHeight; rowIndex++)
            {
                // Rows are stepped by Stride rather than width times three, because each scan line
                // may carry padding.
                byte* row = (byte*)bitmapData.Scan0 + rowIndex * bitmapData.Stride;
                for (int columnIndex = 0; columnIndex < bitmapWidth; columnIndex++)
                {
                    int index = columnIndex * 3;

                    // The three bytes are laid out blue, green, red in memory.
                    int b = row[index];
                    int g = row[index + 1];
                    int r = row[index + 2];

                    long temp  = (r << 16) | (g << 8) | b;

                    Color color;
                    if (!colorDict.TryGetValue(temp, out color))
                    {
                        color = Color.FromArgb(255, r, g, b);
                        colorDict.Add(temp, color);
                    }


                    bitmapColorCache[columnIndex, rowIndex] = color;
                }
            }
            bitmap.UnlockBits(bitmapData);
        }

        public int Width
        {
            get { return width;}
        }

        public int Height
        {
            get { return height; }
        }

        public Color this[long x, long y]
        {
            get
            {
                return bitmapColorCache   [x, y];
            }
            set
            {
                bitmapColorCache   [x, y] = value;
            }
        }
    }
}
