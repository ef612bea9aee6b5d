/*
 * Displays a cropped site image scaled to fit the control and draws an overlay bitmap warped into
 * a four-corner shape on top of it. The user can drag the whole overlay or any single corner with
 * the mouse. All lasting state lives in a SiteImageSaveData object: the site image, the overlay,
 * the crop rectangle, the four corners in site-image pixels (top-left, top-right, bottom-left,
 * bottom-right) and four distortion ratios. Mouse positions are converted into site-image
 * coordinates before hit testing, and painting converts the corners the other way into the scaled
 * paint bounds. The warped overlay is cached as a bitmap and rebuilt when the corners, ratios,
 * images or paint scale change, while a whole-overlay drag only shifts the cached bitmap's bounds.
 * Finished drags raise SiteImageChanged, and SiteImageWithOverlay renders the same picture into a
 * new bitmap the size of the site image.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using BrinoTra.Controls.FreeTransform;
using BrinoTra.Types;
using BrinoTra.Types.Serialization;
using Point = System.Drawing.Point;

namespace BrinoTra.Controls
{
    public class SiteImageAndOverlay : Control
    {
        #region Delegate/Enum Definitions

        /// <summary>
        /// Parameterless handler for SiteImageChanged, raised only when a whole-overlay drag or a
        /// corner drag finishes.
        /// </summary>
        public delegate void ChangeEventHandler();

        #endregion

        #region Private Variables

        /// <summary>
        /// Distance from the overlay's top-left corner to the mouse-down point, in site-image
        /// units, so a drag keeps the grab point under the cursor.
        /// </summary>
        private PointF _clickedOffset;
        private bool _aboveOverlay;
        private bool _movingOverlay;
        private bool _moveSkewPoint;
        private int _moveSkewPointHandleIndex;
        /// <summary>
        /// Handles built from the four corners, in site-image coordinates and in the same corner
        /// order; null when there are no corners.
        /// </summary>
        private OverlayHandle[] _unscaledHandles;
        private SiteImageSaveData _siteImageSaveData;
        /// <summary>
        /// Cached overlay warped into paint-bounds space, disposed and replaced by each
        /// UpdateDistortedOverlay call.
        /// </summary>
        private Image _distortedOverlay;
        /// <summary>
        /// Axis-aligned box around the warped corners in paint-bounds space; it is the destination
        /// rectangle for drawing the cached overlay and the box a drag clamps.
        /// </summary>
        private RectangleF _disortedOverlayBounds;
        private const int DefaultOverlap = 10;
        /// <summary>
        /// Empty means the paint scale is unknown, and the next PaintToGraphics then rebuilds the
        /// cached overlay for the new bounds.
        /// </summary>
        private RectangleF _paintBounds = RectangleF.Empty;

        #endregion

        #region Constructors

        public SiteImageAndOverlay()
        {
            // Double buffering plus user painting in WM_PAINT only keeps drags from flickering,
            // and ResizeRedraw repaints the whole control after a resize.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        #endregion

        #region Public Variables

        public event ChangeEventHandler SiteImageChanged;

        /// <summary>
        /// Created on first read so the other members can use it without null checks; setting it
        /// rebuilds handles and the cached overlay from the new data.
        /// </summary>
        public SiteImageSaveData SiteImageSaveData
        {
            get
            {
                if (_siteImageSaveData == null)
                {
                    _siteImageSaveData = new SiteImageSaveData();
                }

                return _siteImageSaveData;
            }
            set
            {
                _siteImageSaveData = value;
                UpdateHandles();
                UpdateDistortedOverlay();
                Invalidate();
            }
        }

        public PointF[] OverlayUnscaledLocation
        {
            //top left,
            //top right
            //bottom left
            //bottom right
            get
            {
                // A missing corner set is replaced on demand with a default only when both images
                // exist; otherwise null is returned.
                if (SiteImageSaveData.OverlayUnscaledLocation == null)
                {
                    var img = SiteImage;
                    if (OverlayImage != null && img != null)
                    {
                        // Default is a rectangle a quarter of the image's width and height,
                        // centred: an 800x600 image gives corners (300,225), (500,225), (300,375),
                        // (500,375).
                        var width = img.Width / 4.0f;
                        var height = img.Height / 4.0f;
                        var rect = new RectangleF(img.Width / 2f - width / 2f, img.Height / 2f - height / 2f, width, height);
                        var values = new PointF[4];
                        values[0] = new PointF(rect.Left, rect.Top);
                        values[1] = new PointF(rect.Right, rect.Top);
                        values[2] = new PointF(rect.Left, rect.Bottom);
                        values[3] = new PointF(rect.Right, rect.Bottom);
                        SiteImageSaveData.OverlayUnscaledLocation = values;
                        // The corners are already stored at this point, so the getter calls made
                        // inside UpdateHandles find them and do not build them again.
                        UpdateHandles();
                    }
                }
                return SiteImageSaveData.OverlayUnscaledLocation;
            }
            set { SiteImageSaveData.OverlayUnscaledLocation = value; }
        }

        /// <summary>
        /// Rebuilds every handle from the stored corners, marking all four as corners; any corner
        /// count other than four leaves no handles.
        /// </summary>
        private void UpdateHandles()
        {
            _unscaledHandles = null;
            // Reading OverlayUnscaledLocation here can itself create the default corners when an
            // overlay exists.
            if (OverlayUnscaledLocation != null && OverlayUnscaledLocation.Length == 4)
            {
                _unscaledHandles = new OverlayHandle[4];
                for (var i = 0; i < OverlayUnscaledLocation.Length; i++)
                {
                    var location = OverlayUnscaledLocation[i];
                    _unscaledHandles[i] = new OverlayHandle(location.X, location.Y, true);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Draws the cropped site image scaled into bounds, then the cached warped overlay, then
        /// the outline and handles while a corner is being dragged or the mouse is over the
        /// overlay.
        /// </summary>
        private void PaintToGraphics(Graphics graphics, RectangleF bounds)
        {
            // The first paint after a resize or reset records the new bounds and rebuilds the
            // warped overlay at that scale before anything is drawn.
            if (_paintBounds == RectangleF.Empty)
            {
                _paintBounds = bounds;
                UpdateDistortedOverlay();
            }
            else
            {
                _paintBounds = bounds;
            }

            if (SiteImageSaveData.SiteImage != null)
            {
                var siteImage = SiteImageSaveData.SiteImage.GetImage();
                var source2 = SiteImageSaveData.SiteImageRectangle;

                graphics.DrawImage(siteImage, bounds, source2, GraphicsUnit.Pixel);
                if (OverlayImage != null)
                {
                    var newPoints = new PointF[4];
                    // The corners are converted into paint-bounds space for the outline; the
                    // cached bitmap was already warped into the same space.
                    for (var i = 0; i < OverlayUnscaledLocation.Length; i++)
                    {
                        var point = OverlayUnscaledLocation[i];
                        newPoints[i] = ImagePointToCroppedBoundsPoint(point, bounds);
                    }

                    if (_distortedOverlay != null)
                    {
                        var rect = _disortedOverlayBounds;
                        var source1 = new RectangleF(0, 0, _distortedOverlay.Width, _distortedOverlay.Height);
                        graphics.DrawImage(_distortedOverlay, rect, source1, GraphicsUnit.Pixel);
                    }

                    if (_moveSkewPoint || _aboveOverlay)
                    {
                        // Reordering 0,1,3,2 and back to 0 walks the corners around the edge
                        // (top-left, top-right, bottom-right, bottom-left) and closes the outline.
                        var pointsForLines = new[] { newPoints[0], newPoints[1], newPoints[3], newPoints[2], newPoints[0] };
                        graphics.DrawLines(Pens.White, pointsForLines);

                        foreach (var handle in _unscaledHandles)
                        {
                            var handlePoint = ImagePointToCroppedBoundsPoint(handle.Location, bounds);
                            if (handle.Corner)
                            {
                                // Each handle is a 10-pixel circle centred on its converted point.
                                graphics.DrawEllipse(Pens.White, handlePoint.X - 5, handlePoint.Y - 5, 10, 10);
                            }
                            else
                            {
                                graphics.DrawRectangle(Pens.White, handlePoint.X - 5, handlePoint.Y - 5, 10, 10);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Public Properties/Variables

        protected override void OnResize(EventArgs e)
        {
            // Forces the next paint to rebuild the cached overlay, because the scale between
            // site-image and control coordinates depends on the control's size.
            _paintBounds = RectangleF.Empty;
            base.OnResize(e);
        }

        #endregion
        
        /// <summary>
        /// Makes the passed data the control's own, then paints the crop into a 24-bit RGB bitmap
        /// whose size matches the whole site image; returns null when the data has no site image.
        /// </summary>
        public Image SiteImageWithOverlay(SiteImageSaveData siteImageSaveData)
        {
            Bitmap retval = null;

            if (siteImageSaveData.SiteImage != null)
            {
                _siteImageSaveData = siteImageSaveData;
                UpdateHandles();
                UpdateDistortedOverlay();
                var source1 = siteImageSaveData.SiteImage.GetImage();
                var source2 = new RectangleF(0, 0, source1.Width, source1.Height);
                // The casts truncate fractional sizes toward zero.
                retval = new Bitmap((int)source2.Width, (int)source2.Height, PixelFormat.Format24bppRgb);
                retval.SetResolution(96, 96);
                using (var graphics = Graphics.FromImage(retval))
                {
                    PaintToGraphics(graphics, source2);
                }
            }
            return retval;
        }

        #region Properties/Variables

        /// <summary>
        /// Setting a site image first clears everything through ClearImages, so the overlay and its
        /// corners are dropped along with the old site image.
        /// </summary>
        public Image SiteImage
        {
            get
            {
                if (SiteImageSaveData.SiteImage != null)
                {
                    return SiteImageSaveData.SiteImage.GetImage();
                }
                return null;
            }
            set
            {
                ClearImages();
                if (SiteImageSaveData.SiteImage != null)
                {
                    SiteImageSaveData.SiteImage.Dispose();
                    SiteImageSaveData.SiteImage = null;
                }

                if (value != null)
                {
                    SiteImageSaveData.SiteImage = new ImageInfo(value);
                }

                Invalidate();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a rectangle at the destination's location sized so the crop fits inside it with
        /// its aspect kept: a 400x400 client area and an 800x600 crop give a factor of 2 and a
        /// 400x300 result.
        /// </summary>
        private static RectangleF GetScaledRectangle(RectangleF destinationBounds, RectangleF currentClippingRectangle)
        {
            var resizeFactor = GetScaleFactor(destinationBounds, currentClippingRectangle);

            // A factor near zero leaves the destination as it is. It comes from a reference
            // rectangle with no size, and dividing by it would give infinities.
            if (Math.Abs(resizeFactor) < 0.00001)
            {
                return destinationBounds;
            }
            return new RectangleF(destinationBounds.Location.X, destinationBounds.Location.Y, currentClippingRectangle.Size.Width / resizeFactor, currentClippingRectangle.Size.Height / resizeFactor);
        }


        /// <summary>
        /// Returns how many reference pixels map onto one destination pixel along the tighter axis,
        /// which makes the reference fit entirely inside the destination.
        /// </summary>
        private static float GetScaleFactor(RectangleF scaleToRectangle, RectangleF referenceRect)
        {
            // if either width of destRect is really small don't try to fit at all
            if (Math.Abs(scaleToRectangle.Width) < 0.00001 || Math.Abs(scaleToRectangle.Height) < 0.00001)
            {
                return 1.0f;
            }

            float widthScale = referenceRect.Width/scaleToRectangle.Width;
            float heightScale = referenceRect.Height/scaleToRectangle.Height;

            // Taking the larger ratio letterboxes: for an 800x600 reference in 400x400, the width
            // gives 2 and the height 1.5, so 2 is used.
            return Math.Max(widthScale, heightScale);
        }

        /// <summary>
        /// Converts a point on the site image to a point on the image the control is drawing (scaled)
        /// </summary>
        /// <param name="imagePoint">A point on the site image</param>
        /// <param name="bounds">The bounds the cropped site image is drawn into</param>
        /// <returns>The location in the scaled bounds</returns>
        private PointF ImagePointToCroppedBoundsPoint(PointF imagePoint, RectangleF bounds)
        {
            var cropSize = SiteImageSaveData.SiteImageRectangle;
            var siteImageOffset = new PointF(imagePoint.X - cropSize.X, imagePoint.Y - cropSize.Y);

            // The offset is divided by the fit factor, and the bounds' own location is not added:
            // with crop (100,50,800,600) drawn into 400x400, the point (300,250) becomes (200,200)
            // and then (100,100).
            var pointScaleFactor = GetScaleFactor(bounds, cropSize);
            var point = new PointF(siteImageOffset.X / pointScaleFactor, siteImageOffset.Y / pointScaleFactor);
            return point;
        }

        /// <summary>
        /// Both locations must be in the same coordinate space; the offset is later subtracted by
        /// GetClickModifiedPoint.
        /// </summary>
        private void SetClickedOffset(PointF itemLocation, PointF clickLocation)
        {
            _clickedOffset.X = clickLocation.X - itemLocation.X;
            _clickedOffset.Y = clickLocation.Y - itemLocation.Y;
        }

        #endregion

        #region Overlay Properties/Variables

        /// <summary>
        /// Setting an overlay disposes the old one, clears the corners so a default centred
        /// rectangle is built, resets the four ratios to 1 and rebuilds the cached overlay.
        /// </summary>
        public Bitmap OverlayImage
        {
            get
            {
                if (SiteImageSaveData.OverlayImage != null)
                {
                    return (Bitmap)SiteImageSaveData.OverlayImage.GetImage();
                }
                return null;
            }
            set
            {
                if (SiteImageSaveData.OverlayImage != null)
                {
                    SiteImageSaveData.OverlayImage.Dispose();
                }

                SiteImageSaveData.OverlayImage = value != null ? new ImageInfo(value) : null;
                // Clearing the corners here lets the UpdateHandles call below regenerate the
                // default rectangle for the new overlay.
                OverlayUnscaledLocation = null;
                _unscaledHandles = null;
                ResetDistortionRatios();
                UpdateHandles();
                UpdateDistortedOverlay();
                Invalidate();
            }
        }

        /// <summary>
        /// A value of 1 is the neutral setting passed to FreeTransform.Distort for each of the four
        /// ratios.
        /// </summary>
        private void ResetDistortionRatios()
        {
            SiteImageSaveData.WidthStartRatio = 1;
            SiteImageSaveData.WidthEndRatio = 1;
            SiteImageSaveData.HeightStartRatio = 1;
            SiteImageSaveData.HeightEndRatio = 1;
        }

        /// <summary>
        /// Each ratio setter stores the value and rebuilds the cached overlay at once, so the next
        /// paint shows the new distortion.
        /// </summary>
        public double WidthStartRatio
        {
            get { return SiteImageSaveData.WidthStartRatio; }
            set
            {
                SiteImageSaveData.WidthStartRatio = value;
                UpdateDistortedOverlay();
                Invalidate();
            }
        }

        public double WidthEndRatio
        {
            get { return SiteImageSaveData.WidthEndRatio; }
            set
            {
                SiteImageSaveData.WidthEndRatio = value;
                UpdateDistortedOverlay();
                Invalidate();
            }
        }

        public double HeightStartRatio
        {
            get { return SiteImageSaveData.HeightStartRatio; }
            set
            {
                SiteImageSaveData.HeightStartRatio = value;
                UpdateDistortedOverlay();
                Invalidate();
            }
        }

        public double HeightEndRatio
        {
            get { return SiteImageSaveData.HeightEndRatio; }
            set
            {
                SiteImageSaveData.HeightEndRatio = value;
                UpdateDistortedOverlay();
                Invalidate();
            }
        }

        /// <summary>
        /// highQuality is passed through to FreeTransform.Distort; corner drags pass false while
        /// the mouse moves and true once the drag ends.
        /// </summary>
        private void UpdateDistortedOverlay(bool highQuality = true)
        {
            if (_distortedOverlay != null)
            {
                _distortedOverlay.Dispose();
                _distortedOverlay = null;
            }

            if (OverlayUnscaledLocation != null)
            {
                // The corners are copied so the conversion below does not overwrite the stored
                // site-image coordinates.
                var bounds = new PointF[4];
                for (var i = 0; i < OverlayUnscaledLocation.Length; i++)
                {
                    bounds[i] = OverlayUnscaledLocation[i];
                }

                // Before the first paint the scale is unknown, so the overlay is warped in raw
                // site-image coordinates until PaintToGraphics rebuilds it.
                if (_paintBounds != RectangleF.Empty)
                {
                    bounds[0] = ImagePointToCroppedBoundsPoint(bounds[0], _paintBounds);
                    bounds[1] = ImagePointToCroppedBoundsPoint(bounds[1], _paintBounds);
                    bounds[2] = ImagePointToCroppedBoundsPoint(bounds[2], _paintBounds);
                    bounds[3] = ImagePointToCroppedBoundsPoint(bounds[3], _paintBounds);
                }

                _distortedOverlay = FreeTransform.FreeTransform.Distort(OverlayImage, bounds[0], bounds[1], bounds[2], bounds[3],
                                                                        SiteImageSaveData.WidthStartRatio, SiteImageSaveData.WidthEndRatio, SiteImageSaveData.HeightStartRatio, SiteImageSaveData.HeightEndRatio, highQuality);

                // The box around the four warped corners is where the cached bitmap is drawn and
                // what a whole-overlay drag moves.
                _disortedOverlayBounds = GeneralHelpers.BoundingRectangle(bounds[0], bounds[1], bounds[2], bounds[3]);
            }
        }

        #endregion

        #region Form Methods

        /// <summary>
        /// Finishes whichever drag is active; both flags are checked separately.
        /// </summary>
        private void HandleMouseUp(PointF unscaledLocation)
        {
            if (_movingOverlay)
            {
                EndMove(GetClickModifiedPoint(unscaledLocation));
            }

            if (_moveSkewPoint)
            {
                EndMoveSkewPoint(unscaledLocation);
            }
        } 
        
        /// <summary>
        /// Handles mouse down events on the main image
        /// </summary>
        /// <param name="unscaledLocation">Location of click</param>
        /// <param name="e">Event descriptor</param>
        private void HandleMouseDown(PointF unscaledLocation, MouseEventArgs e)
        {
            // Only the left button starts a drag, and a handle takes priority over the overlay
            // body beneath it.
            if (e.Button == MouseButtons.Left)
            {
                if (AboveHandle(unscaledLocation))
                {
                    StartMoveSkewPoint(unscaledLocation);
                }
                else if (AboveOverlay(unscaledLocation))
                {
                    // The overlay box's top-left is turned back into site-image coordinates so the
                    // grab offset and the mouse point share one space.
                    var boundsLocation = CroppedBoundsPointToImagePoint(_disortedOverlayBounds.Location, _paintBounds);
                    SetClickedOffset(boundsLocation, unscaledLocation);
                    StartMove();
                }
            }
        }

        /// <summary>
        /// Returns the index of the first handle whose 10-unit square (for corners) or circle
        /// contains the point, or -1 when none does.
        /// </summary>
        private int GetHandleIndex(PointF unscaledLocation)
        {
            using (var path = new GraphicsPath())
            {
                var i = 0;
                foreach (var handle in _unscaledHandles)
                {
                    var point = handle.Location;
                    if (handle.Corner)
                    {
                        path.AddRectangle(new RectangleF(point.X - 5, point.Y - 5, 10, 10));
                    }
                    else
                    {
                        path.AddEllipse(point.X - 5, point.Y - 5, 10, 10);
                    }
                    // The path keeps every shape added so far, so this test covers all handles up
                    // to i; the first hit returns i.
                    if (path.IsVisible(unscaledLocation))
                    {
                        return i;
                    }
                    i++;
                }
                return -1;
            }
        }

        /// <summary>
        /// Hit boxes are measured in site-image units, so their on-screen size follows the fit
        /// factor.
        /// </summary>
        private bool AboveHandle(PointF unscaledLocation)
        {
            // No handles means no overlay corners exist, so nothing can be hovered.
            if (_unscaledHandles == null) { return false; }
            using (var path = new GraphicsPath())
            {
                foreach (var handle in _unscaledHandles)
                {
                    var point = handle.Location;
                    if (handle.Corner)
                    {
                        path.AddRectangle(new RectangleF(point.X - 5, point.Y - 5, 10, 10));
                    }
                    else
                    {
                        path.AddEllipse(point.X - 5, point.Y - 5, 10, 10);
                    }
                }
                return path.IsVisible(unscaledLocation);
            }
        }

        private bool AboveOverlay(PointF unscaledLocation)
        {
            if (_unscaledHandles == null) { return false; }
            using (var path = new GraphicsPath())
            {
                // Corners 0,1,3,2 run around the edge so the closed shape does not cross itself.
                var points = new PointF[4];
                points[0] = _unscaledHandles[0].Location;
                points[1] = _unscaledHandles[1].Location;
                points[2] = _unscaledHandles[3].Location;
                points[3] = _unscaledHandles[2].Location;
                // AddClosedCurve fits a smooth curve through the four corners, so the hit area is
                // a rounded shape through them rather than the straight-edged quadrilateral.
                path.AddClosedCurve(points);
                return path.IsVisible(unscaledLocation);
            }
        }

        /// <summary>
        /// While dragging, moves the overlay or a corner; otherwise only updates the cursor and
        /// hover state, repainting only when the hover state changes.
        /// </summary>
        private void HandleMouseMove(PointF unscaledLocation)
        {
            if (_movingOverlay)
            {
                // Subtracting the grab offset gives where the overlay's top-left should go, and
                // that point is turned into paint-bounds space for SetOverlayPoint.
                var destinationPoint = GetClickModifiedPoint(unscaledLocation);
                var rectPoint = ImagePointToCroppedBoundsPoint(destinationPoint, _paintBounds);
                SetOverlayPoint(rectPoint);
                Invalidate();
            }
            else if (_moveSkewPoint)
            {
                SetMovedSkewPoint(unscaledLocation);
                // During the drag the overlay is warped at lower quality on each move;
                // EndMoveSkewPoint rebuilds it at high quality.
                UpdateDistortedOverlay(false);
                Invalidate();
            }
            else if (AboveHandle(unscaledLocation))
            {
                Cursor = Cursors.Hand;

                if (!_aboveOverlay)
                {
                    _aboveOverlay = true;
                    Invalidate();
                }
            }
            else
            {
                var above = AboveOverlay(unscaledLocation);
                Cursor = above ? Cursors.SizeAll : Cursors.Default;

                if (above != _aboveOverlay)
                {
                    _aboveOverlay = above;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Writes the point into the dragged corner slot of the stored corner array; an index of -1
        /// leaves the corners unchanged.
        /// </summary>
        private void SetMovedSkewPoint(PointF p)
        {
            if (_moveSkewPointHandleIndex >= 0)
            {
                float x = p.X, y = p.Y;

                switch (_moveSkewPointHandleIndex)
                {
                    case 0:
                        UpdateHandles();
                        SiteImageSaveData.OverlayUnscaledLocation[0] = new PointF(x, y);
                        break;
                    case 1:
                        UpdateHandles();
                        SiteImageSaveData.OverlayUnscaledLocation[1] = new PointF(x, y);
                        break;
                    case 2:
                        UpdateHandles();
                        SiteImageSaveData.OverlayUnscaledLocation[2] = new PointF(x, y);
                        break;
                    case 3:
                        UpdateHandles();
                        SiteImageSaveData.OverlayUnscaledLocation[3] = new PointF(x, y);
                        break;
                }
            }
        }

        /// <summary>
        /// Moves the overlay so its box's top-left sits at scaledPoint (paint-bounds space),
        /// shifting all four corners by the same amount in site-image space.
        /// </summary>
        private void SetOverlayPoint(PointF scaledPoint)
        {
            // The top-left is clamped to between 0 and the paint size minus the box size on each
            // axis, so the box stays inside the painted area measured from its origin.
            if (scaledPoint.X < 0)
            {
                scaledPoint.X = 0;
            }
            if (scaledPoint.X > _paintBounds.Width - _disortedOverlayBounds.Width)
            {
                scaledPoint.X = _paintBounds.Width - _disortedOverlayBounds.Width;
            }
            if (scaledPoint.Y < 0)
            {
                scaledPoint.Y = 0;
            }
            if (scaledPoint.Y > _paintBounds.Height - _disortedOverlayBounds.Height)
            {
                scaledPoint.Y = _paintBounds.Height - _disortedOverlayBounds.Height;
            }

            //get old and new point
            var originalTopLeft = _disortedOverlayBounds.Location;
            // Only the box moves; the cached warped bitmap is reused because a drag shifts the
            // overlay without changing its shape.
            _disortedOverlayBounds = new RectangleF(scaledPoint, _disortedOverlayBounds.Size);

            // Both corners are converted so the shift is measured in site-image units: at a fit
            // factor of 2, moving the box 5 pixels right shifts each corner 10 units right,
            // subject to the clamp in CroppedBoundsPointToImagePoint.
            var pointOrig = CroppedBoundsPointToImagePoint(originalTopLeft, _paintBounds);
            var pointNew = CroppedBoundsPointToImagePoint(scaledPoint, _paintBounds);

            var xChange = pointNew.X - pointOrig.X;
            var yChange = pointNew.Y - pointOrig.Y;

            //move all the points over by the difference in the overlay while moving
            var points = OverlayUnscaledLocation;
            // The array returned here is the one held by SiteImageSaveData, so writing into it
            // updates the saved corners directly.
            for (var i = 0; i < 4; i++)
            {
                points[i] = new PointF(points[i].X + xChange, points[i].Y + yChange);
            }
            UpdateHandles();
        }

        /// <summary>
        /// Turns a mouse point into the overlay top-left it implies, using the offset saved at
        /// mouse-down.
        /// </summary>
        private PointF GetClickModifiedPoint(PointF point)
        {
            return new PointF(point.X - _clickedOffset.X, point.Y - _clickedOffset.Y);
        }

        private void StartMove()
        {
            _movingOverlay = true;
            // Capturing the mouse keeps move and up events arriving while the cursor is outside
            // the control during the drag.
            Capture = true;
            Invalidate();
        }

        /// <summary>
        /// Applies the final position, raises SiteImageChanged, then releases capture.
        /// </summary>
        private void EndMove(PointF unscaledLocation)
        {
            PointF imageLocation = ImagePointToCroppedBoundsPoint(unscaledLocation, _paintBounds);
            SetOverlayPoint(imageLocation);
            _movingOverlay = false;
            if (SiteImageChanged != null)
            {
                SiteImageChanged();
            }

            Capture = false;
            Invalidate();
        }

        /// <summary>
        /// Starts a corner drag only when the point lands on a handle; otherwise the index is set
        /// to -1 so a later SetMovedSkewPoint ignores it.
        /// </summary>
        private void StartMoveSkewPoint(PointF unscaledLocation)
        {
            _moveSkewPointHandleIndex = GetHandleIndex(unscaledLocation);
            if (_moveSkewPointHandleIndex >= 0 && _moveSkewPointHandleIndex < _unscaledHandles.Length)
            {
                _moveSkewPoint = true;
                Capture = true;
                Invalidate();
            }
            else
            {
                _moveSkewPoint = false;
                _moveSkewPointHandleIndex = -1;
            }
        }

        /// <summary>
        /// Writes the last corner position, rebuilds the warped overlay at high quality, notifies
        /// listeners and releases capture.
        /// </summary>
        private void EndMoveSkewPoint(PointF destinationPoint)
        {
            SetMovedSkewPoint(destinationPoint);
            _moveSkewPoint = false;
            UpdateDistortedOverlay();
            if (SiteImageChanged != null)
            {
                SiteImageChanged();
            }

            Capture = false;
            Invalidate();
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Replaces the save data with a fresh, empty object and clears the drag and handle state;
        /// the images held by the old data are not disposed here.
        /// </summary>
        public void ResetControl()
        {
            _siteImageSaveData = new SiteImageSaveData();
            _movingOverlay = false;
            _moveSkewPoint = false;
            _unscaledHandles = null;
            Invalidate();
        }

        /// <summary>
        /// Disposes both images and clears the corners, which makes the following
        /// UpdateDistortedOverlay dispose the cached overlay without building a new one.
        /// </summary>
        public void ClearImages()
        {
            if (SiteImageSaveData.SiteImage != null)
            {
                SiteImageSaveData.SiteImage.Dispose();
                SiteImageSaveData.SiteImage = null;
            }
            _movingOverlay = false;
            _moveSkewPoint = false;


            if (SiteImageSaveData.OverlayImage != null)
            {
                SiteImageSaveData.OverlayImage.Dispose();
                SiteImageSaveData.OverlayImage = null;
            }

            SiteImageSaveData.OverlayUnscaledLocation = null;

            UpdateDistortedOverlay();

            OverlayUnscaledLocation = null;
            _unscaledHandles = null;
            Invalidate();
        }
        #endregion

        #region Key Handling

        private void HandleKeyMove(int xChange, int yChange)
        {
        }

        /// <summary>
        /// Inverse of ImagePointToCroppedBoundsPoint: scales up by the fit factor, adds the crop
        /// origin, then clamps X to 0..crop right and Y to 0..crop bottom.
        /// </summary>
        private PointF CroppedBoundsPointToImagePoint(PointF boundsPoint, RectangleF bounds)
        {
            var cropSize = SiteImageSaveData.SiteImageRectangle;
            var pointScaleFactor = GetScaleFactor(bounds, cropSize);
            // Only the size of bounds enters the factor: with crop (100,50,800,600) and a 400x400
            // control, the point (100,100) becomes (200,200) and then (300,250).
            var point = new PointF(boundsPoint.X * pointScaleFactor, boundsPoint.Y * pointScaleFactor);
            var actualX = point.X + cropSize.X;
            var actualY = point.Y + cropSize.Y;

            //keep it within bounds
            if (actualX < 0)
            {
                actualX = 0;
            }
            if (actualX > cropSize.Right)
            {
                actualX = cropSize.Right;
            }
            if (actualY < 0)
            {
                actualY = 0;
            }
            if (actualY > cropSize.Bottom)
            {
                actualY = cropSize.Bottom;
            }

            var siteImagePoint = new PointF(actualX, actualY);
            return siteImagePoint;
        }

        private void HandleTab(bool forwards)
        {

        }

        /// <summary>
        /// Tests each arrow code as a bit mask against the key data.
        /// </summary>
        private static bool IsArrowKey(Keys keyData)
        {
            return (keyData & Keys.Up) == Keys.Up ||
                   (keyData & Keys.Down) == Keys.Down ||
                   (keyData & Keys.Left) == Keys.Left ||
                   (keyData & Keys.Right) == Keys.Right;
        }

        /// <summary>
        /// Keys are ignored without a site image; Delete and the Control key itself are passed
        /// straight to the base handler.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (SiteImage == null)
            {
                return;
            }

            if (e.KeyCode != Keys.Delete && e.KeyCode != Keys.ControlKey)
            {
                if (IsArrowKey(e.KeyCode))
                {
                    int x = 0, y = 0;
                    // Holding Shift makes each arrow press a step of 5 instead of 1.
                    var moveFactor = ((e.Modifiers & Keys.Shift) == Keys.Shift) ? 5 : 1;
                    switch (e.KeyCode)
                    {
                        case Keys.Up:
                            y = -moveFactor;
                            break;
                        case Keys.Down:
                            y = moveFactor;
                            break;
                        case Keys.Left:
                            x = -moveFactor;
                            break;
                        case Keys.Right:
                            x = moveFactor;
                            break;
                    }

                    HandleKeyMove(x, y);
                }
                else if (e.KeyCode == Keys.Tab && (e.KeyCode & Keys.Tab) == Keys.Tab)
                {
                    // Shift+Tab means backwards.
                    var forwards = !((e.Modifiers & Keys.Shift) == Keys.Shift);
                    HandleTab(forwards);
                }
            }
            base.OnKeyDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (SiteImage != null)
            {
                // The control's Bounds size sets the fit factor here, so the mouse point becomes
                // site-image coordinates for the hit tests.
                var point = CroppedBoundsPointToImagePoint(e.Location, Bounds);
                HandleMouseUp(point);
            }

            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (SiteImage != null)
            {
                var point = CroppedBoundsPointToImagePoint(e.Location, Bounds);
                HandleMouseMove(point);    
            }
            
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Taking focus on click lets OnKeyDown receive the arrow and Tab keys.
            Select();
            if (SiteImage != null)
            {
                var point = CroppedBoundsPointToImagePoint(e.Location, Bounds); 
                HandleMouseDown(point, e);    
            }
            
            base.OnMouseDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Nothing is painted while the crop rectangle is empty, which includes before any site
            // image data is set.
            var cropSize = SiteImageSaveData.SiteImageRectangle;
            if (cropSize != RectangleF.Empty)
            {
                // The fit rectangle starts at the client area's origin, so the scaled crop is
                // drawn from the top-left corner.
                var scaledSize = GetScaledRectangle(ClientRectangle, cropSize);
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
                e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            
                e.Graphics.FillRectangle(Brushes.White, ClientRectangle);
                e.Graphics.DrawRectangle(Pens.White, ClientRectangle);

                PaintToGraphics(e.Graphics, scaledSize);
            }

            base.OnPaint(e);
        }

        #endregion
    }

    /// <summary>
    /// A handle position in site-image coordinates; Corner picks a circle when drawn and a square
    /// when hit tested.
    /// </summary>
    public class OverlayHandle
    {
        public OverlayHandle(float x, float y, bool isCorner)
        {
            Location = new PointF(x, y);
            Corner = isCorner;
        }

        public bool Corner { get; set; }
        public PointF Location { get; set; }
    }
}
