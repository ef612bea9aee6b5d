using System;
using System.Drawing;

namespace BrinoTra.Types.ImageProcessing
{
    /// <summary>
    /// The sun-path dome projection. Azimuth 0 points up from the level point and positive
    /// azimuths turn clockwise, so 90 is to the right and -90 to the left. Elevation 0 lies on the
    /// horizon circle and 90 on the level point; in between, the distance follows the elevation
    /// factors, one per 10 degrees, interpolated linearly inside each band.
    /// </summary>
    public static class Fisheye
    {
        /// <summary>
        /// Ten values rising from 0 to 1, parallel to Lanlevio.ElevationFactors: how far in from the
        /// horizon circle each 10 degrees of elevation lies, as a fraction of its radius. They are
        /// those of a mirrored dome seen from above, 1 - sin((90 - elevation) / 2) / sin(45), so the
        /// bands are narrow near the horizon and wide near the zenith.
        /// </summary>
        public readonly static double[] ElevationFactors = { 0, 0.091, 0.189, 0.293, 0.402, 0.516, 0.634, 0.754, 0.877, 1 };

        /// <summary>
        /// Horizon radius of the dome unit photo and the template, as a fraction of the reference
        /// distance (the crop height). SunPathGenerator draws the template 1338 wide with a reference
        /// distance of 1430 and frames it with a ring 6% beyond the horizon on each side, so
        /// 1.12 * 0.4175 * 1430 just fits in half the width. A Lanlevio clip is the horizon circle
        /// inscribed in its square, so its radius is half the height.
        /// </summary>
        private const double DomeHorizonRadiusFactor = 0.4175;
        private const double LanlevioHorizonRadiusFactor = 0.5;

        /// <summary>
        /// Returns the offset from the level point with Y upward; callers flip Y for the screen.
        /// height is the reference distance of the image. Elevations outside 0 to 90 are clipped.
        /// For example, with SunpathType.Lanlevio and height 1200, azimuth 90 at elevation 0 gives
        /// (600, 0).
        /// </summary>
        public static PointF PointWRTLevel(double azimuth, double elevation, float height,
            SunpathType sunpathType, double[] elevationFactors)
        {
            if (elevation < 0) elevation = 0;
            else if (elevation > 90) elevation = 90;

            int bands = elevationFactors.Length - 1;
            double bandDegrees = 90.0 / bands;
            int band = (int)(elevation / bandDegrees);
            if (band >= bands) band = bands - 1;
            double factor = elevationFactors[band] + (elevation - band * bandDegrees) / bandDegrees *
                            (elevationFactors[band + 1] - elevationFactors[band]);

            double distance = height * HorizonRadiusFactor(sunpathType) * (1 - factor);
            double azimuthInRadians = azimuth * Math.PI / 180.0;
            return new PointF((float)(distance * Math.Sin(azimuthInRadians)), (float)(distance * Math.Cos(azimuthInRadians)));
        }

        /// <summary>
        /// Inverse of PointWRTLevel for a height of 1: the two points must be measured in reference
        /// distances, e.g. offsets read back with FisheyePoint(level, 1). The factors are
        /// Lanlevio.ElevationFactors for SunpathType.Lanlevio and ElevationFactors otherwise. Points
        /// on or outside the horizon circle give 0.
        /// </summary>
        public static double Elevation(PointF level, PointF reference, SunpathType sunpathType)
        {
            double[] elevationFactors = sunpathType == SunpathType.Lanlevio ? Lanlevio.ElevationFactors : ElevationFactors;
            double factor = 1 - GeneralHelpers.DistanceBetweenPoints(level, reference) / HorizonRadiusFactor(sunpathType);
            if (factor <= 0)
                return 0;

            int bands = elevationFactors.Length - 1;
            double bandDegrees = 90.0 / bands;
            for (int i = 0; i < bands; i++)
            {
                if (factor <= elevationFactors[i + 1])
                    return (i + (factor - elevationFactors[i]) / (elevationFactors[i + 1] - elevationFactors[i])) * bandDegrees;
            }
            return 90;
        }

        /// <summary>
        /// Inverse of the azimuth in PointWRTLevel, in screen coordinates: -180 to 180, 0 straight
        /// up from the level point and 90 to its right.
        /// </summary>
        public static double Azimuth(PointF level, PointF reference)
        {
            return Math.Atan2(reference.X - level.X, level.Y - reference.Y) * 180.0 / Math.PI;
        }

        private static double HorizonRadiusFactor(SunpathType sunpathType)
        {
            return sunpathType == SunpathType.Lanlevio ? LanlevioHorizonRadiusFactor : DomeHorizonRadiusFactor;
        }
    }
}
