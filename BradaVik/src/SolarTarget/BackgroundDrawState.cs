/*
 * Every input handler and the deselect and cancel overrides have empty bodies and do not call the
 * base class. Mouse, keyboard, deselect and cancel calls routed to this DrawState therefore change
 * nothing.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BradaVik.SolarTarget
{
    public class BackgroundDrawState : DrawState
    {
        public override void HandleMouseDown(PointF currentMousePoint, MouseEventArgs e)
        {
        }

        public override void HandleMouseUp(PointF currentMousePoint, MouseEventArgs e)
        {
        }

        public override void HandleMouseDoubleClick(PointF currentMousePoint, MouseEventArgs e)
        {
        }

        public override void HandleMouseMove(PointF currentMousePoint, MouseEventArgs e)
        {
        }

        public override void HandleKeyMove(int xChange, int yChange)
        {
        }

        public override void DeselectAll()
        {
        }

        public override void CancelActiveAdd()
        {
        }
    }
}
