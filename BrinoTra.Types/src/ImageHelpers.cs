using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace BrinoTra.Types
{
    /// <summary>
    /// Scaling helpers treat a scale factor as a divisor: a factor of 2 halves both sides.
    /// </summary>
    public static class ImageHelpers
    {
        public static readonly RectangleF ImageMaxRectangle = new RectangleF(GeneralHelpers.OriginF, new SizeF(800f, 600f));
        private static Dictionary<string, ImageCodecInfo> _encoders;

        public static Image GetRasterizedReasonableImage(Image imageIn, float skewFactor, bool skipImageResize)
        {
            // Keep a copy to help us determine original dimensions and how much to shrink by
            RectangleF originalRectangle = new RectangleF(0, 0, imageIn.Width, imageIn.Height);

            // Reasonable = Doesn't take up the entire screen when the graphs are re-added back in C2.
            // Apply the scaling to make sure the width is at least under the magic number
            float scaling = skipImageResize ? 1.0f : GetScaleFactor(ImageMaxRectangle.Size, originalRectangle.Size);

            // Now get the new rectangle and apply the skewing if specified
            float scaledWidth = imageIn.Width * Math.Max(1, skewFactor) / scaling;
            float scaledHeight = imageIn.Height / Math.Min(1, skewFactor) / scaling;
            RectangleF scaledRectangle = new RectangleF(0, 0, scaledWidth, scaledHeight);

            // Create the bitmap
            Bitmap revisedMap = new Bitmap((int)scaledRectangle.Width, (int)scaledRectangle.Height, PixelFormat.Format16bppRgb555);
            revisedMap.SetResolution(96.0f, 96.0f);

            // Draw the scaled image
            using (Graphics gr = Graphics.FromImage(revisedMap))
            {
                gr.DrawRectangle(Pens.White, Rectangle.Round(scaledRectangle));
                // Filling white first gives any uncovered or transparent source pixels a white
                // background.
                gr.FillRectangle(Brushes.White, scaledRectangle); //fill in the entire hatched area
                gr.DrawImage(imageIn, scaledRectangle, originalRectangle, GraphicsUnit.Pixel);
            }

            return revisedMap;
        }

        /// <summary>
        /// Get the source rectangle scaled down so that it fits inside the destination rectangle
        /// </summary>
        public static RectangleF GetScaledRectangle(RectangleF destination, RectangleF source)
        {
            float scaling = GetScaleFactor(destination.Size, source.Size);
            float scaledWidth = source.Width / scaling;
            float scaledHeight = source.Height / scaling;
            return new RectangleF(0, 0, scaledWidth, scaledHeight);
        }

        /// <summary>
        /// Get a copy of the image scaled to fit inside the given bounds
        /// </summary>
        public static Image GetScaledImage(Image imageIn, RectangleF maxBounds)
        {
            RectangleF originalRectangle = new RectangleF(0, 0, imageIn.Width, imageIn.Height);
            RectangleF scaledRectangle = GetScaledRectangle(maxBounds, originalRectangle);

            Bitmap revisedMap = new Bitmap((int)scaledRectangle.Width, (int)scaledRectangle.Height, PixelFormat.Format16bppRgb565);
            using (Graphics gr = Graphics.FromImage(revisedMap))
            {
                gr.DrawRectangle(Pens.White, Rectangle.Round(scaledRectangle));
                gr.FillRectangle(Brushes.White, scaledRectangle);
                gr.DrawImage(imageIn, scaledRectangle, originalRectangle, GraphicsUnit.Pixel);
            }

            return revisedMap;
        }

        // This math is made more accurate in C2 by the addition of the "Skew Multiplier" which is normally hidden from the end
        // user unless C2 is ran with the hidden-help-mode arguments.
        private static float GetScaleFactor(SizeF scaleToRectangle, SizeF referenceRect)
        {
            float ratio1 = referenceRect.Width / scaleToRectangle.Width;
            float ratio2 = referenceRect.Height / scaleToRectangle.Height;
            return Math.Max(ratio1, ratio2);
        }

        // This version of GetRasterizedReasonableImage differers from the above in that it will
        // pad the original image to account for the new rotations
        public static Image PadImageForRotation(this Image imageToPad, double rotationInRadians)
        {
            // Returns null, not the original image, when the image is null or the rotation is
            // practically zero; callers must keep their own image in that case.
            if (imageToPad == null || Math.Abs(rotationInRadians) <= 1e-05)
                return null;

            SizeF originalSize = imageToPad.Size;
            SizeF revisedSize = SizeOfRotatedImage(imageToPad.Size, rotationInRadians);

            float differenceWidth = revisedSize.Width - originalSize.Width;
            float differenceHeight = revisedSize.Height - originalSize.Height;
            float halfOfDifferenceWidth = differenceWidth / 2;
            float halfOfDifferenceHeight = differenceHeight / 2;

            // Use an offset from the top left so that the expanded image borders are equal in width/height, which is the only way they are reasonable
            return PadImage(imageToPad, (int)(halfOfDifferenceWidth + 0.5f), (int)(halfOfDifferenceHeight + 0.5f));
        }

        private static Image PadImage(Image imageToPad, int pixelLeftBoundary, int pixelUpperBoundary)
        {
            // Each margin is added twice because it is applied on both opposite sides.
            int width = imageToPad.Width + pixelLeftBoundary * 2;
            int height = imageToPad.Height + pixelUpperBoundary * 2;

            // The constructor stretches the source into the new size, but that content is painted
            // over by the white fill and unscaled draw below.
            Bitmap resized = new Bitmap(imageToPad, new Size(width, height));
            int drawStartX = pixelLeftBoundary;
            int drawStartY = pixelUpperBoundary;

            using (Graphics g = Graphics.FromImage(resized))
            {
                g.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));
                // Draws at the image's pixel size, whatever resolution the image reports.
                g.DrawImage(imageToPad, new Rectangle(drawStartX, drawStartY, imageToPad.Width, imageToPad.Height));
            }

            return resized;
        }

        /// <summary>
        /// Get the new size of the image after being rotated
        /// </summary>
        private static SizeF SizeOfRotatedImage(SizeF oldSize, double rotationInRadians)
        {
            // The four corners of the image
            PointF[] corners = new PointF[4];
            float w2 = oldSize.Width / 2;
            float h2 = oldSize.Height / 2;
            corners[0] = new PointF(-w2, h2);  //o----x
            corners[1] = new PointF(w2, h2);  //|
            corners[2] = new PointF(w2, -h2);  //|
            corners[3] = new PointF(-w2, -h2);  //y

            // Rotate each corner around the center
            PointF[] revisedCorners = new PointF[4];
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            for (int i = 0; i < corners.Length; i++)
            {
                PointF point = RotatePoint(corners[i], rotationInRadians);
                revisedCorners[i] = point;
                minX = Math.Min(minX, point.X);
                maxX = Math.Max(maxX, point.X);
                minY = Math.Min(minY, point.Y);
                maxY = Math.Max(maxY, point.Y);
            }

            float width = maxX - minX;
            float height = maxY - minY;

            return new SizeF(width, height);
        }

        private static PointF RotatePoint(PointF corner, double radians)
        {
            var cosT = Math.Cos(radians);
            var sinT = Math.Sin(radians);
            var tx = corner.X * cosT - corner.Y * sinT;
            var ty = corner.X * sinT + corner.Y * cosT;
            return new PointF((float)tx, (float)ty);
        }

        /// <summary>
        /// Lazily filled once per process and keyed by lower-cased MIME type; the class has no
        /// locking, so concurrent first access can race.
        /// </summary>
        public static Dictionary<string, ImageCodecInfo> Encoders
        {
            get
            {
                if (_encoders == null)
                    _encoders = new Dictionary<string, ImageCodecInfo>();
                if (_encoders.Count == 0)
                {
                    // get all the codecs
                    foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
                    {
                        // Add throws if two encoders report the same MIME type.
                        _encoders.Add(codec.MimeType.ToLower(), codec);
                    }
                }

                return _encoders;
            }
        }

        /// <summary>
        /// Resizes an image by setting the width and height of the returned image.
        /// </summary>
        public static Bitmap ResizeImage(Image image, int width, int height)
        {
            //a holder for the result
            Bitmap result = new Bitmap(width, height);
            // set the resolutions the same to avoid cropping due to resolution differences
            result.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            //use a graphics object to draw the resized image into the bitmap
            using (Graphics graphics = Graphics.FromImage(result))
            {
                //set the resize quality modes to high quality
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                //draw the image into the target bitmap
                graphics.DrawImage(image, 0, 0, result.Width, result.Height);
            }

            //return the resulting bitmap
            return result;
        }

        public static void SaveJpeg(string path, Image image, int quality)
        {
            //ensure the quality is within the correct range
            if (quality < 0 || quality > 100)
            {
                //create the error message
                string error = string.Format("Jpeg image quality must be between 0 and 100, with 100 being the highest quality.  A value of {0} was specified.", quality);
                //throw a helpful exception
                throw new ArgumentOutOfRangeException(error);
            }

            //create an encoder parameter for the image quality
            EncoderParameter qualityParam = new EncoderParameter(Encoder.Quality, (long)quality);
            //get the jpeg codec
            ImageCodecInfo jpegCodec = GetEncoderInfo("image/jpeg");

            //create a collection of all parameters that we will pass to the encoder
            EncoderParameters encoderParams = new EncoderParameters(1);
            //set the quality parameter for the codec
            encoderParams.Param[0] = qualityParam;
            //save the image using the codec and the parameters
            image.Save(path, jpegCodec, encoderParams);
        }

        public static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            // do a case insensitive search for the mime type
            string lookupKey = mimeType.ToLower();
            ImageCodecInfo foundCodec = null;
            if (Encoders.ContainsKey(lookupKey))
            {
                // use the found type
                foundCodec = Encoders[lookupKey];
            }
            // Null when the MIME type is unknown.
            return foundCodec;
        }

        /// <summary>
        /// Rotate the image keeping its edges on the same bounding box as the original rectangle
        /// </summary>
        public static Image GetRotatedImage(this Image image, double rotationInRadians)
        {
            RectangleF originalRect = new RectangleF(0, 0, image.Width, image.Height);
            // The output keeps the original size, so rotated corners that fall outside it are cut
            // off and exposed areas show the white clear colour.
            RectangleF returnRect = originalRect;

            RectangleF newImageRect = returnRect;
            Bitmap revisedMap = new Bitmap((int)newImageRect.Width, (int)newImageRect.Height, PixelFormat.Format16bppRgb565);
            revisedMap.SetResolution(96.0f, 96.0f);
            using (Graphics gr = Graphics.FromImage(revisedMap))
            {
                gr.TextRenderingHint = TextRenderingHint.AntiAlias;
                gr.CompositingQuality = CompositingQuality.HighQuality;
                gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
                gr.SmoothingMode = SmoothingMode.HighQuality;

                Matrix translatedMatrix = null;
                if (Math.Abs(rotationInRadians) > 1e-05)
                {
                    translatedMatrix = new Matrix();

                    // According to the MSDN, the SPL2 transformations actually rotate the coordinate system instead of the
                    // points directly, so flip this from a positive to a negative to rotate the points the right amount (since
                    // the SPL2 file stores the rotating coordinate system as an *adjustment* to the origin coordinate system in negative radians.
                    //
                    // For example, a 15 degree rotation of the coordinate system in SPL2 results in a value of rotation = -0.26179939. 
                    float rotationInDegrees = (float)(-1 * rotationInRadians * 180.0 / Math.PI);
                    PointF centerPoint = GetCenterOfImage(image);

                    // Rotating about the centre keeps the picture centred in the same-size canvas.
                    translatedMatrix.RotateAt(rotationInDegrees, centerPoint);
                    gr.Transform = translatedMatrix;
                }
                try
                {
                    gr.Clear(Color.White);
                    gr.DrawImage(image, newImageRect, originalRect, GraphicsUnit.Pixel);
                }
                finally
                {
                    if (translatedMatrix != null)
                    {
                        // The transform is reset before the matrix is disposed so the Graphics
                        // never holds a disposed matrix.
                        gr.ResetTransform();
                        translatedMatrix.Dispose();
                    }
                }
            }
            return revisedMap;
        }

        /// <summary>
        /// Returns the center point of an image
        /// </summary>
        public static PointF GetCenterOfImage(Image image)
        {
            PointF returnPoint = new PointF(image.Width / 2.0f, image.Height / 2.0f);
            return returnPoint;
        }
    }
}
