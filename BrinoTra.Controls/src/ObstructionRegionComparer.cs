/*
 * Sorting regions with this comparer puts them in ascending order of the azimuth of each region's
 * first shade data point.
 */
using BrinoTra.Types.Serialization;
using System;
using System.Collections.Generic;

namespace BrinoTra.Controls
{
    class ObstructionRegionComparer : IComparer<DistanceObstructionRegion>
    {
        public int Compare(DistanceObstructionRegion x, DistanceObstructionRegion y)
        {
            // The first entry must exist and be an OffsetFactor, otherwise the index or the cast
            // throws.
            double x_az = ((OffsetFactor)x.ShadeDataPoints[0]).Azimuth;
            double y_az = ((OffsetFactor)y.ShadeDataPoints[0]).Azimuth;
            return x_az.CompareTo(y_az);
        }
    }
}
