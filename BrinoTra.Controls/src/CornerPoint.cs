/*
 * A serializable point holder that can be cloned; the parameterless constructor leaves Point at
 * (0, 0).
 */
using System;
using System.Drawing;

namespace BrinoTra.Controls
{
    [Serializable]
    public class CornerPoint : ICloneable
    {
        public CornerPoint()
        {
        }

        public CornerPoint(float x, float y)
        {
            Point = new PointF(x, y);
        }

        public CornerPoint(PointF point)
        {
            Point = point;
        }

        public PointF Point { get; set; }

        public object Clone()
        {
            // PointF is a struct, so the clone holds its own copy of the point.
            return new CornerPoint(Point);
        }
    }
}
