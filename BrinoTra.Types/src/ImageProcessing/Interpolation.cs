using System.Collections.Generic;
using System.Drawing;

namespace BrinoTra.Types.ImageProcessing
{
    /// <summary>
    /// A survey value at its location, for Interpolation.
    /// </summary>
    public class InterpolationPoint
    {
        public InterpolationPoint(PointF location, double value)
        {
            Location = location;
            Value = value;
        }

        public PointF Location { get; }

        public double Value { get; }
    }

    /// <summary>
    /// Interpolation of survey values between surveys: at a module centre in layout mode and at
    /// each pixel of the heat map.
    /// </summary>
    public static class Interpolation
    {
        /// <summary>
        /// Inverse-distance weighting with weight 1/d². A point exactly on a survey returns that
        /// survey's value; e.g. values 10 at (0,0) and 40 at (3,0) give 16 at (1,0).
        /// </summary>
        public static double DoDistanceWeightedInterpolation(float x, float y, List<InterpolationPoint> points)
        {
            double weightSum = 0;
            double valueSum = 0;
            foreach (InterpolationPoint point in points)
            {
                double dx = x - point.Location.X;
                double dy = y - point.Location.Y;
                double distanceSquared = dx * dx + dy * dy;
                if (distanceSquared == 0)
                {
                    return point.Value;
                }
                double weight = 1 / distanceSquared;
                weightSum += weight;
                valueSum += weight * point.Value;
            }
            return valueSum / weightSum;
        }
    }
}
