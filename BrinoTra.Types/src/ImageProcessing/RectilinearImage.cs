using System.Drawing;

namespace BrinoTra.Types.ImageProcessing
{
    /// <summary>
    /// The rectilinear chart. Everything is read from the static Rectilinear state, so the size
    /// and azimuth span are those set by the last conversion or SetRectilinearDimensions.
    /// </summary>
    public class RectilinearImage : SiteImage
    {
        public int MaxAzimuth
        {
            get { return Rectilinear.MaxAzimuth; }
        }

        public int Width
        {
            get { return Rectilinear.Width; }
        }

        public int Height
        {
            get { return Rectilinear.Height; }
        }

        public override PointF PointF(double azimuth, double elevation)
        {
            return Rectilinear.Point(azimuth, elevation);
        }
    }
}
