/*
 * Shows and edits the roof workspace: its size, setbacks, outline shape, zone-add buttons and
 * dimension switch. Values come in through the property setters or RefreshFromPresenter, which
 * write editors with _updating set so no change is raised back. User edits leave through the
 * handlers. The size is applied only by ApplySize, on Apply or Enter: it confirms when modules
 * would be lost, calls the presenter, sizes the target's save data when it differs, reapplies a
 * polygon shape and raises RoofSizeChanged. Shape changes go straight to the target, while the
 * zone buttons raise events and then recaption themselves from the target's add flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BradaVik.SolarTarget;
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;
using DevExpress.XtraEditors;
using RM.Presentation;

namespace RM.WinForm.Controls.StackNavigator
{
    /// <summary>
    /// Navigator panel for the size and shape of the roof plane on the solar target: width and
    /// height of the workspace, the setbacks from each edge, rectangle or free polygon outline,
    /// the buttons that start adding a corner or a no-module zone, and whether dimensions are
    /// drawn. Sizes are in the design's units (feet or metres).
    ///
    /// A new size is applied with the Apply button or the Enter key: the presenter's
    /// WorkspaceSizeChanged removes the modules and resizes the workspace, and RoofSizeChanged is
    /// raised. Setbacks, the dimension switch and the zone buttons only raise their events; the
    /// host passes them on to the presenter and the target. The properties set from outside
    /// (RoofWidth, RoofHeight, the setbacks, DrawDimensions) only change what is shown.
    /// </summary>
    public class RoofSizeControl : XtraUserControl
    {
        public delegate void StateEventHandler(bool state);

        public delegate void NoStateEventHandler();

        public delegate void RoofSizeEventHandler(float width, float height);

        public delegate void RoofOffsetEventHandler(RoofSetbacks roofSetbacks);

        public delegate void RoofPlaneShapeEventHandler(RoofPlaneShape roofPlaneShape);

        /// <summary>
        /// Raised only by ApplySize, after the presenter and target have been sized, and never by
        /// the RoofWidth or RoofHeight setters.
        /// </summary>
        public event RoofSizeEventHandler RoofSizeChanged;
        /// <summary>
        /// Raised on every setback spin change that does not come from a setter, always carrying
        /// all four current values.
        /// </summary>
        public event RoofOffsetEventHandler RoofOffsetsChanged;
        /// <summary>
        /// Raised only when the user toggles the checkbox, not when DrawDimensions or a refresh
        /// sets it.
        /// </summary>
        public event StateEventHandler DrawDimensionsEvent;
        /// <summary>
        /// The three add events are raised on every click, whether the button reads "Add" or
        /// "Cancel". The host decides which applies from the target's own flag.
        /// </summary>
        public event NoStateEventHandler AddCorner;
        public event NoStateEventHandler AddRoundZone;
        public event NoStateEventHandler AddRectangularZone;
        /// <summary>
        /// Raised only when the combo selects a shape different from the current one.
        /// </summary>
        public event RoofPlaneShapeEventHandler RoofPlaneShapeEvent;

        /// <summary>
        /// The captions are built as prefix plus name, for example "Add Corner" or "Cancel Corner".
        /// </summary>
        private const string AddCornerText = "Corner";
        private const string AddRectangularZoneText = "Rectangular Zone";
        private const string AddRoundZoneText = "Round Zone";
        private const string AddText = "Add ";
        private const string CancelText = "Cancel ";

        /// <summary>
        /// Width and height range from 0.1 to 100000 with two decimals shown.
        /// </summary>
        private readonly SpinEdit _spinWidth = NewSpin(0.1m, 100000m, 2);
        private readonly SpinEdit _spinHeight = NewSpin(0.1m, 100000m, 2);
        private readonly SimpleButton _btnApplySize = new SimpleButton { Name = "btnApplySize", Text = "Apply Size" };
        private readonly LabelControl _lblWidth = new LabelControl { Text = "Width (ft):" };
        private readonly LabelControl _lblHeight = new LabelControl { Text = "Height (ft):" };

        /// <summary>
        /// Setbacks range from 0 to 10000.
        /// </summary>
        private readonly SpinEdit _spinTop = NewSpin(0m, 10000m, 2);
        private readonly SpinEdit _spinRight = NewSpin(0m, 10000m, 2);
        private readonly SpinEdit _spinBottom = NewSpin(0m, 10000m, 2);
        private readonly SpinEdit _spinLeft = NewSpin(0m, 10000m, 2);

        private readonly ComboBoxEdit _cboShape = new ComboBoxEdit { Name = "cboShape" };
        private readonly SimpleButton _btnAddCorner = new SimpleButton { Name = "btnAddCorner", Text = AddText + AddCornerText };
        private readonly SimpleButton _btnAddRectangularZone = new SimpleButton { Name = "btnAddRectangularZone", Text = AddText + AddRectangularZoneText };
        private readonly SimpleButton _btnAddRoundZone = new SimpleButton { Name = "btnAddRoundZone", Text = AddText + AddRoundZoneText };
        private readonly CheckEdit _chkDrawDimensions = new CheckEdit { Name = "chkDrawDimensions", Text = "Draw Dimensions" };

        private MeasurementUnits _measurementUnits = MeasurementUnits.Feet;
        private RoofPlaneShape _roofPlaneShape = RoofPlaneShape.Rectangle;
        /// <summary>
        /// May be null; every use checks, and with no target the zone buttons just read "Add".
        /// </summary>
        private ISolarTarget _singleSolarTarget;
        private DesignPresenter _presenter;
        // Set while values are written from outside, so the change handlers raise nothing.
        private bool _updating;

        public RoofSizeControl()
        {
            _updating = true;
            try
            {
                BuildLayout();
                // A 40 by 20 default is shown until a presenter or host sets real values. The
                // setters round it and keep it from being applied.
                RoofWidth = 40F;
                RoofHeight = 20F;
            }
            finally
            {
                _updating = false;
            }
        }

        #region Properties

        /// <summary>
        /// Units of the values shown; changing them only changes the unit captions, since the
        /// design converts its own values.
        /// </summary>
        public MeasurementUnits MeasurementUnits
        {
            get { return _measurementUnits; }
            set
            {
                // Only captions change; the spin values are not converted. The setter writes to
                // _grpSetbacks, so BuildLayout must have run first.
                _measurementUnits = value;
                string unit = UnitAbbreviation;
                _lblWidth.Text = string.Format("Width ({0}):", unit);
                _lblHeight.Text = string.Format("Height ({0}):", unit);
                _grpSetbacks.Text = string.Format("Setbacks ({0})", unit);
            }
        }

        public float RoofWidth
        {
            get { return (float)_spinWidth.Value; }
            // Goes through SetQuietly, so setting a width only shows it. The workspace changes
            // only when ApplySize runs.
            set { SetQuietly(_spinWidth, value); }
        }

        public float RoofHeight
        {
            get { return (float)_spinHeight.Value; }
            set { SetQuietly(_spinHeight, value); }
        }

        /// <summary>
        /// Shows the given setbacks without raising RoofOffsetsChanged.
        /// </summary>
        public RoofSetbacks RoofSetbacks
        {
            set
            {
                // Each spin is set quietly, so RoofOffsetsChanged is not raised four times during
                // the update.
                SetQuietly(_spinTop, value.Top);
                SetQuietly(_spinRight, value.Right);
                SetQuietly(_spinBottom, value.Bottom);
                SetQuietly(_spinLeft, value.Left);
            }
        }

        /// <summary>
        /// The setbacks the solar target holds, shown without raising RoofOffsetsChanged.
        /// </summary>
        public RoofSetbacks SolarTargetSetbacks
        {
            set { RoofSetbacks = value; }
        }

        public bool DrawDimensions
        {
            set
            {
                // Restores the previous flag, so calling this from inside a refresh keeps that
                // refresh's flag set.
                bool old = _updating;
                _updating = true;
                try
                {
                    _chkDrawDimensions.Checked = value;
                }
                finally
                {
                    _updating = old;
                }
            }
        }

        /// <summary>
        /// The target whose outline and zones this panel edits; may be null.
        /// </summary>
        public ISolarTarget SingleSolarTarget
        {
            get { return _singleSolarTarget; }
            set
            {
                _singleSolarTarget = value;
                // A new target may already be in an add mode, so the captions are re-read at once.
                UpdateZoneButtons();
            }
        }

        public DesignPresenter Presenter
        {
            get { return _presenter; }
            set { _presenter = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Called when a zone has been placed or the add was cancelled: the zone buttons go back
        /// to their plain state.
        /// </summary>
        public void ResetZoneAdd()
        {
            // Only the captions are refreshed from the target's flags. Any add mode is ended by
            // whoever placed or cancelled the zone.
            UpdateZoneButtons();
        }

        /// <summary>
        /// Reads units, workspace size, setbacks and the dimension switch from the presenter, and
        /// the outline shape from the target's corners.
        /// </summary>
        public void RefreshFromPresenter()
        {
            if (_presenter == null)
            {
                return;
            }

            bool old = _updating;
            _updating = true;
            try
            {
                // Goes through the public setter, so the unit captions follow the presenter's
                // units.
                MeasurementUnits = _presenter.MeasurementUnits;
                RectangleF workspace = _presenter.WorkspaceBoundsInCm;
                RoofWidth = workspace.Width;
                RoofHeight = workspace.Height;
                // Setbacks are shown only when the design has save data; otherwise the spins keep
                // their previous values.
                SolarTargetSaveData saveData = _presenter.CurrentDesign.SolarTargetSaveData;
                if (saveData != null)
                {
                    SolarTargetSetbacks = saveData.RoofSetbacks;
                }
                // Set with the flag on, so DrawDimensionsChanged returns early and nothing is sent
                // back.
                _chkDrawDimensions.Checked = _presenter.DrawDimensions;

                // The shape comes from the target's save data when there is a target, otherwise
                // from the design's, and is judged by ShapeOf.
                _roofPlaneShape = ShapeOf(_singleSolarTarget != null ? _singleSolarTarget.SaveData : saveData);
                // This fires ShapeChanged, which under the flag only updates the buttons and
                // leaves the target's outline alone.
                _cboShape.SelectedIndex = _roofPlaneShape == RoofPlaneShape.Rectangle ? 0 : 1;
            }
            finally
            {
                _updating = old;
            }
            // Runs after the flag is restored, so the captions and the corner button reflect the
            // new shape and the target's flags.
            UpdateZoneButtons();
        }

        #endregion

        #region Layout

        private GroupControl _grpSetbacks;

        private void BuildLayout()
        {
            SuspendLayout();
            AutoScroll = true;
            Size = new Size(220, 420);

            const int left = 6;
            const int labelWidth = 78;
            // y is the top of the next group; each group goes 6 px below the previous one.
            int y = 6;

            var grpSize = new GroupControl { Text = "Solar Target Size", Location = new Point(left, y), Width = 208 };
            int gy = 20;
            AddRow(grpSize, _lblWidth, _spinWidth, ref gy, labelWidth);
            AddRow(grpSize, _lblHeight, _spinHeight, ref gy, labelWidth);
            _btnApplySize.Location = new Point(8, gy);
            _btnApplySize.Size = new Size(192, 24);
            _btnApplySize.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            grpSize.Controls.Add(_btnApplySize);
            gy += 30;
            grpSize.Height = gy;
            grpSize.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            Controls.Add(grpSize);
            y += grpSize.Height + 6;

            _grpSetbacks = new GroupControl { Text = "Setbacks (ft)", Location = new Point(left, y), Width = 208 };
            gy = 20;
            AddRow(_grpSetbacks, new LabelControl { Text = "Top:" }, _spinTop, ref gy, labelWidth);
            AddRow(_grpSetbacks, new LabelControl { Text = "Right:" }, _spinRight, ref gy, labelWidth);
            AddRow(_grpSetbacks, new LabelControl { Text = "Bottom:" }, _spinBottom, ref gy, labelWidth);
            AddRow(_grpSetbacks, new LabelControl { Text = "Left:" }, _spinLeft, ref gy, labelWidth);
            // The extra 4 px is bottom padding below the last setback row.
            _grpSetbacks.Height = gy + 4;
            _grpSetbacks.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            Controls.Add(_grpSetbacks);
            y += _grpSetbacks.Height + 6;

            var grpShape = new GroupControl { Text = "Roof Shape", Location = new Point(left, y), Width = 208 };
            gy = 20;
            _cboShape.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            _cboShape.Properties.Items.Add("Rectangle");
            _cboShape.Properties.Items.Add("Polygon");
            _cboShape.SelectedIndex = 0;
            AddRow(grpShape, new LabelControl { Text = "Shape:" }, _cboShape, ref gy, labelWidth);
            foreach (SimpleButton button in new[] { _btnAddCorner, _btnAddRectangularZone, _btnAddRoundZone })
            {
                // The "No-module zones" heading is inserted before the rectangular-zone button,
                // leaving the corner button above it.
                if (button == _btnAddRectangularZone)
                {
                    grpShape.Controls.Add(new LabelControl { Text = "No-module zones:", Location = new Point(8, gy + 2) });
                    gy += 20;
                }
                button.Location = new Point(8, gy);
                button.Size = new Size(192, 24);
                button.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                grpShape.Controls.Add(button);
                gy += 28;
            }
            _chkDrawDimensions.Location = new Point(8, gy);
            _chkDrawDimensions.Size = new Size(192, 20);
            grpShape.Controls.Add(_chkDrawDimensions);
            gy += 24;
            grpShape.Height = gy + 4;
            grpShape.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            Controls.Add(grpShape);

            // Only width and height react to Enter; setbacks take effect on every value change
            // instead.
            _spinWidth.KeyDown += SizeKeyDown;
            _spinHeight.KeyDown += SizeKeyDown;
            _btnApplySize.Click += (s, e) => ApplySize();
            foreach (SpinEdit spin in new[] { _spinTop, _spinRight, _spinBottom, _spinLeft })
            {
                spin.EditValueChanged += SetbackValueChanged;
            }
            _cboShape.SelectedIndexChanged += ShapeChanged;
            // The lambdas read the event field when clicked, so handlers subscribed after layout
            // are still reached.
            _btnAddCorner.Click += (s, e) => RaiseZoneEvent(AddCorner);
            _btnAddRectangularZone.Click += (s, e) => RaiseZoneEvent(AddRectangularZone);
            _btnAddRoundZone.Click += (s, e) => RaiseZoneEvent(AddRoundZone);
            _chkDrawDimensions.CheckedChanged += DrawDimensionsChanged;

            // With no target and a rectangle shape, this sets "Add" captions and disables the
            // corner button.
            UpdateZoneButtons();
            ResumeLayout(false);
        }

        /// <summary>
        /// For example, with labelWidth 78 the editor starts at x = 86 and is 114 px wide inside
        /// the 192 px column.
        /// </summary>
        private static void AddRow(Control parent, LabelControl label, Control editor, ref int y, int labelWidth)
        {
            label.AutoSize = false;
            label.Location = new Point(8, y + 3);
            label.Size = new Size(labelWidth - 4, 18);
            editor.Location = new Point(8 + labelWidth, y);
            editor.Width = 192 - labelWidth;
            editor.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            parent.Controls.Add(label);
            parent.Controls.Add(editor);
            y += 26;
        }

        /// <summary>
        /// Each spin step is 1, and the "n" mask shows the given number of decimals.
        /// </summary>
        private static SpinEdit NewSpin(decimal min, decimal max, int decimals)
        {
            var spin = new SpinEdit();
            spin.Properties.MinValue = min;
            spin.Properties.MaxValue = max;
            spin.Properties.Increment = 1m;
            spin.Properties.IsFloatValue = true;
            spin.Properties.Mask.EditMask = "n" + decimals;
            return spin;
        }

        #endregion

        #region Handlers

        private string UnitAbbreviation
        {
            // Any unit other than Meters is captioned as feet.
            get { return _measurementUnits == MeasurementUnits.Meters ? "m" : "ft"; }
        }

        private void SetQuietly(SpinEdit spin, float value)
        {
            bool old = _updating;
            _updating = true;
            try
            {
                // Rounds to two decimals to match the "n2" mask, so 40.126 shows as 40.13.
                spin.EditValue = (decimal)Math.Round(value, 2);
            }
            finally
            {
                _updating = old;
            }
        }

        private void SizeKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                // SuppressKeyPress stops the KeyPress that would otherwise follow, so Enter is
                // consumed here.
                e.SuppressKeyPress = true;
                ApplySize();
            }
        }

        /// <summary>
        /// Resizes the workspace to the entered width and height. The modules are removed (they
        /// may no longer fit), so the user confirms first when there are any.
        /// </summary>
        private void ApplySize()
        {
            float width = RoofWidth;
            float height = RoofHeight;
            // A non-positive size is ignored without any message.
            if (width <= 0F || height <= 0F)
            {
                return;
            }

            if (_presenter != null)
            {
                // A design with no base equipment counts as having no modules, so no confirmation
                // is asked.
                int moduleCount = _presenter.CurrentDesign.BaseEquipment != null
                    ? _presenter.CurrentDesign.BaseEquipment.GetModuleCount()
                    : 0;
                if (moduleCount > 0 && !_presenter.CurrentDesign.DisableModuleLayout)
                {
                    // Asked only when modules exist and module layout is enabled. "No" is the
                    // default button.
                    DialogResult answer = XtraMessageBox.Show(
                        "Changing the size of the solar target removes all modules from it. Do you want to continue?",
                        "Solar Target Size", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2);
                    if (answer != DialogResult.Yes)
                    {
                        // On "No", the editors go back to the presenter's size, discarding the
                        // typed values.
                        RefreshFromPresenter();
                        return;
                    }
                }

                _presenter.WorkspaceSizeChanged(width, height);
            }

            // The presenter sizes the design's save data, which is the target's own when the host
            // has given it to the target; otherwise (or with no presenter) the target is sized here.
            if (_singleSolarTarget != null)
            {
                SolarTargetSaveData saveData = _singleSolarTarget.SaveData;
                // The bounds are rewritten only when width or height differ by more than 0.001,
                // and that resets the outline to a rectangle.
                if (saveData != null && (Math.Abs(saveData.WorkspaceBoundsInCmUnits.Width - width) > 0.001F ||
                                         Math.Abs(saveData.WorkspaceBoundsInCmUnits.Height - height) > 0.001F))
                {
                    if (_presenter == null)
                    {
                        // Modules are deleted here only without a presenter, because
                        // WorkspaceSizeChanged handles them otherwise.
                        _singleSolarTarget.DeleteAllModules();
                    }
                    saveData.WorkspaceBoundsInCmUnits = new RectangleF(0F, 0F, width, height);
                    _singleSolarTarget.SetRoofPlaneShape(RoofPlaneShape.Rectangle);
                }

                // A new size starts from the rectangle; a polygon outline keeps those four
                // corners for the user to edit.
                if (_roofPlaneShape != RoofPlaneShape.Rectangle)
                {
                    // A polygon choice is reapplied over the fresh rectangle, giving the user its
                    // four corners to edit.
                    _singleSolarTarget.SetRoofPlaneShape(_roofPlaneShape);
                }
                // The ruler scale and redraw happen on every apply, even when the size was
                // unchanged.
                _singleSolarTarget.SetRulerScale();
                _singleSolarTarget.Refresh();
            }

            // Raised whenever the size passes the checks, including when it equals the current
            // one.
            if (RoofSizeChanged != null)
            {
                RoofSizeChanged(width, height);
            }
        }

        private void SetbackValueChanged(object sender, EventArgs e)
        {
            if (_updating)
            {
                return;
            }
            if (RoofOffsetsChanged != null)
            {
                // The decimal spin values are cast to float and passed in top, right, bottom, left
                // order.
                RoofOffsetsChanged(new RoofSetbacks((float)_spinTop.Value, (float)_spinRight.Value,
                    (float)_spinBottom.Value, (float)_spinLeft.Value));
            }
        }

        private void ShapeChanged(object sender, EventArgs e)
        {
            // Index 1 means polygon; 0, or -1 when nothing is selected, means rectangle.
            RoofPlaneShape shape = _cboShape.SelectedIndex == 1 ? RoofPlaneShape.RectangularPolygon : RoofPlaneShape.Rectangle;
            // For refreshes or a repeated choice, the target and presenter are left alone and only
            // the buttons are recaptioned.
            if (_updating || shape == _roofPlaneShape)
            {
                UpdateZoneButtons();
                return;
            }

            _roofPlaneShape = shape;
            if (_singleSolarTarget != null)
            {
                // Back to a rectangle ends any corner add and resets the outline.
                if (shape == RoofPlaneShape.Rectangle && _singleSolarTarget.AddCorner)
                {
                    _singleSolarTarget.AddCorner = false;
                }
                _singleSolarTarget.SetRoofPlaneShape(shape);
                _singleSolarTarget.Refresh();
            }
            if (_presenter != null)
            {
                // Marks the report changed even when no target is attached.
                _presenter.ReportIsDirty = true;
            }
            UpdateZoneButtons();
            if (RoofPlaneShapeEvent != null)
            {
                RoofPlaneShapeEvent(shape);
            }
        }

        /// <summary>
        /// The host toggles the add mode on the target; the button captions then follow it.
        /// </summary>
        private void RaiseZoneEvent(NoStateEventHandler handler)
        {
            // The handler is the event's delegate at click time, or null when nobody subscribed;
            // the captions are refreshed either way.
            if (handler != null)
            {
                handler();
            }
            UpdateZoneButtons();
        }

        private void DrawDimensionsChanged(object sender, EventArgs e)
        {
            if (_updating)
            {
                return;
            }
            bool state = _chkDrawDimensions.Checked;
            if (_presenter != null)
            {
                _presenter.DrawDimensions = state;
            }
            if (DrawDimensionsEvent != null)
            {
                DrawDimensionsEvent(state);
            }
        }

        private void UpdateZoneButtons()
        {
            // With no target, all three flags are false.
            bool addCorner = _singleSolarTarget != null && _singleSolarTarget.AddCorner;
            bool addRectangle = _singleSolarTarget != null && _singleSolarTarget.AddRectangularZone;
            bool addRound = _singleSolarTarget != null && _singleSolarTarget.AddRoundZone;
            _btnAddCorner.Text = (addCorner ? CancelText : AddText) + AddCornerText;
            _btnAddRectangularZone.Text = (addRectangle ? CancelText : AddText) + AddRectangularZoneText;
            _btnAddRoundZone.Text = (addRound ? CancelText : AddText) + AddRoundZoneText;
            // The corner button works for polygons, and also while a corner add is running so it
            // can still be cancelled.
            _btnAddCorner.Enabled = _roofPlaneShape != RoofPlaneShape.Rectangle || addCorner;
        }

        /// <summary>
        /// An outline of exactly the workspace's four corners is a rectangle; anything else is a
        /// polygon.
        /// </summary>
        private static RoofPlaneShape ShapeOf(SolarTargetSaveData saveData)
        {
            // Missing save data, no corners, or fewer than three corners are all treated as a
            // rectangle.
            if (saveData == null || saveData.CornerPoints == null || saveData.CornerPoints.Count < 3)
            {
                return RoofPlaneShape.Rectangle;
            }
            List<CornerPoint> corners = saveData.CornerPoints;
            // Any count other than four is a polygon.
            if (corners.Count != 4)
            {
                return RoofPlaneShape.RectangularPolygon;
            }
            RectangleF w = saveData.WorkspaceBoundsInCmUnits;
            // Expected order is top-left, top-right, bottom-right, bottom-left. For bounds (0, 0,
            // 40, 20) that is (0,0), (40,0), (40,20), (0,20); the same corners in another order
            // count as a polygon.
            var expected = new[]
            {
                new PointF(w.Left, w.Top), new PointF(w.Right, w.Top),
                new PointF(w.Right, w.Bottom), new PointF(w.Left, w.Bottom)
            };
            for (int i = 0; i < 4; i++)
            {
                PointF p = corners[i].Point;
                // A tolerance of 0.001 on each axis absorbs float rounding in stored corners.
                if (Math.Abs(p.X - expected[i].X) > 0.001F || Math.Abs(p.Y - expected[i].Y) > 0.001F)
                {
                    return RoofPlaneShape.RectangularPolygon;
                }
            }
            return RoofPlaneShape.Rectangle;
        }

        #endregion
    }
}
