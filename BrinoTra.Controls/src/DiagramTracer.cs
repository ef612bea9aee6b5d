/*
 * Implements a WinForms control for tracing an ordered list of obstruction data points over a
 * reference image, and for drawing closed deciduous areas through a helper object. Mouse-down
 * picks a nearby point and starts a drag. Mouse-move drags that point live or picks a cursor.
 * Mouse-up either drops the dragged point or, on a plain click, appends, inserts or deletes a
 * point, depending on the button, DataPointMode and the Ctrl key. While the helper's InputFocus
 * flag is set, clicks and keys work on its input area and closed areas instead of the obstruction
 * list. GetReferenceImageData renders the same trace into a composite image through a hidden
 * temporary instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Microsoft.VisualBasic.Devices;
using BrinoTra.Controls.Resources;
using BrinoTra.Types;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Serialization;
using Region = System.Drawing.Region;

namespace BrinoTra.Controls
{
    /// <summary>
    /// Implements IDeciduousAreasHost through explicit members near the end of the class, so the
    /// deciduous-area helper converts and draws points with the same scaling, marker size and
    /// selection test as this control.
    /// </summary>
    public class DiagramTracer : BaseTracerControl, IDeciduousAreasHost
    {
        private const int DefaultTraceWidth = 2;
        private const int DefaultDataPointLength = 7;
        private const int DefaultDataPointWidth = 2;
        /// <summary>
        /// Alpha out of 255 for the trace and data-point colors; the region, angle-label and
        /// selection colors use the lower value below.
        /// </summary>
        private const int DefaultOpacity = 180;
        private const int DefaultRegionOpacity = 130;
        /// <summary>
        /// A tension of zero makes GDI+ curve drawing join the points with straight segments, both
        /// for the painted trace and for the hit-test paths in DeciduousRegionHit.
        /// </summary>
        private const float LineTension = 0.0f;
        private DataPointMode _dataPointMode;
        private IContainer components;

        private bool _drawCurve = true;
        // ReSharper disable once ConvertToConstant.Local (the designer may overwrite it, so we don't want to make this permanently read-only via "initial clue".)
        private bool _drawRegion = true;

        /// <summary>
        /// Reads the live Ctrl key state at event time, so Ctrl-click inserting and the Ctrl cursor
        /// don't need their own key tracking.
        /// </summary>
        private readonly Keyboard _keyboard = new Keyboard();
        private Color _traceColor = Color.FromArgb(DefaultOpacity, Color.Yellow);
        private Color _dataPointColor = Color.FromArgb(DefaultOpacity, Color.Red);
        private readonly Brush _regionBrush = new SolidBrush(Color.FromArgb(DefaultRegionOpacity, Color.White));
        private readonly Brush _angleBrush = new SolidBrush(Color.FromArgb(DefaultRegionOpacity, Color.Black));
        /// <summary>
        /// Built in InitializeData and rebuilt, with the old pen disposed, by the TraceColor and
        /// TraceWidth setters.
        /// </summary>
        private Pen _tracePen;
        private Pen _dataPointPen;
        private readonly Pen _selectedPen = new Pen(Color.FromArgb(DefaultRegionOpacity, Color.White), 4);
        /// <summary>
        /// Cursor that was showing before Ctrl switched it to UpArrow; restored and set back to
        /// null when Ctrl is released.
        /// </summary>
        private Cursor savedControlCursor;
        /// <summary>
        /// Stored on every mouse move, because HandleKeyControl gets no mouse arguments but must
        /// know whether the pointer is inside a rectilinear image.
        /// </summary>
        private PointF lastUnscaledMouseLocation;
        /// <summary>
        /// Index of the point being dragged, or -1 when no drag is active; GetCurrentDataPoint
        /// resolves it against the deciduous input area or the obstruction list, depending on
        /// InputFocus.
        /// </summary>
        private int _movingPointIndex = -1;
        private int _traceWidth = DefaultTraceWidth;
        private int _dataPointLength = DefaultDataPointLength;

        public DiagramTracer()
        {
            // The helper keeps this host and calls back through the IDeciduousAreasHost members
            // for scaling, hit rectangles and selection.
            _deciduousAreas = new DeciduousAreaControlHelper(this);
        }

        /// <summary>
        /// Wraps the base selectedIndex and repaints on every set, so selection changes made
        /// through it always show; -1 means no selection.
        /// </summary>
        private int SelectedDataPointIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                selectedIndex = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Returns null when nothing is selected or when the stored index is past the end of the
        /// list, for example after ShadeDataPoints was given a shorter list.
        /// </summary>
        private ShadeDataPoint SelectedDataPoint
        {
            get
            {
                ShadeDataPoint point = null;
                if (selectedIndex != -1) {
                    if (_obstructionArea.Count > selectedIndex) {
                        point = _obstructionArea[selectedIndex];
                    }
                }
                return point;
            }
        }

        /// <summary>
        /// Matches by hash code against the selected obstruction point, not by reference.
        /// </summary>
        private bool IsSelected(OffsetFactor dataPoint)
        {
            return selectedIndex != -1 && (SelectedDataPoint.GetHashCode() == dataPoint.GetHashCode());
        }

        public bool DrawCurve
        {
            get { return _drawCurve; }
            set
            {
                _drawCurve = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Marker side length grows with the reference distance relative to the bounds height; for
        /// example a reference distance of 500 in bounds 1000 high gives 8 * 500 / 1000 = 4.
        /// </summary>
        private float GetDataPointSize(RectangleF bounds)
        {
            var refDist = (float)GetReferenceDistance(bounds);
            return 8f * refDist / bounds.Height;
        }

        public bool DrawRegion
        {
            get { return _drawRegion; }
            set
            {
                _drawRegion = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Builds a hidden tracer with the same parent, loads the template image at scale 1, copies
        /// the template's level offset and reference distance, and turns on curve, region and
        /// deciduous display. It then draws azimuth labels into that tracer's image and switches
        /// the sun path off. The result holds its level point, its reference distance, a composite
        /// image painted at maximum size, and the region points. The using block disposes the
        /// temporary tracer afterwards.
        /// </summary>
        public ReferenceImageData GetReferenceImageData(BaseTemplateReference templateReference, AngleEstimationScheme scheme, Hemisphere hemisphere, Color lineColor)
        {
            using (var tracer = new DiagramTracer()) {
                tracer.TraceColor = lineColor;
                tracer.Visible = false;
                tracer.Parent = Parent;
                tracer.ReferencePointOptions = ReferencePointOptions.Invisible;
                tracer.SkipImageResize = true;
                tracer.SetImage(templateReference.ImageInfo.GetImage(), 1.0f, true);
                tracer.SetReferenceDistance(templateReference.ReferenceDistance);
                tracer.LevelOffset = templateReference.LevelOffset;

                // The compass offset is placed straight below the level point by half the
                // reference distance; for example a level point at (400, 300) with distance 200
                // gives (400, 400).
                PointF levelPointFisheyePointFp = tracer.LevelOffset.FisheyePoint(GeneralHelpers.OriginF, tracer.Image.Height);
                PointF RefPointBelowLevelPoint = new PointF(levelPointFisheyePointFp.X, levelPointFisheyePointFp.Y + (templateReference.ReferenceDistance / 2f));
                tracer.CompassOffset = tracer.CreateOffsetFactor(RefPointBelowLevelPoint);

                tracer.DrawCurve = true;
                tracer.DrawRegion = true;
                // Gets a clone of the areas, so switching on the brush mask for rendering does not
                // act on this control's own areas object.
                tracer.DeciduousAreas = (DeciduousShadeAreas)DeciduousAreas.Clone();
                tracer.DisplayDeciduousAreas = true;
                tracer.ApplyCircularMask = false;
                tracer._deciduousAreas.ApplyDeciduousBrushMask = true;

                // Assigns the same list instance, so both tracers trace the same points.
                tracer.ShadeDataPoints = ShadeDataPoints;
               
                // Azimuth labels are drawn only for angle-estimator templates; other templates
                // render without them.
                if (templateReference is AngleEstimatorTemplateReference) {
                    tracer.DrawAzimuthAngles(templateReference as AngleEstimatorTemplateReference, tracer.GetLevelPoint(), tracer.GetReferenceDistance(), scheme, hemisphere);
                }
                tracer.ImageType = ImageType;
                tracer.sunpathType = SunpathType.Off;
                return new ReferenceImageData(tracer.GetLevelPoint(), tracer.GetReferenceDistance(), tracer.PaintToGraphicsScaledCompositeImage(ImageHelpers.ImageMaxRectangle), tracer.GetPointsDefiningRegion(tracer.ClippingRectangle, _obstructionArea), tracer.ImageType);
            }
        }

        /// <summary>
        /// Draws labels straight into the image bitmap at every 10 degrees from -120 to 120, which
        /// is 25 labels. For each angle it takes the template's data point at that azimuth,
        /// converts it into the user image's frame, and finds its fisheye position. It measures the
        /// angle and distance of that position from the level point and places the label along that
        /// direction, 15 units closer. Each label is white text on a black ellipse, centred on that
        /// spot.
        /// </summary>
        private void DrawAzimuthAngles(AngleEstimatorTemplateReference angleTemplateReference, PointF userImageLevelPoint, double userImageReferenceDistance, AngleEstimationScheme scheme, Hemisphere hemiphere)
        {
            using (Font font = new Font("Arial", 20, FontStyle.Bold)) {
                using (Graphics graphics = Graphics.FromImage(Image)) {
                    for (int i = -120; i <= 120; i += 10) {
                        string displayValue;
                        // Northern hemisphere with the default scheme shows the raw angle and
                        // otherwise adds 180; the southern hemisphere swaps the two. For example i
                        // = -30 shows "150" in the north under a non-default scheme.
                        if (hemiphere == Hemisphere.Northern) {
                            displayValue = scheme == AngleEstimationScheme.Default ? $@"{i}" : $@"{i + 180}";
                        } else {
                            displayValue = scheme == AngleEstimationScheme.Default ? $@"{i + 180}" : $@"{i}";
                        }
                        var sizeOfText = graphics.MeasureString(displayValue, font).ToSize();

                        var azimuthTrace = angleTemplateReference.GetDataPoint(i, 0);
                        azimuthTrace = angleTemplateReference.ConvertDataOffset(azimuthTrace, userImageLevelPoint, userImageReferenceDistance);
                        var azimuthTracePoint = azimuthTrace.Offset.FisheyePoint(userImageLevelPoint, userImageReferenceDistance);
                        double angle = GeneralHelpers.AngleForLine(userImageLevelPoint, azimuthTracePoint, Axis.PositiveY);
                        double distance = GeneralHelpers.DistanceBetweenPoints(azimuthTracePoint, userImageLevelPoint);
                        distance -= 15;
                        // Rebuilds the label position from the angle with sine for X and cosine
                        // for Y, so the shortened distance stays on the same line from the level
                        // point as the traced azimuth point.
                        double x5 = userImageLevelPoint.X - distance * Math.Sin(angle);
                        double y5 = userImageLevelPoint.Y - distance * Math.Cos(angle);
                        PointF atpt = new PointF((float)x5, (float)y5);
                        // Moves the top-left corner back by half the text size, so both the
                        // ellipse and the text are centred on the computed point.
                        atpt.X -= sizeOfText.Width / 2f;
                        atpt.Y -= sizeOfText.Height / 2f;

                        RectangleF textBubbleRectangle = new RectangleF(atpt.X, atpt.Y, sizeOfText.Width, sizeOfText.Height);
                        graphics.FillEllipse(_angleBrush, textBubbleRectangle);
                        graphics.DrawString(displayValue, font, Brushes.White, atpt);
                    }
                }
            }
        }

        /// <summary>
        /// Creates both pens from the current color settings before base initialization runs; the
        /// color and width setters dispose these pens, so they rely on this having run first.
        /// </summary>
        protected override void InitializeData()
        {
            _dataPointPen = new Pen(DataPointColor, DefaultDataPointWidth);
            _tracePen = new Pen(TraceColor, DefaultTraceWidth);
            base.InitializeData();
        }

        /// <summary>
        /// Uses exact float equality against each point's unscaled position and returns the first
        /// match, or -1; only a click at exactly the same image position counts as a duplicate.
        /// </summary>
        private int IndexOfDataPoint(List<ShadeDataPoint> currentRegion, PointF point)
        {
            for (int i = 0; i < currentRegion.Count; i++) {
                if (point == GetDataPointUnscaled(currentRegion[i])) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Appends a new point unless one already sits at that exact position; either way it
        /// selects that point, except while deciduous input has focus.
        /// </summary>
        private void AddDataPoint(PointF pointToAdd)
        {
            List<ShadeDataPoint> region = _obstructionArea;

            int index = IndexOfDataPoint(region, pointToAdd);
            if (index == -1) {
                region.Add(CreateOffsetFactorWRTLevel(ImageType, pointToAdd));
                Invalidate();
                index = region.Count - 1;
            }
            if (!_deciduousAreas.DeciduousShadeAreas.InputFocus) {
                SelectedDataPointIndex = index;
            }
        }
        /// <summary>
        /// Same duplicate rule as AddDataPoint, but on the deciduous input area, and it always
        /// selects the point through the helper's own index.
        /// </summary>
        private void AddDeciduousDataPoint(PointF pointToAdd)
        {
            var deciduousShadeAreas = _deciduousAreas.DeciduousShadeAreas;
            List<ShadeDataPoint> region = deciduousShadeAreas.InputArea;

            int index = IndexOfDataPoint(region, pointToAdd);
            if (index == -1) {
                region.Add(CreateOffsetFactorWRTLevel(ImageType, pointToAdd));
                Invalidate();
                index = region.Count - 1;
            }
            deciduousShadeAreas.SelectedInputAreaIndex = index;
        }
        public int DataPointCount
        {
            get { return _obstructionArea.Count; }
        }

        /// <summary>
        /// The setter stores the caller's list itself and repaints; it does not reset the selected
        /// index, so SelectedDataPoint's range check covers a shorter list.
        /// </summary>
        public List<ShadeDataPoint> ShadeDataPoints
        {
            get
            {
                return _obstructionArea;
            }
            set
            {
                _obstructionArea = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Insert mode makes plain left clicks insert into the nearest segment, the same as holding
        /// Ctrl; otherwise clicks append.
        /// </summary>
        public DataPointMode DataPointMode
        {
            get { return _dataPointMode; }
            set { _dataPointMode = value; }
        }

        /// <summary>
        /// The pen is rebuilt only when the color really changes, keeping the current trace width.
        /// </summary>
        public Color TraceColor
        {
            get
            {
                return _traceColor;
            }
            set
            {
                if (_traceColor != value) {
                    _traceColor = value;
                    _tracePen.Dispose();
                    _tracePen = new Pen(_traceColor, _traceWidth);
                    Invalidate();
                }
            }
        }

        public int DataPointLength
        {
            get { return _dataPointLength; }
            set
            {
                if (value != _dataPointLength) {
                    _dataPointLength = value;
                    Invalidate();
                }
            }
        }

        public Color DataPointColor
        {
            get
            {
                return _dataPointColor;
            }
            set
            {
                if (_dataPointColor != value) {
                    _dataPointColor = value;
                    _dataPointPen.Dispose();
                    _dataPointPen = new Pen(_dataPointColor, DefaultDataPointWidth);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Rebuilds the trace pen with the current color when the width changes.
        /// </summary>
        public int TraceWidth
        {
            get { return _traceWidth; }
            set
            {
                if (value != _traceWidth) {
                    _traceWidth = value;
                    _tracePen.Dispose();
                    _tracePen = new Pen(_traceColor, _traceWidth);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The image rotates about the level point, so traced points and the level point stay lined
        /// up while rotating.
        /// </summary>
        protected override PointF GetImageRotationPoint(RectangleF bounds)
        {
            return GetLevelPoint(bounds);
        }

        /// <summary>
        /// Paints a white background, clips to the scaled clipping ellipse when the circular mask
        /// is on, and lets the base draw the image. It stops early with no image or no list.
        /// Markers are drawn only while deciduous areas are hidden. A curve needs at least two
        /// points and a filled region at least three, and the helper paints its areas last.
        /// </summary>
        protected override void PaintToGraphics(Graphics graphics, RectangleF bounds)
        {
            graphics.FillRectangle(Brushes.White, bounds);
            graphics.DrawRectangle(Pens.White, Rectangle.Round(bounds));
            if (applyCircularMask) {
                using (GraphicsPath path = new GraphicsPath()) {
                    path.AddEllipse(GetScaledClippingRectangle(bounds));
                    graphics.SetClip(path, CombineMode.Replace);
                }
            }
            base.PaintToGraphics(graphics, bounds);

            if (Image == null) {
                return;
            }

            if (_obstructionArea == null) {
                return;
            }

            if (!DisplayDeciduousAreas) {
                foreach (ShadeDataPoint point in _obstructionArea) {
                    PointF referencePoint = GetDataPointScaled(point, bounds);
                    RectangleF hitRectangle = GetHitRectangle(referencePoint, bounds);
                    if (IsSelected(point)) {
                        // Draws the selection ring 5 units outside the marker on every side, then
                        // shrinks the rectangle back so the normal marker keeps its usual size.
                        hitRectangle.Inflate(5, 5);
                        graphics.DrawEllipse(_selectedPen, hitRectangle);
                        hitRectangle.Inflate(-5, -5);
                    }
                    graphics.DrawEllipse(_dataPointPen, hitRectangle);
                }
            }

            if (_obstructionArea.Count > 1 && _drawCurve) {
                List<PointF> points = GetDataPointsScaled(_obstructionArea, bounds);
                // Draws a curve from the array of points.
                graphics.DrawCurve(_tracePen, points.ToArray(), LineTension);
                if (points.Count > 2 && _drawRegion) {
                    using (Region region = GetRegion(bounds, _obstructionArea)) {
                        graphics.FillRegion(_regionBrush, region);
                    }
                }
            }
            _deciduousAreas.PaintToGraphics(graphics, bounds);
            if (applyCircularMask || DisplayDeciduousAreas) {
                graphics.ResetClip();
            }
        }

        /// <summary>
        /// Acts only on a left click inside the visible image area; the base handler always runs
        /// afterwards. In deciduous mode it first clears any area highlight. A click near the first
        /// input point closes the area, and a click near any other input point shows a message. In
        /// obstruction mode a click near a point selects it and starts dragging it.
        /// </summary>
        protected override void HandleMouseDown(PointF unscaledMouseLocation, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Left && IsVisible(unscaledMouseLocation))) {
                var deciduousShadeAreas = _deciduousAreas.DeciduousShadeAreas;

                if (deciduousShadeAreas.InputFocus) {
                    if (deciduousShadeAreas.SelectedArea != -1) {
                        deciduousShadeAreas.SelectedArea = -1;
                        Invalidate();
                    }
                    // The helper searches from the end of the list, so the newest of several
                    // overlapping points is the one hit.
                    int pointIndex = FindPointIndexCloseToExpanded(deciduousShadeAreas.InputArea, unscaledMouseLocation);
                    if (pointIndex != -1) {
                        if (pointIndex == 0) {
                            deciduousShadeAreas.SelectedInputAreaIndex = -1;
                            Invalidate();
                            CloseDeciduousRegion();
                        } else {
                            DeciduousRegionErrorMessage(TextMessages.YouMayOnlySelectTheStart);
                        }
                    }
                } else {
                    int pointIndex = FindPointIndexCloseToExpanded(_obstructionArea, unscaledMouseLocation);
                    if (pointIndex != -1) {
                        SelectedDataPointIndex = pointIndex;
                        var currentRegion = _obstructionArea;

                        var currentPoint = GetDataPointUnscaled(currentRegion[pointIndex]);
                        // Records where the press happened relative to the point;
                        // GetClickModifiedPoint in HandleMouseMove and HandleMouseUp uses this to
                        // turn later mouse positions into the point's destination.
                        DetermineClickModifiedPoint(currentPoint, unscaledMouseLocation);
                        StartMove(pointIndex);
                    }
                }
            }
            base.HandleMouseDown(unscaledMouseLocation, e);
        }

        /// <summary>
        /// Does anything only while the base is in DataPoint mode. A running drag is dropped at the
        /// click-adjusted position. Otherwise, for a click that began on this control inside the
        /// visible area, deciduous mode handles right-click, area closing and area selection, and
        /// obstruction mode deletes on right-click or inserts or appends on left-click.
        /// </summary>
        protected override void HandleMouseUp(PointF unscaledMouseLocation, MouseEventArgs e)
        {
            if (MovingReferencePoint == ReferencePointEnum.DataPoint) {
                if (IsDataPointMoving()) {
                    var destinationPoint = GetClickModifiedPoint(unscaledMouseLocation);
                    EndMove(destinationPoint);
                } else if (MouseDownOnMe && IsVisible(unscaledMouseLocation)) {
                    var deciduousShadeAreas = _deciduousAreas.DeciduousShadeAreas;
                    if (deciduousShadeAreas.InputFocus) {
                        if (e.Button == MouseButtons.Right) {
                            var count = deciduousShadeAreas.InputArea.Count;
                            if (count > 0) {
                                // Right-click removes the most recently added input point, like an
                                // undo, and clears the input selection.
                                deciduousShadeAreas.InputArea.RemoveAt(count - 1);
                                deciduousShadeAreas.SelectedInputAreaIndex = -1;
                                Invalidate();
                            }
                        } else {
                            // CloseDeciduousRegion sets ClosedArea during mouse-down; this release
                            // of the same click only clears the flag, so the closing click is not
                            // added as the first point of the fresh input area.
                            if (deciduousShadeAreas.ClosedArea) {
                                deciduousShadeAreas.ClosedArea = false;
                            } else {
                                int regionHit = -1;
                                // Existing areas can be picked by clicking only while no new area
                                // is in progress; otherwise every click adds to the input area.
                                if (deciduousShadeAreas.InputArea.Count == 0) {
                                    regionHit = DeciduousRegionHit(unscaledMouseLocation);
                                }
                                if (regionHit != -1) {
                                    deciduousShadeAreas.SelectedArea = regionHit;
                                    Invalidate();
                                } else {
                                    AddDeciduousDataPoint(unscaledMouseLocation);
                                }
                            }
                        }
                    } else if (e.Button == MouseButtons.Right) {
                        DeletePoint(unscaledMouseLocation);
                    } else {
                        if (DataPointMode == DataPointMode.Insert || _keyboard.CtrlKeyDown) {
                            InsertPoint(unscaledMouseLocation);
                        } else {
                            AddDataPoint(unscaledMouseLocation);
                        }
                    }
                }
            }
            base.HandleMouseUp(unscaledMouseLocation, e);
        }

        /// <summary>
        /// Stores the location for HandleKeyControl and, in deciduous mode, passes control
        /// coordinates to the helper for its live preview. During a drag it moves the point to the
        /// click-adjusted position and repaints. Otherwise it picks a cursor: cross in deciduous
        /// mode, hand over a point when Ctrl is up, No outside a rectilinear image, and up-arrow
        /// with Ctrl held, meaning insert.
        /// </summary>
        protected override void HandleMouseMove(PointF unscaledMouseLocation, MouseEventArgs e)
        {
            lastUnscaledMouseLocation = unscaledMouseLocation;
            var deciduousShadeAreas = _deciduousAreas.DeciduousShadeAreas;
            if (deciduousShadeAreas.InputFocus) {
                _deciduousAreas.CurrentMousePoint = new Point(e.X, e.Y);
                Invalidate();
            }
            if (MovingReferencePoint == ReferencePointEnum.DataPoint) {
                if (IsDataPointMoving()) {
                    var destPoint = GetClickModifiedPoint(unscaledMouseLocation);

                    ShadeDataPoint currentPoint = GetCurrentDataPoint(_movingPointIndex);

                    MoveOffsetFactorWRTLevel(currentPoint, destPoint);
                    Invalidate();
                } else {
                    if (deciduousShadeAreas.InputFocus) {
                        Cursor = Cursors.Cross;
                    } else if (FindPointIndexCloseToExpanded(_obstructionArea, unscaledMouseLocation) != -1 && !_keyboard.CtrlKeyDown) {
                        Cursor = Cursors.Hand;
                    } else if (ImageType == ImageType.Rectilinear && (unscaledMouseLocation.Y >= Image.Height || unscaledMouseLocation.X >= Image.Width)) {
                        Cursor = Cursors.No;
                    } else {
                        Cursor = _keyboard.CtrlKeyDown ? Cursors.UpArrow : Cursors.Cross;
                    }
                }
            } else {
                // Mouse moves in other reference-point modes are left entirely to the base class.
                base.HandleMouseMove(unscaledMouseLocation, e);
            }
        }

        /// <summary>
        /// A square marker of side GetDataPointSize centred on the point, in the given bounds'
        /// scale.
        /// </summary>
        private RectangleF GetHitRectangle(PointF referencePoint, RectangleF bounds)
        {
            float length = GetDataPointSize(bounds);
            return GeneralHelpers.CenterAroundPoint(referencePoint, length, length);
        }

        /// <summary>
        /// Half again larger than the drawn marker, for example 6 instead of 4, so picking a point
        /// is easier than hitting its exact outline.
        /// </summary>
        private RectangleF GetHitRectangleExpanded(PointF referencePoint, RectangleF bounds)
        {
            float length = GetDataPointSize(bounds) * 1.5f;
            return GeneralHelpers.CenterAroundPoint(referencePoint, length, length);
        }

        /// <summary>
        /// The base hit rectangle is sized from the full clipping rectangle.
        /// </summary>
        protected override RectangleF GetHitRectangle(PointF referencePoint)
        {
            return GetHitRectangle(referencePoint, ClippingRectangle);
        }

        /// <summary>
        /// Builds the enlarged square around the mouse position, not around each point, and tests
        /// each point's unscaled position against it. It scans from the last point to the first, so
        /// the most recently added overlapping point wins, and returns -1 on a miss or an empty
        /// list.
        /// </summary>
        private int FindPointIndexCloseToExpanded(List<ShadeDataPoint> currentRegion, PointF pointToCheck)
        {
            RectangleF hitRectangle = GetHitRectangleExpanded(pointToCheck, ClippingRectangle);
            for (int index = currentRegion.Count - 1; index >= 0; index--) {
                PointF point = GetDataPointUnscaled(currentRegion[index]);
                if (hitRectangle.Contains(point)) {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Removes the point hit at that location and keeps a selection: the same index now refers
        /// to the following point, or to the previous one if the last was removed. For example,
        /// removing index 2 of three points selects index 1, and removing the only point selects
        /// -1. It repaints even when nothing was hit.
        /// </summary>
        private void DeletePoint(PointF point)
        {
            var currentRegion = _obstructionArea;

            var index = FindPointIndexCloseToExpanded(currentRegion, point);
            if (index > -1) {
                currentRegion.RemoveAt(index);
                if (index >= currentRegion.Count) {
                    index = currentRegion.Count - 1; // pick the last point -- the previous one in list.
                }
                SelectedDataPointIndex = index;
            }
            Invalidate();
        }

        /// <summary>
        /// Inserts into the closest segment found by DetermineInsertLocation and selects the new
        /// point; with fewer than two points there is no segment, so it appends.
        /// </summary>
        private void InsertPoint(PointF unscaledPointToInsert)
        {
            var currentRegion = _obstructionArea;

            var insertLocation = DetermineInsertLocation(currentRegion, unscaledPointToInsert);
            if (insertLocation == -1) {
                currentRegion.Add(CreateOffsetFactorWRTLevel(ImageType, unscaledPointToInsert));
                SelectedDataPointIndex = currentRegion.Count - 1;
            } else {
                currentRegion.Insert(insertLocation, CreateOffsetFactorWRTLevel(ImageType, unscaledPointToInsert));
                SelectedDataPointIndex = insertLocation;
            }
            Invalidate();
        }

        /// <summary>
        /// For each consecutive pair it measures the perpendicular distance from the click to that
        /// segment and keeps the smallest; strict less-than keeps the earlier segment on a tie. It
        /// returns the index of that segment's end, so with points A, B, C and the click nearest B
        /// to C it returns 2. Only consecutive list entries form segments; the last point back to
        /// the first is not one. It returns -1 when there are fewer than two points.
        /// </summary>
        private int DetermineInsertLocation(List<ShadeDataPoint> currentRegion, PointF pointToInsert)
        {
            int insertAfter = -1;
            int insertBefore = -1;
            double lastDistance = double.MaxValue;
            for (int index = 0; index < currentRegion.Count - 1; index++) {
                PointF start = GetDataPointUnscaled(currentRegion[index]);
                PointF end = GetDataPointUnscaled(currentRegion[index + 1]);

                double distance = GeneralHelpers.NormalDistanceToLineSegment(pointToInsert, start, end);
                if (distance < lastDistance) {
                    insertAfter = index;
                    insertBefore = index + 1;

                    lastDistance = distance;
                }
            }
            if (insertAfter > -1) {
                return insertBefore;
            }
            return -1;
        }

        /// <summary>
        /// Capturing the mouse makes the release arrive at this control even if the button is let
        /// go outside it, so EndMove always runs.
        /// </summary>
        private void StartMove(int pointIndex)
        {
            _movingPointIndex = pointIndex;
            Capture = true;
        }

        protected bool IsDataPointMoving() {
            return !(_movingPointIndex == -1);
        }

        /// <summary>
        /// With no data point being dragged, the base ends its own reference-point move. Otherwise
        /// it applies the final position, clears the drag index and releases capture.
        /// </summary>
        protected override void EndMove(PointF destinationPoint)
        {
            if (_movingPointIndex == -1) {
                base.EndMove(destinationPoint);
                return;
            }

            ShadeDataPoint currentPoint = GetCurrentDataPoint(_movingPointIndex);
            MoveOffsetFactorWRTLevel(currentPoint, destinationPoint);

            _movingPointIndex = -1;

            Capture = false;
            Invalidate();
        }

        /// <summary>
        /// Resolves an index against the deciduous input area while it has focus, otherwise against
        /// the obstruction list.
        /// </summary>
        private ShadeDataPoint GetCurrentDataPoint(int index)
        {
            var deciduousShadeAreas = _deciduousAreas.DeciduousShadeAreas;
            if (deciduousShadeAreas.InputFocus) {
                return deciduousShadeAreas.InputArea[index];
            }
            return _obstructionArea[index];
        }

        /// <summary>
        /// Nudges the selected point in display units: it maps the point into the control's Bounds,
        /// adds the change, and maps the result back to image coordinates. One step can therefore
        /// be more or less than one image pixel, depending on zoom.
        /// </summary>
        protected override void HandleKeyMove(int xChange, int yChange)
        {
            if (SelectedDataPoint != null) {
                PointF fishEyeLocation = GetDataPointScaled(SelectedDataPoint, (RectangleF)Bounds);
                fishEyeLocation.X += xChange;
                fishEyeLocation.Y += yChange;
                var unscaledFishEyeLocation = CroppedBoundsPointToImagePoint(fishEyeLocation, (RectangleF)Bounds);
                MoveOffsetFactorWRTLevel(SelectedDataPoint, unscaledFishEyeLocation);
                Invalidate();
            }
        }

        /// <summary>
        /// When Ctrl goes down over an image where inserting applies, it shows the UpArrow insert
        /// cursor. It saves the previous cursor only if UpArrow was not already showing, so
        /// repeated key events don't overwrite the saved cursor. On release it restores the saved
        /// cursor, or falls back to Cross.
        /// </summary>
        protected override void HandleKeyControl()
        {
            if (_keyboard.CtrlKeyDown) {
                // && binds tighter than ||, so the mouse-inside-image test applies only to
                // Rectilinear; MemoryMapped always switches the cursor.
                if (ImageType == ImageType.MemoryMapped || ImageType == ImageType.Rectilinear && lastUnscaledMouseLocation.Y < Image.Height && lastUnscaledMouseLocation.X < Image.Width) {
                    if (Cursor != Cursors.UpArrow) {
                        savedControlCursor = Cursor;
                    }
                    Cursor = Cursors.UpArrow;
                }
            } else {
                if (savedControlCursor != null) {
                    Cursor = savedControlCursor;
                    savedControlCursor = null;
                } else if (Cursor == Cursors.UpArrow) {
                    Cursor = Cursors.Cross;
                }
            }
        }

        /// <summary>
        /// In deciduous mode it deletes the selected closed area first, else the selected input
        /// point. With a selected area, the selection steps back one, wrapping to the new last area
        /// when the first was removed. For example, deleting area 0 of three selects the new index
        /// 1. In obstruction mode it goes through DeletePoint with the selected point's position,
        /// so the nearest-hit and reselection rules there apply.
        /// </summary>
        protected override void HandleKeyDelete()
        {
            var deciduousShadeAreas = _deciduousAreas.DeciduousShadeAreas;
            if (deciduousShadeAreas.InputFocus) {
                if (deciduousShadeAreas.SelectedArea != -1) {
                    deciduousShadeAreas.Areas.RemoveAt(deciduousShadeAreas.SelectedArea);
                    deciduousShadeAreas.SelectedArea--;
                    if (deciduousShadeAreas.SelectedArea == -1 && deciduousShadeAreas.Areas.Count > 0) {
                        deciduousShadeAreas.SelectedArea = deciduousShadeAreas.Areas.Count - 1;
                    }
                    Invalidate();
                } else if (deciduousShadeAreas.SelectedInputAreaIndex != -1) {
                    deciduousShadeAreas.InputArea.RemoveAt(deciduousShadeAreas.SelectedInputAreaIndex);
                    // Selection steps back to the previous input point, or to -1 when the first
                    // was removed.
                    deciduousShadeAreas.SelectedInputAreaIndex--;
                    Invalidate();
                }
            } else if (SelectedDataPointIndex != -1) {
                DeletePoint(GetDataPointUnscaled(SelectedDataPoint));
            }
        }

        /// <summary>
        /// In deciduous mode, with no area being drawn, the selection cycles forward through closed
        /// areas and wraps to 0; the forwards flag is not consulted in that branch. In obstruction
        /// mode it moves one step in either direction and wraps. For example, with three points, 2
        /// forwards gives 0 and 0 backwards gives 2; with no selection forwards gives 0, and an
        /// empty list gives -1.
        /// </summary>
        protected override void HandleTab(bool forwards)
        {
            var deciduousShadeAreas = _deciduousAreas.DeciduousShadeAreas;
            if (deciduousShadeAreas.InputFocus) {
                int areaCount = deciduousShadeAreas.Areas.Count;
                if (deciduousShadeAreas.InputArea.Count == 0 && areaCount > 0) {
                    int newSelect, selectedRegionIndex = deciduousShadeAreas.SelectedArea;
                    if (selectedRegionIndex == -1 ) {
                        newSelect = 0;
                    } else {
                        newSelect = selectedRegionIndex + 1;
                        if (newSelect >= areaCount) {
                            newSelect = 0;
                        }
                    }
                    if (newSelect != selectedRegionIndex) {
                        deciduousShadeAreas.SelectedArea = newSelect;
                        Invalidate();
                    }
                }
            } else {
                var currentRegion = _obstructionArea;
                int nextIndex = SelectedDataPointIndex;
                nextIndex += forwards ? 1 : -1;
                if (nextIndex >= currentRegion.Count) {
                   nextIndex = 0;
                }
                if (nextIndex < 0 || currentRegion.Count == 0) {
                   nextIndex = currentRegion.Count - 1;
                }
                SelectedDataPointIndex = nextIndex;
                Invalidate();
            }
            base.HandleTab(forwards);
        }

        /// <summary>
        /// Escape throws away the area being drawn, but keeps areas already closed.
        /// </summary>
        protected override void HandleKeyEscape()
        {
            var deciduousShadeAreas = _deciduousAreas.DeciduousShadeAreas;
            if (deciduousShadeAreas.InputFocus) {
                deciduousShadeAreas.InputArea.Clear();
                deciduousShadeAreas.SelectedInputAreaIndex = -1;
                Invalidate();
            }
            base.HandleKeyEscape();
        }

        /// <summary>
        /// Switches between obstruction and deciduous input, clearing every selection on both sides
        /// so no highlight carries over into the other mode.
        /// </summary>
        public void DeciduousRegionState(bool p)
        {
            var deciduousShadeAreas = _deciduousAreas.DeciduousShadeAreas;
            deciduousShadeAreas.InputFocus = p;
            deciduousShadeAreas.SelectedInputAreaIndex = -1;
            deciduousShadeAreas.SelectedArea = -1;
            SelectedDataPointIndex = -1;
            Invalidate();
        }
        
        /// <summary>
        /// Replaces the helper's areas object itself, with no copy, and repaints.
        /// </summary>
        public DeciduousShadeAreas DeciduousAreas
        {
            get
            {
                return _deciduousAreas.DeciduousShadeAreas;
            }
            set
            {
                _deciduousAreas.DeciduousShadeAreas = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Does not repaint; the highlight changes on screen only at the next paint.
        /// </summary>
        public void UnHighlightDeciduousArea()
        {
            var deciduousShadeAreas = _deciduousAreas.DeciduousShadeAreas;
            deciduousShadeAreas.SelectedArea = -1;
        }

        /// <summary>
        /// Shows the text in a DevExpress message box with an empty caption and an OK button.
        /// </summary>
        private static void DeciduousRegionErrorMessage(string p)
        {
            DevExpress.XtraEditors.XtraMessageBox.Show(p, @"", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// With at least three points, it appends a clone of the first point so the stored outline
        /// ends where it began. It selects the new area, whose index is the area count before
        /// adding, and moves the input list itself into Areas. With fewer points the input is
        /// dropped. Either way a new empty input list takes over, so later clicks never edit the
        /// stored area, and ClosedArea makes the next mouse-up ignore this click.
        /// </summary>
        private void CloseDeciduousRegion()
        {
            var deciduousShadeAreas = _deciduousAreas.DeciduousShadeAreas;
            if (deciduousShadeAreas.InputArea.Count >= 3) {
                var firstPoint = (ShadeDataPoint)deciduousShadeAreas.InputArea[0].Clone();
                deciduousShadeAreas.InputArea.Add(firstPoint);
                deciduousShadeAreas.SelectedArea = deciduousShadeAreas.Areas.Count;
                deciduousShadeAreas.Areas.Add(deciduousShadeAreas.InputArea);
            } else {
                deciduousShadeAreas.SelectedArea = -1;
            }
            deciduousShadeAreas.InputArea = new List<ShadeDataPoint>();
            deciduousShadeAreas.ClosedArea = true;
        }

        /// <summary>
        /// Maps the mouse into bounds at the origin with the clipping rectangle's size, builds a
        /// straight-segment path for each closed area, and returns the first area containing the
        /// point, or -1.
        /// </summary>
        private int DeciduousRegionHit(PointF unscaledMouseLocation)
        {
            var bounds = new RectangleF(GeneralHelpers.OriginF, ClippingRectangle.Size);

            var mouseDataPoint = CreateOffsetFactorWRTLevel(ImageType, unscaledMouseLocation);
            PointF referencePoint = GetDataPointScaled(mouseDataPoint, bounds);

            var deciduousShadeAreas = _deciduousAreas.DeciduousShadeAreas;
            for (int i = 0; i < deciduousShadeAreas.Areas.Count; ++i) {
                List<PointF> points = GetDataPointsScaled(deciduousShadeAreas.Areas[i], bounds);
                using (var path = new GraphicsPath()) {
                    path.AddCurve(points.ToArray(), LineTension);
                    using (var region = new Region(path)) {
                        if (region.IsVisible(referencePoint)) {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Maps the mouse the same way and tests it against the clipping ellipse when the circular
        /// mask is on, otherwise against its rectangle, so clicks on the masked-out corners are
        /// ignored.
        /// </summary>
        private bool IsVisible(PointF unscaledMouseLocation)
        {
            var bounds = new RectangleF(GeneralHelpers.OriginF, ClippingRectangle.Size);

            var mouseDataPoint = CreateOffsetFactorWRTLevel(ImageType, unscaledMouseLocation);
            PointF referencePoint = GetDataPointScaled(mouseDataPoint, bounds);

            using (var path = new GraphicsPath()) {
                if (applyCircularMask) {
                    path.AddEllipse(GetScaledClippingRectangle(bounds));
                } else {
                    path.AddRectangle(GetScaledClippingRectangle(bounds));
                }
                using (var region = new Region(path)) {
                    return region.IsVisible(referencePoint);
                }
            }
        }

        /// <summary>
        /// These explicit interface members forward to the private helpers, so the helper can reach
        /// them while they stay off the control's public surface.
        /// </summary>
        PointF IDeciduousAreasHost.GetDataPointScaled(OffsetFactor factor, RectangleF bounds) {
            return GetDataPointScaled(factor, bounds);
        }

        RectangleF IDeciduousAreasHost.GetHitRectangle(PointF pointF, RectangleF bounds) {
            return GetHitRectangle(pointF, bounds);
        }

        bool IDeciduousAreasHost.IsSelected(OffsetFactor dataPoint) {
            return IsSelected(dataPoint);
        }

        /// <summary>
        /// Returns the obstruction region's points scaled to the bounds the helper paints into.
        /// </summary>
        PointF[] IDeciduousAreasHost.GetPointsDefiningObstructionRegion(RectangleF bounds) {
            return GetPointsDefiningRegion(bounds, _obstructionArea);
        }

        /// <summary>
        /// Stored on the helper; when true, PaintToGraphics hides the obstruction markers and
        /// resets the clip after painting.
        /// </summary>
        public bool DisplayDeciduousAreas
        {
            get { return _deciduousAreas.DisplayAreas; }
            set { _deciduousAreas.DisplayAreas = value; }
        }

        /// <summary>
        /// Disposes the designer container, if one was created, before the base class releases its
        /// own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
