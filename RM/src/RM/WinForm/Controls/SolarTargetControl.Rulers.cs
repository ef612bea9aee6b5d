/*
 * Scales and sizes the two rulers so their ticks match the control's pixels-per-centimetre scale,
 * and sets the scroll extent to match. SetRulerScale fits the target's layout, measured in
 * centimetres, into the client area minus the workspace offset on both sides. It applies the zoom,
 * picks a tick interval from a threshold table, and then sets each ruler's scale and size. Only
 * rulers registered through NewRuler are reached by these loops. Mouse enter and leave switch the
 * rulers' tracking markers on and off.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BradaVik.SolarTarget;
using BrinoTra.Plugin.Types;
using DxScroll = DevExpress.XtraEditors;

namespace RM.WinForm.Controls
{
    /// <summary>
    /// One row of the tick table: the upper scale bound for the row, plus the major interval and
    /// division count used for scales up to that bound.
    /// </summary>
    internal class Thresholds
    {
        private readonly float _pixelsPerCm;
        private readonly int _majorInterval;
        private readonly int _divisions;

        public Thresholds(float pixelsPerCm, int majorInterval, int divisions)
        {
            _pixelsPerCm = pixelsPerCm;
            _majorInterval = majorInterval;
            _divisions = divisions;
        }

        public float PixelsPerCm => _pixelsPerCm;

        public int MajorInterval => _majorInterval;

        public int Divisions => _divisions;
    }

    public partial class SolarTargetControl : DxScroll.XtraScrollableControl, ISolarTargetControl
    {
        /// <summary>
        /// Adds the ruler to the list that every ruler loop walks, then binds it to this control.
        /// </summary>
        private void NewRuler(IRuler newRuler)
        {
            _rulers.Add(newRuler);

            newRuler.SetControl(this);
        }

        /// <summary>
        /// Tracking turns on only when the top-level form contains focus. Otherwise entering does
        /// nothing, not even a repaint.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            Control top = TopLevelControl;
            if (null == top || !top.ContainsFocus)
            {
                return;
            }

            foreach (IRuler ruler in _rulers)
            {
                Ruler rulerX = (Ruler) ruler;
                rulerX.MouseTrackingOn = true;
            }

            Invalidate();
        }

        /// <summary>
        /// Clearing MouseDownOnMe here means a drag that leaves the control stops steering the
        /// ruler markers. The target is told about the leave first.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (null != SolarTarget)
            {
                SolarTarget.HandleMouseLeaveControl();
            }

            foreach (IRuler ruler in _rulers)
            {
                Ruler rulerX = (Ruler) ruler;
                rulerX.MouseTrackingOn = false;
            }

            MouseDownOnMe = false;
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            SetRulerScale();
            if (null != SolarTarget)
            {
                // Resizing during a press ends the drag state and releases the click guard, so the
                // next click is handled again.
                if (MouseDownOnMe)
                {
                    MouseDownOnMe = false;
                    _mouseClickEventActive = false;
                }
            }

            Refresh();
        }

        private void SetupRulers()
        {
            _rulerX = SetupRuler(_rulerX);
            _rulerY = SetupRuler(_rulerY);

            _rulerX.Orientation = EnumOrientation.OrHorizontal;
            _rulerY.Orientation = EnumOrientation.OrVertical;
            // Each ruler starts at the fixed workspace offset on its own axis, next to the dashed
            // workspace frame. The rulers are 24 pixels thick.
            _rulerX.Location = new Point(WorkspacePixelOffset.X, 0);
            _rulerY.Location = new Point(0, WorkspacePixelOffset.Y);

            SetRulerSize();

            NewRuler(_rulerX);
            NewRuler(_rulerY);
        }

        private void SetRulerSize()
        {
            _rulerX.Size = new Size((int) WorkspaceBoundsInPixels.Width, 24);
            _rulerY.Size = new Size(24, (int) WorkspaceBoundsInPixels.Height);
        }

        /// <summary>
        /// These interval defaults only last until SetRulerScale, which overwrites them from the
        /// threshold table. At construction there is no target, so MeasurementUnits reports Feet
        /// and the defaults are 4 and 4.
        /// </summary>
        private Ruler SetupRuler(Ruler ruler)
        {
            ruler.ActualSize = false;
            ruler.DivisionMarkFactor = 4;
            if (MeasurementUnits == MeasurementUnits.Feet)
            {
                ruler.Divisions = 4;
                ruler.MajorInterval = 4;
            }
            else
            {
                ruler.Divisions = 2;
                ruler.MajorInterval = 2;
            }

            ruler.MiddleMarkFactor = 2;
            ruler.MouseTrackingOn = false;
            ruler.RulerAlignment = EnumRulerAlignment.RaBottomOrRight;
            ruler.RulerScale = 100F;
            ruler.StartValue = 0.0F;
            ruler.VerticalNumbers = true;
            ruler.Visible = true;
            ruler.ZoomFactor = 1.0F;

            return ruler;
        }

        public void SetRulerScale()
        {
            _pixelsPerCm = DefaultPixelsPerCm;
            RectangleF clientBounds = ClientRectangle;
            clientBounds.Width -= WorkspacePixelOffset.X * 2;
            clientBounds.Height -= WorkspacePixelOffset.Y * 2;

            RectangleF layoutBounds = null != SolarTarget
                ? SolarTarget.TotalLayoutBoundsInCmUnits
                : default(RectangleF);

            // If either the layout or the usable client area has a side of 0.01 or less, the scale
            // stays at 10 pixels per cm and zoom is not applied.
            if (layoutBounds.Width > 0.01F && layoutBounds.Height > 0.01F &&
                clientBounds.Width > 0.01F && clientBounds.Height > 0.01F)
            {
                // Fits by width, then shrinks to fit by height if needed. Example: an 800×600
                // client area minus 120 on each axis gives 680×480. A 1000×400 cm layout gives
                // 0.68 by width, and 0.68×400=272 fits within 480, so 0.68 stands. A zoom of 1.5
                // then makes it 1.02.
                _pixelsPerCm = clientBounds.Width / layoutBounds.Width;
                if (_pixelsPerCm * layoutBounds.Height > clientBounds.Height)
                {
                    _pixelsPerCm = clientBounds.Height / layoutBounds.Height;
                }

                _pixelsPerCm *= (float) _zoomFactor;
            }

            SetRulerIntervalAndDivision();

            foreach (IRuler ruler in _rulers)
            {
                Ruler rulerX = (Ruler) ruler;
                // RulerScale is pixels per major interval. For example, 1.02 pixels per cm with an
                // interval of 40 gives 40.8.
                rulerX.RulerScale = _pixelsPerCm * rulerX.MajorInterval;
            }

            SetRulerSize();
            // Scroll extent is the scaled layout plus the offset margin on both sides. With no
            // target the layout is empty, giving 120×120.
            AutoScrollMinSize = new Size(
                (int) (layoutBounds.Width * _pixelsPerCm + 2 * _workspacePixelOffset.X),
                (int) (layoutBounds.Height * _pixelsPerCm + 2 * _workspacePixelOffset.Y));
        }

        /// <summary>
        /// Takes the first table row whose bound is at or above the scale. Above 50, the starting
        /// values of interval 1 and 4 divisions remain. In meters, the scale is divided by 3.28084
        /// before the lookup. Example: 1.02 in feet falls in the 2 row (interval 40, 1 division),
        /// while in meters it becomes about 0.31 and falls in the 0.4 row (interval 200).
        /// </summary>
        private void SetRulerIntervalAndDivision()
        {
            float pixelsPerInch = _pixelsPerCm;
            int majorInterval = 1;
            int division = 4;
            Thresholds[] thresholds =
            {
                new Thresholds(0.25F, 500, 1),
                new Thresholds(0.4F, 200, 1),
                new Thresholds(0.6F, 150, 1),
                new Thresholds(0.8F, 100, 1),
                new Thresholds(1F, 50, 1),
                new Thresholds(2F, 40, 1),
                new Thresholds(5F, 20, 1),
                new Thresholds(10F, 10, 1),
                new Thresholds(15F, 5, 1),
                new Thresholds(30F, 4, 4),
                new Thresholds(40F, 3, 3),
                new Thresholds(50F, 2, 4),
            };

            if (MeasurementUnits == MeasurementUnits.Meters)
            {
                pixelsPerInch = _pixelsPerCm / 3.28084F;
            }

            foreach (Thresholds threshold in thresholds)
            {
                if (pixelsPerInch <= threshold.PixelsPerCm)
                {
                    majorInterval = threshold.MajorInterval;
                    division = threshold.Divisions;
                    break;
                }
            }

            foreach (IRuler ruler in _rulers)
            {
                Ruler ruler1 = (Ruler) ruler;
                ruler1.MajorInterval = majorInterval;
                ruler1.Divisions = division;
            }
        }
    }
}
