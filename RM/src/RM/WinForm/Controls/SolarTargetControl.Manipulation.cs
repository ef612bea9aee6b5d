/*
 * Passes mouse and keyboard input from the control to the current SolarTarget and keeps the
 * rulers' position markers in step with the pointer or the dragged item. The click handlers share
 * _mouseClickEventActive as a reentrancy guard: while one runs, any click or move that arrives is
 * dropped, and the finally block clears the flag even when the target throws. Mouse move has its
 * own flag, so a move is ignored during a click and during another move. When no target is set,
 * the handlers still invalidate, so the control repaints anyway.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BradaVik.SolarTarget;
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;
using DxScroll = DevExpress.XtraEditors;


namespace RM.WinForm.Controls
{
    public partial class SolarTargetControl : DxScroll.XtraScrollableControl, ISolarTargetControl
    {
        private void HandleMouseDoubleClick(PointF imagePoint, MouseEventArgs e)
        {
            if (_mouseClickEventActive)
            {
                return;
            }

            _mouseClickEventActive = true;
            try
            {
                if (null != SolarTarget)
                {
                    SolarTarget.HandleMouseDoubleClick(imagePoint, e);
                }

                Invalidate();
            }
            finally
            {
                _mouseClickEventActive = false;
            }
        }

        private void HandleMouseDown(PointF imagePoint, MouseEventArgs e)
        {
            if (_mouseClickEventActive)
            {
                return;
            }

            _mouseClickEventActive = true;
            try
            {
                if (null != SolarTarget)
                {
                    SolarTarget.HandleMouseDown(imagePoint, e);
                }

                Invalidate();
            }
            finally
            {
                _mouseClickEventActive = false;
            }
        }

        private void HandleMouseUp(PointF imagePoint, MouseEventArgs e)
        {
            if (_mouseClickEventActive)
            {
                return;
            }

            _mouseClickEventActive = true;
            try
            {
                if (null != SolarTarget)
                {
                    SolarTarget.HandleMouseUp(imagePoint, e);
                }

                Invalidate();
            }
            finally
            {
                _mouseClickEventActive = false;
            }
        }

        private void HandleKeyEscape()
        {
            if (null != SolarTarget)
            {
                SolarTarget.HandleKeyEscape();
            }
        }

        private void HandleKeyDelete()
        {
            if (null != SolarTarget)
            {
                SolarTarget.HandleKeyDelete();
            }
        }

        /// <summary>
        /// The steps come from OnKeyDown: 1, or 5 with Shift, with the sign set by the arrow's
        /// direction.
        /// </summary>
        private void HandleKeyMove(int xChange, int yChange)
        {
            if (null != SolarTarget)
            {
                SolarTarget.HandleKeyMove(xChange, yChange);
            }

            Invalidate();
        }

        private void HandleMouseMove(PointF mousePoint, MouseEventArgs e)
        {
            if (_mouseClickEventActive)
            {
                return;
            }

            if (_mouseMoveEventActive)
            {
                return;
            }

            _mouseMoveEventActive = true;
            try
            {
                // The rulers are updated before the target moves anything, so while dragging, the
                // marker shows the dragged location from before this move.
                UpdateRulerHashMark(mousePoint);
                if (null != SolarTarget)
                {
                    SolarTarget.HandleMouseMove(mousePoint, e);
                }

                Invalidate();
            }
            finally
            {
                _mouseMoveEventActive = false;
            }
        }

        /// <summary>
        /// While a button is held on the control, each ruler marker follows the selected dragging
        /// module's location. If that location is empty, it follows the no-module zone's location.
        /// Otherwise it falls back to the mouse position. Horizontal rulers read X and vertical
        /// rulers read Y.
        /// </summary>
        private void UpdateRulerHashMark(PointF mousePoint)
        {
            foreach (IRuler ruler in _rulers)
            {
                // Every entry in _rulers must be a Ruler. Any other IRuler makes this cast throw
                // InvalidCastException.
                Ruler rulerX = (Ruler) ruler;
                float position = 0F;
                if (null != SolarTarget && MouseDownOnMe)
                {
                    PointF draggingLocation = SolarTarget.SelectedDraggingModuleLocation;
                    if (draggingLocation.IsEmpty)
                    {
                        draggingLocation = SolarTarget.SelectedDraggingNoModuleZoneLocation;
                    }

                    position = rulerX.Orientation == EnumOrientation.OrHorizontal
                        ? draggingLocation.X
                        : draggingLocation.Y;
                }

                // A coordinate within 0.001 of zero counts as no drag position. For example, a
                // drag location of (0, 35) gives the mouse X on the horizontal ruler and 35 on the
                // vertical one.
                if (Math.Abs(position) < 0.001)
                {
                    position = rulerX.Orientation == EnumOrientation.OrHorizontal ? mousePoint.X : mousePoint.Y;
                }

                rulerX.ChangeMousePosition(position);
            }
        }
    }
}
