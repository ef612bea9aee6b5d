using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using BrinoTra.Types;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Controls
{
    /// <summary>
    /// The common part of DiagramTracer and DiagramTracerAdjustor: the traced points, the
    /// deciduous areas, and the mapping of points onto the image.
    ///
    /// A fisheye point is stored as polar coordinates around the level point, sized by the
    /// reference distance; a rectilinear point by its azimuth and elevation. Each point is placed
    /// by its own ImageType. Unscaled points are in image pixels; scaled ones in the bounds being
    /// painted, as ImagePointToCroppedBoundsPoint maps them, like the level point.
    /// </summary>
    public class BaseTracerControl : BaseReferencePointControl
    {
        /// <summary>
        /// Index into _obstructionArea of the selected point, -1 for none.
        /// </summary>
        protected int selectedIndex = -1;

        protected List<ShadeDataPoint> _obstructionArea = new List<ShadeDataPoint>();

        /// <summary>
        /// Created by the derived control, which is its host.
        /// </summary>
        protected DeciduousAreaControlHelper _deciduousAreas;

        protected bool applyCircularMask;

        /// <summary>
        /// Chooses the elevation factors when fisheye points and images are turned rectilinear.
        /// </summary>
        protected SunpathType sunpathType;

        public BaseTracerControl()
        {
            // At rest a tracer edits its own points. A marker drag, when the reference point
            // options allow one, sets Level or Compass until the mouse is released.
            MovingReferencePoint = ReferencePointEnum.DataPoint;
        }

        /// <summary>
        /// When set, the image is painted and clicked only inside the ellipse of the clipping
        /// rectangle. Rectilinear images turn it off.
        /// </summary>
        public bool ApplyCircularMask
        {
            get { return applyCircularMask; }
            set
            {
                applyCircularMask = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The kind of image shown, given to the points made from clicks.
        /// </summary>
        public ImageType ImageType { get; set; }

        /// <summary>
        /// The rectilinear image and the fisheye state it was made from. The caller owns it and
        /// disposes it.
        /// </summary>
        public RectilinearData RectilinearData { get; set; }

        public PointF GetDataPointUnscaled(OffsetFactor offsetFactor)
        {
            if (offsetFactor.ImageType == ImageType.Rectilinear)
            {
                return offsetFactor.RectilinearPoint();
            }
            return offsetFactor.FisheyePoint(GetLevelPoint(), GetReferenceDistance());
        }

        public PointF GetDataPointScaled(OffsetFactor offsetFactor, RectangleF bounds)
        {
            return ImagePointToCroppedBoundsPoint(GetDataPointUnscaled(offsetFactor), bounds);
        }

        public List<PointF> GetDataPointsScaled(List<ShadeDataPoint> area, RectangleF bounds)
        {
            return area.Select(point => GetDataPointScaled(point, bounds)).ToList();
        }

        /// <summary>
        /// The obstruction below the trace: the trace points, then the same points dropped to the
        /// horizon in reverse order, as DistanceObstructionRegion outlines its regions. A fisheye
        /// point drops along its angle from the level point to one reference distance, outside
        /// the sky circle; a rectilinear one to elevation 0. For n points there are 2n.
        /// </summary>
        public PointF[] GetPointsDefiningRegion(RectangleF bounds, List<ShadeDataPoint> area)
        {
            var count = area.Count;
            var points = new PointF[count * 2];
            for (int i = 0; i < count; i++)
            {
                var point = area[i];
                var horizonPoint = new OffsetFactor(point.OffsetReference, point.SizingReferenceDistance, point.SizingReferenceDistance, point.Coordinates.AngleInRadians)
                {
                    ImageType = point.ImageType,
                    Azimuth = point.Azimuth,
                    Elevation = 0
                };
                points[i] = GetDataPointScaled(point, bounds);
                points[count * 2 - 1 - i] = GetDataPointScaled(horizonPoint, bounds);
            }
            return points;
        }

        /// <summary>
        /// The area of GetPointsDefiningRegion. It needs at least two points; the caller disposes
        /// it.
        /// </summary>
        public Region GetRegion(RectangleF bounds, List<ShadeDataPoint> area)
        {
            using (var path = new GraphicsPath())
            {
                path.AddPolygon(GetPointsDefiningRegion(bounds, area));
                return new Region(path);
            }
        }

        /// <summary>
        /// Empties the trace in place, so lists shared with the report or the adjustor are emptied
        /// too. Deciduous areas are kept.
        /// </summary>
        public virtual void ClearDataPoints()
        {
            _obstructionArea.Clear();
            selectedIndex = -1;
            Invalidate();
        }

        /// <summary>
        /// Shows the saved rectilinear image of the data.
        /// </summary>
        public void InitRectilinearData(RectilinearData rectilinearData)
        {
            RectilinearData = rectilinearData;
            ShowRectilinear(rectilinearData.SavedRectilinearImage.GetImage());
        }

        /// <summary>
        /// Turns the fisheye image and every fisheye point rectilinear; if the image is not a
        /// fisheye, nothing changes. The fisheye image, clip, rotation and markers are kept in
        /// a new RectilinearData with the rectilinear image.
        /// </summary>
        public void ConvertFisheyeToRectilinear(double latitude)
        {
            if (ImageType != ImageType.Fisheye)
            {
                return;
            }

            var rectilinearData = new RectilinearData
            {
                SavedFisheyeImage = new ImageInfo(Image),
                SavedFisheyeClippingRectangle = ClippingRectangle,
                SavedFisheyeRotation = ImageAngleInRadians,
                SavedFisheyeLevelOffset = (OffsetFactor)LevelOffset.Clone(),
                SavedFisheyeCompassOffset = (OffsetFactor)CompassOffset.Clone()
            };

            // The points need only their own offsets, so the order against the image swap does
            // not matter.
            ConvertPointsToRectilinear(_obstructionArea);
            ConvertPointsToRectilinear(_deciduousAreas.DeciduousShadeAreas.InputArea);
            foreach (var area in _deciduousAreas.DeciduousShadeAreas.Areas)
            {
                ConvertPointsToRectilinear(area);
            }

            using (var rectilinear = CreateRectilinearImage(Image, ClippingRectangle, ImageAngleInRadians, GetLevelPoint(), GetReferenceDistance(), latitude))
            {
                rectilinearData.SavedRectilinearImage = new ImageInfo(rectilinear);
                RectilinearData = rectilinearData;
                ShowRectilinear(rectilinear);
            }
        }

        /// <summary>
        /// Rebuilds the rectilinear image at the size now set in the user configuration, from the
        /// saved fisheye or Lanlevio image. The points keep their azimuth and elevation and so
        /// follow the new size. A saved fisheye is taken with the crop height as its reference
        /// distance, which is how the trace wizard sets it.
        /// </summary>
        public void ResizeRectilinear(double latitude)
        {
            if (ImageType != ImageType.Rectilinear)
            {
                return;
            }

            Image rectilinear;
            if (RectilinearData.SavedFisheyeImage != null)
            {
                var fisheye = RectilinearData.SavedFisheyeImage.GetImage();
                var clip = RectilinearData.SavedFisheyeClippingRectangle;
                var level = RectilinearData.SavedFisheyeLevelOffset.FisheyePoint(GeneralHelpers.OriginF, fisheye.Height);
                rectilinear = CreateRectilinearImage(fisheye, clip, RectilinearData.SavedFisheyeRotation, level, clip.Height, latitude);
            }
            else
            {
                rectilinear = Rectilinear.FisheyeToRectilinear(RectilinearData.SavedLanlevioImage.GetImage(), latitude, Lanlevio.ElevationFactors);
            }

            using (rectilinear)
            {
                RectilinearData.ClearRectilinearData();
                RectilinearData.SavedRectilinearImage = new ImageInfo(rectilinear);
                ShowRectilinear(rectilinear);
            }
        }

        /// <summary>
        /// The image is copied, so the caller keeps its own. The reference distance becomes the
        /// image height, which keeps the point markers at their usual size.
        /// </summary>
        private void ShowRectilinear(Image rectilinear)
        {
            ImageType = ImageType.Rectilinear;
            applyCircularMask = false;
            // The no-trace zone comes from a fisheye sun path.
            ShowNoTraceZone = false;
            ImageAngleInRadians = 0;
            SetImage(rectilinear, 1f, true);
            SetReferenceDistance(rectilinear.Height);
        }

        /// <summary>
        /// Fisheye.Azimuth and Fisheye.Elevation take the point in reference distances around the
        /// level point, which FisheyePoint(origin, 1) gives. Points already rectilinear are left
        /// alone.
        /// </summary>
        private void ConvertPointsToRectilinear(List<ShadeDataPoint> points)
        {
            foreach (var point in points)
            {
                if (point.ImageType == ImageType.Rectilinear)
                {
                    continue;
                }
                var pointInReferenceDistances = point.FisheyePoint(GeneralHelpers.OriginF, 1);
                point.Azimuth = Fisheye.Azimuth(GeneralHelpers.OriginF, pointInReferenceDistances);
                point.Elevation = Fisheye.Elevation(GeneralHelpers.OriginF, pointInReferenceDistances, sunpathType);
                point.ImageType = ImageType.Rectilinear;
                point.ClearCachedUnscaledPointF();
            }
        }

        /// <summary>
        /// Rectilinear.FisheyeToRectilinear reads the horizon as the circle inscribed in its image.
        /// So the clipped fisheye is first drawn into a square of twice the horizon radius
        /// (Fisheye.PointWRTLevel at elevation 0), centred on the level point and turned as
        /// PaintToGraphics shows it, on white. The image then lines up with the converted points.
        /// </summary>
        private Image CreateRectilinearImage(Image fisheye, RectangleF clip, double angleInRadians, PointF level, double referenceDistance, double latitude)
        {
            var elevationFactors = sunpathType == SunpathType.Lanlevio ? Lanlevio.ElevationFactors : Fisheye.ElevationFactors;
            var horizonRadius = Fisheye.PointWRTLevel(0, 0, (float)referenceDistance, sunpathType, elevationFactors).Y;
            var side = (int)Math.Round(2 * horizonRadius);
            using (var sky = new Bitmap(side, side, PixelFormat.Format24bppRgb))
            {
                sky.SetResolution(96, 96);
                using (var graphics = Graphics.FromImage(sky))
                using (var matrix = new Matrix())
                {
                    graphics.Clear(Color.White);
                    // Each call is applied before the previous ones: level point to the origin,
                    // turn, then to the centre of the square.
                    matrix.Translate(side / 2f, side / 2f);
                    matrix.Rotate((float)(-1 * angleInRadians * 180 / Math.PI));
                    matrix.Translate(-level.X, -level.Y);
                    graphics.Transform = matrix;
                    graphics.DrawImage(fisheye, clip, clip, GraphicsUnit.Pixel);
                }
                return Rectilinear.FisheyeToRectilinear(sky, latitude, elevationFactors);
            }
        }

        /// <summary>
        /// A resting tracer is not dragging a marker.
        /// </summary>
        protected override bool IsMoving()
        {
            return MovingReferencePoint != ReferencePointEnum.DataPoint && base.IsMoving();
        }

        /// <summary>
        /// A finished or cancelled marker drag leaves None; the tracer goes back to its points.
        /// </summary>
        protected override void HandleMouseUp(PointF mouseLocationUnscaled, MouseEventArgs e)
        {
            base.HandleMouseUp(mouseLocationUnscaled, e);
            if (MovingReferencePoint == ReferencePointEnum.None)
            {
                MovingReferencePoint = ReferencePointEnum.DataPoint;
            }
        }
    }
}
