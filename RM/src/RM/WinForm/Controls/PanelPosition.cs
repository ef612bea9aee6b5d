/*
 * Shows a scaled drawing of a workspace rectangle with the currently selected panels inside it,
 * plus two spin editors that set the X and Y offset of the selection's top-left corner. Calculate
 * takes the panel array, workspace bounds and units, loads the spin editors from the selection's
 * current bounds, and shows the control only when something is selected. Editing a spin value
 * shifts every selected panel by the difference between the new offset and the selection's bounds,
 * then raises DistancesChanged with the whole array. The array is kept by reference, so these
 * moves change the caller's own PanelLocation objects.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BrinoTra.Plugin.Types;

namespace RM.WinForm.Controls
{
    public class PanelPosition : XtraUserControl
    {
        /// <summary>
        /// Array handed in by Calculate; panels in it are moved in place, and the same array is
        /// passed to DistancesChanged.
        /// </summary>
        private PanelLocation[] _panelLocations;
        /// <summary>
        /// Workspace rectangle in workspace units; it limits the selection's offset and is what
        /// gets scaled to fit the control.
        /// </summary>
        private RectangleF _workspaceBounds;
        /// <summary>
        /// Pixel margin to the left of and above the drawing, leaving room for the spin editors,
        /// labels and dimension arrows.
        /// </summary>
        private readonly PointF _drawingOffSet = new PointF(110, 45);
        /// <summary>
        /// Factor from workspace units to pixels, recomputed by SetScaling on each paint.
        /// </summary>
        private float _scale = 1;
        /// <summary>
        /// Set while InitUpDownControls writes the spin editors, so their ValueChanged events do
        /// not move any panels.
        /// </summary>
        private bool _ignoreUpDownEvent;

        #region Constructors
        public PanelPosition()
        {
            InitializeComponent();

            //defaults
            Visible = false;
        }
        #endregion

        #region Delegates
        public delegate void SelectedModuleDistances(PanelLocation[] panelLocations);

        #endregion

        #region Events
        /// <summary>
        /// Raised after selected panels have moved; the argument is the whole array, unselected
        /// panels included.
        /// </summary>
        public event SelectedModuleDistances DistancesChanged;
        #endregion

        #region Public Methods

        public void Calculate(PanelLocation[] solarPanels, RectangleF workspaceBounds, MeasurementUnits units)
        {
            _panelLocations = solarPanels;
            _workspaceBounds = workspaceBounds;
            // The units setter throws NotSupportedException for anything but feet or meters, after
            // the array and bounds have already been stored.
            MeasurementUnits = units;

            var selectedCount = 0;
            if (_panelLocations != null)
            {
                selectedCount = _panelLocations.Count(module => module.Selected);
            }
            
            //only display if there is a selection
            if (_panelLocations != null && selectedCount > 0)
            {
                // Spin editors are loaded from the selection before the control is shown, so they
                // display its current position.
                InitUpDownControls();
                Visible = true;
            }
            else
            {
                Visible = false;
            }

            Invalidate();
        }

        #endregion


        #region Private Methods


        /// <summary>
        /// Loads the spin editors from the selection. Maximums are set first because the value
        /// setter clamps against them. Example: a workspace 40 wide and a selection 10 wide at X 25
        /// give a maximum X of 30 and a value of 25.
        /// </summary>
        private void InitUpDownControls()
        {
            if (_panelLocations != null)
            {
                _ignoreUpDownEvent = true;
                try
                {
                    //initialize x,y bounds on screen
                    var selectionBounds = GetSelectionBounds();

                    //maximums
                    UpDownOffsetMaximums = new PointF(
                                                     _workspaceBounds.Width - selectionBounds.Width,
                                                     _workspaceBounds.Height - selectionBounds.Height);

                    //minimums
                    UpDownOffsetValues = selectionBounds.Location;
                }
                finally
                {
                    // Reset in finally so a throwing setter cannot leave later user edits ignored.
                    _ignoreUpDownEvent = false;
                }
            }
        }

        /// <summary>
        /// Moves the selected panels so the selection's left and top edges land on the spin values.
        /// Example: selection bounds at X 4 with spin X 10 give a difference of 6, so each selected
        /// panel's X grows by 6.
        /// </summary>
        private void DoPanelCalculations()
        {
            if (_panelLocations != null)
            {
                //move the panels
                var selectionBounds = GetSelectionBounds();
                var offsetVector = UpDownOffsetValues;
                var offsetDifference = new PointF(
                                                 offsetVector.X - selectionBounds.X,
                                                 offsetVector.Y - selectionBounds.Y);

                foreach (var loc in _panelLocations.Where(module => module.Selected))
                {
                    var panel = loc.Panel;
                    panel.X += offsetDifference.X;
                    panel.Y += offsetDifference.Y;

                    // RectangleF is a struct, so the changed copy must be written back to the
                    // location.
                    loc.Panel = panel;
                }

                if (DistancesChanged != null)
                    DistancesChanged(_panelLocations);

            }
        }

        /// <summary>
        /// Returns the smallest rectangle enclosing all selected panels, shifted left or up when it
        /// sticks out past the workspace's right or bottom edge. The first selected rectangle seeds
        /// the union; with nothing selected the result starts empty. _panelLocations must not be
        /// null.
        /// </summary>
        private RectangleF GetSelectionBounds()
        {
            var bounds = RectangleF.Empty;
            
            foreach (var panelLocation in _panelLocations.Where(module => module.Selected).Select(module => module.Panel))
            {
                if (bounds == RectangleF.Empty)
                {
                    bounds = panelLocation;
                }
                else
                {
                    //new left
                    if (panelLocation.X < bounds.X)
                    {
                        // Growing to the left keeps the right edge: bounds at X 5 with width 10
                        // and a panel at X 2 give width 13 and X 2, with the right edge still at
                        // 15.
                        bounds.Width += bounds.X - panelLocation.X;
                        bounds.X += panelLocation.X - bounds.X;
                    }

                    //new top
                    if (panelLocation.Y < bounds.Y)
                    {
                        bounds.Height += bounds.Y - panelLocation.Y;
                        bounds.Y += panelLocation.Y - bounds.Y;
                    }

                    //new right
                    if (panelLocation.Right > bounds.Right)
                    {
                        // The right edge is measured from the current left, which already reflects
                        // any move to the left above.
                        bounds.Width = panelLocation.Right - bounds.X;
                    }

                    //new bottom
                    if (panelLocation.Bottom > bounds.Bottom)
                    {
                        bounds.Height = panelLocation.Bottom - bounds.Y;
                    }
                }
            }

            
            //make sure selection fits in bounds
            if (bounds.Right > _workspaceBounds.Right)
            {
                // Shifts left by the overhang; the size stays the same.
                bounds.X += _workspaceBounds.Right - bounds.Right;
            }

            if (bounds.Bottom > _workspaceBounds.Bottom)
            {
                bounds.Y += _workspaceBounds.Bottom - bounds.Bottom;
            }

            return bounds;
        }

        //ui elements to make points for manipulating the array bounds
        private PointF UpDownOffsetValues
        {
            get
            {
                // Negative spin values read as 0, and the decimal is narrowed to float.
                var x = (udOffsetXAxis.Value > 0) ? (float)udOffsetXAxis.Value : 0;
                var y = (udOffsetYAxis.Value > 0) ? (float)udOffsetYAxis.Value : 0;
                return new PointF(x , y);
            }
            set
            {
                // Values below 0 become 0, and values above the stored maximum become the editor's
                // MaxValue.
                udOffsetXAxis.Value = (value.X < 0) ? 0 : (value.X > UpDownOffsetMaximums.X) ? udOffsetXAxis.Properties.MaxValue : (decimal)value.X;
                udOffsetYAxis.Value = (value.Y < 0) ? 0 : (value.Y > UpDownOffsetMaximums.Y) ? udOffsetYAxis.Properties.MaxValue : (decimal)value.Y;
            }
        }

        private PointF UpDownOffsetMaximums
        {
            get
            {
                // The maximums are the spin editors' own MaxValue, so the value setter compares
                // against whatever was last stored here.
                return new PointF((float)udOffsetXAxis.Properties.MaxValue, (float)udOffsetYAxis.Properties.MaxValue);
            }
            set
            {
                udOffsetXAxis.Properties.MaxValue = (decimal)value.X;
                udOffsetYAxis.Properties.MaxValue = (decimal)value.Y;
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Custom drawing runs only when the panel array has entries; base painting always runs.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_panelLocations != null && _panelLocations.Length > 0)
            {
                PaintToGraphics(e);
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Scales without the drawing offset, for lengths measured from the drawn workspace's
        /// corner.
        /// </summary>
        private PointF AdjustPointF(PointF pF)
        {
            pF.X *= _scale;
            pF.Y *= _scale;
            return pF;
        }

        /// <summary>
        /// Maps a workspace rectangle to pixels: scale first, then shift by the drawing offset.
        /// </summary>
        private RectangleF AdjustRectangleF(RectangleF rF)
        {
            rF.X *= _scale;
            rF.Y *= _scale;
            rF.Width *= _scale;
            rF.Height *= _scale;

            rF.X += _drawingOffSet.X;
            rF.Y += _drawingOffSet.Y;
            return rF;
        }
        /// <summary>
        /// Uses the smaller of the width and height ratios, so the whole workspace fits and keeps
        /// its aspect. Example: a 300 by 175 control leaves 180 by 120 pixels, and a 60 by 20
        /// workspace gives ratios 3 and 6, so the scale is 3.
        /// </summary>
        private void SetScaling()
        {
            var availableSpace = new RectangleF(0, 0, Bounds.Width, Bounds.Height);
            availableSpace.Width -= (_drawingOffSet.X + 10);
            availableSpace.Height -= (_drawingOffSet.Y + 10);
            availableSpace.Location = _drawingOffSet;

            var widthScale = availableSpace.Width / _workspaceBounds.Width;
            var heightScale = availableSpace.Height / _workspaceBounds.Height;
            _scale = (widthScale > heightScale) ? heightScale : widthScale;
        }



        private void PaintToGraphics(PaintEventArgs e)
        {
            var g = e.Graphics;
            // The scale must be set before any Adjust call, since those read _scale.
            SetScaling();
            //offset

            var drawnRect = AdjustRectangleF(_workspaceBounds);

            //draw
            var epValues = AdjustPointF(UpDownOffsetValues);
            g.FillRectangle(Brushes.SaddleBrown, drawnRect);

            //coordinate system
            g.DrawLine(Pens.Black, drawnRect.Location, new PointF(drawnRect.X, drawnRect.Y - 16));
            g.DrawLine(Pens.Black, drawnRect.Location, new PointF(drawnRect.X - 16, drawnRect.Y));

            g.DrawLine(Pens.Black, new PointF(drawnRect.X, drawnRect.Y - 8), new PointF(drawnRect.X + epValues.X, drawnRect.Y - 8));
            g.DrawLine(Pens.Black, new PointF(drawnRect.X - 8, drawnRect.Y), new PointF(drawnRect.X - 8, drawnRect.Y + epValues.Y));

            g.DrawLine(Pens.Black, new PointF(drawnRect.X + epValues.X - 12, drawnRect.Y - 12),
                       new PointF(drawnRect.X + epValues.X, drawnRect.Y - 8)); //arrow
            g.DrawLine(Pens.Black, new PointF(drawnRect.X + epValues.X - 12, drawnRect.Y - 4),
                       new PointF(drawnRect.X + epValues.X, drawnRect.Y - 8)); //arrow

            g.DrawLine(Pens.Black, new PointF(drawnRect.X - 12, drawnRect.Y + epValues.Y - 12),
                       new PointF(drawnRect.X - 8, drawnRect.Y + epValues.Y)); //arrow
            g.DrawLine(Pens.Black, new PointF(drawnRect.X - 4, drawnRect.Y + epValues.Y - 12),
                       new PointF(drawnRect.X - 8, drawnRect.Y + epValues.Y)); //arrow

            //pointer
            var dashedPen = new Pen(Color.DarkGray);
            dashedPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

            // The dashed guides run across the workspace at the spin offsets.
            g.DrawLine(dashedPen, new PointF(drawnRect.X + epValues.X, drawnRect.Y), new PointF(epValues.X + _drawingOffSet.X, drawnRect.Bottom));
            g.DrawLine(dashedPen, new PointF(drawnRect.X, drawnRect.Y + epValues.Y), new PointF(drawnRect.Right, epValues.Y + _drawingOffSet.Y));



            if (_panelLocations != null)
            {
                // Only selected panels are drawn.
                foreach (var module in _panelLocations.Where(m => m.Selected).Select(m => m.Panel))
                {
                    var moduleDrawRect = AdjustRectangleF(module);
                   
                    g.FillRectangle(Brushes.SteelBlue, moduleDrawRect);
                }
            }
            

        }

        
        /// <summary>
        /// Write-only; sets both unit labels to the abbreviation for feet or meters.
        /// </summary>
        private MeasurementUnits MeasurementUnits
        {
            set
            {
                string lblValue;

                switch (value)
                {
                    case MeasurementUnits.Feet:
                        lblValue = BrinoTra.Types.Resources.TextMessages.Feet_LC_Abbr;
                        break;
                    case MeasurementUnits.Meters:
                        lblValue = BrinoTra.Types.Resources.TextMessages.Meter_LC_Abbr;
                        break;
                    default:
                        throw new NotSupportedException();

                }

                lblX.Text = lblValue;
                lblY.Text = lblValue;
            }
        }

        /// <summary>
        /// Does nothing while InitUpDownControls loads values. With panels present it moves the
        /// selection and shows the control; with none it hides the control and zeroes the editors.
        /// </summary>
        private void NumericUpDownValuesChanged(object sender, EventArgs e)
        {
            if (!_ignoreUpDownEvent)
            {
                if ((_panelLocations != null) && (_panelLocations.Length > 0))
                {
                    DoPanelCalculations();
                    Visible = true;
                }
                else
                {
                    Visible = false;
                    UpDownOffsetValues = PointF.Empty;
                }
                Invalidate();
            }
        }
        #endregion


        #region form designer methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: both spin editors show one decimal place and raise
        /// NumericUpDownValuesChanged when their value changes.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblX = new DevExpress.XtraEditors.LabelControl();
            this.lblY = new DevExpress.XtraEditors.LabelControl();
            this.udOffsetYAxis = new DevExpress.XtraEditors.SpinEdit();
            this.udOffsetXAxis = new DevExpress.XtraEditors.SpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.udOffsetYAxis.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udOffsetXAxis.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblX
            // 
            this.lblX.Location = new System.Drawing.Point(191, 5);
            this.lblX.Name = "lblX";
            this.lblX.Size = new System.Drawing.Size(12, 13);
            this.lblX.TabIndex = 4;
            this.lblX.Text = "ft.";
            // 
            // lblY
            // 
            this.lblY.Location = new System.Drawing.Point(69, 57);
            this.lblY.Name = "lblY";
            this.lblY.Size = new System.Drawing.Size(12, 13);
            this.lblY.TabIndex = 5;
            this.lblY.Text = "ft.";
            // 
            // udOffsetYAxis
            // 
            this.udOffsetYAxis.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udOffsetYAxis.Location = new System.Drawing.Point(3, 54);
            this.udOffsetYAxis.Name = "udOffsetYAxis";
            this.udOffsetYAxis.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.udOffsetYAxis.Properties.DisplayFormat.FormatString = "n1";
            this.udOffsetYAxis.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.udOffsetYAxis.Properties.EditFormat.FormatString = "n1";
            this.udOffsetYAxis.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.udOffsetYAxis.Properties.Mask.EditMask = "n1";
            this.udOffsetYAxis.Size = new System.Drawing.Size(60, 20);
            this.udOffsetYAxis.TabIndex = 6;
            this.udOffsetYAxis.ValueChanged += new System.EventHandler(this.NumericUpDownValuesChanged);
            // 
            // udOffsetXAxis
            // 
            this.udOffsetXAxis.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udOffsetXAxis.Location = new System.Drawing.Point(125, 2);
            this.udOffsetXAxis.Name = "udOffsetXAxis";
            this.udOffsetXAxis.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.udOffsetXAxis.Properties.DisplayFormat.FormatString = "n1";
            this.udOffsetXAxis.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.udOffsetXAxis.Properties.EditFormat.FormatString = "n1";
            this.udOffsetXAxis.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.udOffsetXAxis.Properties.Mask.EditMask = "n1";
            this.udOffsetXAxis.Size = new System.Drawing.Size(60, 20);
            this.udOffsetXAxis.TabIndex = 7;
            this.udOffsetXAxis.ValueChanged += new System.EventHandler(this.NumericUpDownValuesChanged);
            // 
            // PanelPosition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.udOffsetXAxis);
            this.Controls.Add(this.udOffsetYAxis);
            this.Controls.Add(this.lblY);
            this.Controls.Add(this.lblX);
            this.MinimumSize = new System.Drawing.Size(300, 175);
            this.Name = "PanelPosition";
            this.Size = new System.Drawing.Size(300, 175);
            ((System.ComponentModel.ISupportInitialize)(this.udOffsetYAxis.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udOffsetXAxis.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;

        private DevExpress.XtraEditors.LabelControl lblX;
        private DevExpress.XtraEditors.LabelControl lblY;
        private DevExpress.XtraEditors.SpinEdit udOffsetYAxis;
        private DevExpress.XtraEditors.SpinEdit udOffsetXAxis;
        #endregion



    }
}
