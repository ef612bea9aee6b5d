/*
 * Draws shaded areas over an image on behalf of a host, which scales each stored data point into
 * the drawing bounds, reports selection and supplies the obstruction outline. PaintToGraphics
 * first draws the area still being entered: a ring at its first point, a curve through all its
 * points, and a rubber-band line from its last point to CurrentMousePoint. It then clips to the
 * obstruction outline, fills each finished area and outlines the selected one. Pens and brushes
 * are created once in the constructor and field initializers and reused on every paint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrinoTra.Types;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Controls
{
    public class DeciduousAreaControlHelper
    {
        #region Private data

        /// <summary>
        /// A tension of 0 makes DrawCurve and AddCurve join the points with straight segments
        /// instead of a smooth spline.
        /// </summary>
        private const float LineTension = 0;
        private const int DefaultOpacity = 180;
        private const int DefaultRegionOpacity = 130;
        private const int DefaultTraceWidth = 2;
        private const int DefaultDataPointWidth = 2;

        /// <summary>
        /// Alpha 130 of 255 keeps the yellow fill translucent, so the image shows through shaded
        /// areas.
        /// </summary>
        private readonly Brush _deciduousBrush = new SolidBrush(Color.FromArgb(DefaultRegionOpacity, Color.Yellow));
        /// <summary>
        /// Only assigned when the embedded tree image resource is found in the assembly.
        /// </summary>
        private readonly Brush _deciduousBrushMask;
        private readonly Pen _selectedPen = new Pen(Color.FromArgb(DefaultRegionOpacity, Color.White), 4);
        private readonly Pen _deciduousPen;
        private readonly Pen _dataPointPen = new Pen(Color.FromArgb(DefaultOpacity, Color.Red), DefaultDataPointWidth);

        private DeciduousShadeAreas _deciduousShadeAreas = new DeciduousShadeAreas();

        #endregion

        #region Constructor

        public DeciduousAreaControlHelper(IDeciduousAreasHost host)
        {
            Host = host;

            using (Stream resourceStream = typeof(DiagramTracer).Assembly.GetManifestResourceStream("BrinoTra.Controls.Resources.deciduousTree.gif"))
            {
                if (resourceStream != null)
                {
                    Image deciduousTree = Image.FromStream(resourceStream);
                    // A TextureBrush tiles the tree image across whatever region it fills.
                    _deciduousBrushMask = new TextureBrush(deciduousTree);
                }
            }

            _deciduousPen = new Pen(Color.Salmon, DefaultTraceWidth);

            // The rubber-band line starts at the origin until the host sets a mouse position.
            CurrentMousePoint = new Point(0, 0);
        }

        #endregion

        #region Public Methods

        public DeciduousShadeAreas DeciduousShadeAreas
        {
            get { return _deciduousShadeAreas; }
            // A null value is replaced with an empty set, so painting never has to check for null.
            set { _deciduousShadeAreas = value ?? new DeciduousShadeAreas(); }
        }

        /// <summary>
        /// When true, finished areas are filled with the tiled tree texture instead of the
        /// translucent yellow brush.
        /// </summary>
        public bool ApplyDeciduousBrushMask;

        #endregion

        #region Private Properties
        /// <summary>
        /// The host for which this helper provides functionality.  The host holds the 
        /// area data and also provides us the method of conversion between a point
        /// on the image and a point in the non-transient drawing.
        /// </summary>
        private IDeciduousAreasHost Host { get; set; }

        public bool DisplayAreas { get; set; }

        /// <summary>
        /// The end point of the rubber-band line from the last input point; it is passed to
        /// DrawLine unchanged, so it must already be in drawing coordinates.
        /// </summary>
        public Point CurrentMousePoint { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Nothing is drawn for the input area while it is empty; the finished areas are drawn only
        /// when the host returns more than four outline points.
        /// </summary>
        public void PaintToGraphics(Graphics graphics, RectangleF bounds)
        {
            List<ShadeDataPoint> inputArea = _deciduousShadeAreas.InputArea;

            if (inputArea.Count >= 1)
            {

                OffsetFactor firstPoint = inputArea[0];
                RectangleF hitRect = Host.GetHitRectangle(Host.GetDataPointScaled(firstPoint, bounds), bounds);
                if (Host.IsSelected(firstPoint))
                {
                    // Grows the hit rectangle by 5 on each side (10 wider and taller), draws the
                    // selection ring, then shrinks it back so the normal marker uses the original
                    // size.
                    hitRect.Inflate(5, 5);
                    graphics.DrawEllipse(_selectedPen, hitRect);
                    hitRect.Inflate(-5, -5);
                }

                graphics.DrawEllipse(_dataPointPen, hitRect);

                // DrawCurve needs at least two points, so a one-point area gets only its marker
                // and the rubber-band line.
                if (_deciduousShadeAreas.InputArea.Count > 1)
                {
                    List<PointF> points = inputArea.Select(os => Host.GetDataPointScaled(os, bounds)).ToList();
                    graphics.DrawCurve(_deciduousPen, points.ToArray(), LineTension);
                }

                // The last input point is rounded up to whole pixels because DrawLine is called
                // with integer Points here.
                Point lastLocation = ConvertToPoint(Host.GetDataPointScaled(
                            _deciduousShadeAreas.InputArea[_deciduousShadeAreas.InputArea.Count - 1], bounds));
                Point currentMouseLocation = CurrentMousePoint;

                graphics.DrawLine(_deciduousPen, lastLocation, currentMouseLocation);
            }

            PointF[] mapToArea = Host.GetPointsDefiningObstructionRegion(bounds);

            // At least five outline points are required before any finished area is painted.
            if (mapToArea.Length > 4)
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    path.AddCurve(mapToArea, LineTension);
                    using (Region region = new Region(path))
                    {
                        // Intersecting the clip keeps every fill inside the obstruction outline;
                        // parts of an area outside it are not painted.
                        graphics.SetClip(region, CombineMode.Intersect);

                        foreach (List<ShadeDataPoint> area in _deciduousShadeAreas.Areas)
                        {
                            using (Region r = GetRegion(area, bounds))
                            {
                                graphics.FillRegion(ApplyDeciduousBrushMask ? _deciduousBrushMask : _deciduousBrush, r);
                            }
                        }

                        // -1 means no area is selected; otherwise it indexes into Areas.
                        if (_deciduousShadeAreas.SelectedArea != -1)
                        {
                            List<PointF> points = _deciduousShadeAreas.Areas[_deciduousShadeAreas.SelectedArea].Select(os => Host.GetDataPointScaled(os, bounds)).ToList();
                            graphics.DrawPolygon(_deciduousPen, points.ToArray());
                        }
                    }
                }
            }
        }

        #endregion

        #region Private methods

        private static Point ConvertToPoint(PointF pointF)
        {
            // Rounds each coordinate up, e.g. (3.2, 4.0) becomes (4, 4) and (-1.5, 2.7) becomes
            // (-1, 3).
            return new Point((int)Math.Ceiling(pointF.X), (int)Math.Ceiling(pointF.Y));
        }

        /// <summary>
        /// Builds a region from the area's points joined by straight segments; an area with zero or
        /// one point yields null.
        /// </summary>
        private Region GetRegion(List<ShadeDataPoint> area, RectangleF bounds)
        {
            if (area.Count > 1)
            {
                GraphicsPath path = new GraphicsPath();
                List<PointF> points = area.Select(os => Host.GetDataPointScaled(os, bounds)).ToList();
                path.AddCurve(points.ToArray(), LineTension);

                return new Region(path);
            }

            return null;
        }

        #endregion
    }
}
