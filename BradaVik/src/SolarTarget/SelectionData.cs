using System.Drawing;

namespace BradaVik.SolarTarget {
    /// <summary>
    /// Tracks what is selected and where
    /// </summary>
    public class SelectionData
    {
        /// <summary>
        /// Are we resizing a selection?
        /// </summary>
        public bool IsResizing { get; set; }

        /// <summary>
        /// Last drag X and Y
        /// </summary>
        public PointF LastDragPoint { get; set; }

        /// <summary>
        /// X Y of where user initially clicked
        /// </summary>
        public PointF OriginalPoint { get; set; }

        /// <summary>
        /// Offset of user mouse drag and original point
        /// </summary>
        public PointF Offset { get; set; }

        /// <summary>
        /// Write-only; each assignment recomputes Offset from OriginalPoint, so set OriginalPoint
        /// first. Example: original (10,20), mouse (15,18) gives Offset (5,-2).
        /// </summary>
        public PointF MousePoint {
            set {
                Offset = new PointF(value.X - OriginalPoint.X, value.Y - OriginalPoint.Y);
            }
        }
    }
}
