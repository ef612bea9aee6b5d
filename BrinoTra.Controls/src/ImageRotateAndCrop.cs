/*
 * Provides a WinForms control that fits an image into its client area, optionally rotated, with
 * four crop marks for the top, right, bottom and left edges, and renders the chosen region as a
 * new bitmap. Mouse and keyboard input are converted from control pixels to image pixels with the
 * same scale factor used for drawing, so crop marks are stored in image coordinates in the
 * _cropMarks list, indexed by the CropMark value. Moving one mark clamps it to the image and
 * recentres the perpendicular pair on the crop box's midline, and the OnCropChanged event can
 * cancel a move. SetImage, which the angle setter calls when it swaps images, puts all marks back
 * at the edge midpoints.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BrinoTra.Types;
using BrinoTra.Types.Serialization;
using Point=System.Drawing.Point;
using System.Drawing.Imaging;
using System.Drawing.Text;
using Region=System.Drawing.Region;
using BrinoTra.Controls.Resources;
using System.Globalization;

namespace BrinoTra.Controls
{
    public class ImageRotateAndCrop : Control
    {
        /// <summary>
        /// The first four values double as indexes into _cropMarks, so their order must match the
        /// order ResetCropMarks adds the marks in; None (4) is past the end of that list and is
        /// used only as a "no mark" result.
        /// </summary>
        protected enum CropMark
        {
            Top,
            Right,
            Bottom,
            Left,
            None
        }

        #region members
        /// <summary>
        /// Kept within (-2π, 2π) by NormalizeRadians; zero means the image is drawn without a
        /// rotation transform.
        /// </summary>
        private double _imageAngleInRadians;
        /// <summary>
        /// The image currently displayed and cropped; while an angle is set this is a padded copy
        /// of _originalImage, and the control owns and disposes it.
        /// </summary>
        private Image _image;
        /// <summary>
        /// Size of the left and right handles (thin width, tall height), recomputed on every
        /// resize; it stays empty until the first resize.
        /// </summary>
        private Size verticalCropSize = Size.Empty;
        /// <summary>
        /// Size of the top and bottom handles, the same dimensions as verticalCropSize swapped.
        /// </summary>
        private Size horizontalCropSize = Size.Empty;
        private CropMark _movingCropMark = CropMark.None;
        /// <summary>
        /// Distance in image coordinates between the mouse-down point and the grabbed mark,
        /// subtracted during a drag so the mark does not jump to the cursor.
        /// </summary>
        private PointF _clickedOffset;
        /// <summary>
        /// Region of _image, in image pixels, that is fitted into the control; SetImage sets it to
        /// the full image.
        /// </summary>
        private RectangleF _clippingRectangle;
        /// <summary>
        /// These four fields hold the marks as ResetCropMarks created them; later moves replace
        /// entries in _cropMarks only, and painting uses a null _leftCropMark to mean there is no
        /// image.
        /// </summary>
        private OffsetFactor _leftCropMark;
        private OffsetFactor _rightCropMark;
        private OffsetFactor _topCropMark;
        private OffsetFactor _bottomCropMark;
        /// <summary>
        /// Ordered Top, Right, Bottom, Left to match the CropMark values used as indexes.
        /// </summary>
        private readonly List<OffsetFactor> _cropMarks;
        /// <summary>
        /// Value of the dragged mark when the drag started, written back if OnCropChanged cancels
        /// the move.
        /// </summary>
        private OffsetFactor _movingCropMarkStartOffset;
        /// <summary>
        /// White with alpha 180, used to dim the area outside the crop box and behind the ratio
        /// text.
        /// </summary>
        private readonly Brush _translucentBrush = new SolidBrush(Color.FromArgb(180, Color.White));
        private bool _drawSkewFactor = true;
        /// <summary>
        /// Target of arrow-key moves and drawn in orange; Tab cycles it and a mouse-down on a mark
        /// changes it.
        /// </summary>
        private CropMark _selectedCropMark = CropMark.Left;
        /// <summary>
        /// Unpadded copy of the image taken when the angle leaves zero, so each new angle pads from
        /// the source instead of an already padded image; null while the angle is zero.
        /// </summary>
        private Image _originalImage;
        /// <summary>
        /// True while the angle setter is swapping images, so SetImage keeps the saved original.
        /// </summary>
        private bool _applyingAngle;
        #endregion

        #region Crop Changed Event
        /// <summary>
        /// Raised when a drag ends or before a key move; a handler that sets Cancel on the
        /// MoveEventArgs makes the drag revert or the key move be skipped.
        /// </summary>
        public event EventHandler OnCropChanged;
        #endregion

        public ImageRotateAndCrop()
        {
            // All painting happens in OnPaint with double buffering, and ResizeRedraw repaints the
            // whole control whenever its size changes, because the fitted image size depends on
            // it.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            _cropMarks = new List<OffsetFactor>();
        }

        /// <summary>
        /// Write-only switch for the height-to-width ratio text at the bottom of the control; it
        /// repaints so the change shows at once.
        /// </summary>
        public bool DrawSkewFactor
        {
            set
            {
                _drawSkewFactor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Derives handle sizes from the client height: one twentieth of it, or one tenth when that
        /// is 50 or less, with thickness a quarter of the size. For a height of 400, 400/20 = 20 is
        /// at most 50, so the size becomes 40 and thickness 10; for 2000 the size is 100 and
        /// thickness 25.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            int handleSize = ClientRectangle.Height / 20;
            int handleThickness = handleSize /4;
            if (handleSize <= 50)
            {
                handleSize = ClientRectangle.Height/10;
                handleThickness = handleSize/4;
            }
            verticalCropSize = new Size(handleThickness, handleSize);
            horizontalCropSize = new Size(handleSize, handleThickness);
        }

        /// <summary>
        /// Draws the image into the fitted rectangle at the top-left of bounds, rotated about that
        /// rectangle's centre when an angle is set, then the dimmed crop box, the four handles and,
        /// if enabled, the ratio text. Crop overlays are skipped when there is no image.
        /// </summary>
        private void PaintToGraphics(Graphics graphics, RectangleF bounds)
        {
            const float epsilon = 0.00001f;

            if (_image != null)
            {
                // GetScaledRectangle keeps the rectangle's location and resizes ClippingRectangle
                // by the same factor, so passing an already fitted rectangle gives back the same
                // rectangle.
                var boundsScaled = GetScaledClippingRectangle(bounds);
                Matrix rotationMatrix = null;
                if (Math.Abs(_imageAngleInRadians - 0) > epsilon)
                {
                    rotationMatrix = new Matrix();
                    // GDI+ takes degrees and a positive angle turns clockwise on screen, so
                    // radians are converted and negated; 0.5 radians becomes about -28.65 degrees.
                    rotationMatrix.RotateAt((float)(-1*_imageAngleInRadians*180/Math.PI), GetImageRotationPoint(bounds));
                    graphics.Transform = rotationMatrix;
                }
                try
                {
                    // The source rectangle is in image pixels, so the region named by
                    // ClippingRectangle is scaled into boundsScaled.
                    graphics.DrawImage(_image, boundsScaled, ClippingRectangle, GraphicsUnit.Pixel);
                }
                finally
                {
                    // The transform is cleared before the overlays are drawn so the crop box and
                    // handles stay axis-aligned.
                    if (Math.Abs(_imageAngleInRadians) > epsilon)
                    {
                        graphics.ResetTransform();
                    }

                    if (rotationMatrix != null)
                    {
                        rotationMatrix.Dispose();
                    }
                }
            }

            if (_leftCropMark == null)
                return;

            DrawCropBox(graphics, bounds);
            DrawCropMark(graphics, bounds, CropMark.Left);
            DrawCropMark(graphics, bounds, CropMark.Right);
            DrawCropMark(graphics, bounds, CropMark.Top);
            DrawCropMark(graphics, bounds, CropMark.Bottom);

            if (_drawSkewFactor)
            {
                // The ratio is the crop box height divided by its width in image pixels, shown
                // with four decimals after the message text in the current culture.
                var skewFactorString = String.Format(CultureInfo.CurrentCulture, TextMessages.HeightToWidthFactorIdeal + GetSkewFactor().ToString("0.0000", CultureInfo.CurrentCulture));
                var skewFactorSize = graphics.MeasureString(skewFactorString, Font);
                // Placed at the left edge so the text's bottom meets the bottom of the control,
                // over a translucent backing sized to the measured text.
                var skewFactorLocation = new Point(0, (int)(Bounds.Height - skewFactorSize.Height));
                graphics.FillRectangle(_translucentBrush, new Rectangle(skewFactorLocation, skewFactorSize.ToSize()));
                graphics.DrawString(skewFactorString, Font, Brushes.Black, skewFactorLocation);
            }
        }

        private RectangleF ClippingRectangle => _clippingRectangle;

        private PointF GetImageRotationPoint(RectangleF bounds)
        {
            return GetScaledClippingRectangle(bounds).GetCenterOfRectangle();
        }

        /// <summary>
        /// Changing the angle swaps _image for a padded copy of the original, or restores the
        /// original at zero, and in either case SetImage resets the crop marks. The _applyingAngle
        /// flag stops SetImage from discarding _originalImage during these swaps.
        /// </summary>
        public double ImageAngleInRadians
        {
            get {return _imageAngleInRadians;}
            set
            {
                var oldAngle = _imageAngleInRadians;
                _imageAngleInRadians = NormalizeRadians(value);
                _applyingAngle = true;
                try
                {
                    // Back to zero: the saved original is cloned into _image by SetImage, then the
                    // saved copy is disposed and cleared. If no original was saved, the current
                    // image is left as it is.
                    if (IsZero(_imageAngleInRadians)) //if we're actually removing the angle then we need to revert to the original image
                    {
                        if (_originalImage != null)
                        {
                            SetImage(_originalImage, 0.0f, true);
                            _originalImage.Dispose();
                            _originalImage = null;
                        }
                    }
                    else
                    {
                        // Leaving zero: the current image becomes the source for every later angle
                        // until the angle returns to zero.
                        if (IsZero(oldAngle)) //grab the image as-is so we can set it up with the new angle
                        {
                            if (_originalImage != null)
                            {
                                _originalImage.Dispose();
                            }
                            _originalImage = (Image)_image.Clone();
                        }
                        else   //fix up the bounds of the current image to allow handling the full-sized original
                        {
                            // Already rotated: the unpadded original is restored first so padding
                            // is computed from it and not from a previously padded image.
                            SetImage(_originalImage, 0.0f, true);
                        }
                        _clippingRectangle = new RectangleF(GeneralHelpers.OriginF, _image.Size);
                        // SetImage clones the padded image, so the temporary can be disposed when
                        // the using block ends.
                        using (var newImage = _originalImage.PadImageForRotation(_imageAngleInRadians))
                        {
                            SetImage(newImage, 1.0f, true);
                        }
                    }
                }
                finally
                {
                    _applyingAngle = false;
                }
            }
        }

        /// <summary>
        /// Treats values within 0.0001 of zero as zero, so angles from arithmetic drift still
        /// restore the original image.
        /// </summary>
        private static bool IsZero(double number)
        {
            return Math.Abs(number) < 0.0001;
        }

        /// <summary>
        /// Subtracts or adds full turns until the value lies strictly between -2π and 2π: 7 becomes
        /// about 0.717, -7 about -0.717, and exactly 2π becomes 0.
        /// </summary>
        private static double NormalizeRadians(double radians)
        {
            var number = radians;
            while (number >= 2.0 * Math.PI)
            {
                number -= 2.0 * Math.PI;
            }
            while (number <= 2.0 * -Math.PI)
            {
                number += 2.0 * Math.PI;
            }
            return number;
        }

        private RectangleF GetScaledClippingRectangle(RectangleF destinationBounds)
        {
            return GetScaledRectangle(destinationBounds, ClippingRectangle);
        }

        /// <summary>
        /// The result keeps the destination's top-left corner, with the reference size shrunk to
        /// fit. A factor of 0 returns the destination unchanged.
        /// </summary>
        private static RectangleF GetScaledRectangle(RectangleF destinationBounds, RectangleF currentClippingRectangle)
        {
            // With an empty reference rectangle the factor comes out zero, and the destination is
            // returned unchanged instead of dividing by zero.
            float factor = GetScaleFactor(destinationBounds, currentClippingRectangle);

            const float epsilon = 0.00001f;

            if (Math.Abs(factor) < epsilon)
                return destinationBounds;

            // Dividing by the factor fits the reference inside the destination: a 2000×1000
            // reference in a 500×500 destination has factor 4 and gives 500×250.
            var newBounds = new RectangleF(
                destinationBounds.Location.X,
                destinationBounds.Location.Y,
                (currentClippingRectangle.Size.Width / factor),
                (currentClippingRectangle.Size.Height / factor));
            return newBounds;
        }

        private float GetScaleFactor(RectangleF scaleToRectangle)
        {
            return GetScaleFactor(scaleToRectangle, ClippingRectangle);
        }

        /// <summary>
        /// Returns how many reference pixels map to one target pixel, taking the larger of the
        /// width and height ratios so the reference fits in both directions. A zero-sized target
        /// gives 1, so callers never divide by zero.
        /// </summary>
        private static float GetScaleFactor(RectangleF scaleToRectangle, RectangleF referenceRect)
        {
            //prevent a scale factor of 0, which will result in a 0x0 bitmap
            const float epsilon = 0.00001f;

            if (Math.Abs(scaleToRectangle.Width) < epsilon || Math.Abs(scaleToRectangle.Height) < epsilon)
                return 1;

            float widthScaleFactor = referenceRect.Width / scaleToRectangle.Width;
            float heightScaleFactor = referenceRect.Height / scaleToRectangle.Height;
            return Math.Max(widthScaleFactor, heightScaleFactor);
        }

        /// <summary>
        /// Handles are filled orange when selected and black otherwise, with a white outline and a
        /// gray outline 2 pixels inside it.
        /// </summary>
        private void DrawCropMark(Graphics graphics, RectangleF destinationBounds, CropMark cropMark)
        {
            var handleSquare = Rectangle.Round(GetHitRectangle(destinationBounds, cropMark, false));
            graphics.FillRectangle(cropMark == _selectedCropMark ? Brushes.Orange : Brushes.Black, handleSquare);
            graphics.DrawRectangle(Pens.White, handleSquare);
            handleSquare.Inflate(-2, -2);
            graphics.DrawRectangle(Pens.Gray, handleSquare);
        }

        /// <summary>
        /// Centres a handle-sized rectangle on the handle point in destination coordinates; left
        /// and right use the vertical size, top and bottom the horizontal one. With mouseInept the
        /// rectangle grows by 20 on every side and then shifts up-left by 10, leaving a 30-pixel
        /// margin above and to the left and 10 below and to the right.
        /// </summary>
        private RectangleF GetHitRectangle(RectangleF destinationBounds, CropMark cropMark, bool mouseInept)
        {
            var pointToBeCenter = GetCropHandlePoint(cropMark, destinationBounds);
            SizeF markSize;
            switch (cropMark)
            {
                case CropMark.Right:
                case CropMark.Left:
                    markSize = verticalCropSize;
                    break;
                case CropMark.Top:
                case CropMark.Bottom:
                    markSize = horizontalCropSize;
                    break;
                default:
                    return RectangleF.Empty;
            }
            var squareBounds = GeneralHelpers.CenterAroundPoint(pointToBeCenter, markSize.Width, markSize.Height);
            if (mouseInept)
            {
                squareBounds.Inflate(20, 20);
                squareBounds.X -= 10;
                squareBounds.Y -= 10;
            }
            return squareBounds;
        }

        /// <summary>
        /// Uses the clipping rectangle as the destination, which gives a scale factor of 1, so the
        /// hit rectangle is in image coordinates and matches the converted mouse points it is
        /// tested against.
        /// </summary>
        private RectangleF GetHitRectangle(CropMark cropMark, bool mouseInept)
        {
            return GetHitRectangle(ClippingRectangle, cropMark, mouseInept);
        }

        /// <summary>
        /// The same mark position, converted from image pixels to the coordinates of
        /// destinationBounds.
        /// </summary>
        private PointF GetCropMarkPoint(CropMark cropMark, RectangleF destinationBounds)
        {
            var modifiedPoint = GetCropMarkPoint(cropMark);

            //scale the point down to a view that is not the actual image size
            return ImagePointToCroppedBoundsPoint(modifiedPoint, destinationBounds);
        }

        /// <summary>
        /// Image-pixel position of a mark, as its OffsetFactor reports it relative to the origin
        /// and the image height.
        /// </summary>
        private PointF GetCropMarkPoint(CropMark cropMark)
        {
            return GetCropMark(cropMark).FisheyePoint(GeneralHelpers.OriginF, _image.Height);
        }

        private PointF GetCropHandlePoint(CropMark cropMark, RectangleF destinationBounds)
        {
            var cropHandlePoint = GetCropHandlePoint(cropMark);
            return ImagePointToCroppedBoundsPoint(cropHandlePoint, destinationBounds);
        }

        /// <summary>
        /// Converts image pixels to destination pixels by removing the clipping offset and dividing
        /// by the fit factor; with factor 4, image point (800, 400) becomes (200, 100).
        /// CroppedBoundsPointToImagePoint reverses this.
        /// </summary>
        private PointF ImagePointToCroppedBoundsPoint(PointF imagePoint, RectangleF bounds)
        {
            var imagePointWithOffset = new PointF(imagePoint.X - ClippingRectangle.X, imagePoint.Y - ClippingRectangle.Y);
            var scaleFactor = GetScaleFactor(bounds);

            var scaledPoint = new PointF(imagePointWithOffset.X / scaleFactor, imagePointWithOffset.Y / scaleFactor);
            return scaledPoint;
        }

        /// <summary>
        /// Moves the handle off the mark line, inward when the mark is near its own edge and
        /// outward otherwise, so the handle stays over the image. With thickness 10, a left mark at
        /// X 15 (at most 20) gets a handle at 25, and one at X 100 gets 80. The offset is added in
        /// image pixels before conversion, so on screen it is divided by the scale factor.
        /// </summary>
        private PointF GetCropHandlePoint(CropMark cropMark)
        {
            var markLocation = GetCropMarkPoint(cropMark);
            float cropOffsetThickness = 0f;
            float cropOffsetHeight = 0f;

            switch (cropMark)
            {
                case CropMark.Left:
                    cropOffsetThickness = markLocation.X <= 2 * verticalCropSize.Width ? verticalCropSize.Width : -2 * verticalCropSize.Width;
                    break;
                case CropMark.Right:
                    cropOffsetThickness = markLocation.X < ClippingRectangle.Width - (2 * verticalCropSize.Width) ? 2*verticalCropSize.Width : -verticalCropSize.Width;
                    break;
                case CropMark.Top:
                    cropOffsetHeight = markLocation.Y <= 2 * horizontalCropSize.Height ? horizontalCropSize.Height : -2 * horizontalCropSize.Height;
                    break;
                case CropMark.Bottom:
                    cropOffsetHeight = markLocation.Y < ClippingRectangle.Height - (2 * horizontalCropSize.Height) ? 2*horizontalCropSize.Height : -horizontalCropSize.Height;
                    break;
                default:
                    return PointF.Empty;
            }
            markLocation.X += cropOffsetThickness;
            markLocation.Y += cropOffsetHeight;
            return markLocation;
        }

        /// <summary>
        /// Relies on _cropMarks being filled; with no image the list is empty and any index throws.
        /// </summary>
        protected OffsetFactor GetCropMark(CropMark cropMark)
        {
            return _cropMarks[(int) cropMark];
        }

        /// <summary>
        /// Only the left button starts a drag, and only when the point lies in a mark's enlarged
        /// hit area; that mark also becomes the keyboard selection.
        /// </summary>
        private void HandleMouseDown(PointF unscaledLocation, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var cropMark = FindCropMarkCloseTo(unscaledLocation);
                if (cropMark != CropMark.None)
                {
                    _selectedCropMark = cropMark;
                    DetermineClickModifiedPoint(GetCropMarkPoint(cropMark), unscaledLocation);
                    StartMove(cropMark);
                }
            }
        }

        /// <summary>
        /// Stores click minus mark position, so later mouse points minus this offset give where the
        /// mark itself should be.
        /// </summary>
        private void DetermineClickModifiedPoint(PointF itemLocation, PointF clickLocation)
        {
            _clickedOffset.X = clickLocation.X - itemLocation.X;
            _clickedOffset.Y = clickLocation.Y - itemLocation.Y;
        }

        /// <summary>
        /// Builds a new 24-bit, 96-dpi bitmap holding the crop box region at image pixel size,
        /// taken from a rotated copy of the image when an angle is set. The caller owns the
        /// returned bitmap. The crop width and height are truncated to whole pixels, and a box
        /// under one pixel wide or high gives a zero size, which the Bitmap constructor rejects.
        /// </summary>
        public Image CreateCroppedAndRotatedImage
        {
            get
            {
                var cropMarkRect = GetScaledCropMarkRectangle();
                var fullBitmapSize = new RectangleF(0, 0, cropMarkRect.Width, cropMarkRect.Height);
                var outputBitmap = new Bitmap((int) cropMarkRect.Width,
                    (int) cropMarkRect.Height, PixelFormat.Format24bppRgb);
                outputBitmap.SetResolution(96, 96);

                Image temporaryRotatedImage = null;
                using (var graphics = Graphics.FromImage(outputBitmap))
                {
                    graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                    graphics.CompositingQuality = CompositingQuality.HighQuality;
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = SmoothingMode.HighQuality;
                    //if the image is rotated, then get a rotated version to use for output
                    Image imageToDraw = _image;

                    const float epsilon = 0.00001f;
                    if (Math.Abs(_imageAngleInRadians) > epsilon)
                    {
                        temporaryRotatedImage = _image.GetRotatedImage(_imageAngleInRadians);
                        imageToDraw = temporaryRotatedImage;
                    }
                    try
                    {
                        // White fill covers any part of the crop box outside the drawn image.
                        graphics.Clear(Color.White); //clears the boundary area of the image if there was a skew factor.
                        // Copies the crop box region one-to-one into the whole output bitmap.
                        graphics.DrawImage(imageToDraw, fullBitmapSize, cropMarkRect, GraphicsUnit.Pixel);
                    }
                    finally
                    {
                        if (temporaryRotatedImage != null)
                        {
                            temporaryRotatedImage.Dispose();
                        }
                    }
                }
                return outputBitmap;
            }
        }

        /// <summary>
        /// Crop box in image pixels: left and right marks give the X extent, top and bottom the Y
        /// extent.
        /// </summary>
        private RectangleF GetCropMarkRectangle()
        {
            var left = GetCropMarkPoint(CropMark.Left);
            var right = GetCropMarkPoint(CropMark.Right);
            var top = GetCropMarkPoint(CropMark.Top);
            var bottom = GetCropMarkPoint(CropMark.Bottom);
            return new RectangleF(left.X, top.Y, right.X - left.X, bottom.Y - top.Y);
        }

        /// <summary>
        /// Same box, converted through the full image bounds as destination.
        /// </summary>
        private RectangleF GetScaledCropMarkRectangle()
        {
            var imageBounds = new RectangleF(0, 0, _image.Width, _image.Height);

            var left = GetCropMarkPoint(CropMark.Left, imageBounds);
            var right = GetCropMarkPoint(CropMark.Right, imageBounds);
            var top = GetCropMarkPoint(CropMark.Top, imageBounds);
            var bottom = GetCropMarkPoint(CropMark.Bottom, imageBounds);
            return new RectangleF(left.X, top.Y, right.X - left.X, bottom.Y - top.Y);
        }
        
        /// <summary>
        /// Returns null when nobody is subscribed, which callers treat as not cancelled.
        /// </summary>
        private MoveEventArgs DoOnCropMarkChanged()
        {
            if (OnCropChanged == null)
                return null;

            var eventArgs = new MoveEventArgs();
            OnCropChanged(this, eventArgs);
            return eventArgs;
        }

        /// <summary>
        /// Capturing the mouse keeps move and up events coming to the control even after the cursor
        /// leaves it mid-drag.
        /// </summary>
        protected void StartMove(CropMark cropMark)
        {
            _movingCropMark = cropMark;
            _movingCropMarkStartOffset = _cropMarks[(int)_movingCropMark];
            Capture = true;
        }

        /// <summary>
        /// Height over width of the crop box; a zero width gives infinity or NaN under float
        /// division rather than an exception.
        /// </summary>
        private float GetSkewFactor()
        {
            var height = GetCropMarkRectangle().Height;
            var width = GetCropMarkRectangle().Width;
            return height/width;
        }

        /// <summary>
        /// The event fires only when the drag ends, after the mark has already followed the mouse,
        /// so cancelling restores the mark's starting value. Otherwise the final point is
        /// constrained and applied the same way as during the drag.
        /// </summary>
        private void EndMove(PointF destinationPoint)
        {
            if (DoOnCropMarkChanged()?.Cancel == true)
            {
                ResetMovedCropMarkPoint();
            }
            else
           {
                destinationPoint = GetCorrectedLocationForCropMark(_movingCropMark, destinationPoint);
                SetCropMarkPoint(_movingCropMark, destinationPoint);
            }
            _movingCropMark = CropMark.None;
            Capture = false;
            Invalidate();
        }

        private void HandleMouseUp(PointF unscaledMouseLocation)
        {
            if (IsMoving())
            {
                EndMove(GetClickModifiedPoint(unscaledMouseLocation));
            }
        }

        /// <summary>
        /// While dragging, the mark follows the cursor along its own axis; otherwise the cursor
        /// becomes a resize arrow over a handle.
        /// </summary>
        private void HandleMouseMove(PointF unscaledLocation)
        {
            if (IsMoving())
            {
                var scaledPoint = GetClickModifiedPoint(unscaledLocation);
                scaledPoint = GetCorrectedLocationForCropMark(_movingCropMark, scaledPoint);
                SetCropMarkPoint(_movingCropMark, scaledPoint);
            }
            else
            {
                var pointingAtMark = FindCropMarkCloseTo(unscaledLocation);
                Cursor = pointingAtMark != CropMark.None ? GetResizeCursorForCropMark(pointingAtMark) : Cursors.Default;
            }
        }
        private PointF GetClickModifiedPoint(PointF point)
        {
            return new PointF(point.X - _clickedOffset.X, point.Y - _clickedOffset.Y);
        }

        /// <summary>
        /// Left and right marks keep the proposed X and take the vertical centre between top and
        /// bottom; top and bottom keep the proposed Y and take the horizontal centre. With top at Y
        /// 100 and bottom at Y 500, a dragged left mark is placed at Y 300.
        /// </summary>
        private PointF GetCorrectedLocationForCropMark(CropMark cropMark, PointF proposedLocation)
        {
            var topLocation = GetCropMarkPoint(CropMark.Top);
            var bottomLocation = GetCropMarkPoint(CropMark.Bottom);
            var leftLocation = GetCropMarkPoint(CropMark.Left);
            var rightLocation = GetCropMarkPoint(CropMark.Right);

            float centerVertical = topLocation.Y + ((bottomLocation.Y - topLocation.Y) / 2.0f);
            float centerHorizontal = leftLocation.X + ((rightLocation.X - leftLocation.X) / 2.0f);

            switch (cropMark)
            {
                case CropMark.Left:
                    return new PointF(proposedLocation.X, centerVertical);
                case CropMark.Right:
                    return new PointF(proposedLocation.X, centerVertical);
                case CropMark.Top:
                    return new PointF(centerHorizontal, proposedLocation.Y);
                case CropMark.Bottom:
                    return new PointF(centerHorizontal, proposedLocation.Y);
                default:
                    return PointF.Empty;
            }
        }

        /// <summary>
        /// Dims everything outside the crop box by clipping to the whole plane minus the box and
        /// filling the client area with the translucent brush, then outlines the box in gray with a
        /// white line one pixel outside it.
        /// </summary>
        private void DrawCropBox(Graphics g, RectangleF destinationBounds)
        {
            var northLocation = GetCropMarkPoint(CropMark.Top, destinationBounds);
            var southLocation = GetCropMarkPoint(CropMark.Bottom, destinationBounds);
            var westLocation = GetCropMarkPoint(CropMark.Left, destinationBounds);
            var eastLocation = GetCropMarkPoint(CropMark.Right, destinationBounds);
            
            var newBox = new RectangleF(
                westLocation.X,
                northLocation.Y,
                eastLocation.X - westLocation.X,
                southLocation.Y - northLocation.Y);

            using (GraphicsPath gp = new GraphicsPath())
            {
                gp.AddRectangle(newBox);
                using (Region region = new Region())
                {
                    region.Exclude(gp);
                    // A default Region is infinite, so excluding the box path leaves only the
                    // outside as the clip area.
                    g.SetClip(region, CombineMode.Replace);
                    try
                    {
                        g.FillRectangle(_translucentBrush, ClientRectangle);
                    }
                    finally
                    {
                        g.ResetClip();
                    }
                }
            }
            var drawThis = Rectangle.Round(newBox);
            g.DrawRectangle(Pens.Gray, drawThis);
            drawThis.Inflate(1, 1);
            g.DrawRectangle(Pens.White, drawThis);
        }

        /// <summary>
        /// After placing the moved mark, the other pair is recentred on the new box so all four
        /// marks stay on the box's midlines.
        /// </summary>
        private void SetCropMarkPoint(CropMark cropMarkBeingMoved, PointF newPoint)
        {
            SetCropMarkPointNoAdjustment(cropMarkBeingMoved, newPoint);
            if (cropMarkBeingMoved == CropMark.Top || cropMarkBeingMoved == CropMark.Bottom)
            {
                CorrectLeftRightCropMarks();
            }
            else if (cropMarkBeingMoved == CropMark.Left || cropMarkBeingMoved == CropMark.Right)
            {
                CorrectTopBottomCropMarks();
            }

            Invalidate();
        }

        private void ResetMovedCropMarkPoint()
        {
            _cropMarks[(int)_movingCropMark] = _movingCropMarkStartOffset;
        }

        /// <summary>
        /// Clamps the point into the image, X to 0 through width and Y to 0 through height, so X
        /// -12 becomes 0 before the mark is stored.
        /// </summary>
        private void SetCropMarkPointNoAdjustment(CropMark cropMarkBeingMoved, PointF newPoint)
        {
            if (newPoint.X > _image.Width)
            {
                newPoint.X = _image.Width;
            }
            if (newPoint.X < 0)
            {
                newPoint.X = 0;
            }
            if (newPoint.Y > _image.Height)
            {
                newPoint.Y = _image.Height;
            }
            if (newPoint.Y < 0)
            {
                newPoint.Y = 0;
            }
            _cropMarks[(int)cropMarkBeingMoved] = CreateOffsetFactor(newPoint);
        }

        private static Cursor GetResizeCursorForCropMark(CropMark cropMark)
        {
            if (cropMark == CropMark.Left || cropMark == CropMark.Right)
                return Cursors.SizeWE;
            if (cropMark == CropMark.Top || cropMark == CropMark.Bottom)
                return Cursors.SizeNS;
            return Cursors.Default;
        }
        private bool IsMoving()
        {
            return _movingCropMark != CropMark.None;
        }

        /// <summary>
        /// Writes through SetCropMarkPointNoAdjustment so this correction does not start another
        /// round of corrections.
        /// </summary>
        private void CorrectLeftRightCropMarks()
        {
            var topMarkPoint = GetCropMarkPoint(CropMark.Top);
            var bottomMarkPoint = GetCropMarkPoint(CropMark.Bottom);
            var leftMarkPoint = GetCropMarkPoint(CropMark.Left);
            var rightMarkPoint = GetCropMarkPoint(CropMark.Right);

            float centerVertical = topMarkPoint.Y + ((bottomMarkPoint.Y - topMarkPoint.Y) / 2.0f);
            
            SetCropMarkPointNoAdjustment(CropMark.Left, new PointF(leftMarkPoint.X, centerVertical));
            SetCropMarkPointNoAdjustment(CropMark.Right, new PointF(rightMarkPoint.X, centerVertical));
        }

        private void CorrectTopBottomCropMarks()
        {
            var topMarkPoint = GetCropMarkPoint(CropMark.Top);
            var bottomMarkPoint = GetCropMarkPoint(CropMark.Bottom);
            var leftMarkPoint = GetCropMarkPoint(CropMark.Left);
            var rightMarkPoint = GetCropMarkPoint(CropMark.Right);

            float centerHorizonal = leftMarkPoint.X + ((rightMarkPoint.X - leftMarkPoint.X) / 2.0f);

            SetCropMarkPointNoAdjustment(CropMark.Top, new PointF(centerHorizonal, topMarkPoint.Y));
            SetCropMarkPointNoAdjustment(CropMark.Bottom, new PointF(centerHorizonal, bottomMarkPoint.Y));
        }

        /// <summary>
        /// Tests the enlarged hit rectangles in the order Left, Right, Top, Bottom; where they
        /// overlap, the first match wins.
        /// </summary>
        private CropMark FindCropMarkCloseTo(PointF point)
        {
            var leftSquareBounds = GetHitRectangle(CropMark.Left, true);
            var rightSquareBounds = GetHitRectangle(CropMark.Right, true);
            var topSquareBounds = GetHitRectangle(CropMark.Top, true);
            var bottomSquareBounds = GetHitRectangle(CropMark.Bottom, true);
            
            if (leftSquareBounds.Contains(point)) return CropMark.Left;
            if (rightSquareBounds.Contains(point)) return CropMark.Right;
            if (topSquareBounds.Contains(point)) return CropMark.Top;
            if (bottomSquareBounds.Contains(point)) return CropMark.Bottom;
            return CropMark.None;
        }

        #region Image Setup
        /// <summary>
        /// Unless called from the angle setter, a new image discards the saved original and resets
        /// the angle to zero. The control keeps its own copy, a clone or a rasterized bitmap, so
        /// the caller still owns imageToSet. A null image leaves no image and no crop marks.
        /// </summary>
        public void SetImage(Image imageToSet, float skewFactor, bool skipImageManipulation)
        {
            if (!_applyingAngle)
            {
                _originalImage?.Dispose();
                _originalImage = null;
                _imageAngleInRadians = 0;
            }
           
            if (_image != null)
            {
                _image.Dispose();
                _image = null;
            }
            if (imageToSet != null)
            {
                _image = skipImageManipulation
                             ? (Image)imageToSet.Clone()
                             : GetRasterizedReasonableImage(imageToSet, skewFactor,
                                                            ImageHelpers.ImageMaxRectangle);
                var bounds = new RectangleF(GeneralHelpers.OriginF, _image.Size);
                _clippingRectangle = bounds;
            }
            ResetCropMarks();
            Invalidate();
        }

        /// <summary>
        /// Redraws the image into a 24-bit bitmap that fits the maximum rectangle, stretched by the
        /// skew factor. For a 4000×3000 image and a 2000×2000 limit the factor is 2; skew 1 gives
        /// 2000×1500, skew 2 widens that to 4000×1500, and skew 0.5 heightens it to 2000×3000.
        /// </summary>
        private static Bitmap GetRasterizedReasonableImage(Image imageIn, float skewFactor, RectangleF resolution)
        {
            var boundsOriginal = new RectangleF(0, 0, imageIn.Width, imageIn.Height);
            float factor = GetScaleFactor(resolution, boundsOriginal);
            /* The heights and widths don't include all the pixel information for the image.
             * In a bitmap, it might not matter, but for a vector-based drawing, some of these values might be zero and cause
             * the image to be significantly distorted.
             * ================
             * Why this works: 
             * * We set the skew factor to normal if either value is less than 1, since it makes no sense to distort the image so.
             * * Then we take the widths, which will will either be the width or should be larger (for a squished image)
             * * We divide these values by how much we had to scale down the scene, so it should fit.
             * */
            var widthF = imageIn.Width*Math.Max(1, skewFactor)/factor;
            var heightF = imageIn.Height/Math.Min(1, skewFactor)/factor;
            var bounds = new RectangleF(0, 0, widthF, heightF);
            var outputBitmap = new Bitmap((int) bounds.Width, (int) bounds.Height, PixelFormat.Format24bppRgb);
            outputBitmap.SetResolution(96, 96);
            using (var graphics = Graphics.FromImage(outputBitmap))
            {
                graphics.DrawRectangle(Pens.White, Rectangle.Round(bounds));
                // The white fill gives areas the source leaves transparent a white background in
                // the 24-bit output.
                graphics.FillRectangle(Brushes.White, bounds);
                graphics.DrawImage(imageIn, bounds, boundsOriginal, GraphicsUnit.Pixel);
            }
            return outputBitmap;
        }

        /// <summary>
        /// Places each mark at the middle of its edge of the image; with no image, all marks are
        /// cleared.
        /// </summary>
        private void ResetCropMarks()
        {
            if (_image != null)
            {
                _leftCropMark = CreateOffsetFactor(new PointF(0, _image.Height/2f));
                _topCropMark = CreateOffsetFactor(new PointF(_image.Width/2f, 0));
                _rightCropMark = CreateOffsetFactor(new PointF(_image.Width, _image.Height/2f));
                _bottomCropMark = CreateOffsetFactor(new PointF(_image.Width/2f, _image.Height));
                _cropMarks.Clear();
                // CropMark Enums were based on this order.
                _cropMarks.Add(_topCropMark);
                _cropMarks.Add(_rightCropMark);
                _cropMarks.Add(_bottomCropMark);
                _cropMarks.Add(_leftCropMark); 
                Invalidate();
            }
            else
            {
                _leftCropMark = null;
                _topCropMark = null;
                _rightCropMark = null;
                _bottomCropMark = null;
                _cropMarks.Clear();
            }
        }

        /// <summary>
        /// Requires _image to be set, because the OffsetFactor is built relative to the image
        /// height.
        /// </summary>
        private OffsetFactor CreateOffsetFactor(PointF pointOfInterest)
        {
            return new OffsetFactor(GeneralHelpers.OriginF, pointOfInterest, _image.Height);
        }

        #endregion

        #region Keyboard Handling
        /// <summary>
        /// Moves the selected mark in control pixels rather than image pixels: its point is
        /// converted to control coordinates, shifted, converted back, then constrained and applied.
        /// With a scale factor of 4, a 5-pixel step moves the mark 20 image pixels. The event fires
        /// before the move, and cancelling skips it.
        /// </summary>
        private void HandleKeyMove(int xChange, int yChange)
        {
            if (DoOnCropMarkChanged()?.Cancel != true)
            {
                var newPos = GetCropMarkPoint(_selectedCropMark, Bounds);
                newPos.X += xChange;
                newPos.Y += yChange;
                newPos = CroppedBoundsPointToImagePoint(newPos, Bounds);
                newPos = GetCorrectedLocationForCropMark(_selectedCropMark, newPos);
                SetCropMarkPoint(_selectedCropMark, newPos);
            }
        }

        /// <summary>
        /// Inverse of ImagePointToCroppedBoundsPoint: multiplies by the fit factor and adds the
        /// clipping offset, so control point (200, 100) at factor 4 becomes (800, 400).
        /// </summary>
        private PointF CroppedBoundsPointToImagePoint(PointF boundsPoint, RectangleF bounds)
        {
            float factor = GetScaleFactor(bounds);
            var boundsScaled = new PointF(boundsPoint.X*factor, boundsPoint.Y*factor);
            return new PointF(boundsScaled.X + _clippingRectangle.X, boundsScaled.Y + _clippingRectangle.Y);
        }
        #endregion

        /// <summary>
        /// Steps the selection through Top, Right, Bottom, Left and wraps at both ends, so None is
        /// never selected; forward from Left (3) gives Top (0).
        /// </summary>
        private void HandleTab(bool forwards)
        {
            int index = (int) _selectedCropMark;
            index += forwards ? 1 : -1;
            if (index < 0)
            {
                index = 3;
            }
            if (index > 3)
            {
                index = 0;
            }
            _selectedCropMark = (CropMark) index;
            Invalidate();
        }

        /// <summary>
        /// Tests whether the key code contains all bits of an arrow key's code.
        /// </summary>
        private static bool IsArrowKey(Keys keyData)
        {
            return ((keyData  & Keys.Up) == Keys.Up) ||
                ((keyData  & Keys.Down) == Keys.Down) ||
                ((keyData  & Keys.Left) == Keys.Left) ||
                ((keyData  & Keys.Right) == Keys.Right);
        }
        #region Event Handlers

        /// <summary>
        /// Arrows move the selected mark by 1 pixel, or 5 with Shift held; Tab cycles the selection
        /// forward and Shift+Tab backward. A key code that passes the bit test but matches no case
        /// leaves both steps at zero.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (_image == null)
            {
                return;
            }
            if (e.KeyCode != Keys.Delete && e.KeyCode != Keys.ControlKey)
            {
                if (IsArrowKey(e.KeyCode))
                {
                    int x = 0;
                    int y = 0;
                    var factor = ((e.Modifiers & Keys.Shift) == Keys.Shift) ? 5 : 1;
                    switch (e.KeyCode)
                    {
                        case Keys.Up:
                            y = -factor;
                            break;
                        case Keys.Down:
                            y = factor;
                            break;
                        case Keys.Left:
                            x = -factor;
                            break;
                        case Keys.Right:
                            x = factor;
                            break;
                    }
                    HandleKeyMove(x, y);
                }
                else if (e.KeyCode == Keys.Tab)
                {
                    if ((e.KeyCode & Keys.Tab) == Keys.Tab)
                    {
                        var forwards = !((e.Modifiers & Keys.Shift) == Keys.Shift);
                        HandleTab(forwards);
                    }
                }
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Mouse points are converted into image coordinates before any hit test or move.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_image != null)
            {
                var scaledPoint = CroppedBoundsPointToImagePoint(e.Location, Bounds);
                HandleMouseUp(scaledPoint);
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_image != null)
            {
                var scaledPoint = CroppedBoundsPointToImagePoint(e.Location, Bounds);
                HandleMouseMove(scaledPoint);
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Taking focus on click lets arrow and Tab keys reach the control afterwards.
            Select();
            if (_image != null)
            {
                var scaledPoint = CroppedBoundsPointToImagePoint(e.Location, Bounds);
                HandleMouseDown(scaledPoint, e);
            }
            base.OnMouseDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The fitted rectangle starts at the client origin, so the image sits at the top-left
            // and unused space stays white.
            var boundsScaled = GetScaledClippingRectangle(ClientRectangle);
            e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            e.Graphics.FillRectangle(Brushes.White, ClientRectangle);
            e.Graphics.DrawRectangle(Pens.White, ClientRectangle);
            PaintToGraphics(e.Graphics, boundsScaled);
            base.OnPaint(e);
        }

        #endregion
    }
}
