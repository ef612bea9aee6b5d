using System.Drawing;

namespace BrinoTra.Types.ImageProcessing
{
    /// <summary>
    /// A survey point of a heat map: where it lies and the unshaded fraction measured there,
    /// 0 (fully shaded) to 1 (no shade).
    /// </summary>
    public class SolarSurveyPosition
    {
        public SolarSurveyPosition(PointF location, double unshadedPercent)
        {
            Location = location;
            UnshadedPercent = unshadedPercent;
        }

        public PointF Location { get; }

        public double UnshadedPercent { get; }
    }
}
