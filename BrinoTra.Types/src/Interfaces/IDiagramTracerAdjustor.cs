/*
 * Declares the object that places traced shade points on a diagram. It converts offset factors to
 * points, either unscaled or scaled into given bounds. It finds where a new point belongs in a
 * traced area and builds hit rectangles and regions from traced areas. It also exposes pens, font,
 * draw flags and a clipping rectangle for the drawing code.
 */
using System.Drawing;
using System.Collections.Generic;

namespace BrinoTra.Types.Interfaces {
    public interface IDiagramTracerAdjustor {
        System.Drawing.Font Font { get; set; }

        PointF GetDataPointUnscaled(Serialization.OffsetFactor offsetFactor);
        PointF GetDataPointScaled(Serialization.OffsetFactor factor, RectangleF bounds);
        List<PointF> GetDataPointsScaled(List<Serialization.ShadeDataPoint> area, RectangleF bounds);
        RectangleF GetHitRectangle(PointF referencePoint, RectangleF bounds);
        int DetermineInsertIndex(PointF unscaledPointOfInterest);
        ImageProcessing.ImageType ImageType { get; set; }
        int MinimumRegionRoadFrontage { get; }

        string DistanceUnits { get; set; }

        PointF UnscaledMousePoint { get; }

        Pen DataPointPen { get; }

        bool DrawCurve { get; set; }
        bool DrawRegion { get; set; }
        Region GetRegion(RectangleF bounds, List<Serialization.ShadeDataPoint> area);

        Pen TracePen { get; }

        float GetDataPointSize(RectangleF bounds);

        RectangleF ClippingRectangle { get; set; }

        void SetMaxShade();
    }
}
