using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Various helper functions for copying an image
/// </summary>
namespace BrinoTra.Types.ImageProcessing
{
    public static class CopyImage
    {
        /// <summary>
        /// Creates an image smaller in size to perform faster image processing
        /// Previously just passed width/height to a new bitmap, but this would 
        /// stretch out the original image.  This function takes the original image
        /// and shrinks it down.  Note: uses the same PixelFormat as the original
        /// </summary>
        /// <param name="image"></param>
        /// <param name="newWidth"></param>
        /// <param name="newHeight"></param>
        public static Image CreateSmallerImage(Image image, int newWidth, int newHeight, out float scaleFactor)
        {
            RectangleF destRect = new RectangleF(new PointF(0, 0), new SizeF(newWidth, newHeight));
            Rectangle  sourceRect = new Rectangle(0, 0, image.Width, image.Height);

            // scaleFactor is the larger of the two shrink ratios, so the result fits inside
            // newWidth x newHeight and keeps its aspect ratio. Example: 4000x3000 into 1200x1200
            // gives 3.333 and a 1200x900 image. Multiply small-image coordinates by it to get back
            // to the original.
            scaleFactor = GetScaleFactor(destRect, sourceRect);

            // Truncation can leave a side one pixel short of the requested size.
            int height = (int) (image.Height/scaleFactor);
            int width  = (int) (image.Width / scaleFactor);

            Rectangle  destRect2   = new Rectangle(0, 0, width, height);
            // The source must not use an indexed pixel format, because Graphics.FromImage throws
            // for those.
            Image image2 = new Bitmap(width, height, image.PixelFormat);

            using (Graphics g = Graphics.FromImage(image2))
            {
                g.Clear(Color.White);
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.SmoothingMode      = SmoothingMode.HighQuality;
                g.InterpolationMode  = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, destRect2, sourceRect, GraphicsUnit.Pixel);
            }
            return image2;
        }

        /// <summary>
        /// Source: http://www.codeproject.com/Articles/332327/Image-Resize-in-Csharp
        /// http://www.codeproject.com/KB/GDI-plus/CsTranspTutorial2.aspx?msg=3666339#xx3666339xx
        /// Requests a scaling factor (how bigger or smaller the new image will be)
        /// upon resizing an image, so both, vertical and horizontal ratio are equal
        /// and the image fit in the container
        /// </summary>
        /// <param name="scaleToRectangle">rectangle of the new image?</param>
        /// <param name="referenceRect">rectangle of the original image</param>
        /// <returns>factor for scale</returns>
        public static float GetScaleFactor(RectangleF scaleToRectangle, RectangleF referenceRect)
        {
            // Specifies a scale for width and height.  For example w = 0.5 means the
            // new bitmap will have 1/2 the width of the original.
            float ratioWidth  = referenceRect.Width / scaleToRectangle.Width;
            // Both target sides must be positive.
            float ratioHeight = referenceRect.Height / scaleToRectangle.Height;

            return Math.Max(ratioWidth, ratioHeight);
        }
    }
}
