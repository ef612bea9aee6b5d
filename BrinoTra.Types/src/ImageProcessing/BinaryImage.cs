using System.Drawing;
using System.Drawing.Imaging;

namespace BrinoTra.Types.ImageProcessing
{
    /// <summary>
    /// Represents a simple binary image
    /// </summary>
    public class BinaryImage
    {
        /// <summary>
        /// Null when the object was built from the width/height or byte-array constructors.
        /// </summary>
        public  GrayscaleByteImage GrayscaleByteImage;

        /// <summary>
        /// Image as a byte array.
        /// </summary>
        private readonly byte[] bitImage;

        private readonly int width;
        private readonly int height;

        /// <summary>
        /// Holds -1 when the image was not built from a bitmap.
        /// </summary>
        private int averageIndex;

        /// <summary>
        /// Average index relative to the ByteVector
        /// For mostclear images with no trees, stands on
        /// transition between shadow and non-shadow
        /// If not calcualted = -1
        /// </summary>
        public int AverageIndex
        {
            get 
            { 
                return averageIndex;
            }
            private set 
            { 
                averageIndex = value;
            } 
        }

        /// <summary>
        /// Converts bitmap to a binary image
        /// </summary>
        public BinaryImage(Bitmap bitmap)
        {
            width = bitmap.Width;
            height = bitmap.Height;

            GrayscaleByteImage = new GrayscaleByteImage(bitmap);
            // This is the median gray level. Pixels strictly brighter than it become 1 and the
            // rest become 0.
            AverageIndex = ImageHistogram.AverageIndex(GrayscaleByteImage.ByteVector, height, width);

            bitImage = new byte[width * height];

            int index = 0;
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    // The grayscale indexer takes [row, col]. Filling row-major makes index equal
                    // to row * width + col.
                    byte b = (byte)((GrayscaleByteImage[row, col] > AverageIndex) ? 1 : 0);
                    bitImage[index++] = b;
                }
            }
        }

        /// <summary>
        /// Used only if loading from a byte array.
        /// </summary>
        public BinaryImage(int width, int height)
        {
            this.width = width;
            this.height = height;
            AverageIndex = -1;  // Not Set
            bitImage = new byte[width*height];
        }

        /// <summary>
        /// Used only if loading from a byte array.
        /// </summary>
        public BinaryImage(byte[] byteVector, int width, int height)
        {
            this.width = width;
            this.height = height;
            AverageIndex = -1; // Not Set
            // The array reference is kept, not copied, so the caller and this object share writes.
            // It is read row-major and is expected to hold width*height entries.
            bitImage = byteVector;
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
        /// Byte array representing the bit data.  Each image bit is represented
        /// by a single byte.
        /// </summary>
        public byte[] ByteVector
        {
            get { return bitImage; }
        }

        public byte this[long row, long column]
        {
            get { return bitImage[row * width + column]; }
            set 
            {
                // Any nonzero value is stored as 1, so entries written here are always 0 or 1.
                byte b = (value == 0 ? (byte)0 : (byte)1);
                bitImage[row * width + column] = b;
            }
        }

        /// <summary>
        /// Returns a 24bpp greyscale image with black == 0 and white == 1.
        /// Greyscale is uniform with all 3 colors being the same.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);

                int index = 0;

                for (int row = 0; row < height; row++)
                {
                    for (int col = 0; col < width; col++)
                    {
                        // Any nonzero byte becomes white (255), so arrays loaded through the
                        // constructor render even if they hold values other than 1.
                        byte b = (byte)((bitImage[index++] == 0) ? 0 : 255);
                        Color color = Color.FromArgb(b, b, b);
                        bitmap.SetPixel(col, row, color);
                    }
                }
                return bitmap;
            }
        }
    }
}
