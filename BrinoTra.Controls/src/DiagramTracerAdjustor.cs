/*
 * Provides a WinForms control for editing a traced shade-obstruction line on a fisheye or
 * rectilinear image. The user drags along the trace to mark a stretch as a distance obstruction
 * region, then types its distance into a floating text box. The mouse handlers build a provisional
 * list of points on every move, paint draws that list, and mouse-up turns it into a new
 * DistanceObstructionRegion handed to the shade distance manager. The control, the manager and the
 * deciduous-area helper all share one ShadeDistanceInfo instance. That instance is updated in
 * place and never replaced, so every party keeps seeing the same points and regions.
 */
namespace BrinoTra.Controls
{
    using Microsoft.VisualBasic.Devices;
    using BrinoTra.Controls.Properties;
    using BrinoTra.Types;
    using BrinoTra.Types.ImageProcessing;
    using BrinoTra.Types.Interfaces;
    using BrinoTra.Types.Serialization;
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;

    // ReSharper disable once InconsistentNaming
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Reviewed.")]
    public class DiagramTracerAdjustor : BaseTracerControl, IObstructionRegionHost, IDeciduousAreasHost, IDiagramTracerAdjustor
    {
        #region Fields

        /// <summary>
        /// Pen width, in pixels, for the trace line. TraceColor rebuilds the pen with this width
        /// whenever the color changes.
        /// </summary>
        private const int TraceWidth = 2;
        private const int DataPointWidth = 2;
        /// <summary>
        /// Alpha value out of 255 applied to the default trace and data point colors, so the image
        /// stays visible beneath them.
        /// </summary>
        private const int DefaultOpacity = 180;
        /// <summary>
        /// Public so other code can use the same alpha when filling regions.
        /// </summary>
        public const int DefaultRegionOpacity = 100;
        /// <summary>
        /// Snap threshold in unscaled image units. During a drag, a point closer than this to a
        /// trace vertex is pulled onto that vertex; see DetermineOnLineLocation.
        /// </summary>
        private const int LineSegmentSnapDistance = 20;
        /// <summary>
        /// Minimum path length, in unscaled units, that a new region must span along the trace
        /// before VerifyPotentialRegionPointDistance accepts it.
        /// </summary>
        private const int _minimumRegionRoadFrontage = 30;
        /// <summary>
        /// Static, so the color is shared by every instance of the control, while each instance
        /// keeps its own pen built from it.
        /// </summary>
        private static Color _traceColor = Color.FromArgb(DefaultOpacity, Color.Yellow);
        private static Color _dataPointColor = Color.FromArgb(DefaultOpacity, Color.Red);
        private readonly IShadeDistanceManager _shadeDistanceManager;
        private readonly Brush _angleBrush = new SolidBrush(Color.FromArgb(100, Color.Black));
        /// <summary>
        /// The single shade data object shared with _shadeDistanceManager. The ShadeDistanceInfo
        /// setter copies values into it rather than replacing it, so the manager's reference stays
        /// valid.
        /// </summary>
        private readonly ShadeDistanceInfo _shadeDistanceInfo = new ShadeDistanceInfo();
        /// <summary>
        /// The region being drawn during a drag, from its Start marker to its End marker.
        /// HandleMouseMove rebuilds it on every move, PaintToGraphics draws it, and HandleMouseUp
        /// consumes it.
        /// </summary>
        private readonly List<ShadeDataPoint> _potentialRegionPoints = new List<ShadeDataPoint>();
        private Pen _tracePen;
        private Pen _dataPointPen;
        private Brush _dataPointBrush;
        /// <summary>
        /// Created once in the static constructor and shown while the pointer is over a stretch of
        /// trace that can take a new region.
        /// </summary>
        private static readonly Cursor PencilCursor;
        private bool _drawCurve = true;
        private bool _drawRegion = true;
        private DistanceObstructionRegion _selectedRegion;
        private TextBox _selectedRegionDistanceTextBox;
        /// <summary>
        /// Start point of the current drag, with MarkerType.Start. It is set in HandleMouseDown and
        /// reset to null on mouse up or Escape. HandleMouseMove draws a potential region only while
        /// it is non-null.
        /// </summary>
        private ShadeDataPoint _initialMouseOffset;
        /// <summary>
        /// Index in ShadeDataPoints where the drag started, taken from DetermineInsertIndex. A
        /// value of -1 means no drag is in progress.
        /// </summary>
        private int _initialMouseIndex = -1;
        /// <summary>
        /// Cursor chosen by the mouse handlers. PaintToGraphics applies it to the control, so it
        /// takes effect on the next repaint.
        /// </summary>
        private Cursor _moveSuggestedCursor;
        /// <summary>
        /// True when the current drag runs against the order of ShadeDataPoints. In that case the
        /// start and end points are swapped and the reverse editing pen is used.
        /// </summary>
        private bool _reverseDrawing;
        /// <summary>
        /// Used only to read whether Ctrl is held during a drag; holding Ctrl turns off vertex
        /// snapping.
        /// </summary>
        private readonly Keyboard _keyboard = new Keyboard();
        /// <summary>
        /// Re-entrancy guard that makes a nested call into PaintToGraphics return at once.
        /// </summary>
        private bool _paintToGraphicsActive;
        private IContainer components;
        #endregion

        #region Constructor
        /// <summary>
        /// Loads the pencil cursor from resources once for all instances.
        /// </summary>
        static DiagramTracerAdjustor()
        {
            PencilCursor = CustomCursorManager.CreateCursor(Properties.Resources.pencilCursor, 5, 5);
        }

        /// <summary>
        /// Both the deciduous helper and the distance manager get this control as their host. The
        /// manager also gets the shared _shadeDistanceInfo, which is why that field must never be
        /// reassigned.
        /// </summary>
        public DiagramTracerAdjustor()
        {
            _deciduousAreas = new DeciduousAreaControlHelper(this);
            _shadeDistanceManager = new ShadeDistanceModel1(this, this, _shadeDistanceInfo);

        }
        #endregion

        #region Properties
        /// <summary>
        /// The unscaled location of the mouse
        /// </summary>
        public PointF UnscaledMousePoint
        {
            get;
            private set;

        }

        /// <summary>
        /// Exposes the road-frontage constant used by VerifyPotentialRegionPointDistance.
        /// </summary>
        public int MinimumRegionRoadFrontage
        {
            get { return _minimumRegionRoadFrontage; }
        }

        public string DistanceUnits { get; set; }

        /// <summary>
        /// Reads and writes the areas held by the deciduous-area helper. Assigning a new value
        /// repaints the control.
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

        #endregion
        #region Overrides
        /// <summary>
        /// Intentionally empty, so arrow keys handled by the base class do not move anything in
        /// this control.
        /// </summary>
        protected override void HandleKeyMove(int xChange, int yChange)
        {

        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Signals that we need to move the survey
        /// </summary>
        /// <param name="upDown">Amount shifted Up is positive</param>
        /// <param name="forwardBackward">Amount shifted Forward is positive</param>
        /// <param name="rightLeft">Amount shifted Right is positive</param>
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "ctlImagePositioner.ShowMessage(System.String)", Justification = "Reviewed.")]
        [Localizable(false)]
        public MoveSurveyStatus MoveSurvey(double upDown, double forwardBackward, double rightLeft)
        {

            // Moving the survey is only supported for rectilinear images.
            if (ImageType != ImageType.Rectilinear)
            {
                // The deciduous points are left untouched in this case and the manager is not
                // called.
                return MoveSurveyStatus.ImageIsNotRectilinear;
            }

            //Move the shade Points
            foreach (var pointList in _deciduousAreas.DeciduousShadeAreas.Areas)
            {
                foreach (var shadeDataPoint in pointList)
                {

                    // A component with magnitude at or below 1e-05 counts as zero, so the point's
                    // move method for that axis is not called at all.
                    if (Math.Abs(upDown) > 1e-05)
                    {
                        shadeDataPoint.MoveUpDown(upDown);
                    }

                    if (Math.Abs(forwardBackward) > 1e-05)
                    {
                        shadeDataPoint.MoveForwardBackward(forwardBackward);
                    }

                    if (Math.Abs(rightLeft) > 1e-05)
                    {
                        shadeDataPoint.MoveRightLeft(rightLeft);
                    }
                }
            }

            //Allow the manager to reset the distances.
            var status = _shadeDistanceManager.MoveSurvey(upDown, forwardBackward, rightLeft);

            // The control repaints only when the manager reports OK. The deciduous points above
            // have already been moved whatever status comes back.
            if (status == MoveSurveyStatus.OK)
            {
                Invalidate();
            }

            return status;
        }

        /// <summary>
        /// Resets the survey
        /// </summary>
        public void ResetSurvey()
        {
            // With no traced points there is nothing to reset, so even the deciduous points keep
            // their moved positions.
            if (_shadeDistanceInfo.ShadeDataPoints.Count == 0)
            {
                return;
            }

            //Move the shade Points
            foreach (var pointList in _deciduousAreas.DeciduousShadeAreas.Areas)
            {
                foreach (var shadeDataPoint in pointList)
                {
                    shadeDataPoint.MoveReset();
                }
            }

            //Allow the manager to reset the distances.
            _shadeDistanceManager.ResetSurvey();
            Invalidate();
        }

        /// <summary>
        /// Gets the selected distance region
        /// </summary>
        public DistanceObstructionRegion SelectedRegion
        {
            // The region last chosen by a click, double-click, Tab or a completed drag. It is null
            // after Escape, Delete or ClearDataPoints.
            get
            {
                return _selectedRegion;
            }
        }

        /// <summary>
        /// Setting either flag repaints the control. GetReferenceImageData turns both on for its
        /// offscreen copy.
        /// </summary>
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
        /// Gets the data point size scaled to the referenced distance.
        /// </summary>
        /// <param name="bounds">The bounds of the control</param>
        /// <returns>The data point size</returns>
        public float GetDataPointSize(RectangleF bounds)
        {
            // The size scales the 8-unit base by the ratio of reference distance to bounds height.
            // For example, a reference distance of 500 in bounds 1000 high gives 8 × 500 / 1000 =
            // 4.
            float referenceDistance = (float)GetReferenceDistance(bounds);
            float pointSize = 8.0f * referenceDistance / bounds.Height;
            return pointSize;
        }

        /// <summary>
        /// Same pattern as DrawCurve: store the flag, then repaint.
        /// </summary>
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
        /// Gets the data needed to initialize a shade analyzer PVSystem Image
        /// </summary>
        /// <param name="templateReference">the template</param>
        /// <param name="scheme">the scheme for the readings</param>
        /// <param name="hemisphere">the hemisphere</param>
        /// <param name="lineColor">The color of the shading line</param>
        /// <param name="skipImageCreation">Skip the image creation - Image will be null</param>
        /// <returns>the reference image data, containing the DistanceObstructionRegion and the image</returns>
        public ReferenceImageData GetReferenceImageData(BaseTemplateReference templateReference, AngleEstimationScheme scheme, Hemisphere hemisphere, Color lineColor, bool skipImageCreation = false)
        {

            // Renders the result on a hidden, throwaway DiagramTracerAdjustor rather than on this
            // control, so labels and masks drawn onto its image never touch what the user sees.
            // The using block disposes it after the data is taken.
            using (var analyzeControl = new DiagramTracerAdjustor())
            {
                //Step 1: Initialize
                analyzeControl.DistanceUnits = DistanceUnits;
                analyzeControl.TraceColor = lineColor;
                analyzeControl.Visible = false;
                // Parent is set even though the control is invisible, presumably giving it the
                // same container context as this control.
                analyzeControl.Parent = Parent;
                analyzeControl.ReferencePointOptions = ReferencePointOptions.Invisible;
                analyzeControl.SkipImageResize = true;
                // The offscreen copy is loaded at skew 1.0 with image manipulation skipped.
                // SetImage also sets its reference distance to the image height, which the next
                // line immediately overrides with the template's reference distance.
                analyzeControl.SetImage(templateReference.ImageInfo.GetImage(), 1.0f, true);
                analyzeControl.SetReferenceDistance(templateReference.ReferenceDistance);
                analyzeControl.LevelOffset = templateReference.LevelOffset;
                var levelPointScaled = analyzeControl.LevelOffset.FisheyePoint(GeneralHelpers.OriginF,
                    analyzeControl.Image.Height);
                // Places the compass half a reference distance below the level point in image Y.
                // For a level point at (500, 500) with reference distance 400, the compass goes to
                // (500, 700).
                var compassLocation = new PointF(levelPointScaled.X, levelPointScaled.Y + (float)(templateReference.ReferenceDistance / 2.0f));
                analyzeControl.CompassOffset = analyzeControl.CreateOffsetFactor(compassLocation);
                analyzeControl.DrawCurve = true;
                analyzeControl.DrawRegion = true;
                // The deciduous areas and shade info are cloned, so changes made while rendering
                // the copy stay off this control's data.
                analyzeControl.DeciduousAreas = (DeciduousShadeAreas)DeciduousAreas.Clone();
                analyzeControl.DisplayDeciduousAreas = true;
                analyzeControl.ApplyCircularMask = false;
                analyzeControl._deciduousAreas.ApplyDeciduousBrushMask = true;
                // The ShadeDistanceInfo setter copies these clone values into the copy's own
                // shared instance and rehosts every region onto the copy.
                analyzeControl.ShadeDistanceInfo = (ShadeDistanceInfo)_shadeDistanceInfo.Clone();

                //Print the azimuth angles
                if (templateReference is AngleEstimatorTemplateReference)
                {
                    // Azimuth labels are burned into the copy's Image itself, so they appear in
                    // the composite rendered below.
                    analyzeControl.DrawAzimuthAngles(templateReference as AngleEstimatorTemplateReference, analyzeControl.GetLevelPoint(),
                        analyzeControl.GetReferenceDistance(), scheme, hemisphere);
                }

                analyzeControl.ImageType = ImageType;
                // The picture stays null when skipImageCreation is true. The region is still
                // computed, using this control's ClippingRectangle and this control's own shade
                // points rather than the copy's.
                Image picture = null;

                //Some use cases do not care about the actual image generated. Just the data
                if (!skipImageCreation)
                {
                    //Step 2:  Get result
                    picture = analyzeControl.PaintToGraphicsScaledCompositeImage(ImageHelpers.ImageMaxRectangle);
                }


                //STep 3: Determine the Actual PVSystem Data
                var region = analyzeControl.GetPointsDefiningRegion(ClippingRectangle, _shadeDistanceInfo.ShadeDataPoints);

                //Step 4 Return data
                return new ReferenceImageData(analyzeControl.GetLevelPoint(), analyzeControl.GetReferenceDistance(),
                    picture, region, analyzeControl.ImageType);
            }
        }

        // ReSharper disable once InconsistentNaming
        private void DrawAzimuthAngles(AngleEstimatorTemplateReference angleTemplateReferencePar, PointF userImageLevelPoint, double userImageReferenceDistance,
            AngleEstimationScheme scheme, Hemisphere hemiphere)
        {
            // One bold 20-point Arial font is reused for every label and disposed when drawing
            // ends.
            using (Font tempFont = new Font("Arial", 20.0f, FontStyle.Bold))
            {
                using (var g = Graphics.FromImage(Image))
                {
                    // Draws 25 labels, from -120 to 120 degrees in 10-degree steps.
                    for (int azimuth = -120; azimuth <= 120; azimuth += 10)
                    {
                        string angleString;
                        // The label shows the raw azimuth for Northern with the Default scheme, or
                        // Southern with any other scheme; otherwise it shows azimuth + 180. For
                        // example, -30 in the Southern hemisphere with Default is shown as 150.
                        if (hemiphere == Hemisphere.Northern)
                        {
                            angleString = scheme == AngleEstimationScheme.Default
                                ? azimuth.ToString(CultureInfo.CurrentCulture)
                                : (azimuth + 180.0).ToString(CultureInfo.CurrentCulture);
                        }
                        else
                        {
                            angleString = scheme == AngleEstimationScheme.Default
                                ? (azimuth + 180.0).ToString(CultureInfo.CurrentCulture)
                                : azimuth.ToString(CultureInfo.CurrentCulture);
                        }


                        Size stringSize = g.MeasureString(angleString, tempFont).ToSize();

                        // Maps the template's data point for this azimuth, with the second
                        // argument 0, into the user image's coordinates. It then converts that
                        // point to pixel space around the user's level point and reference
                        // distance.
                        var localizedAngleDataPoint = angleTemplateReferencePar.GetDataPoint(azimuth, 0);
                        localizedAngleDataPoint = angleTemplateReferencePar.ConvertDataOffset(localizedAngleDataPoint, userImageLevelPoint,
                            userImageReferenceDistance);

                        PointF localizedAngleImagePoint = localizedAngleDataPoint.Offset.FisheyePoint(userImageLevelPoint, userImageReferenceDistance);

                        // The angle is measured from the positive Y axis and the magnitude from
                        // the level point. These polar values are used to place the label back
                        // along the same ray.
                        double imageAngle = GeneralHelpers.AngleForLine(userImageLevelPoint, localizedAngleImagePoint, Axis.PositiveY);
                        double angleMagnitude = GeneralHelpers.DistanceBetweenPoints(localizedAngleImagePoint, userImageLevelPoint);

                        //Magnitude is a little to far past the data point for our number
                        angleMagnitude -= 15;

                        // Rebuilds the label centre from the polar values, pulled 15 units closer
                        // to the level point than the data point itself.
                        double angleX = userImageLevelPoint.X - angleMagnitude * Math.Sin(imageAngle);
                        double angleY = userImageLevelPoint.Y - angleMagnitude * Math.Cos(imageAngle);

                        PointF locationAlongCircle = new PointF((float)angleX, (float)angleY);

                        // Moves the point from the label centre to its top-left corner, using the
                        // measured text size.
                        locationAlongCircle.X -= stringSize.Width / 2.0f;
                        locationAlongCircle.Y -= (stringSize.Height / 2.0f);

                        RectangleF circleBounds = new RectangleF(locationAlongCircle.X, locationAlongCircle.Y, stringSize.Width, stringSize.Height);

                        // A translucent black ellipse behind each number keeps the white text
                        // readable over any image.
                        g.FillEllipse(_angleBrush, circleBounds);

                        g.DrawString(angleString, tempFont, Brushes.White, locationAlongCircle);
                    }
                }
            }

        }


        #endregion

        #region Trace Drawing
        /// <summary>
        /// Builds the pens and brush from the current colors before the base initialization runs.
        /// The TraceColor and DataPointColor setters dispose these objects, so they must exist
        /// before either setter changes a color.
        /// </summary>
        protected override void InitializeData()
        {
            _dataPointPen = new Pen(DataPointColor, DataPointWidth);
            _dataPointBrush = new SolidBrush(DataPointColor);
            _tracePen = new Pen(TraceColor, TraceWidth);
            base.InitializeData();
        }


        /// <summary>
        /// Determines the data point pen
        /// </summary>
        public Pen DataPointPen
        {
            get { return _dataPointPen; }
        }

        /// <summary>
        /// Gets the unscaled point for the data point index
        /// </summary>
        /// <param name="index">the index</param>
        /// <returns>the Unscaled PointF</returns>
        public PointF GetDataPointUnscaled(int index)
        {
            // Throws for an index outside ShadeDataPoints, because the list indexer is used
            // directly.
            return GetDataPointUnscaled(_shadeDistanceInfo.ShadeDataPoints[index]);
        }

        /// <summary>
        /// Gets or sets teh shade data info
        /// </summary>
        public ShadeDistanceInfo ShadeDistanceInfo
        {
            get
            {
                return _shadeDistanceInfo;
            }
            // A null value is ignored. Otherwise each member is copied into the existing instance,
            // because the manager holds a reference to that same object.
            set
            {
                if (value == null)
                {
                    return;
                }
                _shadeDistanceInfo.AdjustedDistance = value.AdjustedDistance;
                _shadeDistanceInfo.CompassOffset = value.CompassOffset;
                _shadeDistanceInfo.DistanceObstructionRegions = value.DistanceObstructionRegions;
                _shadeDistanceInfo.ForwardBackward = value.ForwardBackward;
                _shadeDistanceInfo.LevelOffset = value.LevelOffset;
                _shadeDistanceInfo.RightLeft = value.RightLeft;
                _shadeDistanceInfo.ShadeDataPoints = value.ShadeDataPoints;
                _shadeDistanceInfo.UpDown = value.UpDown;

                if (_shadeDistanceInfo != null)
                {
                    // Assigning regions from another info object leaves them pointing at their old
                    // host, so each one is re-hosted onto this control.
                    foreach (DistanceObstructionRegion region in _shadeDistanceInfo.DistanceObstructionRegions)
                    {
                        region.Host = this;
                    }
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Removes all data points
        /// </summary>
        public override void ClearDataPoints()
        {
            // Clears the selection first, so no stale region survives after its region list is
            // emptied.
            _selectedRegion = null;
            _shadeDistanceInfo.ClearDistanceObstructionRegions();
            base.ClearDataPoints();
        }

        /// <summary>
        /// Sets/Gets the trace color
        /// </summary>
        public Color TraceColor
        {
            get { return _traceColor; }
            set
            {
                if (_traceColor != value)
                {
                    // A change replaces the pen only on this instance, while the stored color is
                    // static and shared. An equal color is ignored, so no pen is rebuilt and no
                    // repaint happens.
                    _traceColor = value;
                    _tracePen.Dispose();
                    _tracePen = new Pen(_traceColor, TraceWidth);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// gets the trace pen
        /// </summary>
        public Pen TracePen
        {
            get { return _tracePen; }
        }

        /// <summary>
        /// Gets the color of the data points
        /// </summary>
        public Color DataPointColor
        {
            get { return _dataPointColor; }
            set
            {
                // Same pattern as TraceColor, but both the pen and the fill brush are disposed and
                // rebuilt.
                if (_dataPointColor != value)
                {
                    _dataPointColor = value;
                    _dataPointPen.Dispose();
                    _dataPointPen = new Pen(_dataPointColor, DataPointWidth);
                    _dataPointBrush.Dispose();
                    _dataPointBrush = new SolidBrush(_dataPointColor);
                    Invalidate();
                }
            }
        }
        #endregion



        /// <summary>
        /// Gets the image rotation point
        /// </summary>
        /// <param name="bounds">The bounds of this control</param>
        /// <returns>the image rotation point</returns>
        protected override PointF GetImageRotationPoint(RectangleF bounds)
        {
            // Rotation happens around the level point, so the horizon stays centred while the
            // image turns.
            return GetLevelPoint(bounds);
        }

        /// <summary>
        /// Paints to the image
        /// </summary>
        /// <param name="graphics">The graphics object</param>
        /// <param name="bounds">The bounds of the image</param>
        protected override void PaintToGraphics(Graphics graphics, RectangleF bounds)
        {
            // The flag stops a paint triggered from within this paint, for example by changing the
            // cursor or the text box location, from running again. The finally block always clears
            // it.
            if (_paintToGraphicsActive)
            {
                return;
            }
            _paintToGraphicsActive = true;
            //Need this here for Clear to work on refreshes 

            GraphicsPath myPath = null;
            try
            {
                // Filling with white first clears the previous frame when the control refreshes.
                graphics.FillRectangle(Brushes.White, bounds);
                graphics.DrawRectangle(Pens.White, Rectangle.Round(bounds));

                // With a circular mask, everything painted afterwards is clipped to the ellipse
                // inside the scaled clipping rectangle. The path is kept so the finally block can
                // dispose it.
                if (ApplyCircularMask)
                {
                    myPath = new GraphicsPath();
                    myPath.AddEllipse(GetScaledClippingRectangle(bounds));
                    graphics.SetClip(myPath, CombineMode.Replace);
                }
                // Layers are painted in order: the base image, the manager's shade regions, the
                // in-progress drag line, then the deciduous areas on top.
                base.PaintToGraphics(graphics, bounds);

                //Draw the shade analysis
                _shadeDistanceManager.PaintToGraphics(graphics, bounds);

                //If we have pötential region points, draw them
                if (_potentialRegionPoints.Count > 1)
                {
                    // A single point cannot form a line, so the drag preview appears only once at
                    // least two points exist. Each point is converted to scaled control
                    // coordinates.
                    PointF[] pointsF = new PointF[_potentialRegionPoints.Count];

                    Pen edittingPen = _reverseDrawing
                        ? DistanceObstructionRegion.ReverseEditingPen
                        : DistanceObstructionRegion.EditingPen;

                    int index = 0;

                    foreach (var dataPoint in _potentialRegionPoints)
                    {
                        pointsF[index++] = GetDataPointScaled(dataPoint, bounds);
                    }

                    graphics.DrawLines(edittingPen, pointsF);
                }

                //Paint the selected areas
                _deciduousAreas.PaintToGraphics(graphics, bounds);

                //Determine if the cursor is different.
                if (Cursor != _moveSuggestedCursor)
                {
                    // Applies the cursor chosen by the mouse handlers. It is assigned only when it
                    // differs, to avoid needless cursor changes.
                    Cursor = _moveSuggestedCursor;
                }

                //Adjust the text box if we made one
                if ((_selectedRegionDistanceTextBox != null) && (_selectedRegion != null))
                {
                    // The distance box follows its region whenever the view is scaled or moved.
                    RectangleF imageRectangle = GetScaledClippingRectangle(bounds);
                    _selectedRegionDistanceTextBox.Location =
                        _selectedRegion.GetTextPoint(imageRectangle, _selectedRegionDistanceTextBox.Width, _selectedRegionDistanceTextBox.Height);
                }
            }
            finally
            {
                // The clip is reset whenever the mask was applied, even if painting threw, so
                // later painting on the same Graphics is unaffected.
                if (ApplyCircularMask)
                {
                    graphics.ResetClip();
                }
                if (myPath != null)
                {
                    myPath.Dispose();
                }
                _paintToGraphicsActive = false;

            }
        }
        /// <summary>
        /// Shared guard for the click handlers. While one handler runs, a second click event, or a
        /// mouse move, returns immediately instead of working on half-updated state.
        /// </summary>
        private bool mouseClickEventActive = false;

        /// <summary>
        /// Double-clicking a region with a non-negative distance selects it and opens the distance
        /// box prefilled with its current value. The hit test uses control-space e.Location, not
        /// the unscaled point.
        /// </summary>
        protected override void HandleMouseDoubleClick(PointF imagePoint, MouseEventArgs e)
        {
            if (mouseClickEventActive)
            {
                return;
            }
            mouseClickEventActive = true;
            try
            {
                //Get the distance obstruction region we clicked previously
                foreach (var distanceRegion in _shadeDistanceInfo.DistanceObstructionRegions)
                {
                    if (distanceRegion.ContainsPoint(new PointF(e.Location.X, e.Location.Y)))
                    {
                        if (distanceRegion.Distance >= 0)
                        {
                            _selectedRegion = distanceRegion;
                            CreateTextBox(_selectedRegion, _selectedRegion.Distance.ToString(CultureInfo.CurrentCulture));
                        }

                        // Stops at the first region containing the click, even if that region has
                        // a negative distance and so was not selected.
                        return;

                    }
                }
            }
            finally
            {
                mouseClickEventActive = false;
            }
        }

        /// <summary>
        /// On a left click, this either selects an existing region or starts a drag. A drag starts
        /// only when the click lies within MaxNormalDistance of the trace. The base handler runs
        /// afterwards, except when a region is selected, which returns early.
        /// </summary>
        protected override void HandleMouseDown(PointF unscaledMouseLocation, MouseEventArgs e)
        {
            //Prevent Duplicates. If Mouse up had to occur before the mouse down was complete.
            if (mouseClickEventActive)
            {
                return;
            }
            mouseClickEventActive = true;
            try
            {
                // Resets the cursor at once; the next mouse move chooses a new suggestion.
                Cursor = Cursors.Default;
                //Get the distance obstruction region we clicked previously
                if (e.Button == MouseButtons.Left)
                {
                    foreach (var distanceRegion in _shadeDistanceInfo.DistanceObstructionRegions)
                    {

                        // Only regions with a non-negative distance can be selected by clicking.
                        // Selecting one returns before a drag can start.
                        if ((distanceRegion.Distance >= 0) && distanceRegion.ContainsPoint(new PointF(e.Location.X, e.Location.Y)))
                        {
                            _selectedRegion = distanceRegion;
                            Invalidate();
                            return;
                        }
                    }
                    //We didn't click in any areas 
                    _selectedRegion = null;
                    // Clicking empty space clears the selection. When no trace segment is near
                    // enough, the index is -1 and no drag starts.
                    _initialMouseIndex = DetermineInsertIndex(unscaledMouseLocation);
                    //Always start non-shade
                    if (_initialMouseIndex != -1)
                    {
                        //We may clock on a line, or  beyond a line. if we click beyond a line then we need to start a new line, ans should snap the othe. snap by 50 pixels
                        ShadeDataPoint mouseOffset = null;
                        // An insert index of 1 means the closest segment is the first one. A click
                        // within 50 units of the very first trace point snaps onto it and moves
                        // the start index to 0.
                        if (_initialMouseIndex == 1)
                        {
                            PointF firstPoint = FirstShadeDataPointLocation;
                            if (GeneralHelpers.DistanceBetweenPoints(firstPoint, unscaledMouseLocation) < 50D)
                            {
                                unscaledMouseLocation = firstPoint;
                                mouseOffset = new ShadeDataPoint(FirstShadeDataPoint);
                                mouseOffset.MarkerType = MarkerType.Start;
                                _initialMouseIndex = 0;
                            }
                        }
                        else if (_initialMouseIndex == _shadeDistanceInfo.ShadeDataPoints.Count - 1)
                        {
                            PointF lastPoint = LastShadeDataPointLocation;
                            // Near the last trace point, the click snaps onto it within the same
                            // 50-unit radius, but the index stays at the last point.
                            if (GeneralHelpers.DistanceBetweenPoints(lastPoint, unscaledMouseLocation) < 50.0D)
                            {
                                unscaledMouseLocation = lastPoint;
                                mouseOffset = new ShadeDataPoint(LastShadeDataPoint);
                                mouseOffset.MarkerType = MarkerType.Start;
                            }
                        }

                        // Away from both ends, the start is snapped to a vertex within
                        // LineSegmentSnapDistance or projected onto the segment. A brand-new
                        // offset is created only when no existing vertex was snapped.
                        if (mouseOffset == null)
                        {
                            ShadeDataPoint shadeDataPoint;
                            PointF actualMouseLocation = DetermineOnLineLocation(unscaledMouseLocation, true, LineSegmentSnapDistance, out shadeDataPoint);

                            mouseOffset = new ShadeDataPoint(shadeDataPoint ?? CreateOffsetFactorWRTLevel(ImageType, actualMouseLocation))
                            {
                                MarkerType = MarkerType.Start
                            };
                        }
                        // Setting the start offset arms the drag. HandleMouseMove builds the
                        // preview only while it is non-null and MouseDownOnMe is true.
                        _initialMouseOffset = mouseOffset;


                        Invalidate();
                    }
                }

                // Lets the base class record the press; HandleMouseUp later relies on its
                // MouseDownOnMe state.
                base.HandleMouseDown(unscaledMouseLocation, e);
            }
            finally
            {
                mouseClickEventActive = false;
            }
        }

        /// <summary>
        /// Returns null for an empty list. Callers pass the result to SameLocation or the
        /// ShadeDataPoint constructor.
        /// </summary>
        private ShadeDataPoint FirstShadeDataPoint
        {
            get
            {
                if (_shadeDistanceInfo.ShadeDataPoints.Count <= 0)
                {
                    return null;
                }
                return _shadeDistanceInfo.ShadeDataPoints[0];
            }
        }

        /// <summary>
        /// Indexes ShadeDataPoints directly, so this is valid only when at least one point exists.
        /// </summary>
        private PointF FirstShadeDataPointLocation
        {
            get
            {
                return GetDataPointUnscaled(0);
            }
        }

        /// <summary>
        /// Returns null when there are no points; otherwise returns the last traced point.
        /// </summary>
        private ShadeDataPoint LastShadeDataPoint
        {
            get
            {
                if (_shadeDistanceInfo.ShadeDataPoints.Count <= 0)
                {
                    return null;
                }
                return _shadeDistanceInfo.ShadeDataPoints[_shadeDistanceInfo.ShadeDataPoints.Count - 1];
            }
        }

        /// <summary>
        /// Passes LastShadeDataPoint on, which is null when the list is empty.
        /// </summary>
        private PointF LastShadeDataPointLocation
        {
            get
            {
                return GetDataPointUnscaled(LastShadeDataPoint);
            }
        }

        /// <summary>
        /// Turns a completed drag into a new region. The inner finally always clears the drag
        /// state. The new region is selected and its distance box opened only when no early return
        /// happened.
        /// </summary>
        protected override void HandleMouseUp(PointF unscaledMouseLocation, MouseEventArgs e)
        {
            //Prevent duplicates. Need to prevent mouse up from being triggered if the mouse down event is still in progress
            if (mouseClickEventActive)
            {
                return;
            }
            mouseClickEventActive = true;
            try
            {
                // The base handler runs first so MouseDownOnMe reflects this press. A release that
                // did not start on this control ends here.
                base.HandleMouseUp(unscaledMouseLocation, e);

                if (!MouseDownOnMe)
                {
                    return;
                }

                DistanceObstructionRegion newRegion;
                try
                {
                    // A click without a drag leaves no points, so nothing is created. The inner
                    // finally still resets the drag state.
                    if (_potentialRegionPoints.Count == 0)
                    {
                        return;
                    }

                    // Too short a stretch is rejected with a message; see
                    // VerifyPotentialRegionPointDistance.
                    if (!VerifyPotentialRegionPointDistance())
                    {
                        return;
                    }

                    // Indices are pushed in ascending order and popped in descending order. Each
                    // RemoveAt therefore leaves the positions of the indices still waiting to be
                    // removed unchanged. For example, with indices 0 and 3 pending, 3 is removed
                    // before 0.
                    Stack<int> regionsToClear = new Stack<int>();

                    //Delete old edit lines
                    for (int i = 0; i < _potentialRegionPoints.Count; i++)
                    {
                        var regionPoint = _potentialRegionPoints[i];

                        if ((regionPoint.MarkerType == MarkerType.Start) ||
                            (regionPoint.MarkerType == MarkerType.End))
                        {
                            if (regionPoint.RegionId != Guid.Empty)
                            {
                                regionsToClear.Push(i);
                            }
                        }
                    }

                    // Removes the marker points that came from existing regions, identified by a
                    // non-empty RegionId, and keeps the new drag's own start and end markers.
                    while (regionsToClear.Count > 0)
                    {
                        var regionIndex = regionsToClear.Pop();
                        _potentialRegionPoints.RemoveAt(regionIndex);
                    }

                    //Clear any regions that are marked for change. We will recreate them shortly since they exist in the _potentialregionpoints list;
                    for (int i = 0; i < _potentialRegionPoints.Count; i++)
                    {
                        // Regions with a negative distance are deleted before the new region is
                        // inserted. Their points survive in _potentialRegionPoints and become part
                        // of the new region.
                        var region = _potentialRegionPoints[i].DistanceObstructionRegion;
                        if ((region != null) && (region.RegionId != Guid.Empty) && (region.Distance < 0))
                        {
                            _shadeDistanceManager.DeleteRegion(region);
                        }
                    }

                    // Each region gets a new Guid; an empty Guid is what AdoptOrphanPoints treats
                    // as not belonging to a region.
                    newRegion = new DistanceObstructionRegion(this, DistanceUnits, Guid.NewGuid());

                    // The endpoints serve as references for dropping duplicate shade points at the
                    // two ends.
                    var firstPoint = _potentialRegionPoints[0];
                    var lastPoint = _potentialRegionPoints[_potentialRegionPoints.Count - 1];

                    //Handle road suffrage:
                    float minX = float.MaxValue;
                    float maxX = float.MinValue;

                    //Convert to shade data points 
                    for (int i = 0; i < _potentialRegionPoints.Count; i++)
                    {
                        var dataPoint = _potentialRegionPoints[i];
                        // A plain trace point lying at the location of the drag's first or last
                        // point is left out. On fisheye images this always applies. On rectilinear
                        // images it applies only when that point is not also the first or last
                        // point of the whole trace.
                        if (dataPoint.MarkerType == MarkerType.NoMarker)
                        {
                            //Shade points at the ends of the new region are left out
                            if ((dataPoint.SameLocation(firstPoint) || dataPoint.SameLocation(lastPoint)) &&
                                   ((ImageType == ImageType.Fisheye) ||
                                     ((!dataPoint.SameLocation(FirstShadeDataPoint)) && (!dataPoint.SameLocation(LastShadeDataPoint)))))
                            {
                                continue;
                            }
                            var location = GetDataPointUnscaled(dataPoint);
                            minX = Math.Min(minX, location.X);
                            maxX = Math.Max(maxX, location.X);
                        }
                        // Every other point, including the Start and End markers, goes into the
                        // new region in drag order.
                        newRegion.ShadeDataPoints.Add(dataPoint);
                    }
                    // Insertion comes before notification, so listeners see the new region.
                    _shadeDistanceManager.InsertNewRegion(newRegion);
                    _shadeDistanceManager.NotifyOfRegionUpdate();
                }
                finally
                {
                    // Runs on success and on every early return, so no drag preview or armed start
                    // point survives the release.
                    ClearPotentialRegionsPoints();
                    _initialMouseOffset = null;
                    _initialMouseIndex = -1;
                    Cursor = Cursors.Default;
                    Invalidate();
                }

                // Opening the box with null text shows the region's current distance. Because the
                // original text is empty, Escape in that box deletes the brand-new region.
                _selectedRegion = newRegion;
                CreateTextBox(newRegion, null);
            }
            finally
            {
                mouseClickEventActive = false;
            }
        }

        /// <summary>
        /// Clears the potential region points
        /// </summary>
        private void ClearPotentialRegionsPoints()
        {
            // The Count check only avoids clearing a list that is already empty; the result is the
            // same.
            if (_potentialRegionPoints.Count > 0)
            {
                _potentialRegionPoints.Clear();
            }
        }

        /// <summary>
        /// The path length between consecutive unscaled points is summed until it exceeds the
        /// minimum frontage. For example, points at x = 0, 10, 25 and 40 on one row give running
        /// totals of 10, 25 and 40, so the check passes on the third segment.
        /// </summary>
        private bool VerifyPotentialRegionPointDistance()
        {
            // One point has no length, so it fails at once, without a message.
            if (_potentialRegionPoints.Count < 2)
            {
                return false;
            }
            double distanceAlongBlue = 0;

            for (int i = 0; i < _potentialRegionPoints.Count - 1; i++)
            {
                PointF startPoint = GetDataPointUnscaled(_potentialRegionPoints[i]);
                PointF endPoint = GetDataPointUnscaled(_potentialRegionPoints[i + 1]);
                distanceAlongBlue += GeneralHelpers.DistanceBetweenPoints(startPoint, endPoint);

                if (distanceAlongBlue > _minimumRegionRoadFrontage)
                {
                    return true;
                }
            }

            // Reached only when the whole path is 30 units or shorter.
            XtraMessageBox.Show(Resources.TextMessages.ShadeDistanceAreaIsTooNarrow,
                    Resources.TextMessages.Shade_Distance_Area_Rule_Violation,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

            return false;

        }

        /// <summary>
        /// Creates the region distance text box if needed
        /// </summary>
        /// <param name="newRegion"></param>
        /// <param name="text"></param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        private void CreateTextBox(DistanceObstructionRegion newRegion, string text)
        {
            // A null region opens no box, and any existing box stays in place.
            if (newRegion == null)
            {
                return;
            }
            // Only one distance box exists at a time; opening another disposes the previous one.
            if (_selectedRegionDistanceTextBox != null)
            {
                _selectedRegionDistanceTextBox.Dispose();
                _selectedRegionDistanceTextBox = null;
            }

            Cursor = Cursors.Default;
            // The box is placed on this control. PaintToGraphics moves it next to the selected
            // region on every repaint.
            _selectedRegionDistanceTextBox = new TextBox()
            {
                Text = text ?? newRegion.Distance.ToString(CultureInfo.CurrentCulture),
                Parent = this
            };
            _selectedRegionDistanceTextBox.SelectAll();

            // The box gets a fixed width of 75 pixels. Its height comes from the text box
            // defaults, and both values feed GetTextPoint.
            _selectedRegionDistanceTextBox.Width = 75;

            //Use these refrences since the event handler will stick around indefinately
            bool disposeTextBox = true;
            // Each call captures its own pair of flags. Handlers from earlier boxes keep their own
            // copies and cannot affect this box.
            bool escaped = false;
            // Escape cancels and Return commits. Both detach the box from the control by clearing
            // Parent.
            _selectedRegionDistanceTextBox.KeyDown += new KeyEventHandler((sender, args) =>
            {
                if (args.KeyCode == Keys.Escape)
                {
                    escaped = true;
                    // A box opened for a brand-new region has no original text, so cancelling
                    // deletes that region through the selected-region delete path.
                    if (string.IsNullOrEmpty(text))
                    {
                        HandleKeyDelete();
                    }
                    _selectedRegionDistanceTextBox.Parent = null;

                }
                else if (args.KeyCode == Keys.Return)
                {
                    if (_selectedRegionDistanceTextBox != null)
                    {
                        float distanceSpecified;
                        // Uses the current culture's number format. Anything that does not parse,
                        // and any value of zero or less, is rejected.
                        if (!(float.TryParse(_selectedRegionDistanceTextBox.Text, out distanceSpecified)) || (distanceSpecified <= 0f))
                        {
                            // Clearing the flag makes the LostFocus handler skip committing until
                            // a later Return succeeds. The box keeps focus with its text selected.
                            disposeTextBox = false;
                            XtraMessageBox.Show(Resources.TextMessages.Distance_is_invalid, Resources.TextMessages.InvalidDistance, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                            _selectedRegionDistanceTextBox.SelectAll();
                            _selectedRegionDistanceTextBox.Focus();
                            return;
                        }
                        // Both Distance and OriginalDistance are set on every point of the region,
                        // so a later reset does not restore the old distance.
                        disposeTextBox = true;
                        newRegion.Distance = distanceSpecified;
                        foreach (ShadeDataPoint shadePoint in newRegion.ShadeDataPoints)
                        {
                            shadePoint.Distance = (double)distanceSpecified;
                            shadePoint.OriginalDistance = (double)distanceSpecified;
                        }
                        _selectedRegionDistanceTextBox.Parent = null;
                    }
                }
            });
            // Losing focus commits the entry the same way Return does, unless it was cancelled
            // with Escape or an invalid entry is pending. Unlike Return, it also disposes the box
            // and clears the field.
            _selectedRegionDistanceTextBox.LostFocus += new EventHandler((sender, args) =>
            {
                if (_selectedRegionDistanceTextBox != null && disposeTextBox && !escaped)
                {
                    float distanceSpecified;
                    if (!(float.TryParse(_selectedRegionDistanceTextBox.Text, out distanceSpecified)) || (distanceSpecified <= 0f))
                    {
                        disposeTextBox = false;
                        XtraMessageBox.Show(Resources.TextMessages.Distance_is_invalid,
                            Resources.TextMessages.InvalidDistance, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _selectedRegionDistanceTextBox.SelectAll();
                        _selectedRegionDistanceTextBox.Focus();
                        return;
                    }
                    // Points are rewritten only when the value differs from the region's current
                    // distance by more than 1e-05.
                    if (Math.Abs(newRegion.Distance - distanceSpecified) > 1e-05 && distanceSpecified > 0)
                    {
                        newRegion.Distance = distanceSpecified;
                        foreach (ShadeDataPoint shadePoint in newRegion.ShadeDataPoints)
                        {
                            shadePoint.Distance = (double)distanceSpecified;
                            shadePoint.OriginalDistance = (double)distanceSpecified;
                        }
                    }

                    //Dispose
                    _selectedRegionDistanceTextBox.Parent = null;
                    // Clearing the field lets PaintToGraphics stop positioning the box and lets
                    // CreateTextBox skip disposal next time.
                    _selectedRegionDistanceTextBox.Dispose();
                    _selectedRegionDistanceTextBox = null;
                }
            });

            // Focus goes straight to the box, so the user can type the distance without clicking
            // it first.
            _selectedRegionDistanceTextBox.Focus();
            Invalidate();
        }

        /// <summary>
        /// Separate guard for mouse moves. A move is also ignored while any click handler is
        /// running.
        /// </summary>
        private bool mouseMoveEventActive = false;
        /// <summary>
        /// During a drag, this rebuilds _potentialRegionPoints from the start offset to the snapped
        /// pointer position along the trace. Outside a drag, it only chooses a cursor: a hand over
        /// a region with a positive distance, or a pencil near trace points open for drawing.
        /// </summary>
        protected override void HandleMouseMove(PointF unscaledMouseLocation, MouseEventArgs e)
        {
            //Prevent Duplicates. If Mouse up had to occur before the mouse down was complete.
            if (mouseClickEventActive)
            {
                return;
            }
            if (mouseMoveEventActive)
            {
                return;
            }
            mouseMoveEventActive = true;

            // The pointer position is recorded before the try block, so it is updated even on
            // moves that build no preview.
            UnscaledMousePoint = unscaledMouseLocation;
            try
            {
                //Reset the control so that we don't get any lingering effects
                ClearPotentialRegionsPoints();

                if (MouseDownOnMe && (_initialMouseOffset != null))
                {
                    //We need to test all elements to see if we are in an existing region
                    //If so, only update the shade.

                    //Determine if we are in a drawing region
                    ShadeDataPoint snappedPoint;

                    // Holding Ctrl turns off vertex snapping and keeps the pointer position as
                    // projected onto the nearest segment.
                    PointF actualMouseLocation = DetermineOnLineLocation(unscaledMouseLocation, !_keyboard.CtrlKeyDown,
                        LineSegmentSnapDistance, out snappedPoint);

                    // An empty or NaN location means no usable segment is near the pointer. The
                    // cleared preview then stays empty for this move.
                    if (!(actualMouseLocation == PointF.Empty || float.IsNaN(actualMouseLocation.X) || (float.IsNaN(actualMouseLocation.Y))))
                    {
                        // The end of the drag reuses a snapped trace point when there is one;
                        // otherwise a new offset is built from the location.
                        ShadeDataPoint finalMouseOffset = new ShadeDataPoint(snappedPoint ??
                            CreateOffsetFactorWRTLevel(ImageType, actualMouseLocation))
                        { MarkerType = MarkerType.End };

                        // The pencil is the default suggestion. The walk below changes it to No
                        // when the drag crosses ground it may not cover.
                        _moveSuggestedCursor = PencilCursor;
                        //Add Initial Dummy Line

                        ShadeDataPoint initialMouseOffset = _initialMouseOffset;
                        ShadeDataPoint finalCreatorMouseOffset = finalMouseOffset;
                        int initialMouseIndex = _initialMouseIndex;
                        // The end index is the point's own position in the list when it is a trace
                        // point; otherwise it is the segment insert index.
                        int finalMouseIndex = GetIndexForOffset(finalMouseOffset);

                        //We may point to a point that my move underneath the mouse
                        if (finalMouseIndex == -1)
                        {
                            // If the end cannot be placed on any segment, the preview is dropped
                            // for this move.
                            ClearPotentialRegionsPoints();
                            return;
                        }

                        // Only the local copies are swapped. The stored start offset and index
                        // stay as the user pressed them, so the next move works from the same
                        // starting point.
                        _reverseDrawing = IsReverseOrder(_initialMouseOffset, finalMouseOffset);

                        if (_reverseDrawing)
                        {
                            ShadeDataPoint temp = initialMouseOffset;
                            initialMouseOffset = finalCreatorMouseOffset;
                            finalCreatorMouseOffset = temp;
                            int tempIndex = _initialMouseIndex;
                            initialMouseIndex = finalMouseIndex;
                            finalMouseIndex = tempIndex;
                        }

                        // The markers are set after the swap, so the first point in the list is
                        // always Start and the last is always End.
                        initialMouseOffset.MarkerType = MarkerType.Start;
                        finalCreatorMouseOffset.MarkerType = MarkerType.End;

                        // The walk covers trace points from the start index up to, but not
                        // including, the end index. It collects points with a negative distance,
                        // which this code treats as open for a new region, and skips duplicates
                        // already added.
                        _potentialRegionPoints.Add(initialMouseOffset);
                        //Check to see if we can draw over
                        for (int i = initialMouseIndex; i < finalMouseIndex; i++)
                        {
                            ShadeDataPoint shadeDataPoint = _shadeDistanceInfo.ShadeDataPoints[i]; //Each location has duplicates, check the distances
                            // Trace locations can hold several points, so a point is added only
                            // once even when the same object comes up again.
                            if (shadeDataPoint.Distance < 0)
                            {
                                if (!_potentialRegionPoints.Contains(shadeDataPoint))
                                {
                                    _potentialRegionPoints.Add(shadeDataPoint);
                                }
                            }
                            else if (((shadeDataPoint.MarkerType == MarkerType.Start) ||
                                   (shadeDataPoint.MarkerType == MarkerType.End)) &&
                                  (shadeDataPoint.SameLocation(finalCreatorMouseOffset)))
                            {
                                //We simply run into an existing region, and we should end the scan to check existing points.
                                break;
                            }
                            else //We hit a nonshade, non potential region area
                            {
                                // Any other point means the drag would cross a region that already
                                // has a distance. The whole preview is discarded below and the No
                                // cursor is shown.
                                _moveSuggestedCursor = Cursors.No;
                                break;
                            }

                        }
                        // The end marker is added only when the walk finished without hitting
                        // ground that cannot be covered.
                        if (_moveSuggestedCursor != Cursors.No)
                        {
                            if (!_potentialRegionPoints.Contains(finalCreatorMouseOffset))
                            {
                                _potentialRegionPoints.Add(finalCreatorMouseOffset);
                            }
                        }
                        else
                        {
                            _potentialRegionPoints.Clear();
                        }
                    }
                }
                else
                {
                    // Outside a drag, the suggestion starts as No and is then upgraded: to a hand
                    // inside a region with a positive distance, then to a pencil where the trace
                    // can take a new region.
                    _moveSuggestedCursor = Cursors.No;

                    //Determine if we are in  a non-shade area
                    foreach (var distanceRegion in _shadeDistanceInfo.DistanceObstructionRegions)
                    {

                        // Hit-testing uses control-space e.Location, like the click handlers.
                        if ((distanceRegion.Distance > 0) && distanceRegion.ContainsPoint(new PointF(e.Location.X, e.Location.Y)))
                        {
                            _moveSuggestedCursor = Cursors.Hand;
                            break;
                        }
                    }

                    // Because the value here is always No or the hand, this check always passes. A
                    // pencil-eligible spot near the trace therefore overrides a hand.
                    if (_moveSuggestedCursor != PencilCursor)
                    {
                        // Every point sharing the location of the nearest segment end is checked.
                        // A single one with a negative distance is enough to show the pencil.
                        int index = DetermineInsertIndex(unscaledMouseLocation);
                        if (index != -1)
                        {
                            var shadeDataPoint = _shadeDistanceInfo.ShadeDataPoints[index];
                            var shadeDataPoints = _shadeDistanceInfo.ShadeDataPoints;

                            var allPointsHere = shadeDataPoint.GetAllPointsHere(shadeDataPoints);

                            foreach (int index2 in allPointsHere)
                            {
                                if (shadeDataPoints[index2].Distance < 0)
                                {
                                    _moveSuggestedCursor = PencilCursor;
                                    break;
                                }
                            }
                        }
                    }
                }

                Invalidate();
            }
            finally
            {
                mouseMoveEventActive = false;
            }
        }

        /// <summary>
        /// Prefers the point's own index when it is a trace point, and falls back to the nearest
        /// segment's insert index. The result is -1 when the point is not near any segment.
        /// </summary>
        private int GetIndexForOffset(ShadeDataPoint offset)
        {
            int indexFinal = _shadeDistanceInfo.ShadeDataPoints.IndexOf(offset);
            if (indexFinal != -1)
            {
                return indexFinal;
            }
            return DetermineInsertIndex(GetDataPointUnscaled(offset));
        }

        /// <summary>
        /// Determines if we are editing with the intial data point start first and finishing in the furthest in the back corner, thus ending in my removing some of the region
        /// </summary>
        /// <param name="initialOffset">The initial ShadeDataPoint Clicked</param>
        /// <param name="finalOffset">The final ShadeDataPoint </param>
        /// <returns></returns>
        private bool IsReverseOrder(ShadeDataPoint initialOffset, ShadeDataPoint finalOffset)
        {
            // The same object, or two points with equal coordinates, never counts as reversed.
            if ((initialOffset == finalOffset) || initialOffset.Coordinates.Equals(finalOffset.Coordinates))
            {
                return false;
            }

            PointF initialLocation = PointF.Empty;
            PointF finalLocation = PointF.Empty;
            // Each index is found by object identity first. A point not in the trace is placed by
            // segment insert index, and its location is kept for the tie-break below.
            int initialInsertIndex = _shadeDistanceInfo.ShadeDataPoints.IndexOf(initialOffset);
            if (initialInsertIndex == -1)
            {
                initialLocation = GetDataPointUnscaled(initialOffset);
                initialInsertIndex = DetermineInsertIndex(initialLocation);
            }
            int finalInsertIndex = _shadeDistanceInfo.ShadeDataPoints.IndexOf(finalOffset);
            if (finalInsertIndex == -1)
            {
                finalLocation = GetDataPointUnscaled(finalOffset);
                finalInsertIndex = DetermineInsertIndex(finalLocation);
            }


            // When either position is unknown, the drag is treated as forward.
            if (initialInsertIndex == -1)
            {
                return false;
            }
            if (finalInsertIndex == -1)
            {
                return false;
            }
            // A start lying later in the trace than the end means the drag runs backwards.
            if (initialInsertIndex > finalInsertIndex)
            {
                return true;
            }


            // When both points fall on the same segment, order is decided by distance from the
            // segment's start vertex. Locations not computed above are filled in first.
            if (initialInsertIndex == finalInsertIndex)
            {
                if (initialLocation == PointF.Empty)
                {
                    initialLocation = GetDataPointUnscaled(initialOffset);
                }
                if (finalLocation == PointF.Empty)
                {
                    finalLocation = GetDataPointUnscaled(finalOffset);
                }

                //Determine where on the current line are we
                int indexPreviousPoint = initialInsertIndex - 1;
                // Steps backwards past vertices that duplicate the current one, within 0.001
                // units, to find a distinct start vertex for the segment.
                PointF currentPoint = GetDataPointUnscaled(initialInsertIndex);
                PointF previousPoint = GetDataPointUnscaled(indexPreviousPoint);

                while (GeneralHelpers.DistanceBetweenPoints(currentPoint, previousPoint) <= 0.001)
                {
                    indexPreviousPoint -= 1;
                    if (indexPreviousPoint < 0)
                    {
                        break;
                    }
                    previousPoint = GetDataPointUnscaled(indexPreviousPoint);
                }

                // The start being farther than the end from that vertex means the drag moves
                // backwards along the segment. For example, with the vertex at (0,0), a start at
                // (8,0) and an end at (3,0), the drag is reversed.
                double initialOffsetDistance = GeneralHelpers.DistanceBetweenPoints(previousPoint, initialLocation);
                double finalOffsetDistance = GeneralHelpers.DistanceBetweenPoints(previousPoint, finalLocation);

                return (initialOffsetDistance > finalOffsetDistance);
            }
            return false;
        }

        /// <summary>
        /// Determines the insert index for the mouse using the image offset factors
        /// </summary>
        /// <param name="unscaledPointOfInterest">The point for determining where to insert the offset factor</param>
        /// <returns>The insert index. -1 if cannot determine or exceeds the maximum normal distance</returns>
        public int DetermineInsertIndex(PointF unscaledPointOfInterest)
        {
            // At least two points are needed to form a segment, so smaller lists always give -1.
            if (_shadeDistanceInfo.ShadeDataPoints.Count < 2)
            {
                return -1;
            }

            int bestIndex = -1;
            double lowestDistance = double.MaxValue;

            // Each segment i to i+1 is tested using the cached unscaled positions of its
            // endpoints. Segments of zero length, made by duplicate points, are skipped.
            for (int i = 0; i < _shadeDistanceInfo.ShadeDataPoints.Count - 1; i++)
            {

                ShadeDataPoint point1 = _shadeDistanceInfo.ShadeDataPoints[i];
                ShadeDataPoint point2 = _shadeDistanceInfo.ShadeDataPoints[i + 1];

                PointF point3 = point1.GetCachedUnscaledPointF(this);
                PointF point4 = point2.GetCachedUnscaledPointF(this);

                //Don't handle dupes
                if (point3 != point4)
                {
                    // The distance is to the nearest point on the segment, or to an endpoint when
                    // the perpendicular falls outside the segment.
                    var distance = GeneralHelpers.NormalDistanceToLineSegmentOrEndPoint(unscaledPointOfInterest, point3, point4);
                    // A tie within 0.0001 goes to the later segment. A pointer exactly at a shared
                    // vertex therefore picks the segment that begins there.
                    if (distance < lowestDistance || GeneralHelpers.WithinTolerance(distance, lowestDistance, 0.0001))
                    {
                        // The index returned is that of the segment's second point. That is where
                        // a new point would be inserted, and it is how callers find the segment's
                        // first point, at index - 1.
                        bestIndex = i + 1;
                        lowestDistance = distance;
                    }
                }
            }

            //Too far from any line
            if (lowestDistance < MaxNormalDistance)
            {
                // The result is accepted only when strictly closer than MaxNormalDistance; any
                // farther pointer gives -1.
                return bestIndex;
            }
            return -1;


        }

        /// <summary>
        /// Gets the maximum normal distance tolerance away from a point we should check to see if an already existing line exists
        /// </summary>
        private double MaxNormalDistance
        {
            // The value is 20 units unless the clipping rectangle height divided by 58 exceeds 10,
            // in which case that ratio is used. For example, a height of 870 gives 15, a height of
            // 1160 gives 20, and a height of 1740 gives 30.
            get
            {
                double defaultDistance = 20;
                double multiplierRatio = ClippingRectangle.Height / 58.0f;
                if (multiplierRatio > 10.0d)
                {
                    defaultDistance = multiplierRatio;
                }
                return defaultDistance;
            }
        }

        /// <summary>
        /// Maps a pointer position onto the nearest trace segment. With snapping on, it snaps to a
        /// segment endpoint closer than snapThreshold and returns that point through snappedPoint.
        /// Otherwise it projects onto the segment, clamped to its ends. PointF.Empty means no
        /// position could be found.
        /// </summary>
        private PointF DetermineOnLineLocation(PointF unscaledPointOfInterest, bool shouldSnap, int snapThreshold,
            out ShadeDataPoint snappedPoint)
        {
            snappedPoint = null;
            // This finds the closest segment, from point bestIndex - 1 to point bestIndex, within
            // MaxNormalDistance.
            int bestIndex = DetermineInsertIndex(unscaledPointOfInterest);
            if (bestIndex == -1)
            {
                return PointF.Empty; //Can't be determined;
            }
            PointF point1 = GetDataPointUnscaled(bestIndex - 1);
            PointF point2 = GetDataPointUnscaled(bestIndex);

            if (shouldSnap)
            {
                double point1Distance = GeneralHelpers.DistanceBetweenPoints(point1, unscaledPointOfInterest);
                double point2Distance = GeneralHelpers.DistanceBetweenPoints(point2, unscaledPointOfInterest);

                // Snapping picks the nearer endpoint, with ties going to the first one. Only an
                // endpoint strictly closer than the threshold is used.
                if (point1Distance <= point2Distance && (point1Distance < snapThreshold))
                {
                    snappedPoint = _shadeDistanceInfo.ShadeDataPoints[bestIndex - 1];
                    return point1;
                }
                else if ((point2Distance < point1Distance) && (point2Distance < snapThreshold))
                {
                    snappedPoint = _shadeDistanceInfo.ShadeDataPoints[bestIndex];
                    return point2;
                }
            }



            // A segment of zero length has nowhere else to project, so its single location is
            // returned.
            if (point1 == point2)
            {
                return point1;
            }
            // The angles at point1 and point2 of the triangle formed with the pointer decide
            // whether the projection lands inside the segment. A degenerate triangle yields NaN
            // and gives PointF.Empty.
            var angles = GeneralHelpers.DetermineAnglesOfTriangle(point1, point2, unscaledPointOfInterest);

            double angle1 = angles.angleAB_CA;
            if (double.IsNaN(angle1))
            {
                return PointF.Empty;
            }
            double angle2 = angles.angleAB_BC;
            if (double.IsNaN(angle2))
            {
                return PointF.Empty;
            }
            // An obtuse angle at either endpoint means the perpendicular falls outside the
            // segment, so the result is clamped to that endpoint.
            if (angle1 > GeneralHelpers.Rad90)
            {
                return point1;
            }
            if (angle2 > GeneralHelpers.Rad90)
            {
                return point2;
            }

            //Point3 forms a triangle with a hypotinuse which would be the line we are looking for from point1 to point 2, and one of the angles being angle1.
            //This is a triangle we can use our trigonemtry functions for
            //To determine how far along the line we must move, all we need to do is find the distance between (point1, point3) and multiply it by Cos(angle1) and divide by the distance from point1 and point2
            double distanceRatio = Math.Abs(GeneralHelpers.DistanceBetweenPoints(point1, unscaledPointOfInterest) * Math.Cos(angle1)) / GeneralHelpers.DistanceBetweenPoints(point1, point2);
            // For example, with point1 at (0,0), point2 at (10,0) and the pointer at (4,3), the
            // distance is 5 and cos(angle1) is 0.8. That gives 4 / 10, a ratio of 0.4, which is
            // passed to GetPointAlongLine.
            return GeneralHelpers.GetPointAlongLine(point1, point2, (float)distanceRatio);

        }

        /// <summary>
        /// Returns a square hit area, one data point size on each side, centred on the reference
        /// point. It grows with the reference distance, as in GetDataPointSize.
        /// </summary>
        public RectangleF GetHitRectangle(PointF referencePoint, RectangleF bounds)
        {
            float dataPointSize = GetDataPointSize(bounds);
            return GeneralHelpers.CenterAroundPoint(referencePoint, dataPointSize, dataPointSize);


        }

        /// <summary>
        /// Get the hit rectangle we can drag for this control
        /// </summary>
        /// <param name="referencePoint">the reference point</param>
        /// <returns>the hit rectangle</returns>
        protected override RectangleF GetHitRectangle(PointF referencePoint)
        {
            // The base hit test uses the unscaled clipping rectangle as its bounds.
            return GetHitRectangle(referencePoint, ClippingRectangle);
        }

        /// <summary>
        /// Tabs forwards or backwards through the control
        /// </summary>
        /// <param name="forwards">True if we should move forwards</param>
        protected override void HandleTab(bool forwards)
        {
            // Does nothing when there are no regions, so the selection is unchanged.
            if (_shadeDistanceInfo.DistanceObstructionRegions.Count == 0)
            {
                return;
            }

            // With no selection, the search starts before the first region when moving forwards,
            // or wraps to the last region when moving backwards.
            int regionIndex = -1;

            // Records that the index has already wrapped once. A second wrap means every region
            // was visited without finding a selectable one.
            bool tabLooped = false;
            if (_selectedRegion != null)
            {
                regionIndex = _shadeDistanceInfo.DistanceObstructionRegions.IndexOf(_selectedRegion);
            }
            // Steps through the regions and skips those with a negative distance. For example,
            // with three regions, index 2 selected and moving forwards, the index becomes 3 and
            // wraps to 0.
            do
            {
                regionIndex += forwards ? 1 : -1;


                if (regionIndex >= _shadeDistanceInfo.DistanceObstructionRegions.Count)
                {
                    regionIndex = 0;
                    if (tabLooped)
                    {
                        regionIndex = -1;
                        break;
                    }
                    tabLooped = true;
                        
                }
                else if (regionIndex < 0)
                {
                    // Moving backwards past the first region wraps to the last, with the same
                    // single-wrap limit.
                    regionIndex = _shadeDistanceInfo.DistanceObstructionRegions.Count - 1;
                    if (tabLooped)
                    {
                        regionIndex = -1;
                        break;
                    }
                    tabLooped = true;
                }
            } while (_shadeDistanceInfo.DistanceObstructionRegions[regionIndex].Distance < 0);

            // When no selectable region exists, the index is -1 and the current selection is left
            // as it was.
            if (regionIndex >= 0)
            {
                _selectedRegion = _shadeDistanceInfo.DistanceObstructionRegions[regionIndex];
            }
            Invalidate();
        }

        /// <summary>
        /// Cancels an in-progress drag and the current selection. An open distance box is left for
        /// its own Escape handling.
        /// </summary>
        protected override void HandleKeyEscape()
        {
            _initialMouseOffset = null;
            _initialMouseIndex = -1;

            ClearPotentialRegionsPoints();
            Cursor = Cursors.Default;
            _selectedRegion = null;
            Invalidate();
        }

        /// <summary>
        /// Deletes only the selected region, then tells the manager that regions changed.
        /// </summary>
        protected override void HandleKeyDelete()
        {
            if (_selectedRegion != null)
            {
                // The selection is cleared before deleting, so nothing can see a selected region
                // that has already been deleted.
                DistanceObstructionRegion selectedReference = _selectedRegion;
                _selectedRegion = null;
                _shadeDistanceManager.DeleteRegion(selectedReference);
                _shadeDistanceManager.NotifyOfRegionUpdate();
                Invalidate();
            }
        }

        /// <summary>
        /// These host members forward to the shared shade info and to the base geometry, so regions
        /// measure themselves in this control's scaled space.
        /// </summary>
        int IObstructionRegionHost.IndexOf(DistanceObstructionRegion region)
        {
            return _shadeDistanceInfo.DistanceObstructionRegions.IndexOf(region);
        }

        PointF IObstructionRegionHost.GetLevelPointScaled(RectangleF bounds)
        {
            return GetLevelPoint(bounds);
        }

        double IObstructionRegionHost.GetControlReferenceDistance(RectangleF bounds)
        {
            return GetReferenceDistance(bounds);
        }

        /// <summary>
        /// The outline is built from the manager's obstruction points, not from the raw traced
        /// points.
        /// </summary>
        PointF[] IObstructionRegionHost.obstructionRegion(RectangleF bounds)
        {
            var obstructionPoints = _shadeDistanceManager.GetObstructionPoints();

            return GetPointsDefiningRegion(bounds, obstructionPoints);
        }

        #region Implementation of IDeciduousAreasHost
        /// <summary>
        /// Points are never shown as selected in the deciduous helper.
        /// </summary>
        bool IDeciduousAreasHost.IsSelected(OffsetFactor dataPoint)
        {
            return false;
        }

        /// <summary>
        /// The deciduous helper gets its outline from the full traced shade point list.
        /// </summary>
        PointF[] IDeciduousAreasHost.GetPointsDefiningObstructionRegion(RectangleF bounds)
        {
            return GetPointsDefiningRegion(bounds, _shadeDistanceInfo.ShadeDataPoints);
        }
        #endregion
        /// <summary>
        /// Determines if we should display deciduous Areas
        /// </summary>
        public bool DisplayDeciduousAreas
        {
            // Forwards to the helper; unlike DrawCurve, setting this does not repaint.
            get
            {

                return _deciduousAreas.DisplayAreas;
            }
            set
            {
                _deciduousAreas.DisplayAreas = value;
            }
        }
        #region Image Replacement
        /// <summary>
        /// Sets the image. Sets the reference distance too
        /// </summary>
        /// <param name="newImage">the new image</param>
        /// <param name="skewFactor">teh skew factor</param>
        /// <param name="skipImageManipulation">Should we skip image manipulation</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "skipImageManipulation", Justification = "Reviewed.")]
        public override void SetImage(Image newImage, float skewFactor, bool skipImageManipulation)
        {
            // After the base sets the image, the reference distance defaults to the image height.
            // Callers that know the real value, such as Initializer and GetReferenceImageData,
            // override it afterwards.
            base.SetImage(newImage, skewFactor, skipImageManipulation);
            SetReferenceDistance(newImage.Height);
        }

        /// <summary>
        /// Takes over the tracer's image, traced points, level and compass offsets, geometry and
        /// image type, then rebuilds region membership. SetImage comes first because it resets the
        /// reference distance that the next steps overwrite.
        /// </summary>
        public void Initializer(DiagramTracer diagramTracer)
        {
            // The tracer's image is used at skew 1 with manipulation skipped. The points are then
            // assigned straight into the shared info object, so the manager sees them.
            SetImage(diagramTracer.Image, 1, true);
            ShadeDistanceInfo.ShadeDataPoints = diagramTracer.ShadeDataPoints;
            ShadeDistanceInfo.LevelOffset = diagramTracer.LevelOffset;
            ShadeDistanceInfo.CompassOffset = diagramTracer.CompassOffset;
            // Replaces the default height-based reference distance set by SetImage.
            SetReferenceDistance((float)diagramTracer.GetReferenceDistance());
            ImageAngleInRadians = diagramTracer.ImageAngleInRadians;
            ClippingRectangle = diagramTracer.ClippingRectangle;
            LevelOffset = diagramTracer.LevelOffset;
            CompassOffset = diagramTracer.CompassOffset;
            ApplyCircularMask = diagramTracer.ApplyCircularMask;
            ImageType = diagramTracer.ImageType;

            // Orphaned points are attached to regions before the manager is notified, so its
            // update sees the final membership.
            AdoptOrphanPoints();
            _shadeDistanceManager.NotifyOfRegionUpdate();

            //Handle rectilinear data
            if (diagramTracer.RectilinearData != null)
            {
                // A clone is stored, so later edits here stay off the tracer's rectilinear data.
                var copy = (RectilinearData)diagramTracer.RectilinearData.Clone();
                RectilinearData = copy;
            }
        }
        #endregion

        #region Extraneous point handling
        /// <summary>
        /// Attaches trace points whose RegionId is empty to the region started by the nearest Start
        /// marker before them. The search stops at an End marker, which means the point lies
        /// outside any region. Nothing happens unless at least one region exists.
        /// </summary>
        private void AdoptOrphanPoints()
        {

            //Handle situation when we delete an edge and then re add it. The original distance obstruction region points are left behind
            if (_shadeDistanceInfo.DistanceObstructionRegions.Count > 0)
            {
                // Orphan indices are collected first and handled in ascending order. Adopting a
                // point changes only its own fields and the region's list, so the trace indices
                // stay valid.
                List<int> orphanIndices = new List<int>();
                List<ShadeDataPoint> shadeDataPoints = _shadeDistanceInfo.ShadeDataPoints;
                for (int i = 0; i < shadeDataPoints.Count; i++)
                {
                    if (shadeDataPoints[i].RegionId == Guid.Empty)
                    {
                        orphanIndices.Add(i);
                    }
                }
                foreach (int index in orphanIndices)
                {

                    //Determine the nearest section of blue
                    int startIndex = -1;
                    // Walks backwards from the orphan. The first marker found decides the outcome:
                    // End means no enclosing region, Start gives the region's first index.
                    for (int i = index - 1; i >= 0; i--)
                    {
                        var dataPoint = shadeDataPoints[i];
                        if (dataPoint.MarkerType == MarkerType.End)
                        {
                            break;
                        }
                        if (dataPoint.MarkerType == MarkerType.Start)
                        {
                            startIndex = i;
                            break;
                        }
                    }

                    // The method returns here, so any remaining orphans later in the list are not
                    // examined either.
                    if (startIndex == -1)
                    {
                        return;
                    }

                    // The offset from the Start marker is also used as the insert position in the
                    // region's own point list.
                    AddPointToDistanceRegion(startIndex, index);
                }
            }
        }

        private void AddPointToDistanceRegion(int startIndex, int pointIndex)
        {

            // Gives the point's position relative to the region start. For example, a start at 10
            // and a point at 13 give 3.
            int pointOfInterest = pointIndex - startIndex;
            if (pointOfInterest <= 0)
            {
                return;
            }

            List<ShadeDataPoint> shadeDataPoints = _shadeDistanceInfo.ShadeDataPoints;
            // The region is taken from the Start marker. A marker with no region leaves the point
            // unchanged.
            DistanceObstructionRegion obstructionRegion = shadeDataPoints[startIndex].DistanceObstructionRegion;

            if (obstructionRegion == null)
            {
                return;
            }

            ShadeDataPoint sampleDataPoint = shadeDataPoints[pointIndex];
            sampleDataPoint.RegionId = obstructionRegion.RegionId;
            sampleDataPoint.DistanceObstructionRegion = obstructionRegion;
            // The adopted point takes the region's id, reference and distances, copied from the
            // region's first point.
            sampleDataPoint.Distance = obstructionRegion.ShadeDataPoints[0].Distance;
            sampleDataPoint.OriginalDistance = obstructionRegion.ShadeDataPoints[0].OriginalDistance;

            // The point is inserted only when the offset lies inside the region's current list.
            // For example, offset 3 is inserted into a region of 5 points, but offset 5 is not. In
            // that case the point is still tagged with the region but does not appear in its list.
            if (pointOfInterest >= obstructionRegion.ShadeDataPoints.Count)
            {
                return;
            }
            obstructionRegion.ShadeDataPoints.Insert(pointOfInterest, sampleDataPoint);
        }
        #endregion


        /// <summary>
        /// Sets all points to max shade. Used to bypass having to hand draw all of the lines again when saving a template
        /// </summary>
        public void SetMaxShade()
        {
            // The manager applies the change to the shared data; the control only repaints.
            _shadeDistanceManager.SetMaxShade();
            Invalidate();
        }

        #region Overrides of Control
        /// <summary>
        /// Dispose of the managed resources
        /// </summary>
        /// <param name="disposing">Should we dispose</param>
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Reviewed.")]
        protected override void Dispose(bool disposing)
        {
            // The shared shade info is disposed together with the components container and only
            // when disposing is true. Base disposal follows in every case.
            if (disposing && components != null)
            {
                components.Dispose();
                components = null;
                _shadeDistanceInfo.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region code

        /// <summary>
        /// Creates the components container that Dispose checks before releasing the shared shade
        /// info.
        /// </summary>
        private void InitializeComponent()
        {
            components = new global::System.ComponentModel.Container();
        }
        #endregion
    }
}
