using System.Drawing;

namespace BrinoTra.Types.ImageProcessing
{
    /// <summary>
    /// Layout of the fisheye sun-path template that SunPathGenerator draws on a 1338 x 1098
    /// bitmap. The dome centre sits half the width in from the left and from the top, so the
    /// pole-ward part of the dome below the bitmap is cut off.
    /// </summary>
    public static class FisheyeTemplate
    {
        private const float Width = 1338;
        /// <summary>
        /// The ReferenceDistance SunPathGenerator gives the template; it scales the dome.
        /// </summary>
        private const float ReferenceDistance = 1430;

        /// <summary>
        /// The level point (elevation 90), e.g. (669, 669).
        /// </summary>
        public static PointF GetCenterPointF()
        {
            return new PointF(Width / 2, Width / 2);
        }

        /// <summary>
        /// Template pixel of an azimuth and elevation. For example, azimuth -90 at elevation 0
        /// gives about (72, 669).
        /// </summary>
        public static PointF InterpolateAzimuthPointF(double azimuth, double elevation)
        {
            PointF center = GetCenterPointF();
            PointF point = Fisheye.PointWRTLevel(azimuth, elevation, ReferenceDistance, SunpathType.Template,
                Fisheye.ElevationFactors);
            // Subtracting point.Y flips it, because screen rows grow downward.
            return new PointF(center.X + point.X, center.Y - point.Y);
        }
    }
}
