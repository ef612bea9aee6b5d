/*
 * Base for drawing-editor interaction states: the control forwards mouse events, arrow-key nudges,
 * deselect and cancel requests to the active state.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BradaVik.SolarTarget
{
    public abstract class DrawState
    {
        /// <summary>
        /// Collaborators set by derived constructors and used by every handler.
        /// </summary>
        protected ISolarTargetControl Control;
        protected ISolarTarget SolarTarget;

        public abstract void HandleMouseDown(PointF currentMousePoint, MouseEventArgs e);
        public abstract void HandleMouseUp(PointF currentMousePoint, MouseEventArgs e);
        public abstract void HandleMouseDoubleClick(PointF currentMousePoint, MouseEventArgs e);
        public abstract void HandleMouseMove(PointF currentMousePoint, MouseEventArgs e);

        public abstract void HandleKeyMove(int xChange, int yChange);

        public abstract void DeselectAll();

        public abstract void CancelActiveAdd();
    }
}
