/*
 * Renders a scaled copy of a trace image on a white background with a round badge near its
 * top-right corner. The badge is green and shows the one-based point number, or red with "!" when
 * the zero-based index passed in is -1.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;

namespace BrinoTra.Types
{
    public static class TraceThumbnail
    {
        /// <summary>
        /// Returns a new Bitmap that the caller owns and must dispose.
        /// </summary>
        public static Image GetThumbnailImage(Image sourceImage, int pointIndex, bool enabled, SizeF size, Font font)
        {
            // incoming index is zero based
            pointIndex += 1;

            var bounds = new RectangleF(GeneralHelpers.OriginF, size);
            var allowedSize = new RectangleF(0, 0, sourceImage.Width, sourceImage.Height);
            float scaleFactor = GeneralHelpers.GetScaleFactor(bounds, allowedSize);

            // The source size is divided by the factor GeneralHelpers.GetScaleFactor gives for the
            // requested size. With a factor of 4, an 800x600 source becomes 200x150.
            float width = sourceImage.Width/scaleFactor;
            float height = sourceImage.Height/scaleFactor;
            var imageRect = new RectangleF(0, 0, width, height);

            // Float sizes are truncated to whole pixels, and the bitmap uses 16-bit RGB555 at 96
            // dpi.
            var newImage = new Bitmap((int) imageRect.Width, (int) imageRect.Height, PixelFormat.Format16bppRgb555);
            newImage.SetResolution(96, 96);
            using (Graphics g = Graphics.FromImage(newImage))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;

                g.DrawRectangle(Pens.White, Rectangle.Round(imageRect));
                g.FillRectangle(Brushes.White, imageRect);
                // The whole source rectangle is drawn scaled into the thumbnail rectangle, over
                // the white fill.
                g.DrawImage(sourceImage, imageRect, allowedSize, GraphicsUnit.Pixel);

                // Zero here means the caller passed -1, which marks a point that gets a warning
                // badge instead of a number.
                if (pointIndex == 0)
                {
                    var exclamationSize = g.MeasureString("!", font);
                    // The badge's right edge sits 10 pixels in from the thumbnail's right edge. A
                    // 200-pixel-wide thumbnail with 12-pixel-wide text puts it at x = 178.
                    float indexX = (imageRect.Width - exclamationSize.Width - 10);
                    var exclamationRect = new RectangleF(indexX, 0, exclamationSize.Width, exclamationSize.Height);
                    g.FillEllipse(Brushes.Red, exclamationRect);
                    g.DrawEllipse(Pens.Gray, exclamationRect);
                    g.DrawString("!", font, Brushes.Black, exclamationRect, StringFormat.GenericDefault);
                }
                else
                {
                    // Index 2 on input is shown as "3".
                    var pointIndexString = pointIndex.ToString(CultureInfo.CurrentCulture);
                    var numberSize = g.MeasureString(pointIndexString, font);
                    float indexX = (imageRect.Width - numberSize.Width - 10);
                    var numberRect = new RectangleF(indexX, 0, numberSize.Width, numberSize.Height);
                    g.FillEllipse(Brushes.LightGreen, numberRect);
                    g.DrawEllipse(Pens.Gray, numberRect);
                    g.DrawString(pointIndexString, font, Brushes.Black, numberRect, StringFormat.GenericDefault);
                }
            }
            return newImage;
        }
    }
}
