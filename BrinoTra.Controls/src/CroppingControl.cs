using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using OpenCvSharp;

using BrinoTra.Controls.Resources;
using BrinoTra.Types;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Controls
{
    /// <summary>
    /// Panel to allow user to crop a BrinoTra fish-eye image file that has been copied to
    /// the computer.
    /// </summary>
    public class CroppingControl : BasePathfinderControl
    {
        #region Constants

        /// <summary>
        /// Minimum difference in mean color intensity between neighbouring rows or columns for an edge.
        /// </summary>
        private const int DeltaThreshold = 8;

        /// <summary>
        /// Maximum standard deviation for the color intensities in a row or column before it's classed as noise.
        /// </summary>
        private const int MaxStdDev = 20;

        /// <summary>
        /// The numeric values double as indexes into cropMarks and drive Tab cycling in HandleTab,
        /// which wraps between 0 and 3; None must stay outside that range.
        /// </summary>
        protected enum CropMark
        {
            /// <summary>
            /// The top crop mark.
            /// </summary>
            Top = 0,

            /// <summary>
            /// The right crop mark.
            /// </summary>
            Right = 1,

            /// <summary>
            /// The bottom crop mark.
            /// </summary>
            Bottom = 2,

            /// <summary>
            /// The left crop mark.
            /// </summary>
            Left = 3,

            /// <summary>
            /// No crop mark.
            /// </summary>
            None = 4
        }

        #endregion

        private OffsetFactor leftCropMark, rightCropMark, topCropMark, bottomCropMark;

        private Size verticalCropSize = Size.Empty;
        private Size horizontalCropSize = Size.Empty;

        private readonly List<OffsetFactor> cropMarks;

        private CropMark _movingCropMark = CropMark.None;
        private readonly Brush translucentBrush = new SolidBrush(Color.FromArgb(180, Color.White));
        private bool drawSkewFactor = true;

        private CropMark selectedCropMark = CropMark.Left;

        /// <summary>
        /// Location of the triangle in the center of the fish eye image, in image-pixel coordinates.
        /// </summary>
        private PointF levelCenter = new PointF(0f, 0f);

        /// <summary>
        /// Where the crop mark started when a move started.
        /// </summary>
        private OffsetFactor _movingCropMarkStartOffset;

        public CroppingControl()
        {
            InitializeComponent();
            cropMarks = new List<OffsetFactor>();
        }

        /// <summary>
        /// Adds a border of pixelBoundary width around the image loaded, filling the background with white.
        /// </summary>
        /// <param name="pixelBoundary">The pixel width of the border to add.</param>
        public void PadImage( int pixelBoundary )
        {
            if ( _image == null )
                return;

            // Bitmap(Image, Size) scales the original into the padded size; the white fill then
            // covers it and the draw at pixel size puts the original back at its original size.
            int newWidth = Image.Width + pixelBoundary * 2;
            int newHeight = Image.Height + pixelBoundary * 2;
            Bitmap modifiedImage = new Bitmap( Image, new Size( newWidth, newHeight ) );

            int topImageX = pixelBoundary;
            int topImageY = pixelBoundary;

            using ( Graphics graphics = Graphics.FromImage( modifiedImage ) )
            {
                graphics.FillRectangle( Brushes.White, new Rectangle( 0, 0, newWidth, newHeight ) );
                graphics.DrawImage( Image, new Rectangle( topImageX, topImageY, Image.Width, Image.Height ) );
            }

            // Skew 1.0 with manipulation skipped; SetImage also resets the crop marks and may
            // rerun automatic detection on the padded image.
            SetImage( modifiedImage, 1.0f, true );
            Invalidate();
        }

        #region CoordinateSystemPanel Overrides

        /// <summary>
        /// Called when the resize of the control occurs.
        /// </summary>
        protected override void OnResize( EventArgs e )
        {
            base.OnResize( e );

            // Find the pixel width of the crop mark based on the height of the control.
            int cropWidth = ClientRectangle.Height / MaxStdDev;
            int height = cropWidth / 4;
            // Below about 1020 px of control height the 1/20 size is at most 50 and the larger
            // 1/10 size is used instead.
            if ( cropWidth <= 50 )
            {
                cropWidth = ClientRectangle.Height / 10;
                height = cropWidth / 4;
            }
            // Vertical handles (left/right) are thin and tall; horizontal handles (top/bottom) are
            // the same size rotated.
            verticalCropSize = new Size( height, cropWidth );
            horizontalCropSize = new Size( cropWidth, height );
        }

        #endregion

        #region BasePathfinderControl Overrides

        protected override void PaintToGraphics( Graphics graphics, RectangleF bounds )
        {
            // Draw the image first
            base.PaintToGraphics( graphics, bounds );

            // Don't draw crop-related items until the image has been loaded and is ready.
            if ( (object) leftCropMark == null )
                return;

            // Draw the translucent box showing what will be cropped
            DrawCropBox( graphics, bounds );

            // Draw each of the crop marks
            DrawCropMark( graphics, bounds, CropMark.Left );
            DrawCropMark( graphics, bounds, CropMark.Right );
            DrawCropMark( graphics, bounds, CropMark.Top );
            DrawCropMark( graphics, bounds, CropMark.Bottom );

            // Draw a skew/height:width ratio, extremely unobtrusive by default.
            if ( drawSkewFactor )
            {
                string text = String.Format( System.Globalization.CultureInfo.CurrentCulture,
                                             TextMessages.HeightToWidthFactorIdeal +
                                             GetSkewFactor().ToString( "0.0000", System.Globalization.CultureInfo.CurrentCulture ) );
                SizeF size = graphics.MeasureString( text, Font );
                // Uses Bounds.Height rather than the paint bounds, so the label is anchored to the
                // control's bottom-left corner.
                Point location = new Point( 0, (int) ( Bounds.Height - size.Height ) );

                graphics.FillRectangle( translucentBrush, new Rectangle( location, size.ToSize() ) );
                graphics.DrawString( text, Font, Brushes.Black, location );
            }
        }

        /// <summary>
        /// Draws the specified crop mark on the specified surface.
        /// </summary>
        /// <param name="graphics">The graphics surface to draw the crop mark on.</param>
        /// <param name="destinationBounds">The location on the specified surface to draw.</param>
        /// <param name="cropMark">The crop mark to draw.</param>
        private void DrawCropMark( Graphics graphics, RectangleF destinationBounds, CropMark cropMark )
        {
            Rectangle rectangle = Rectangle.Round( GetHitRectangle( destinationBounds, cropMark, false ) );
            graphics.FillRectangle( ( cropMark == selectedCropMark ) ? Brushes.Orange : Brushes.Black, rectangle );
            graphics.DrawRectangle( Pens.White, rectangle );
            // Shrinking by 2 on each side draws the gray inner border inside the white outline.
            rectangle.Inflate( -2, -2 );
            graphics.DrawRectangle( Pens.Gray, rectangle );
        }

        private RectangleF GetHitRectangle( RectangleF destinationBounds, CropMark cropMark, bool mouseInept )
        {
            PointF point = GetCropHandlePoint( cropMark, destinationBounds );
            SizeF size;
            switch ( cropMark )
            {
                case CropMark.Right:
                case CropMark.Left:
                    size = verticalCropSize;
                    break;
                case CropMark.Top:
                case CropMark.Bottom:
                    size = horizontalCropSize;
                    break;
                default:
                    return RectangleF.Empty;
            }

            RectangleF cropMarkRectangle = point.CenterAroundPoint( size.Width, size.Height );
            // Inflate(20, 20) grows each side by 20, then the shift of 10 left and up moves the
            // centre; for a 10x40 handle at (100,200) centred, the result spans 40 wider and
            // taller, offset by -10 on both axes.
            if ( mouseInept )
            {
                cropMarkRectangle.Inflate( 20, 20 );
                cropMarkRectangle.X -= 10;
                cropMarkRectangle.Y -= 10;
            }
            return cropMarkRectangle;
        }

        /// <summary>
        /// Returns the rectangle that represents the hitzone for the specified cropMark, in control coordinates
        /// (aka before image is scaled; unscaled coordinates).
        /// </summary>
        /// <param name="cropMark">The crop mark to fetch the hitzone for.</param>
        /// <param name="mouseInept">For small images, so user can give more leeway to the mouse if the size
        /// of the rectangle is too small.</param>
        private RectangleF GetHitRectangle( CropMark cropMark, bool mouseInept )
        {
            return GetHitRectangle( ClippingRectangle, cropMark, mouseInept );
        }

        /// <summary>
        /// Returns the location of the specified crop mark within the control, converts from image coordinates
        /// to control coordinates.
        /// </summary>
        private PointF GetCropMarkPoint( CropMark cropMark, RectangleF destinationBounds )
        {
            PointF imagePoint = GetCropMarkPoint( cropMark );
            return ImagePointToCroppedBoundsPoint( imagePoint, destinationBounds );
        }

        /// <summary>
        /// Returns the location of the specified crop mark, in image coordinates.
        /// </summary>
        private PointF GetCropMarkPoint( CropMark cropMark )
        {
            return GetCropMark( cropMark ).FisheyePoint( GeneralHelpers.OriginF, Image.Height );
        }

        private PointF GetCropHandlePoint( CropMark cropMark, RectangleF destinationBounds )
        {
            PointF imagePoint = GetCropHandlePoint( cropMark );
            return ImagePointToCroppedBoundsPoint( imagePoint, destinationBounds );
        }

        /// <summary>
        /// Gets the center point of the crop handle for the crop mark that is in image coordinates.
        /// </summary>
        private PointF GetCropHandlePoint( CropMark cropMark )
        {
            PointF point = GetCropMarkPoint( cropMark );
            float changeInX = 0, changeInY = 0;
            switch ( cropMark )
            {
                case CropMark.Left:
                    // The handle sits just inside the image when the mark is within two handle
                    // widths of the left edge, otherwise it is drawn two widths outside; e.g.
                    // width 10 and X=15 puts it at X=25, X=300 puts it at X=280.
                    changeInX = point.X <= ( 2 * verticalCropSize.Width ) ? verticalCropSize.Width : -2 * verticalCropSize.Width;
                    break;
                case CropMark.Right:
                    // Mirror of the left rule against ClippingRectangle.Width: near the right edge
                    // the handle is pulled inward by one width, otherwise pushed outward by two.
                    changeInX = ( point.X >= ( ClippingRectangle.Width - ( 2 * verticalCropSize.Width ) ) ) ? -verticalCropSize.Width : 2 * verticalCropSize.Width;
                    break;
                case CropMark.Top:
                    // Same near-edge rule vertically using the horizontal handle's height, so top
                    // handles stay visible at Y near 0.
                    changeInY = point.Y <= 2 * horizontalCropSize.Height ? horizontalCropSize.Height : -2 * horizontalCropSize.Height;
                    break;
                case CropMark.Bottom:
                    changeInY = ( point.Y >= ( ClippingRectangle.Height - ( 2 * horizontalCropSize.Height ) ) ) ? -horizontalCropSize.Height : 2 * horizontalCropSize.Height;
                    break;
                default:
                    return PointF.Empty;
            }

            point.X += changeInX;
            point.Y += changeInY;
            return point;
        }

        #endregion

        protected OffsetFactor GetCropMark( CropMark cropMark )
        {
            // The list index is the enum value, so ResetCropMarks must add marks in Top, Right,
            // Bottom, Left order to match CropMark 0 to 3.
            return cropMarks[(int)cropMark];
        }

        /// <summary>
        /// Called when the mouse is pressed downward on this control. Usually starts a move process.
        /// </summary>
        /// <param name="unscaledLocation">The location of the mouse as it was pressed, scaled back to control coordinates</param>
        protected override void HandleMouseDown( PointF unscaledLocation, MouseEventArgs e )
        {
            if ( e.Button == MouseButtons.Left )
            {
                // See if we're close to a crop mark
                CropMark closestCropMark = FindCropMarkCloseTo( unscaledLocation );

                if ( closestCropMark != CropMark.None )
                {
                    // We're now going to be moving
                    selectedCropMark = closestCropMark;
                    // Records the offset between the mark point and the click so
                    // GetClickModifiedPoint can keep the mark from jumping to the cursor.
                    DetermineClickModifiedPoint( GetCropMarkPoint( closestCropMark ), unscaledLocation );
                    StartMove( closestCropMark );
                }
            }
        }

        /// <summary>
        /// Returns the rectangle that represents the minimum and maximum bounds that crop
        /// marks 1,2,3, and 4 form on the image. This rectangle is in image coordinates,
        /// so it may be a bit larger than the current window space.
        /// </summary>
        private RectangleF GetCropMarkRectangle()
        {
            PointF cropMarkTopLeft = GetCropMarkPoint( CropMark.Left );
            PointF cropMarkBottomRight = GetCropMarkPoint( CropMark.Right );
            PointF cropMarkTopRight = GetCropMarkPoint( CropMark.Top );
            PointF cropMarkBottomLeft = GetCropMarkPoint( CropMark.Bottom );
            return new RectangleF( cropMarkTopLeft.X, cropMarkTopRight.Y,
                                    cropMarkBottomRight.X - cropMarkTopLeft.X,
                                    cropMarkBottomLeft.Y - cropMarkTopRight.Y );
        }

        /// <summary>
        /// Gets a crop rectangle that is adjusted based on the skew factor.
        /// </summary>
        public RectangleF GetSkewAdjustedCropMarkRectangle()
        {
            // 1. Get the raw rectangle utilizing the manually found crop marks
            //    (while unskewing it if the user has determined a distortion during image import)
            float skewFactor = GetSkewFactor();
            // Only one axis is ever stretched: the width when the box is taller than wide, the
            // height when it is wider than tall, making the result square.
            float skewFactorWidth = skewFactor >= 1.0f ? skewFactor : 1.0f;
            // Division by a skew of 0 would fail; a zero-height box makes skew 0 here and this
            // yields infinity.
            float skewFactorHeight = skewFactor < 1.0f ? (1 / skewFactor) : 1.0f;
            RectangleF baseCropMarkRectangle = GetCropMarkRectangle();
            // The box position as a fraction of its own size; it shifts the stretched box back
            // toward its original side after centring.
            float cropMarkPercentWidth = baseCropMarkRectangle.X / baseCropMarkRectangle.Width;
            float cropMarkPercentHeight = baseCropMarkRectangle.Y / baseCropMarkRectangle.Height;
            RectangleF newCropMarkRectangle =
                            new RectangleF( baseCropMarkRectangle.Location,
                                            new SizeF( baseCropMarkRectangle.Width * skewFactorWidth, baseCropMarkRectangle.Height * skewFactorHeight )
                                            );

            // 2. Then re-adjust the rectangle based on the skew factor so that it is centered as
            //    precisely as possible on the fisheye circle
            newCropMarkRectangle.X -= ( newCropMarkRectangle.Width - baseCropMarkRectangle.Width ) / 2;
            newCropMarkRectangle.Y -= ( newCropMarkRectangle.Height - baseCropMarkRectangle.Height ) / 2;

            float widthAdjust = ( newCropMarkRectangle.Width - baseCropMarkRectangle.Width ) * cropMarkPercentWidth;
            float heightAdjust = ( newCropMarkRectangle.Height - baseCropMarkRectangle.Height ) * cropMarkPercentHeight;
            newCropMarkRectangle.X += widthAdjust;
            newCropMarkRectangle.Y += heightAdjust;

            return newCropMarkRectangle;
        }

        /// <summary>
        /// Sets the visible image crop rectangle using double precision values.
        /// </summary>
        public void SetCropMarkRectangle( RectangleF rectangle )
        {
            // Left, right, bottom, and top crop marks will always be on the same two axis lines
            float xCenter = rectangle.X + rectangle.Width / 2;
            float yCenter = rectangle.Y + rectangle.Height / 2;
            SetCropMarkPointNoAdjustment( CropMark.Left, new PointF( rectangle.X, yCenter ) );
            SetCropMarkPointNoAdjustment( CropMark.Right, new PointF( rectangle.X + rectangle.Width, yCenter ) );
            SetCropMarkPointNoAdjustment( CropMark.Top, new PointF( xCenter, rectangle.Y ) );
            SetCropMarkPointNoAdjustment( CropMark.Bottom, new PointF( xCenter, rectangle.Y + rectangle.Height ) );
            // Unlike SetCropMarkPoint this does not run the axis corrections and does not raise
            // OnCropChanged.
            Invalidate();
        }

        private MoveEventArgs DoOnCropMarkChanged()
        {
            if ( OnCropChanged != null )
            {
                MoveEventArgs args = new MoveEventArgs();
                OnCropChanged( this, args );
                return args;
            }
            return new MoveEventArgs();
        }

        protected void StartMove( CropMark cropMark )
        {
            _movingCropMark = cropMark;
            // Snapshot of the mark's offset before dragging so a cancelled move can be restored by
            // ResetMovedCropMarkPoint.
            _movingCropMarkStartOffset = cropMarks[(int)_movingCropMark];
            // Capturing the mouse keeps move and up events coming to this control even if the
            // pointer leaves it mid-drag.
            Capture = true;
        }

        private float GetSkewFactor()
        {
            RectangleF skewRectangle = GetCropMarkRectangle();
            // Height over width; a zero-width box, e.g. all marks at one X, gives infinity or NaN,
            // which the label and skew adjustment then show.
            return skewRectangle.Height / skewRectangle.Width;
        }

        private void EndMove( PointF destinationPoint )
        {
            if ( DoOnCropMarkChanged().Cancel )
            {
                // Cancel the move, return to where the crop mark was before.
                ResetMovedCropMarkPoint();
            }
            else
            {
                // Do the left, right, top, bottom locking
                destinationPoint = GetCorrectedLocationForCropMark( _movingCropMark, destinationPoint );
                SetCropMarkPoint( _movingCropMark, destinationPoint );
            }

            // Clearing the moving mark before releasing capture makes IsMoving false, so later
            // mouse moves only update the cursor.
            _movingCropMark = CropMark.None;
            Capture = false;
            Invalidate();
        }

        /// <summary>
        /// Called when the mouse is released. If we're currently in the process of moving,
        /// ends the move process and releases the crop mark being moved.
        /// </summary>
        /// <param name="unscaledMouseLocation">The location of the mouse in control coordinates when
        /// the button was released</param>
        protected override void HandleMouseUp( PointF unscaledMouseLocation, MouseEventArgs e )
        {
            if ( IsMoving() )
                EndMove( GetClickModifiedPoint( unscaledMouseLocation ) );
        }

        protected override void HandleMouseMove( PointF unscaledLocation, MouseEventArgs e )
        {
            // If a crop mark is moving, it means the user has pressed down a crop mark and is
            // now actively moving that crop mark to a new location.
            if ( IsMoving() )
            {
                PointF destinationCropPoint = GetClickModifiedPoint( unscaledLocation );
                // Each drag step is projected onto the current axis line so left/right marks only
                // slide horizontally and top/bottom only vertically.
                destinationCropPoint = GetCorrectedLocationForCropMark( _movingCropMark, destinationCropPoint );
                SetCropMarkPoint( _movingCropMark, destinationCropPoint );
                Invalidate();
                // While dragging, the cursor is left as set at hover time and no hit-test is done.
                return; // Optimization, guaranteed to be no crop handle
            }

            // Are we close to a crop handle?
            CropMark closestCropMark = FindCropMarkCloseTo( unscaledLocation );
            // Hit-testing uses the enlarged hit rectangles, so the resize cursor appears before
            // the pointer is over the drawn handle.
            Cursor = closestCropMark != CropMark.None ? GetResizeCursorForCropMark( closestCropMark ) : Cursors.Default;
        }

        /// <summary>
        /// Some crop marks, such as the left and right cropmarks, cannot go up or down, and some,
        /// such as the top and bottom cropmarks, cannot go left or right. The y-coordinate for the
        /// left/right cropmarks are therefore fixed, as well as the x coordinate for the top/bottom
        /// cropmarks. This method performs that correction.
        /// </summary>
        private PointF GetCorrectedLocationForCropMark( CropMark cropMark, PointF proposedLocation )
        {
            // Find the lines we'll have to adjust to
            PointF topCropMarkPoint = GetCropMarkPoint( CropMark.Top );
            PointF bottomCropMarkPoint = GetCropMarkPoint( CropMark.Bottom );

            PointF leftCropMarkPoint = GetCropMarkPoint( CropMark.Left );
            PointF rightCropMarkPoint = GetCropMarkPoint( CropMark.Right );

            // The axis lines are the midpoints between opposite marks; the proposed point keeps
            // only the coordinate that mark is allowed to move along.
            float yDest = topCropMarkPoint.Y + ( ( bottomCropMarkPoint.Y - topCropMarkPoint.Y ) / 2 );
            float xDest = leftCropMarkPoint.X + ( ( rightCropMarkPoint.X - leftCropMarkPoint.X ) / 2 );

            switch ( cropMark )
            {
                case CropMark.Left:
                    return new PointF( proposedLocation.X, yDest );
                case CropMark.Right:
                    return new PointF( proposedLocation.X, yDest );
                case CropMark.Top:
                    return new PointF( xDest, proposedLocation.Y );
                case CropMark.Bottom:
                    return new PointF( xDest, proposedLocation.Y );
                default:
                    return PointF.Empty;
            }
        }

        /// <summary>
        /// Draws the box that highlights what the image will look like after it's been cropped.
        /// </summary>
        private void DrawCropBox( Graphics g, RectangleF destinationBounds )
        {
            // First, find the points we'll use
            PointF topPoint = GetCropMarkPoint( CropMark.Top, destinationBounds );
            PointF bottomPoint = GetCropMarkPoint( CropMark.Bottom, destinationBounds );
            PointF leftPoint = GetCropMarkPoint( CropMark.Left, destinationBounds );
            PointF rightPoint = GetCropMarkPoint( CropMark.Right, destinationBounds );

            // The box is the rectangle inscribed by these points
            RectangleF cropBox = new RectangleF( leftPoint.X, topPoint.Y,
                                                    rightPoint.X - leftPoint.X,
                                                    bottomPoint.Y - topPoint.Y );

            // Create a clip so we don't fill in the background
            using ( GraphicsPath path = new GraphicsPath() )
            {
                path.AddRectangle( cropBox );
                // A new Region is infinite; excluding the crop box leaves everything outside it,
                // so only the area being cropped away is washed out.
                using ( Region region = new Region() )
                {
                    region.Exclude( path );
                    g.SetClip( region, CombineMode.Replace );

                    try
                    {
                        g.FillRectangle( translucentBrush, ClientRectangle );
                    }
                    finally
                    {
                        // The clip is reset in finally so later drawing, including the crop marks,
                        // is not restricted to the outside region.
                        g.ResetClip();
                    }
                }
            }

            // Now draw the line around the box
            Rectangle rect = Rectangle.Round( cropBox );
            g.DrawRectangle( Pens.Gray, rect );
            // The white outline is one pixel outside the gray one, keeping the border visible on
            // both dark and light images.
            rect.Inflate( 1, 1 );
            g.DrawRectangle( Pens.White, rect );
        }

        /// <summary>
        /// Sets the location of the specified crop mark on this control and redraws it. Like GetCropMarkPoint,
        /// all coordinates are in image coordinates and will be converted to control coordinates
        /// before displaying.
        /// </summary>
        private void SetCropMarkPoint( CropMark cropMarkBeingMoved, PointF newPoint )
        {
            // Limit the new point to the bounds of the image
            SetCropMarkPointNoAdjustment( cropMarkBeingMoved, newPoint );

            // Moving the top or bottom crop mark shifts the axis of the left/right crop marks, and
            // moving the left or right crop mark shifts the axis of the top/bottom crop marks.
            if ( cropMarkBeingMoved == CropMark.Top || cropMarkBeingMoved == CropMark.Bottom )
                CorrectLeftRightCropMarks();
            else if ( cropMarkBeingMoved == CropMark.Left || cropMarkBeingMoved == CropMark.Right )
                CorrectTopBottomCropMarks();

            Invalidate();
        }

        private void ResetMovedCropMarkPoint()
        {
            cropMarks[ (int)_movingCropMark] = _movingCropMarkStartOffset;
        }

        private void SetCropMarkPointNoAdjustment( CropMark cropMarkBeingMoved, PointF newPoint )
        {
            // Uses _image directly, so this requires an image to be set; coordinates are image
            // pixels, not control pixels.
            if ( newPoint.X > _image.Width )
                newPoint.X = _image.Width;
            if ( newPoint.X < 0 )
                newPoint.X = 0;
            if ( newPoint.Y > _image.Height )
                newPoint.Y = _image.Height;
            if ( newPoint.Y < 0 )
                newPoint.Y = 0;
            cropMarks[ (int)cropMarkBeingMoved] = CreateOffsetFactor( newPoint );
        }

        private static Cursor GetResizeCursorForCropMark( CropMark cropMark )
        {
            if ( cropMark == CropMark.Left || cropMark == CropMark.Right )
                return Cursors.SizeWE;
            if ( cropMark == CropMark.Top || cropMark == CropMark.Bottom )
                return Cursors.SizeNS;
            return Cursors.Default;
        }

        private bool IsMoving()
        {
            return !( _movingCropMark == CropMark.None );
        }

        /// <summary>
        /// Because of the way the panel is drawn, the left and right cropmarks cannot move vertically; only
        /// horizontally. This function adjusts the y-value for the left and right cropmarks to make sure
        /// they're on the correct axis line (which is the average of the top and bottom cropmark y values).
        /// </summary>
        private void CorrectLeftRightCropMarks()
        {
            PointF topCropMarkPoint = GetCropMarkPoint( CropMark.Top );
            PointF bottomCropMarkPoint = GetCropMarkPoint( CropMark.Bottom );

            PointF leftCropMarkPoint = GetCropMarkPoint( CropMark.Left );
            PointF rightCropMarkPoint = GetCropMarkPoint( CropMark.Right );

            float correctY = topCropMarkPoint.Y + ( ( bottomCropMarkPoint.Y - topCropMarkPoint.Y ) / 2 );
            SetCropMarkPointNoAdjustment( CropMark.Left, new PointF( leftCropMarkPoint.X, correctY ) );
            SetCropMarkPointNoAdjustment( CropMark.Right, new PointF( rightCropMarkPoint.X, correctY ) );
        }

        /// <summary>
        /// Because of the way the panel is drawn, the top and bottom cropmarks canonly move vertically. This
        /// function adjusts their x values to make sure they're along the correct crop line
        /// (which is the average of the left and right cropmark x values).
        /// </summary>
        private void CorrectTopBottomCropMarks()
        {
            PointF topCropMarkPoint = GetCropMarkPoint( CropMark.Top );
            PointF bottomCropMarkPoint = GetCropMarkPoint( CropMark.Bottom );

            PointF leftCropMarkPoint = GetCropMarkPoint( CropMark.Left );
            PointF rightCropMarkPoint = GetCropMarkPoint( CropMark.Right );

            float correctX = leftCropMarkPoint.X + ( ( rightCropMarkPoint.X - leftCropMarkPoint.X ) / 2 );
            SetCropMarkPointNoAdjustment( CropMark.Top, new PointF( correctX, topCropMarkPoint.Y ) );
            SetCropMarkPointNoAdjustment( CropMark.Bottom, new PointF( correctX, bottomCropMarkPoint.Y ) );
        }

        /// <summary>
        /// Finds the crop mark that is closest to the specified point in this control's image space.
        /// Only when the point is over a CropMark hit-rectangle will this function return a valid crop mark.
        /// </summary>
        /// <param name="point">The point to hit-test.</param>
        private CropMark FindCropMarkCloseTo( PointF point )
        {
            // Find the crop rectangles
            RectangleF leftRect = GetHitRectangle( CropMark.Left, true );
            RectangleF rightRect = GetHitRectangle( CropMark.Right, true );
            RectangleF topRect = GetHitRectangle( CropMark.Top, true );
            RectangleF bottomRect = GetHitRectangle( CropMark.Bottom, true );

            // Finally, return a crop mark based on if the mouse is within any of these rectangles
            if ( leftRect.Contains( point ) )
                return CropMark.Left;
            if ( rightRect.Contains( point ) )
                return CropMark.Right;
            if ( topRect.Contains( point ) )
                return CropMark.Top;
            if ( bottomRect.Contains( point ) )
                return CropMark.Bottom;
            return CropMark.None;
        }

        #region Properties

        public PointF LevelCenter
        {
            get { return levelCenter; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Occurs when the picure crop marks are changed.
        /// </summary>
        public event EventHandler OnCropChanged;

        #endregion

        public override void SetImage( Image imageToSet, float skewFactor, bool skipImageManipulation )
        {
            // A null image is ignored so the previous image and crop marks stay as they were.
            if ( imageToSet == null )
                return;
            base.SetImage( imageToSet, skewFactor, skipImageManipulation );

            // Marks are reset before detection so that if detection finds nothing, the crop covers
            // the whole image.
            ResetCropMarks();
            // Detection can be switched off in user configuration, leaving the crop at the full
            // image.
            if ( !UserConfiguration.GetSingleton().DisableOpenCv )
                FindLevelAndCropUnit();

            Invalidate();
        }

        /// <summary>
        /// Attempts to find the unit and fullest extent of the BrinoTra fisheye image that is
        /// currently in this control using OpenCV level detection and color analysis.
        /// </summary>
        private void FindLevelAndCropUnit()
        {
            // get source image
            using ( Bitmap sourceImage = new Bitmap( _image.Width, _image.Height, PixelFormat.Format24bppRgb ) )
            {
                using ( Graphics g = Graphics.FromImage( sourceImage ) )
                {
                    Rectangle fullRect = new Rectangle( 0, 0, _image.Width, _image.Height );
                    g.DrawImage( _image, fullRect, fullRect, GraphicsUnit.Pixel );
                }

                using ( IplImage img = BitmapConverter.ToIplImage( sourceImage ) )
                {
                    List<CvRect> levelRectangles = HaarDetect.LevelDetect( img );

                    // The first candidate whose detected extent passes the size checks sets the
                    // crop, and the method returns; later candidates are ignored.
                    foreach ( CvRect rect in levelRectangles )
                    {
                        CvPoint center = new CvPoint( rect.X + rect.Width / 2, rect.Y + rect.Height / 2 );

                        // The centre is computed before the size check, but it is only used after
                        // the check passes.
                        if ( rect.Width <= 0 || rect.Height <= 0 )
                        {
                            continue;
                        }

                        const float pixelRatioMeters = 0.051f;
                        // Average side of the detected marker divided by 0.051, i.e. about 19.6
                        // times that side; a 20x20 marker gives a 392-pixel search band.
                        int sidelength = (int)( ( rect.Width + rect.Height ) / 2.0f / pixelRatioMeters );
                        // The horizontal band starts three quarters of a marker height above the
                        // centre and is 1.25 marker heights tall; a 20-high marker centred at
                        // Y=300 gives Y 285 to 310.
                        int yOffset = center.Y - 3 * ( rect.Height / 4 );
                        int height = rect.Height + rect.Height / 4;

                        CvRect horizontalRect = new CvRect( center.X - sidelength / 2, yOffset, sidelength, height );

                        // crop image to horizontal band
                        if ( horizontalRect.X < 0 ) horizontalRect.X = 0;
                        if ( horizontalRect.Right >= img.Width ) horizontalRect.Right = ( img.Width - 1 );
                        if ( horizontalRect.Y < 0 ) horizontalRect.Y = 0;
                        if ( horizontalRect.Bottom >= img.Height ) horizontalRect.Bottom = ( img.Height - 1 );
                        CvRect horizontalFisheyeEdges;
                        using ( IplImage croppedHorizontalImage = ImageSlice( img, horizontalRect ) )
                        {
                            // find edges of that band using color info
                            horizontalFisheyeEdges = FindUnitEdges( croppedHorizontalImage );
                            // Edges come back relative to the slice, so the band's left offset
                            // converts them to full-image X.
                            horizontalFisheyeEdges.Left += horizontalRect.Left;
                        }

                        // Reuses yOffset for an X offset: the vertical band starts three quarters
                        // of a marker width left of centre.
                        yOffset = center.X - 3 * ( rect.Width / 4 );
                        int width = rect.Width + rect.Width / 4;
                        CvRect verticalRect = new CvRect( yOffset, center.Y - sidelength / 2, width, sidelength );
                        if ( verticalRect.X < 0 ) verticalRect.X = 0;
                        if ( verticalRect.Right >= img.Width ) verticalRect.Right = ( img.Width - 1 );
                        if ( verticalRect.Y < 0 ) verticalRect.Y = 0;
                        if ( verticalRect.Bottom >= img.Height ) verticalRect.Bottom = ( img.Height - 1 );
                        CvRect verticalFisheyeEdges;
                        using ( IplImage croppedVerticalImage = ImageSlice( img, verticalRect ) )
                        {
                            // find edges of that band using color info
                            verticalFisheyeEdges = FindUnitEdges( croppedVerticalImage );
                            verticalFisheyeEdges.Top += verticalRect.Top;
                        }

                        // Horizontal extent comes from the horizontal band and vertical extent
                        // from the vertical band.
                        CvRect rawFisheyeEdges = new CvRect( horizontalFisheyeEdges.Left, verticalFisheyeEdges.Top,
                                                        horizontalFisheyeEdges.Width, verticalFisheyeEdges.Height );
                        if ( rawFisheyeEdges.Width > 0 && rawFisheyeEdges.Height > 0 ) // also check image area ratio...
                            if ( rawFisheyeEdges.Width > 13 * rect.Width &&
                                 rawFisheyeEdges.Height > 13 * rect.Height )
                            {
                                // draw these nice grabby bits now!
                                img.SetROI( rawFisheyeEdges );

                                // The other coordinate is 0 here; the correction calls below move
                                // the marks onto the true midlines.
                                SetCropMarkPoint( CropMark.Left, new PointF( rawFisheyeEdges.Left, 0 ) );
                                SetCropMarkPoint( CropMark.Right, new PointF( rawFisheyeEdges.Right, 0 ) );
                                SetCropMarkPoint( CropMark.Top, new PointF( 0, rawFisheyeEdges.Top ) );
                                SetCropMarkPoint( CropMark.Bottom, new PointF( 0, rawFisheyeEdges.Bottom ) );

                                CorrectLeftRightCropMarks();
                                CorrectTopBottomCropMarks();

                                // Only set when a crop was accepted, so LevelCenter stays at its
                                // previous value when detection fails.
                                levelCenter = new PointF( center.X, center.Y );

                                // The result is not checked, so a cancel from the handler does not
                                // undo automatic placement.
                                DoOnCropMarkChanged();

                                Invalidate();
                                return;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Does some outlier removal for the histogram and parses through each row and column to determine
        /// the number of consecutive color pixels per row/column.
        /// </summary>
        /// <param name="img">Source image containing fisheye edges</param>
        /// <returns>A rectangle listing the fisheye edges for the existing image</returns>
        private static CvRect FindUnitEdges( IplImage img )
        {
            List<ImageSliceStats> imageStats = new List<ImageSliceStats>();

            // Extract the blue mask found on the BrinoTra as a binary image with the fisheye level in white
            using ( IplImage colorMask = ExtractBlueColorMask( img ) )
            {
                using ( IplImage imgGray = new IplImage( img.Width, img.Height, BitDepth.U8, 1 ) )
                {
                    Cv.CvtColor( img, imgGray, ColorConversion.BgrToGray );

                    // Itterate through each row or column, find average color per row, so we know where
                    // the consistent colors lie... Use StdDev to help differentiate between
                    // light and dark, see which lies outside normal range.
                    int length;
                    int width;
                    bool colors;

                    // Slices are taken along the band's long side: each index i is one row of a
                    // tall band or one column of a wide band, and width is the count of pixels
                    // across it.
                    if ( imgGray.Height > imgGray.Width )
                    {
                        // Itterate through Width's
                        length = imgGray.Height;
                        width = imgGray.Width;
                        colors = false;
                    }
                    else
                    {
                        // Itterate through Height's
                        length = imgGray.Width;
                        width = imgGray.Height;
                        colors = true;
                    }

                    // Analyzes the spectrum colors and finds the following information:
                    // the mean color value per row, the standard deviation (are there a
                    // lot of other colors mixed in, too?, the delta between the current pixel color, and the next
                    // pixel color, the longest number of consecutive pixels color currently being analyzed,
                    // and whether the spectrum color is the full width/height of the image in that row/col
                    // being examined
                    for ( int i = 0; i < length; i++ )
                    {
                        int totalSum = 0;
                        int[] values = new int[width];

                        for ( int j = 0; j < width; j++ )
                        {
                            double sample;
                            CvScalar s;

                            // Get2D takes row then column, so the two branches read a column or a
                            // row of the band.
                            if ( colors )
                            {
                                s = Cv.Get2D( imgGray, j, i );
                            }
                            else
                            {
                                s = Cv.Get2D( imgGray, i, j );
                            }

                            sample = s.Val0;

                            int colorIntensity = (int)Math.Round( sample );
                            values[j] = colorIntensity;
                            totalSum += colorIntensity;
                        }

                        // Integer mean and standard deviation; intensities are 0..255 so the sum
                        // cannot overflow for realistic band widths.
                        int mean = totalSum / width;
                        int stdDevSum = 0;

                        for ( int k = 0; k < width; k++ )
                        {
                            int colorDiff = ( values[k] - mean ) * ( values[k] - mean );
                            stdDevSum += colorDiff;
                        }

                        int stdDev = (int)Math.Sqrt( (float)stdDevSum / (float)width );

                        // Analyze color runs
                        int colorRunSize;
                        // A run found on an earlier slice is counted down instead of rescanned, so
                        // FindMaxColorRun is only called where the previous run ran out.
                        if ( i > 0 )
                        {
                            int previousColorRun = imageStats[i - 1].ColorRunLeft;
                            if ( previousColorRun > 0 )
                            {
                                colorRunSize = previousColorRun - 1;
                            }
                            else
                            {
                                colorRunSize = FindMaxColorRun( colorMask, i );
                            }
                        }
                        else
                        {
                            colorRunSize = FindMaxColorRun( colorMask, i );
                        }

                        // Check if each spectrum ring is a full image width, is it an artifact? Is part of the edge?
                        bool isColorFullWidth = IsColorFullWidth( colorMask, i );

                        ImageSliceStats stats = new ImageSliceStats
                        {
                            Mean = mean,
                            StandardDev = stdDev,
                            DeltaAbs = 0,
                            ColorRunLeft = colorRunSize,
                            IsColorFullWidth = isColorFullWidth
                        };

                        imageStats.Add( stats );
                    }

                    // After we have each rows average colors, their StdDevs, their differences,
                    // their consecutive streak of colors, and whether they're full img width or not,
                    // we can find the boundary edges
                    for ( int i = 0; i < length; i++ )
                    {
                        // The last slice keeps DeltaAbs 0, since it has no following slice.
                        if ( i <= length - 2 )
                        {
                            imageStats[i].DeltaAbs = Math.Abs( imageStats[i].Mean - imageStats[i + 1].Mean );
                        }
                    }

                    // Walking backwards makes ColorRunLeft count the slices remaining in the run,
                    // and fills single-slice gaps whose neighbours are both inside a run; indexes
                    // 0 and the last are not updated.
                    for ( int i = imageStats.Count - 2; i > 0; i-- )
                    {
                        if ( imageStats[i].ColorRunLeft != 0 )
                        {
                            imageStats[i].ColorRunLeft = imageStats[i + 1].ColorRunLeft + 1;
                        }
                        else if ( imageStats[i + 1].ColorRunLeft != 0 &&
                                  imageStats[i - 1].ColorRunLeft != 0 )
                        {
                            imageStats[i].ColorRunLeft = imageStats[i + 1].ColorRunLeft + 1;
                        }
                    }

                    // With 1000 slices the high threshold is 20 and the low one (rowData.Count /
                    // 60) is 16; with fewer than 50 slices the high threshold is 0 and every run
                    // passes.
                    int colorRunThresholdHigh = ColorRunThresholdHigh( imageStats );

                    // Find the lines of color that are the same
                    for ( int i = 0; i < imageStats.Count; i++ )
                    {
                        int imageColorRunValue = imageStats[i].ColorRunLeft;
                        if ( imageColorRunValue > 0 )
                        {
                            if ( imageColorRunValue < colorRunThresholdHigh )
                            {
                                // Clear the color, so we only look at edges...
                                for ( int j = i; j < i + imageColorRunValue; j++ )
                                {
                                    imageStats[j].ColorRunLeft = 0;
                                }
                            }
                            else
                            {
                                // Get the info on major edges from this line of pixels...
                                Queue<int> tempEdgeQueue = new Queue<int>();
                                int tempEdgeMax = imageStats[i].DeltaAbs >= DeltaThreshold ? imageStats[i].DeltaAbs : 0;
                                int tempEdgeSizeStart = imageStats[i].ColorRunLeft;

                                imageStats[i].ColorRunStartIndex = i;
                                imageStats[i].ColorRunSize = tempEdgeSizeStart;
                                if ( imageStats[i].ColorRunLeft == 1 )
                                {
                                    // If the color run is only 1 in length, there's one tricky bit:
                                    // color run on the next row is the size of the edge cause the algorithm failed to know it was an edge!
                                    if ( i + 1 < imageStats.Count )
                                        imageStats[i + 1].ColorRunSize = tempEdgeSizeStart;
                                }

                                // Within a long run, each point where DeltaAbs peaks at or above
                                // DeltaThreshold and then falls is queued as an edge index.
                                for ( int j = i + 1; j < i + imageColorRunValue; j++ )
                                {
                                    imageStats[j].ColorRunSize = tempEdgeSizeStart;
                                    imageStats[j].ColorRunStartIndex = i;
                                    if ( tempEdgeMax >= DeltaThreshold || imageStats[j].DeltaAbs >= DeltaThreshold )
                                    {
                                        if ( imageStats[j].DeltaAbs > tempEdgeMax )
                                        {
                                            tempEdgeMax = imageStats[j].DeltaAbs;
                                            // i.e. newMax >= DeltaThreshold, & & newMax > oldMax
                                        }
                                        else if ( tempEdgeMax > imageStats[i].DeltaAbs )
                                        {
                                            // i.e. prevMax >= DeltaThreshold, & & prevMax > oldMax
                                            tempEdgeQueue.Enqueue( j - 1 );
                                            tempEdgeMax = 0;
                                        }
                                    }
                                }

                                // Store all the temporary results if the length of the color run would be on reason...
                                int startIndex = i;
                                int currIndex = 0;
                                // Every slice from the run start up to each queued edge records
                                // that edge as its next edge and the previous queued one as its
                                // prev edge.
                                while ( tempEdgeQueue.Count > 0 )
                                {
                                    int tempCurrIndex = currIndex;
                                    currIndex = tempEdgeQueue.Dequeue();

                                    for ( ; startIndex <= currIndex; startIndex++ )
                                    {
                                        imageStats[startIndex].ColorNextEdgeIndex = currIndex;
                                        imageStats[startIndex].ColorPrevEdgeIndex = tempCurrIndex;
                                    }
                                }
                            }

                            // Skip past the color run (the loop adds the final step)
                            i += imageColorRunValue;
                        }
                    }

                    return FindSteepEdges( img, imageStats );
                }
            }
        }

        /// <summary>
        /// Finds the max number of consecutive pixels of color that are found in the colorBitImage and returns it.
        /// </summary>
        private static int FindMaxColorRun( IplImage colorBitImage, int longIdx )
        {
            // For a tall band the run is counted down the first and last columns from longIdx; for
            // a wide band along the first and last rows; the longer of the two is returned.
            if ( colorBitImage.Width < colorBitImage.Height )
            {
                // Get vertical consecutive pixels
                int topPixelsLength = 0;
                int bottomPixelsLength = 0;
                int shortIndex = 0;

                for ( int i = longIdx; i < colorBitImage.Height; i++ )
                {
                    CvColor color = (CvColor)colorBitImage[i, shortIndex];
                    // The mask is black or white, so the blue channel alone tells them apart.
                    if ( color.B == 0 ) break;
                    topPixelsLength++;
                }

                shortIndex = colorBitImage.Width - 1;

                for ( int i = longIdx; i < colorBitImage.Height; i++ )
                {
                    CvColor color = (CvColor)colorBitImage[i, shortIndex];
                    if ( color.B == 0 ) break;
                    bottomPixelsLength++;
                }

                return ( topPixelsLength > bottomPixelsLength ) ? topPixelsLength : bottomPixelsLength;
            }

            // Get horizontal consecutive pixels
            int leftPixelsLength = 0;
            int rightPixelsLength = 0;
            int longIndex = 0;

            for ( int i = longIdx; i < colorBitImage.Width; i++ )
            {
                CvColor color = (CvColor)colorBitImage[longIndex, i];
                if ( color.B == 0 ) break;
                leftPixelsLength++;
            }

            longIndex = colorBitImage.Height - 1;

            for ( int i = longIdx; i < colorBitImage.Width; i++ )
            {
                CvColor color = (CvColor)colorBitImage[longIndex, i];
                if ( color.B == 0 ) break;
                rightPixelsLength++;
            }

            return ( leftPixelsLength > rightPixelsLength ) ? leftPixelsLength : rightPixelsLength;
        }

        /// <summary>
        /// Determines whether the line of pixels being examined span the full width/height
        /// of the image being examined.
        /// </summary>
        private static bool IsColorFullWidth( IplImage colorBitImage, int longIdx )
        {
            // Every pixel of the slice at longIdx (a column of a wide band, a row of a tall one)
            // must be white; a single black pixel gives false.
            if ( colorBitImage.Width >= colorBitImage.Height )
            {
                for ( int i = 0; i < colorBitImage.Height; i++ )
                {
                    CvColor color = (CvColor)colorBitImage[i, longIdx];
                    if ( color.B == 0 ) return false;
                }
            }
            else
            {
                for ( int i = 0; i < colorBitImage.Width; i++ )
                {
                    CvColor color = (CvColor)colorBitImage[longIdx, i];
                    if ( color.B == 0 ) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Extracts the hue, saturation, and value of a raw fisheye image into an image containing all of the edges.
        /// </summary>
        private static IplImage ExtractBlueColorMask( IplImage img )
        {
            // When changing any of the following four variables ensure that the
            // algorithm still works on fisheye images without a spectrum color
            // (circles and spheres look alike!)

            // Hue filter: find the blue rings
            int minHue = 160;
            int maxHue = 225;

            // The blue rings are on the image that are only a function of the
            // BrinoTra's camera so saturation is consistent across
            // different fisheye images
            float minSaturation = 0.15f;
            float maxSaturation = 1.0f;

            // The value of the pixel is based upon it's recorded intensity. Adding
            // a lower bound to 0.3 removes all black and dark blue pixels, and
            // the outlining edges that separate the fisheye image from its surroundings.
            float minValue = 0.3f;
            float maxValue = 1.0f;

            return ExtractHSVFromImage( img, minHue, maxHue, minSaturation, maxSaturation, minValue, maxValue );
        }

        /// <summary>
        /// Extracts from an image only the pixels that lie within a specified bandwidth.
        /// </summary>
        private static IplImage ExtractHSVFromImage( IplImage image, int minH, int maxH, float minS, float maxS, float minV, float maxV )
        {
            int height = image.Height;
            int width = image.Width;

            // ColorConvert.RGBtoHSV is fed from a BGR-ordered CvColor, so the input must be the
            // 3-channel 8-bit image built in FindLevelAndCropUnit.
            if ( image.NChannels != 3 || image.Depth != BitDepth.U8 )
                throw new Exception( "Unexpected Image" );

            // The mask keeps three channels so it can be written and read as CvColor; the caller
            // owns and disposes it.
            IplImage colorBitImage = new IplImage( image.Size, image.Depth, image.NChannels );
            CvColor WHITE = new CvColor( 255, 255, 255 );
            CvColor BLACK = new CvColor( 0, 0, 0 );

            // for each pixel calculate the hue, if it is in range then make it white, else make it black
            for ( int y = 0; y < height; y++ )
            {
                for ( int x = 0; x < width; x++ )
                {
                    CvColor c = (CvColor)image[y, x];
                    float h;
                    float s;
                    float v;
                    ColorConvert.RGBtoHSV( c.R, c.G, c.B, out h, out s, out v );
                    CvColor newColor = BLACK;

                    if ( InHueRange( h, minH, maxH ) && s >= minS && s <= maxS && v >= minV && v <= maxV )
                    {
                        newColor = WHITE;
                    }

                    colorBitImage[y, x] = (CvScalar)newColor;
                }
            }
            return colorBitImage;
        }

        /// <summary>
        /// Returns true if a hue is within the specified range, even if it's upside-down h
        /// </summary>
        private static bool InHueRange( float h, int minH, int maxH )
        {
            if ( minH <= maxH )
            {
                if ( h >= minH && h <= maxH )
                    return true;
            }
            else
            {
                // This branch is for a range that wraps past 360; with the blue range used here
                // minH is less than maxH, so the first branch applies.
                if ( ( h >= maxH && h <= 360 ) || ( h <= minH && h >= 0 ) )
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the most intense black to color deltas in the spectrum (aka where the edges are) within img
        /// It returns a rectangle holding the edges found, in pixels
        /// </summary>
        private static CvRect FindSteepEdges( IplImage img, List<ImageSliceStats> rowData )
        {
            int length;
            bool vertical;

            if ( img.Width > img.Height )
            {
                length = img.Width;
                vertical = false;
            }
            else
            {
                length = img.Height;
                vertical = true;
            }

            CvRect retVal = new CvRect();

            // The first slice from the start that qualifies as a ring edge sets Left or Top one
            // slice before it; if none does, that side stays 0.
            for ( int i = 0; i < length; i++ )
            {
                if ( SelectRingEdge( i, rowData, true ) )
                {
                    if ( vertical )
                    {
                        // It's vertical!
                        retVal.Top = ( i - 1 );
                        break;
                    }
                    retVal.Left = ( i - 1 );
                    break;
                }
            }

            int endOffset = 1;

            // Scanning from the end, the far edge is set one slice after the match, or two once
            // the scan has passed the last two slices.
            for ( int i = length - 1; i >= 0; i-- )
            {
                if ( SelectRingEdge( i, rowData, false ) )
                {
                    if ( vertical )
                    {
                        // It's vertical!
                        retVal.Bottom = ( i + endOffset );
                        break;
                    }
                    retVal.Right = ( i + endOffset );
                    break;
                }

                if ( i == ( length - 3 ) ) // Offset is 1 or 2 to account for odd image sizes...
                {
                    endOffset = 2;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns true if the indexed position is deemed to be at an edge of the rings.
        /// </summary>
        private static bool SelectRingEdge( int longIdx, List<ImageSliceStats> rowData, bool increasing )
        {
            // The thresholds are recomputed on every call, once per slice in FindSteepEdges.
            int colorRunHighThreshold = ColorRunThresholdHigh( rowData );
            int colorRunLowThreshold = ColorRunThresholdLow( rowData );
            int startIdx;
            int idx;
            int nextIdx;

            if ( increasing )
            {
                startIdx = longIdx;
                idx = longIdx;
                nextIdx = idx + 1;
                if ( nextIdx == rowData.Count ) nextIdx--; // make 0 offset

            }
            else
            {
                // Going backwards, the run is checked one high-threshold length before the index,
                // clamped to 0.
                startIdx = longIdx - colorRunHighThreshold - 1;
                if ( startIdx < 0 ) startIdx = 0;

                idx = longIdx - 1;
                if ( idx < 0 ) idx = 0;

                nextIdx = idx - 1;
                if ( nextIdx < 0 ) nextIdx++;
            }

            // If there are any consecutive colors in the noise threshold, just check if they have the longest
            // consecutive run. Assume it's an edge otherwise.
            if ( rowData[longIdx].StandardDev < MaxStdDev ) // no noise, or less noise
            {
                if ( longIdx == 0 || longIdx == rowData.Count - 1 )
                {
                    if ( rowData[startIdx].ColorRunLeft >= colorRunHighThreshold )
                    {
                        return true;
                    }
                }
            }

            // the actual line of consecutive colors of spectrum, just outside our rings...
            if ( rowData[idx].DeltaAbs >= DeltaThreshold && rowData[longIdx].StandardDev < MaxStdDev &&
                 rowData[startIdx].ColorRunLeft >= colorRunHighThreshold && rowData[longIdx].IsColorFullWidth )
            {
                // A strong delta only counts as the edge when it is larger than the next slice's,
                // so it picks the peak of a rising change.
                if ( rowData[idx].DeltaAbs <= rowData[nextIdx].DeltaAbs )
                {
                    return false;
                }
                return true;
            }

            // now it pretty much tries to figure out if "we missed something"
            if ( rowData[idx].DeltaAbs < DeltaThreshold && rowData[startIdx].ColorRunLeft >= colorRunLowThreshold )
            {
                if ( !EdgeStartInRange( longIdx, rowData, colorRunLowThreshold, increasing ) )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when an edge of spectrum colors is made up of more than a few unique boundaries.
        /// </summary>
        private static bool EdgeStartInRange( int startIdx, List<ImageSliceStats> rowData, int minRun, bool increasing )
        {
            if ( increasing )
            {
                int nextEdgeIdx = rowData[startIdx].ColorNextEdgeIndex;
                if ( nextEdgeIdx > 0 && nextEdgeIdx > startIdx && rowData[nextEdgeIdx].ColorRunLeft >= minRun &&
                     rowData[nextEdgeIdx].StandardDev < MaxStdDev )
                {
                    return true;
                }
            }
            else
            {
                int prevEdgeIdx = rowData[startIdx].ColorPrevEdgeIndex;
                // ColorRunSize minus ColorRunLeft plus 1 is the number of slices already covered
                // by the run at the prev edge, so it must reach minRun.
                if ( prevEdgeIdx > 0 && prevEdgeIdx < startIdx &&
                     ( rowData[prevEdgeIdx].ColorRunSize - rowData[prevEdgeIdx].ColorRunLeft + 1 ) >= minRun &&
                     rowData[prevEdgeIdx].StandardDev < MaxStdDev )
                {
                    return true;
                }
            }

            return false;
        }

        private static int ColorRunThresholdHigh( List<ImageSliceStats> rowData )
        { return rowData.Count / 50; }
        private static int ColorRunThresholdLow( List<ImageSliceStats> rowData )
        { return rowData.Count / 60; }

        /// <summary>
        /// Extracts a region of interest (ROI) from the image passed in. Returns the region as an image.
        /// </summary>
        private static IplImage ImageSlice( IplImage img, CvRect sliceRect )
        {
            // The ROI must lie within img; callers clip the rectangle first. The ROI is reset
            // after the copy so later slices start from the full image.
            Cv.SetImageROI( img, sliceRect );
            // The new image has the slice's size, depth and channels, and the caller owns and
            // disposes it.
            IplImage retImage = Cv.CreateImage( sliceRect.Size, img.Depth, img.NChannels );
            Cv.Copy( img, retImage );
            Cv.ResetImageROI( img );
            return retImage;
        }

        /// <summary>
        /// Sets the crop marks to their default locations and redraws the panel.
        /// </summary>
        public void ResetCropMarks()
        {
            if ( Image != null )
            {
                // Default crop marks to the corners of the image
                leftCropMark = CreateOffsetFactor( new PointF( 0, Image.Height / 2f ) );
                topCropMark = CreateOffsetFactor( new PointF( Image.Width / 2f, 0 ) );
                rightCropMark = CreateOffsetFactor( new PointF( Image.Width, Image.Height / 2f ) );
                bottomCropMark = CreateOffsetFactor( new PointF( Image.Width / 2f, Image.Height ) );

                // Insertion order here defines the index mapping used by GetCropMark, StartMove
                // and SetCropMarkPointNoAdjustment; reordering these Adds would make every mark
                // read and write the wrong handle.
                cropMarks.Clear();
                cropMarks.Add( topCropMark );
                cropMarks.Add( rightCropMark );
                cropMarks.Add( bottomCropMark );
                cropMarks.Add( leftCropMark );

                Invalidate();
            }
        }

        #region BasePathfinderControl Overrides

        protected override void HandleKeyMove( int xChange, int yChange )
        {
            // The handler is raised before the move so it can cancel it.
            if ( DoOnCropMarkChanged().Cancel == false )
            {
                // The nudge is applied in control pixels, so one key step moves the mark by one
                // screen pixel, which may be several image pixels when the image is scaled down.
                PointF currentLocation = GetCropMarkPoint( selectedCropMark, Bounds );
                // Any direction is applied, then GetCorrectedLocationForCropMark drops the
                // component along the locked axis, so up/down does nothing on the left mark.
                currentLocation.X += xChange;
                currentLocation.Y += yChange;
                // Converted back to image coordinates before correction and clamping, since crop
                // marks are stored in image space.
                currentLocation = CroppedBoundsPointToImagePoint( currentLocation, Bounds );
                currentLocation = GetCorrectedLocationForCropMark( selectedCropMark, currentLocation );
                SetCropMarkPoint( selectedCropMark, currentLocation );
            }
        }

        protected override void HandleTab( bool forwards )
        {
            // Tab steps through Top, Right, Bottom, Left by enum value; stepping below 0 wraps to
            // Left (3) and past 3 wraps to Top (0), so None is never selected.
            int index = (int)selectedCropMark;
            index += forwards ? 1 : -1;
            if ( index < 0 )
                index = 3;
            if ( index > 3 )
                index = 0;
            selectedCropMark = (CropMark)index;
            Invalidate();
        }

        #endregion

        #region Windows Forms Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        private void InitializeComponent()
        {
            this.components = new Container();
        }

        #endregion
    }
}
