/*
 * A scrollable WinForms control that draws an ISolarTarget inside a dashed workspace frame, with a
 * horizontal ruler, a vertical ruler and a unit label, and forwards mouse and key input to that
 * target. NewTarget installs a target, lets it build itself against this control, then rescales
 * and repaints. Zoom and unit changes also rescale. CmToPixels and PixelsToCm use the same
 * _pixelsPerCm that sizes the rulers, so the geometry and the ticks agree after each rescale. The
 * screen and the Bitmap export both draw through PaintToGraphics.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.VisualBasic.Devices;
using BradaVik.SolarTarget;
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;
using DxScroll = DevExpress.XtraEditors;


namespace RM.WinForm.Controls
{
    /// <summary>
    /// Displays a SolarTarget object derived from the IGraphicObject which
    /// contains a collection of objects for a given target.
    /// </summary>
    [ToolboxBitmap(typeof(Timer))]
    public partial class SolarTargetControl : DxScroll.XtraScrollableControl, ISolarTargetControl
    {
        /// <summary>
        /// The rulers registered through NewRuler. Every loop over this list casts each entry to
        /// Ruler.
        /// </summary>
        private readonly List<IRuler> _rulers;
        private readonly Keyboard _keyboard;
        private readonly Pen _workSpacePen;
        /// <summary>
        /// Scale used when there is no target or no usable area.
        /// </summary>
        private const int DefaultPixelsPerCm = 10;
        /// <summary>
        /// Current scale, recomputed by SetRulerScale. PixelsToCm divides by it.
        /// </summary>
        private float _pixelsPerCm;
        private Ruler _rulerX;
        private Ruler _rulerY;
        private const string DefaultMetersStr = "m";
        private const string DefaultFeetStr = "ft";
        /// <summary>
        /// Unit label drawn at (10,10). It starts as feet and is switched by the MeasurementUnits
        /// setter.
        /// </summary>
        private string _currentMeasurementString;
        /// <summary>
        /// Set while a click handler runs. It blocks other clicks and moves, and OnResize can clear
        /// it.
        /// </summary>
        private bool _mouseClickEventActive;
        private bool _mouseMoveEventActive;
        /// <summary>
        /// Zoom as a multiplier from 1 to 10, taken from the ZoomFactor setter's percentage divided
        /// by 100.
        /// </summary>
        private decimal _zoomFactor;
        private IContainer components;

        /// <summary>
        /// The rulers are created before InitializeComponent and are configured and registered
        /// later by SetupRulers.
        /// </summary>
        public SolarTargetControl()
        {
            _rulers = new List<IRuler>();
            _keyboard = new Keyboard();
            _pixelsPerCm = DefaultPixelsPerCm;
            _rulerX = new Ruler();
            _rulerY = new Ruler();
            _currentMeasurementString = DefaultFeetStr;
            _zoomFactor = 1;

            InitializeComponent();


            DragEnter += HandleDragEnter;
            DragDrop += HandleDragDrop;

            // All painting happens in WM_PAINT with double buffering, and ResizeRedraw repaints
            // the whole control on every resize.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            _workSpacePen = new Pen(Color.LightGray, 2) {DashStyle = DashStyle.Dash};
            _zoomFactor = 1M;
            SetupRulers();
            // Replaces the 640×480 minimum set in InitializeComponent with the current client size
            // until SetRulerScale runs.
            AutoScrollMinSize = ClientRectangle.Size;
        }

        /// <summary>
        /// Offers a copy effect for string data. For other data, Effect is left unchanged.
        /// </summary>
        private static void HandleDragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.StringFormat, false))
            {
                // Fine, no need to do the string conversion myself
                e.Effect = DragDropEffects.Copy;
                return;
            }
        }

        private static void HandleDragDrop(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Masks each arrow code rather than comparing for equality, so modifier flags combined
        /// into keyData still match.
        /// </summary>
        private static bool IsArrowKey(Keys keyData)
        {
            return ((keyData & Keys.Up) == Keys.Up ||
                    (keyData & Keys.Down) == Keys.Down ||
                    (keyData & Keys.Left) == Keys.Left ||
                    (keyData & Keys.Right) == Keys.Right);
        }


        /// <summary>
        /// True from a press or double-click on the control until the release, a mouse leave or a
        /// resize mid-press.
        /// </summary>
        public bool MouseDownOnMe { get; private set; }


        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Ctrl pressed on its own does nothing here.
                case Keys.ControlKey:
                    break;
                case Keys.Delete:
                    HandleKeyDelete();
                    break;
                default:
                    if (IsArrowKey(e.KeyCode))
                    {
                        int xChange = 0;
                        int yChange = 0;


                        // Shift makes each arrow step 5 instead of 1. For example, Shift+Left
                        // sends (-5, 0) and Down alone sends (0, 1).
                        int sizeFactor = (e.Modifiers & Keys.Shift) == Keys.Shift ? 5 : 1;
                        switch (e.KeyCode)
                        {
                            case Keys.Up:
                                yChange = -sizeFactor;
                                break;
                            case Keys.Down:
                                yChange = sizeFactor;
                                break;
                            case Keys.Left:
                                xChange = -sizeFactor;
                                break;
                            case Keys.Right:
                                xChange = sizeFactor;
                                break;
                        }

                        HandleKeyMove(xChange, yChange);
                    }
                    else if (e.KeyCode == Keys.Escape)
                    {
                        HandleKeyEscape();
                    }

                    break;
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Delete, the arrows and Tab are claimed as input keys, so they reach OnKeyDown rather
        /// than moving focus to another control.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if (keyData == Keys.Delete || IsArrowKey(keyData) || (keyData & Keys.Tab) == Keys.Tab)
            {
                return true;
            }

            return base.IsInputKey(keyData);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // Focus gives the control focus so later arrow and Delete keys reach it.
            Focus();

            MouseDownOnMe = true;
            PointF imagePoint = AdjustPointForScrollbars(e.Location);
            HandleMouseDoubleClick(imagePoint, e);
            UpdateRulerHashMark(imagePoint);

            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            MouseDownOnMe = true;
            PointF imagePoint = AdjustPointForScrollbars(e.Location);
            HandleMouseDown(imagePoint, e);
            UpdateRulerHashMark(imagePoint);

            base.OnMouseDown(e);
        }

        /// <summary>
        /// AutoScrollPosition is zero or negative, so subtracting it adds the scrolled distance.
        /// Scrolled 100 to the right, a click at X 20 maps to content X 120.
        /// </summary>
        private PointF AdjustPointForScrollbars(System.Drawing.Point location)
        {
            Point p = AutoScrollPosition;
            return new PointF(location.X - p.X, location.Y - p.Y);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            PointF imagePoint = AdjustPointForScrollbars(e.Location);
            HandleMouseUp(imagePoint, e);
            UpdateRulerHashMark(imagePoint);
            // Cleared only after the target and rulers have handled the release, so
            // UpdateRulerHashMark still sees the drag location.
            MouseDownOnMe = false;

            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            PointF imagePoint = AdjustPointForScrollbars(e.Location);
            HandleMouseMove(imagePoint, e);

            base.OnMouseMove(e);
        }


        
        /// <summary>
        /// Returns a new bitmap owned by the caller, or null when no target is set. In ModuleOnly
        /// style the workspace is rendered first and then cropped to ModuleBounds.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                Bitmap image = null;
                if (null != SolarTarget)
                {
                    Size size = Size;
                    if (SolarTarget.DrawStyle == SolarTargetDrawStyle.ModuleOnly)
                    {
                        // In ModuleOnly style the canvas takes the target's workspace size instead
                        // of the control's size.
                        size = Size.Round(SolarTarget.WorkspaceBoundsInPixels.Size);
                    }

                    image = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
                    using (Graphics graphics = Graphics.FromImage(image))
                    {
                        graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                        graphics.CompositingQuality = CompositingQuality.HighQuality;
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.SmoothingMode = SmoothingMode.HighQuality;

                        PaintToGraphics(graphics);
                    }
                    
                    if (SolarTarget.DrawStyle == SolarTargetDrawStyle.ModuleOnly)
                    {
                        RectangleF destSize = SolarTarget.ModuleBounds;

                        Bitmap bitmap = new Bitmap((int) Math.Round(destSize.Width),
                            (int) Math.Round(destSize.Height),
                            PixelFormat.Format32bppArgb);
                        using (Graphics bitmapGraphics = Graphics.FromImage(bitmap))
                        {
                            bitmapGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                            bitmapGraphics.CompositingQuality = CompositingQuality.HighQuality;
                            bitmapGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            bitmapGraphics.SmoothingMode = SmoothingMode.HighQuality;
                            RectangleF toSize = new RectangleF(0, 0, destSize.Width, destSize.Height);
                            // Copies the ModuleBounds region to the origin of the new bitmap at
                            // the same size, which crops the canvas.
                            bitmapGraphics.DrawImage(image, toSize, destSize, GraphicsUnit.Pixel);
                        }

                        // The full canvas is released. The caller gets only the cropped bitmap.
                        image.Dispose();
                        image = bitmap;
                    } 
                }

                return image;
            }
        }


        protected override void OnPaint(PaintEventArgs e)

        {
            base.OnPaint(e);
            // These are the same quality settings the Bitmap export uses, so the screen and the
            // export render alike.
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            PaintToGraphics(e.Graphics);
        }


        public void AdjustGraphicsForScrollbars(Graphics g)
        {
            Point p = AutoScrollPosition;
            // Translating by the nonpositive scroll position shifts content up and left by the
            // scrolled amount.
            g.TranslateTransform(p.X, p.Y);
        }

        /// <summary>
        /// SolarTarget is assigned before CreateTargetInWorkspace, so this control's properties
        /// answer from the new target while it builds. SetRulerScale then fits the scale to the
        /// target's layout bounds.
        /// </summary>
        public void NewTarget(ISolarTarget newTarget, RectangleF workspaceboundsInCm, MeasurementUnits measurementUnits,
            RoofPlaneShape roofPlaneShape = RoofPlaneShape.Rectangle)
        {
            SolarTarget = newTarget;
            newTarget.CreateTargetInWorkspace(this, workspaceboundsInCm, measurementUnits, roofPlaneShape);
            SetRulerScale();
            Refresh();
        }

        public Keyboard Keyboard => _keyboard;

        public ISolarTarget SolarTarget { get; set; }

        /// <summary>
        /// In the Default style the background and workspace frame are drawn in scrolled
        /// coordinates. ModuleOnly draws only the target and no rulers.
        /// </summary>
        private void PaintToGraphics(Graphics graphics)
        {
            if (null != SolarTarget)
            {
                bool scrolled = false;
                if (SolarTarget.DrawStyle == SolarTargetDrawStyle.Default)
                {
                    graphics.Clear(Color.White);
                    // A transform is applied only when scrolled, and only then does the ruler
                    // drawing below need to reset it.
                    scrolled = AutoScrollPosition.X != 0 || AutoScrollPosition.Y != 0;
                    if (scrolled)
                    {
                        AdjustGraphicsForScrollbars(graphics);
                    }

                    // The workspace frame is drawn at the target's pixel bounds shifted by the
                    // 60-pixel margin.
                    RectangleF workspace = WorkspaceBoundsInPixels;
                    workspace.X += WorkspacePixelOffset.X;
                    workspace.Y += WorkspacePixelOffset.Y;
                    graphics.DrawRectangle(_workSpacePen, Rectangle.Round(workspace));
                }

                SolarTarget.PaintToGraphics(graphics);

                if (SolarTarget.DrawStyle != SolarTargetDrawStyle.ModuleOnly)
                {
                    int rulerHeight = _rulerX.Height;
                    int rulerWidth = _rulerY.Width;
                    // When scrolled, the ruler strips are first cleared in plain client
                    // coordinates. The horizontal ruler then follows the scroll in X only and the
                    // vertical ruler in Y only, so each stays pinned to its edge.
                    if (scrolled)
                    {
                        graphics.ResetTransform();
                        graphics.FillRectangle(Brushes.White, 0, 0, ClientRectangle.Width, rulerHeight);
                        graphics.FillRectangle(Brushes.White, 0, 0, rulerWidth, ClientRectangle.Height);
                        graphics.TranslateTransform(AutoScrollPosition.X, 0);
                    }

                    _rulerX.DrawControl(graphics);

                    if (scrolled)
                    {
                        graphics.ResetTransform();
                        graphics.TranslateTransform(0, AutoScrollPosition.Y);
                    }

                    _rulerY.DrawControl(graphics);

                    if (scrolled)
                    {
                        graphics.ResetTransform();
                        // Covers the corner where both rulers meet with a white, black-outlined
                        // box.
                        graphics.FillRectangle(Brushes.White, 0, 0, rulerWidth, rulerHeight);
                        graphics.DrawRectangle(Pens.Black, 0, 0, rulerWidth, rulerHeight);
                    }

                    graphics.DrawString(_currentMeasurementString, Font, Brushes.Black, new PointF(10, 10));
                }
            }
        }

        /// <summary>
        /// Write-only. It sets the control's own Cursor so the target can change the pointer.
        /// </summary>
        public Cursor CursorProperty
        {
            set { Cursor = value; }
        }

        public RectangleF WorkspaceBoundsInPixels
        {
            get
            {
                // With no target this returns an empty rectangle, which makes the rulers zero
                // long.
                if (null == SolarTarget)
                {
                    return default(RectangleF);
                }

                return SolarTarget.WorkspaceBoundsInPixels;
            }
        }

        /// <summary>
        /// A fixed 60×60 margin shared by all instances, which leaves room for the rulers around
        /// the workspace.
        /// </summary>
        public Point WorkspacePixelOffset => _workspacePixelOffset;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MeasurementUnits MeasurementUnits
        {
            get
            {
                if (null == SolarTarget)
                {
                    // Reports Feet when there is no target.
                    return MeasurementUnits.Feet;
                }

                return SolarTarget.MeasurementUnits;
            }
            set
            {
                // The ruler defaults and the label change even when there is no target. For a
                // value other than Feet or Meters, neither changes.
                switch (value)
                {
                    case MeasurementUnits.Feet:
                        foreach (IRuler ruler in _rulers)
                        {
                            Ruler rulerX = (Ruler) ruler;
                            rulerX.Divisions = 4;
                            rulerX.MajorInterval = 4;
                        }

                        _currentMeasurementString = DefaultFeetStr;
                        break;
                    case MeasurementUnits.Meters:
                        foreach (IRuler ruler in _rulers)
                        {
                            Ruler rulerX = (Ruler) ruler;
                            rulerX.Divisions = 2;
                            rulerX.MajorInterval = 2;
                        }

                        _currentMeasurementString = DefaultMetersStr;
                        break;
                }

                if (null != SolarTarget)
                {
                    // Everything is deselected before converting. Conversion happens only when the
                    // target's units differ, and the rescale that follows replaces the 4/4 or 2/2
                    // defaults with table values.
                    SolarTarget.DeselectAll();
                    switch (value)
                    {
                        case MeasurementUnits.Feet:
                            if (SolarTarget.MeasurementUnits == MeasurementUnits.Meters)
                            {
                                SolarTarget.ConvertToUnits(MeasurementUnits.Feet);
                            }

                            break;
                        case MeasurementUnits.Meters:
                            if (SolarTarget.MeasurementUnits == MeasurementUnits.Feet)
                            {
                                SolarTarget.ConvertToUnits(MeasurementUnits.Meters);
                            }

                            break;
                    }

                    SetRulerScale();
                    Refresh();
                }
            }
        }

        public decimal ZoomFactor
        {
            set
            {
                // Takes a percentage clamped to 100–1000. For example, 250 becomes 2.5 and 50
                // becomes 1.
                decimal zoom = value;
                if (zoom < 100M)
                {
                    zoom = 100M;
                }

                if (zoom > 1000M)
                {
                    zoom = 1000M;
                }

                _zoomFactor = zoom / 100M;
                SetRulerScale();
                Refresh();
            }
        }

        /// <summary>
        /// Requires a target. With none set, reading this throws NullReferenceException.
        /// </summary>
        public RectangleF PanelSizeInCmUnits => SolarTarget.PanelSizeInCmUnits;

        /// <summary>
        /// Multiplies by the current scale. At 10 pixels per cm, 25 cm gives 250 pixels. PixelsToCm
        /// divides by the same value.
        /// </summary>
        public float CmToPixels(float f)
        {
            return f * _pixelsPerCm;
        }

        public PointF CmToPixels(PointF pF)
        {
            // PointF and RectangleF are value types, so these overloads scale their own copy and
            // the caller's value is unchanged.
            pF.X *= _pixelsPerCm;
            pF.Y *= _pixelsPerCm;
            return pF;
        }

        public RectangleF CmToPixels(RectangleF rF)
        {
            rF.X *= _pixelsPerCm;
            rF.Y *= _pixelsPerCm;
            rF.Width *= _pixelsPerCm;
            rF.Height *= _pixelsPerCm;
            return rF;
        }

        public float PixelsToCm(float f)
        {
            return f / _pixelsPerCm;
        }

        public PointF PixelsToCm(PointF pF)
        {
            pF.X /= _pixelsPerCm;
            pF.Y /= _pixelsPerCm;
            return pF;
        }

        public RectangleF PixelsToCm(RectangleF rF)
        {
            rF.X /= _pixelsPerCm;
            rF.Y /= _pixelsPerCm;
            rF.Width /= _pixelsPerCm;
            rF.Height /= _pixelsPerCm;
            return rF;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();

            AutoScroll = true;
            AutoScrollMinSize = new Size(640, 480);
            Name = "SolarTargetControl";
            Size = new Size(176, 139);
            
            ResumeLayout(false);
        }

        private static readonly Point _workspacePixelOffset = new Point(60, 60);

        /// <summary>
        /// Exposes Invalidate and Focus through ISolarTargetControl by calling the control's own
        /// members.
        /// </summary>
        void ISolarTargetControl.Invalidate()
        {
            base.Invalidate();
        }

        bool ISolarTargetControl.Focus()
        {
            return Focus();
        }
    }
}
