/*
 * Classifies a point as a reference point, a data point, or neither.
 */
namespace BrinoTra.Controls
{
    public enum PointType
    {
        None,
        ReferencePoint,
        DataPoint
    }
}
