/*
 * An abstract WinForms control that shows a cropped, aspect-preserving scaled and optionally
 * rotated image, and turns mouse and keyboard input into image-space calls for subclasses.
 * SetImage stores a cloned or re-rasterized copy in _image and resets _clippingRectangle to the
 * whole image. OnPaint and the offscreen composite methods all draw through PaintToGraphics, which
 * fits the clipping rectangle into the target bounds using GetScaleFactor. Mouse events are mapped
 * to image coordinates with CroppedBoundsPointToImagePoint and passed to the virtual Handle*
 * hooks, while key presses become move deltas, tab direction, delete, control and escape hooks.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using Point = System.Drawing.Point;
using BrinoTra.Types;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Controls
{
    public abstract class BasePathfinderControl : Control
    {
        /// <summary>
        /// Marks the image field to be skipped by serializers that honour this attribute.
        /// </summary>
        [NonSerialized]
        protected Image _image;
        /// <summary>
        /// Offset from an item's location to the point where it was grabbed.
        /// DetermineClickModifiedPoint sets it and GetClickModifiedPoint subtracts it, so a dragged
        /// item keeps its grip point.
        /// </summary>
        private PointF _clickedOffset;
        private bool _mouseDownOnMe;
        /// <summary>
        /// The region of _image, in image pixels, that is displayed and exported. SetImage resets
        /// it to the full image.
        /// </summary>
        private RectangleF _clippingRectangle;
        /// <summary>
        /// Drawing rotates by the negated value converted to degrees. Magnitudes at or below
        /// 0.00001 are treated as no rotation.
        /// </summary>
        protected double _imageAngleInRadians;

        protected BasePathfinderControl()
            : base()
        {
            // User painting in WM_PAINT with double buffering avoids flicker. ResizeRedraw is
            // needed because the fitted image size depends on the client size.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            // This virtual call runs from the base constructor, before any derived constructor
            // body, so overrides see derived fields still at their defaults.
            InitializeData();
        }

        /// <summary>
        /// When true, GetRasterizedReasonableImage uses a scale of 1, so only the skew changes the
        /// pixel size.
        /// </summary>
        public bool SkipImageResize { get; set; }
        protected virtual void HandleMouseDown(PointF imagePoint, MouseEventArgs e) { }
        protected virtual void HandleMouseDoubleClick(PointF imagePoint, MouseEventArgs e) { }
        protected virtual void HandleMouseUp(PointF imagePoint, MouseEventArgs e) { }
        protected virtual void HandleMouseMove(PointF imagePoint, MouseEventArgs e) { }
        protected virtual void HandleKeyMove(int xChange, int yChange) { }
        protected virtual void HandleTab(bool forwards) { }
        protected virtual void HandleKeyDelete() { }
        protected virtual void HandleKeyControl() { }
        protected virtual void HandleKeyEscape() { }

        /// <summary>
        /// Tests each arrow code as a bit mask against keyData, so modifier flags in the high bits
        /// do not prevent a match.
        /// </summary>
        protected static bool IsArrowKey(Keys keyData)
        {
            return ((keyData & Keys.Up) == Keys.Up) || ((keyData & Keys.Down) == Keys.Down) ||
                   ((keyData & Keys.Left) == Keys.Left) || ((keyData & Keys.Right) == Keys.Right);
        }

        protected bool MouseDownOnMe
        {
            get { return _mouseDownOnMe; }
        }

        /// <summary>
        /// HandleKeyControl also runs from OnKeyDown, so overrides get one call when Control is
        /// pressed and another when it is released.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ControlKey)
            {
                HandleKeyControl();
            }
            base.OnKeyUp(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // With no image the method returns before base.OnKeyDown, so KeyDown subscribers are
            // not raised either.
            if (Image == null)
            {
                return;
            }

            if (e.KeyCode == Keys.Delete)
            {
                HandleKeyDelete();
            }
            else if(e.KeyCode == Keys.ControlKey)
            {
                HandleKeyControl();
            }
            else if (IsArrowKey(e.KeyCode))
            {
                int xChange = 0;
                int yChange = 0;
                // Shift multiplies the step by five. For example, Shift+Left gives xChange -5 and
                // yChange 0, while a plain Down gives yChange 1.
                int amountToMove = (e.Modifiers & Keys.Shift) == Keys.Shift ? 5 : 1;
                switch (e.KeyCode)
                {
                    case Keys.Up:  // y--
                        yChange = -amountToMove;
                        break;
                    case Keys.Down:  // y++
                        yChange = amountToMove;
                        break;
                    case Keys.Left:  // x--
                        xChange = -amountToMove;
                        break;
                    case Keys.Right:  // x++
                        xChange = amountToMove;
                        break;
                }
                HandleKeyMove(xChange, yChange);
            }
            else if (e.KeyCode == Keys.Tab && ((e.KeyCode & Keys.Tab) == Keys.Tab))
            {
                // Shift+Tab gives forwards false, and a plain Tab gives true.
                bool forwards = !((e.Modifiers & Keys.Shift) == Keys.Shift);
                HandleTab(forwards);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                HandleKeyEscape();
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Claiming these keys as input keys keeps the form from using them for focus navigation,
        /// so they reach OnKeyDown. The Tab bit test also accepts Shift+Tab.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if (keyData == Keys.Delete || IsArrowKey(keyData) || ((keyData & Keys.Tab) == Keys.Tab))
            {
                return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Taking focus on click makes the later keyboard hooks receive keys.
            Select();
            _mouseDownOnMe = true;
            if (_image != null)
            {
                // Bounds supplies only its size here, because GetScaleFactor ignores location.
                // e.Location is already in client coordinates.
                PointF imageLoc = CroppedBoundsPointToImagePoint(e.Location, Bounds);
                HandleMouseDown(imageLoc, e);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            Select();
            // A double-click also sets the pressed flag, and only OnMouseUp clears it.
            _mouseDownOnMe = true;
            if (_image != null)
            {
                PointF imageLoc = CroppedBoundsPointToImagePoint(e.Location, Bounds);
                HandleMouseDoubleClick(imageLoc, e);
            }
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_image != null)
            {
                PointF imageLoc = CroppedBoundsPointToImagePoint(e.Location, Bounds);
                HandleMouseUp(imageLoc, e);
            }
            // The flag is cleared after HandleMouseUp, so overrides still see MouseDownOnMe as
            // true during that call.
            _mouseDownOnMe = false;
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_image != null)
            {
                PointF imageLoc = CroppedBoundsPointToImagePoint(e.Location, Bounds);
                HandleMouseMove(imageLoc, e);
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Setting a new crop triggers a repaint. The setter does not check that the rectangle lies
        /// inside the image.
        /// </summary>
        public virtual RectangleF ClippingRectangle
        {
            get { return _clippingRectangle; }
            set
            {
                _clippingRectangle = value;
                Invalidate();
            }
        }

        public RectangleF GetScaledClippingRectangle(RectangleF destinationBounds)
        {
            RectangleF currentClippingRectangle = ClippingRectangle;
            return GetScaledRectangle(destinationBounds, currentClippingRectangle);
        }

        /// <summary>
        /// Fits the clip into the destination while keeping its aspect ratio, anchored at the
        /// destination's location. For example, a 1000x500 clip and a 200x200 destination give
        /// factor max(5, 2.5) = 5, so the result is 200x100. A near-zero factor, as from an empty
        /// clip, returns the destination unchanged instead of dividing by it.
        /// </summary>
        private RectangleF GetScaledRectangle(RectangleF destinationBounds, RectangleF currentClippingRectangle)
        {
            float scaleFactor = GetScaleFactor(destinationBounds, currentClippingRectangle);
            // make sure won't be infinitely large
            if (Math.Abs(scaleFactor) < 0.00001)
            {
                return destinationBounds;
            }
            return new RectangleF(destinationBounds.Location.X, destinationBounds.Location.Y,
                                  currentClippingRectangle.Size.Width / scaleFactor, currentClippingRectangle.Size.Height / scaleFactor);
        }

        /// <summary>
        /// The result is the point minus the stored grab offset. With an offset of (3,5), the point
        /// (50,60) becomes (47,55).
        /// </summary>
        public PointF GetClickModifiedPoint(PointF point)
        {
            return new PointF(point.X - _clickedOffset.X, point.Y - _clickedOffset.Y);
        }

        /// <summary>
        /// Renders the crop at its native pixel size with a scale factor of 1, truncating the size
        /// to whole pixels at 96 DPI. The caller owns and must dispose the returned bitmap.
        /// </summary>
        public Image PaintToGraphicsCompositeImage()
        {
            Bitmap newBitmap = new Bitmap((int)_clippingRectangle.Width, (int)_clippingRectangle.Height, PixelFormat.Format24bppRgb);
            newBitmap.SetResolution(96, 96);
            using (Graphics g = Graphics.FromImage(newBitmap))
            {
                PaintToGraphics(g, new RectangleF(GeneralHelpers.OriginF, _clippingRectangle.Size));
            }
            return newBitmap;
        }

        /// <summary>
        /// Produces a bitmap whose size is the clip fitted into destBounds. For example, a 1000x500
        /// clip and 200x200 bounds give a 200x100 image.
        /// </summary>
        protected Image PaintToGraphicsScaledCompositeImage(RectangleF destBounds)
        {
            float scaleFactor = GetScaleFactor(destBounds);
            RectangleF scaledDestRect = new RectangleF(GeneralHelpers.OriginF, new SizeF(_clippingRectangle.Width / scaleFactor, _clippingRectangle.Height / scaleFactor));
            Bitmap newBitmap = new Bitmap((int)scaledDestRect.Width, (int)scaledDestRect.Height, PixelFormat.Format24bppRgb);
            newBitmap.SetResolution(96, 96);
            using (Graphics g = Graphics.FromImage(newBitmap))
            {
                PaintToGraphics(g, scaledDestRect);
            }
            return newBitmap;
        }

        /// <summary>
        /// Copies only the clipped region at native size onto white. When rotated, the copy turns
        /// about GetImageRotationPoint of the output rectangle and is clipped to a circle whose
        /// diameter is the smaller clip side, anchored at the top-left.
        /// </summary>
        public Image CreateCroppedImage
        {
            get
            {
                RectangleF destBounds = new RectangleF(GeneralHelpers.OriginF, new SizeF(_clippingRectangle.Width, _clippingRectangle.Height));
                Bitmap newBitmap = new Bitmap((int)_clippingRectangle.Width, (int)_clippingRectangle.Height, PixelFormat.Format24bppRgb);
                newBitmap.SetResolution(96, 96);
                using (Graphics g = Graphics.FromImage(newBitmap))
                {
                    Matrix rotateMatrix = null;
                    if (Math.Abs(_imageAngleInRadians) > 0.00001)
                    {
                        rotateMatrix = new Matrix();
                        rotateMatrix.RotateAt((float)(-1 * _imageAngleInRadians * 180 / Math.PI), GetImageRotationPoint(destBounds));
                        g.Transform = rotateMatrix;

                        // create circular clipping region
                        using (GraphicsPath path = new GraphicsPath())
                        {
                            float size = Math.Min(_clippingRectangle.Width, _clippingRectangle.Height);
                            path.AddEllipse(new RectangleF(0, 0, size, size));
                            g.SetClip(path, CombineMode.Replace);
                        }
                    }
                    try
                    {
                        g.Clear(System.Drawing.Color.White);
                        g.DrawImage(_image, destBounds, _clippingRectangle, GraphicsUnit.Pixel);
                    }
                    finally
                    {
                        // The transform is reset before the matrix is disposed, so the Graphics
                        // never holds a disposed matrix.
                        if (Math.Abs(_imageAngleInRadians) > 0.00001)
                        {
                            g.ResetTransform();
                        }
                        if (rotateMatrix != null)
                        {
                            rotateMatrix.Dispose();
                        }
                    }
                }

                return newBitmap;
            }
        }

        /// <summary>
        /// Changing the angle repaints the control immediately.
        /// </summary>
        public double ImageAngleInRadians
        {
            get { return _imageAngleInRadians; }
            set
            {
                _imageAngleInRadians = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // PaintToGraphics rescales this already-fitted rectangle, and refitting is idempotent:
            // 200x100 against a 1000x500 clip gives factor 5 and 200x100 again.
            RectangleF destBounds = GetScaledClippingRectangle(ClientRectangle);
            e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            e.Graphics.FillRectangle(Brushes.White, ClientRectangle);
            e.Graphics.DrawRectangle(Pens.White, ClientRectangle);
            PaintToGraphics(e.Graphics, destBounds);
            base.OnPaint(e);
        }

        /// <summary>
        /// Rotation pivots on the center of the fitted image rectangle, not of the whole bounds.
        /// </summary>
        protected virtual PointF GetImageRotationPoint(RectangleF bounds)
        {
            return GeneralHelpers.GetCenterOfRectangle(GetScaledClippingRectangle(bounds));
        }

        /// <summary>
        /// Fills the bounds with white, then draws the clip into its fitted rectangle. Assigning
        /// Transform replaces any transform the caller had set, and the finally block resets it to
        /// identity rather than restoring the caller's transform.
        /// </summary>
        protected virtual void PaintToGraphics(Graphics graphics, RectangleF bounds)
        {
            graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            graphics.CompositingQuality = CompositingQuality.HighQuality;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.SmoothingMode = SmoothingMode.HighQuality;

            graphics.FillRectangle(Brushes.White, bounds);
            graphics.DrawRectangle(Pens.White, Rectangle.Round(bounds));
            if (_image != null)
            {
                RectangleF destBounds = GetScaledClippingRectangle(bounds);
                Matrix rotateMatrix = null;
                if (Math.Abs(_imageAngleInRadians - 0) > 0.00001)
                {
                    rotateMatrix = new Matrix();
                    rotateMatrix.RotateAt((float)(-1 * _imageAngleInRadians * 180 / Math.PI), GetImageRotationPoint(bounds));
                    graphics.Transform = rotateMatrix;
                }
                try
                {
                    graphics.DrawImage(_image, destBounds, ClippingRectangle, GraphicsUnit.Pixel);
                }
                finally
                {
                    if (Math.Abs(_imageAngleInRadians - 0) > 0.00001)
                    {
                        graphics.ResetTransform();
                    }
                    if (rotateMatrix != null)
                    {
                        rotateMatrix.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Stores and returns click minus item location. For example, an item at (10,20) clicked at
        /// (13,25) gives an offset of (3,5).
        /// </summary>
        protected PointF DetermineClickModifiedPoint(PointF itemLocation, PointF clickLocation)
        {
            _clickedOffset.X = clickLocation.X - itemLocation.X;
            _clickedOffset.Y = clickLocation.Y - itemLocation.Y;
            return _clickedOffset;
        }

        /// <summary>
        /// Subclass hook, called once from the constructor.
        /// </summary>
        protected virtual void InitializeData()
        {
        }

        public Image Image
        {
            get
            {
                return _image;
            }
        }

        // dimensions are stretched so that we get better resolution when we draw the image
        public virtual void SetImage(Image newImage, float skewFactor, bool skipImageManipulation)
        {
            // A non-null image replaces the current one and resets the crop to its full size,
            // discarding any earlier crop. Null clears the image but leaves the clipping rectangle
            // unchanged.
            if (newImage != null)
            {
                // Either path leaves the control holding its own image instance, separate from
                // newImage.
                _image = skipImageManipulation ? (Image)newImage.Clone() : GetRasterizedReasonableImage(newImage, skewFactor, ImageHelpers.ImageMaxRectangle);
                RectangleF rect = new RectangleF(GeneralHelpers.OriginF, _image.Size);
                _clippingRectangle = rect;
            }
            else
            {
                _image = null;
            }
            Invalidate();
        }

        /// <summary>
        /// Same as the overload above, but the caller supplies the fitting rectangle instead of
        /// ImageHelpers.ImageMaxRectangle.
        /// </summary>
        public virtual void SetImage(Image newImage, float skewFactor, bool skipImageManipulation, RectangleF resolution)
        {
            if (newImage != null)
            {
                _image = skipImageManipulation ? (Image)newImage.Clone() : GetRasterizedReasonableImage(newImage, skewFactor, resolution);
                RectangleF rect = new RectangleF(GeneralHelpers.OriginF, _image.Size);
                _clippingRectangle = rect;
            }
            else
            {
                _image = null;
            }
            Invalidate();
        }

        /// <summary>
        /// Resamples so the image fits the resolution rectangle, enlarging small images as well. A
        /// skew above 1 widens the width and a skew below 1 heightens the height. For example,
        /// 4000x2000 into 2000x2000 has factor 2 and gives 2000x1000; skew 2 gives 4000x1000 and
        /// skew 0.5 gives 2000x2000.
        /// </summary>
        protected Image GetRasterizedReasonableImage(Image imageIn, float skewFactor, RectangleF resolution)
        {
            RectangleF imageRect = new RectangleF(0, 0, imageIn.Width, imageIn.Height);
            float scaleFactor = SkipImageResize ? 1 : GetScaleFactor(resolution, imageRect);
            float imgWidth = imageIn.Width * Math.Max(1, skewFactor) / scaleFactor;
            float imgHeight = imageIn.Height / Math.Min(1, skewFactor) / scaleFactor;
            RectangleF destRect = new RectangleF(0, 0, imgWidth, imgHeight);

            Bitmap bmp = new Bitmap((int)destRect.Width, (int)destRect.Height, PixelFormat.Format24bppRgb);
            bmp.SetResolution(96, 96);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // The white fill gives transparent source areas a white background, since the
                // 24bpp bitmap has no alpha channel.
                g.DrawRectangle(Pens.White, Rectangle.Round(destRect));
                g.FillRectangle(Brushes.White, destRect);
                g.DrawImage(imageIn, destRect, imageRect, GraphicsUnit.Pixel);
            }

            return bmp;
        }

        public float GetScaleFactor(RectangleF scaleToRectangle)
        {
            return GetScaleFactor(scaleToRectangle, ClippingRectangle);
        }

        /// <summary>
        /// Returns how many reference pixels map to one target pixel, taking the larger axis so the
        /// whole reference fits inside. A zero-width or zero-height target returns 1.
        /// </summary>
        public float GetScaleFactor(RectangleF scaleToRectangle, RectangleF referenceRect)
        {
            if ((Math.Abs(scaleToRectangle.Width) < 0.00001) || (Math.Abs(scaleToRectangle.Height) < 0.00001))
            {
                return 1;
            }
            float horizontal = referenceRect.Width / scaleToRectangle.Width;
            float vertical = referenceRect.Height / scaleToRectangle.Height;
            return Math.Max(horizontal, vertical);
        }

        protected OffsetFactor CreateOffsetFactor(PointF pointOfInterest)
        {
            // Dereferences Image, so it needs an image to be set.
            return new OffsetFactor(GeneralHelpers.OriginF, pointOfInterest, Image.Height);
        }

        /// <summary>
        /// Scales by the fit factor, then shifts by the crop origin. With a clip at (100,50) of
        /// size 1000x500 and 200x200 bounds, the factor is 5, so the client point (20,10) maps to
        /// (200,100).
        /// </summary>
        protected PointF CroppedBoundsPointToImagePoint(PointF boundsPoint, RectangleF bounds)
        {
            float scaleFactor = GetScaleFactor(bounds);
            PointF scaledPointF = new PointF(boundsPoint.X * scaleFactor, boundsPoint.Y * scaleFactor);
            return new PointF(scaledPointF.X + _clippingRectangle.X, scaledPointF.Y + _clippingRectangle.Y);
        }

        protected PointF ImagePointToCroppedBoundsPoint(PointF imagePoint, RectangleF bounds)
        {
            // Inverse of CroppedBoundsPointToImagePoint. With the same setup, (200,100) becomes
            // (100,50)/5 = (20,10).
            PointF relativePoint = new PointF(imagePoint.X - ClippingRectangle.X, imagePoint.Y - ClippingRectangle.Y);
            float scaleFactor = GetScaleFactor(bounds);
            return new PointF(relativePoint.X / scaleFactor, relativePoint.Y / scaleFactor);
        }
    }
}
