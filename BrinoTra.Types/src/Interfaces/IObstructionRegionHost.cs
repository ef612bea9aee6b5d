/*
 * Declares what a host of distance obstruction regions supplies: a region's index, the selected
 * region, and conversion of offset factors and the level point into unscaled or bounds-scaled
 * drawing coordinates.
 */
using System.Drawing;

namespace BrinoTra.Types.Interfaces {
    public interface IObstructionRegionHost {
        int IndexOf(Serialization.DistanceObstructionRegion region);
        PointF GetDataPointScaled(Serialization.OffsetFactor factor, RectangleF bounds);
        PointF GetDataPointUnscaled(Serialization.OffsetFactor factor);
        PointF GetLevelPointScaled(RectangleF bounds);
        double GetControlReferenceDistance(RectangleF bounds);
        PointF[] obstructionRegion(RectangleF bounds);
        Font Font { get; set; }
        Serialization.DistanceObstructionRegion SelectedRegion { get; }
        ImageProcessing.ImageType ImageType { get; set; }
    }
}
