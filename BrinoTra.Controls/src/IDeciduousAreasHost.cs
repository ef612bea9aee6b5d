/*
 * Contract through which a host scales offset factors into points within given bounds, builds hit
 * rectangles, reports selection, supplies obstruction-region outline points and exposes an image
 * type.
 */
using BrinoTra.Types.ImageProcessing;
using System.Drawing;


namespace BrinoTra.Controls
{
    public interface IDeciduousAreasHost
    {
        PointF GetDataPointScaled(Types.Serialization.OffsetFactor factor, RectangleF bounds);
        RectangleF GetHitRectangle(PointF pointF, RectangleF bounds);
        bool IsSelected(BrinoTra.Types.Serialization.OffsetFactor dataPoint);
        PointF[] GetPointsDefiningObstructionRegion(RectangleF bounds);

        ImageType ImageType { get; set; }
    }
}
