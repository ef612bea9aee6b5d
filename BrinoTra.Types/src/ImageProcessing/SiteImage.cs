using System.Drawing;

namespace BrinoTra.Types.ImageProcessing
{
    /// <summary>
    /// A kind of sun-path image. Each kind places an azimuth and elevation (degrees) on its own
    /// picture; the geometry lives in the static counterpart (FisheyeTemplate, Lanlevio,
    /// Rectilinear).
    /// </summary>
    public abstract class SiteImage
    {
        public abstract PointF PointF(double azimuth, double elevation);
    }
}
