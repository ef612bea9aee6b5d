/*
 * A reference-point control that takes an image together with a given clipping rectangle. Unless
 * OpenCV is disabled in user configuration, it also places the level point and tries to find the
 * compass point automatically. SetImage(Image, RectangleF, PointF) is the working entry point,
 * while the inherited SetImage overload and the ClippingRectangle setter throw. Calibration crops
 * the clipped area, runs Haar compass detection on it and keeps a detection only when exactly one
 * lies on a ring about 0.6 of the half-width from the crop center. Painting adds two diagonal
 * guide lines, and GetLevelLocationErrorPercent reports how far the level point is from the clip
 * center.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using OpenCvSharp;
using BrinoTra.Types;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using Timer = System.Threading.Timer;

namespace BrinoTra.Controls
{
    public class ImageResizer : BaseReferencePointControl
    {
        private IContainer components;

        protected override void PaintToGraphics(Graphics graphics, RectangleF bounds)
        {
            base.PaintToGraphics(graphics, bounds);

            // draw middle clipping lines since they make it easier to auto adjust levels.
            graphics.DrawLine(Pens.Gray, new Point(0, 0), new Point((int) bounds.Width, (int) bounds.Height));
            graphics.DrawLine(Pens.Gray, new Point(0, (int) bounds.Height), new Point((int) bounds.Width, 0));
        }

        /// <summary>
        /// Returns the level point's distance from the clipping rectangle's center as a percentage
        /// of the clip width. For example, a point 20 px from the center of a 400 px wide clip
        /// gives 5.0. A zero width is logged and returns 0.0 instead of dividing by zero.
        /// </summary>
        public double GetLevelLocationErrorPercent()
        {
            var levelPoint = GetLevelPoint();
            var clippedCenter = new PointF(
                ClippingRectangle.Left + (ClippingRectangle.Width / 2),
                ClippingRectangle.Top + (ClippingRectangle.Height / 2));
            var distance = GeneralHelpers.DistanceBetweenPoints(levelPoint, clippedCenter);
            if (Math.Abs(ClippingRectangle.Width - 0.0f) < 0.0001)
            {
                Logger.LogError("[ImageResizer::GetLevelLocationErrorPercent] The clipping rectangle with is zero");
                return 0.0;
            }

            return (distance / ClippingRectangle.Width) * 100.0;
        }

        /// <summary>The currently clipped area to the image</summary>
        [Localizable(false)]
        public override RectangleF ClippingRectangle
        {
            get => base.ClippingRectangle;
            // The clip can only be changed through SetImage(Image, RectangleF, PointF), which
            // writes base.ClippingRectangle directly.
            set => throw new Exception("Use the Alternate SetImage to set this field.");
        }

        [Localizable(false)]
        public override void SetImage(Image imageToSet, float skewFactor,
            bool skipImageManipulation)
        {
            throw new Exception("Use the Alternate SetImage to set this field.");
        }

        /// <summary>
        /// A null image leaves the control unchanged. The clone and the clip are stored before
        /// SetReferenceDistance and ResetReferencePoints, because calibration then reads both
        /// _image and ClippingRectangle.
        /// </summary>
        public void SetImage(Image imageToSet, RectangleF parClippingRectangle, PointF levelPoint)
        {
            if (imageToSet == null)
            {
                return;
            }

            _image = (Image) imageToSet.Clone();
            base.ClippingRectangle = parClippingRectangle;
            SetReferenceDistance(_image.Height);
            ResetReferencePoints();
            if (!UserConfiguration.GetSingleton().DisableOpenCv)
            {
                AutoCalibrateLevelAndCompass(levelPoint);
            }

            Invalidate();
        }

        /// <summary>
        /// Runs only when both coordinates of levelPoint are nonzero, so a point with either
        /// coordinate at 0 skips both level and compass placement.
        /// </summary>
        private void AutoCalibrateLevelAndCompass(PointF levelPoint)
        {
            // check if the given point is undefined, this is allowed.
            if (Math.Abs(levelPoint.X - 0.0f) > 0.0001 && Math.Abs(levelPoint.Y - 0.0f) > 0.0001)
            {
                SetLevelPoint(levelPoint.X, levelPoint.Y);

                // find compass by searching for haar matches

                // perform a skew crop here to flatten the compass circle.
                var cropMarkRectangle = ClippingRectangle;
                RectangleF pictureUsedToDetectHaar;
                // The crop is made 24bpp before BitmapConverter.ToIplImage builds the image for
                // HaarDetect. pictureUsedToDetectHaar receives the crop rectangle, which is later
                // used to map matches back into image coordinates.
                var image = GetSkewCroppedImage(_image, cropMarkRectangle,
                    out pictureUsedToDetectHaar,
                    PixelFormat.Format24bppRgb);
                var img = BitmapConverter.ToIplImage((Bitmap) image);
                var haarMatches = HaarDetect.CompassDetect(img);

                // determine matches around the visual middle of the image
                var matches = new List<int>();
                for (var ii = 0; ii < haarMatches.Count; ++ii)
                {
                    var haarMatch = haarMatches[ii];
                    CvPoint haarMatchCenter = new CvPoint(
                        haarMatch.X + haarMatch.Width / 2,
                        haarMatch.Y + haarMatch.Height / 2);

                    // The distance is divided by half the crop width. In a 400 px wide crop, a
                    // match centered 120 px from the middle gives 0.6 and is kept, and only values
                    // from 0.58 to 0.62 qualify.
                    var dist = GeneralHelpers.DistanceBetweenPoints(
                                   new PointF(img.Width / 2.0f, img.Height / 2.0f),
                                   new PointF(haarMatchCenter.X, haarMatchCenter.Y)) /
                               (img.Width / 2.0);
                    if (dist >= 0.58 && dist <= 0.62)
                    {
                        matches.Add(ii);
                    }
                }

                // set compass point if there was only one item found near the center
                if (matches.Count == 1)
                {
                    // With zero or several candidates the compass point is left as it was. The
                    // match center is in crop coordinates, so adding the crop's X and Y converts
                    // it to image coordinates.
                    var haarMatch = haarMatches[matches[0]];
                    var haarMatchCenter = new CvPoint(
                        haarMatch.X + haarMatch.Width / 2,
                        haarMatch.Y + haarMatch.Height / 2);

                    SetCompassPoint(
                        pictureUsedToDetectHaar.X + haarMatchCenter.X,
                        pictureUsedToDetectHaar.Y + haarMatchCenter.Y);
                }
            }
        }

        /// <summary>
        /// Copies the croppingRect area of the source into a new bitmap of that size, with width
        /// and height truncated to int. The out rectangle is just the input rectangle.
        /// </summary>
        private static Image GetSkewCroppedImage(Image image, RectangleF skewAdjustedCropMarkRectangle,
            out RectangleF croppingRect, PixelFormat pixelFormat)
        {
            croppingRect = skewAdjustedCropMarkRectangle;
            var newImage = new Bitmap((int) croppingRect.Width, (int) croppingRect.Height, pixelFormat);
            using (var graphics = Graphics.FromImage(newImage))
            {
                graphics.FillRectangle(Brushes.White, croppingRect);
                graphics.DrawImage(image, new RectangleF(0, 0, croppingRect.Width, croppingRect.Height),
                    croppingRect, GraphicsUnit.Pixel);
            }

            return newImage;
        }

        private void SetLevelPoint(float x, float y)
        {
            // assumed to be in the non-clipped area
            PointF newLevelPoint = new PointF(x, y);
            // The level point is kept only as the offset returned by CreateOffsetFactor, then
            // DoReferencePointMoved reports the change for Level.
            levelOffset = CreateOffsetFactor(newLevelPoint);
            DoReferencePointMoved(ReferencePointEnum.Level, false);
        }

        private void SetCompassPoint(float x, float y)
        {
            // assumed to be in the non-clipped area
            PointF newCompassPoint = new PointF(x, y);
            // The raw Haar center goes through FixCompassLocation before it becomes an offset, so
            // the stored compass point may differ from the detection.
            newCompassPoint = FixCompassLocation(newCompassPoint);
            compassOffset = CreateOffsetFactor(newCompassPoint);
            DoReferencePointMoved(ReferencePointEnum.Compass, false);
        }

        protected override void Dispose(bool disposing)
        {
            // components stays null unless InitializeComponent has run, hence the null check.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
