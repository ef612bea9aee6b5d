using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BrinoTra.Controls
{
    /// <summary>
    /// Makes cursors from bitmaps by writing them out as a .cur file, which Cursor reads on
    /// Windows and under Mono alike.
    /// </summary>
    public static class CustomCursorManager
    {
        /// <summary>
        /// The bitmap becomes a 32-bit cursor with its alpha kept; pixels less than half opaque
        /// are also set in the AND mask, so they show what is under the cursor. The hot spot is in
        /// bitmap pixels from the top left. Bitmaps up to 256 pixels a side fit the format.
        /// </summary>
        public static Cursor CreateCursor(Bitmap image, int hotSpotX, int hotSpotY)
        {
            int width = image.Width;
            int height = image.Height;
            // Mask rows are padded to whole 32-bit words.
            int maskStride = (width + 31) / 32 * 4;
            int imageSize = 40 + width * height * 4 + maskStride * height;

            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);

            // File header: reserved, type 2 (cursor), one image.
            writer.Write((short)0);
            writer.Write((short)2);
            writer.Write((short)1);

            // Directory entry; a size of 256 is written as 0.
            writer.Write((byte)width);
            writer.Write((byte)height);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((short)hotSpotX);
            writer.Write((short)hotSpotY);
            writer.Write(imageSize);
            writer.Write(22);

            // Bitmap header; the height counts the colour rows and the mask rows.
            writer.Write(40);
            writer.Write(width);
            writer.Write(height * 2);
            writer.Write((short)1);
            writer.Write((short)32);
            writer.Write(0);
            writer.Write(imageSize - 40);
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);

            // Colour rows, bottom row first, as BGRA.
            for (int y = height - 1; y >= 0; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    Color color = image.GetPixel(x, y);
                    writer.Write(color.B);
                    writer.Write(color.G);
                    writer.Write(color.R);
                    writer.Write(color.A);
                }
            }

            // AND mask rows, bottom row first; a set bit is a see-through pixel.
            for (int y = height - 1; y >= 0; y--)
            {
                var row = new byte[maskStride];
                for (int x = 0; x < width; x++)
                {
                    if (image.GetPixel(x, y).A < 128)
                    {
                        row[x / 8] |= (byte)(0x80 >> (x % 8));
                    }
                }
                writer.Write(row);
            }

            stream.Position = 0;
            return new Cursor(stream);
        }
    }
}
