/*
 * Event arguments that carry a single read-only PointF, set in the constructor.
 */
using System;
using System.Drawing;

namespace BrinoTra.Controls
{
    public class PointEventArgs : EventArgs
    {
        private PointF point;

        public PointEventArgs(PointF point)
        {
            this.point = point;
        }

        public PointF Point => point;
    }
}
