using System.Drawing;

namespace BrinoTra.Types.ImageProcessing
{
    /// <summary>
    /// The fisheye sun-path template, laid out by FisheyeTemplate.
    /// </summary>
    public class FisheyeImage : SiteImage
    {
        public override PointF PointF(double azimuth, double elevation)
        {
            return FisheyeTemplate.InterpolateAzimuthPointF(azimuth, elevation);
        }
    }
}
