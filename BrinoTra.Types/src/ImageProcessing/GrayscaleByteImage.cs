using System;
using System.Drawing;

namespace BrinoTra.Types.ImageProcessing
{
    /// <summary>
    /// Represents an 8 bit per pixel image.  Each pixel represents
    /// the uniform grayscale color of the orignal.  Currently
    /// convered as such:
    ///   grayscale = .3*R + .59*G + .11*B
    /// </summary>
    public class GrayscaleByteImage
    {
        /// <summary>
        /// Stored row-major, one byte per pixel, width*height entries.
        /// </summary>
        private readonly byte[] byteImage;
        private readonly int width;
        private readonly int height;

        /// <summary>
        /// Used to generate an 8 bit image based on the supplied bitmap.
        /// NOTE that this takes some time as each pixel has to be converted 
        /// to grayscale.
        /// </summary>
        /// <param name="bitmap"></param>
        public GrayscaleByteImage(Bitmap bitmap)
        {
            width = bitmap.Width;
            height = bitmap.Height;

            byteImage = new byte[width * height];

            int index = 0;
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    Color color = bitmap.GetPixel(col, row);

                    float r = color.R * 0.3f;
                    float g = color.G * 0.59f;
                    float b = color.B * 0.11f;

                    // The weights sum to 1, so the total stays within 0 to 255. The cast
                    // truncates: (200, 100, 50) gives 60 + 59 + 5.5 = 124.5, stored as 124.
                    byte greyScale = (byte)(r + g + b);
                    byteImage[index++] = greyScale;
                }
            }
        }

        /// <summary>
        /// Creates an blank image with the specified width and height;
        /// </summary>
        public GrayscaleByteImage(int width, int height)
        {
            this.width = width;
            this.height = height;
            byteImage = new byte[width * height];
        }

        /// <summary>
        /// Image width.
        /// </summary>
        public int Width
        {
            get { return width; }
        }

        /// <summary>
        /// Image height.
        /// </summary>
        public int Height
        {
            get { return height; }
        }

        /// <summary>
        /// Byte array representing the bitmap image.  Each entry is
        /// a byte in width format.
        /// </summary>
        public byte[] ByteVector
        {
            get { return byteImage; }
        }

        /// <summary>
        /// Reads byteImage[row * width + column]. Only the array's own bounds are checked, so a
        /// column past width reads into the next row.
        /// </summary>
        public byte this[long row, long column]
        {
            get { return byteImage[row * width + column]; }
            set { byteImage[row * width + column] = value; }
        }
    }
}
