/*
 * Builds the Modules panel in code and passes what the user does on to DesignPresenter calls or to
 * events for the host. The host supplies the presenter, solar target, target control and equipment
 * type through write-only properties, then calls RefreshFromPresenter to fill the editors. The
 * module-choice, layout and setback handlers do nothing until a presenter with a current design
 * allows layout, and delete-all also asks for confirmation. Values set from code run with
 * _ignoreEvents on, so loading them is not sent back to the presenter. After a presenter action
 * changes the modules, the target control is invalidated so it redraws.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using BradaVik.SolarTarget;
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Serialization;
using RM.Presentation;
using EquipmentType = BrinoTra.Types.EquipmentType;
using ModuleType = BrinoTra.Plugin.Types.ModuleType;
using RoofSetbacks = BrinoTra.Controls.RoofSetbacks;

namespace RM.WinForm.Controls.StackNavigator
{
    /// <summary>
    /// The "Modules" navigator panel: the module and its type, portrait or landscape, automatic
    /// layout (fill the roof, a kWp target or a module count, with row limit, spacing and
    /// setbacks), adding modules by clicking, deleting them all, and undo/redo.
    /// Layout, setbacks, module choice, module type and delete-all go to the presenter; adding,
    /// portrait, undo and redo are raised as events for the host to apply to the solar target.
    /// </summary>
    public class NavPanelControl : XtraUserControl
    {
        public delegate void RemoveAllModulesHandler();

        /// <summary>Add-by-click mode switched on (true) or off.</summary>
        public event RoofSizeControl.StateEventHandler PanelAddEvent;

        /// <summary>New modules go portrait (true) or landscape.</summary>
        public event RoofSizeControl.StateEventHandler PanelPortraitEvent;

        /// <summary>Raised after all modules were removed through the presenter.</summary>
        public event RemoveAllModulesHandler RemoveAllModules;

        /// <summary>
        /// Raised with no arguments when the Undo button is clicked; the panel changes nothing
        /// itself and only shows what SetUndoState is given.
        /// </summary>
        public event ArrangeControl.UndoHandler UndoEvent;
        public event ArrangeControl.UndoHandler RedoEvent;

        /// <summary>
        /// Pixel gap used for group insets, editor insets and the space between groups.
        /// </summary>
        private const int Margin0 = 6;
        private const int EditorWidth = 68;
        private const string ModuleCaption = "Module";

        private DesignPresenter _presenter;
        private ISolarTarget _singleSolarTarget;
        private SolarTargetControl _solarTargetControl;
        private PanelCharacteristics _panelCharacteristics;
        private EquipmentType _equipmentType;
        private MeasurementUnits _measurementUnits = MeasurementUnits.Feet;
        /// <summary>
        /// True while values are set from code, so change handlers return early. Each setter saves
        /// the old value and restores it in a finally block, so a nested setter called from
        /// RefreshFromPresenter leaves suppression on for the rest of that call.
        /// </summary>
        private bool _ignoreEvents;

        private LabelControl _lblModule;
        private SimpleButton _btnSelectModule;
        private ComboBoxEdit _cbModuleType;
        private CheckEdit _rbPortrait;
        private CheckEdit _rbLandscape;
        private ComboBoxEdit _cbLayout;
        private SpinEdit _seKwp;
        private SpinEdit _seModuleCount;
        private SpinEdit _seMaxRows;
        private SpinEdit _seSpacingHorizontal;
        private SpinEdit _seSpacingVertical;
        private SpinEdit _seSetbackTop;
        private SpinEdit _seSetbackRight;
        private SpinEdit _seSetbackBottom;
        private SpinEdit _seSetbackLeft;
        private SimpleButton _btnLayout;
        private LabelControl _lblLayoutResult;
        private CheckEdit _chkAddModules;
        private SimpleButton _btnDeleteAll;
        private SimpleButton _btnUndo;
        private SimpleButton _btnRedo;
        /// <summary>
        /// Every unit label made by AddSpinRow, kept so the MeasurementUnits setter can retitle
        /// them all at once.
        /// </summary>
        private readonly System.Collections.Generic.List<LabelControl> _unitLabels =
            new System.Collections.Generic.List<LabelControl>();

        public NavPanelControl()
        {
            // The controls must exist before SetUndoState and UpdateLayoutInputs touch them.
            BuildLayout();
            // Both texts null disables the Undo and Redo buttons until the host reports something
            // to undo or redo.
            SetUndoState(null, null);
            // Enables only the spinner that fits the preselected layout entry.
            UpdateLayoutInputs();
        }

        #region Members used by the navigators

        public PanelCharacteristics PanelCharacteristics
        {
            set
            {
                _panelCharacteristics = value;
                // Only the label changes; the presenter is not told, so setting this from
                // RefreshFromPresenter or after a module choice causes no loop.
                UpdateModuleLabel();
            }
        }

        public ModuleType ModuleType
        {
            set
            {
                bool ignore = _ignoreEvents;
                _ignoreEvents = true;
                try
                {
                    // Suppressed so showing the presenter's type does not write it straight back
                    // through cbModuleType_SelectedIndexChanged.
                    _cbModuleType.SelectedIndex = ModuleTypeIndex(value);
                }
                finally
                {
                    _ignoreEvents = ignore;
                }
            }
        }

        /// <summary>The editor the modules are drawn on; redrawn after a layout or delete-all.</summary>
        public SolarTargetControl SolarTargetControl
        {
            set { _solarTargetControl = value; }
        }

        /// <summary>Spacing between neighbouring modules used by the automatic layout, in the design units.</summary>
        public ModuleSpacing ModuleSpacing
        {
            get
            {
                // Read fresh from the spinners on each get, so it always matches what is shown.
                return new ModuleSpacing((double)_seSpacingHorizontal.Value, (double)_seSpacingVertical.Value);
            }
            set
            {
                bool ignore = _ignoreEvents;
                _ignoreEvents = true;
                try
                {
                    // A null or empty spacing shows as 0 in both spinners rather than leaving the
                    // old values in place.
                    float horizontal = value == null || value.IsEmpty ? 0F : value.Horizontal;
                    float vertical = value == null || value.IsEmpty ? 0F : value.Vertical;
                    _seSpacingHorizontal.EditValue = (decimal)horizontal;
                    _seSpacingVertical.EditValue = (decimal)vertical;
                }
                finally
                {
                    _ignoreEvents = ignore;
                }
            }
        }

        /// <summary>Shows the orientation of new modules; raises nothing.</summary>
        public bool Portrait
        {
            set
            {
                bool ignore = _ignoreEvents;
                _ignoreEvents = true;
                try
                {
                    // Both radios are set explicitly. With events suppressed, neither change
                    // reaches PanelPortraitEvent.
                    _rbPortrait.Checked = value;
                    _rbLandscape.Checked = !value;
                }
                finally
                {
                    _ignoreEvents = ignore;
                }
            }
        }

        public MeasurementUnits MeasurementUnits
        {
            set
            {
                _measurementUnits = value;
                // Any unit other than Meters shows "ft". Only the labels change; the numbers in
                // the spinners are not converted.
                string unit = value == MeasurementUnits.Meters ? "m" : "ft";
                foreach (LabelControl label in _unitLabels)
                {
                    label.Text = unit;
                }
            }
        }

        public EquipmentType EquipmentType
        {
            set { _equipmentType = value; }
        }

        /// <summary>
        /// Switches add-by-click on or off. A change is passed on through PanelAddEvent, so the
        /// solar target's add mode follows (the host turns it off after each placement).
        /// </summary>
        public bool PanelAddState
        {
            set
            {
                // The checkbox is assigned only on a change, so PanelAddEvent goes out only when
                // the state really changes. This setter does not suppress events, so setting it
                // from code still informs the host.
                if (_chkAddModules.Checked != value)
                {
                    _chkAddModules.Checked = value;
                }
            }
        }

        public DesignPresenter Presenter
        {
            set { _presenter = value; }
        }

        public ISolarTarget SingleSolarTarget
        {
            set { _singleSolarTarget = value; }
        }

        /// <summary>
        /// Enables the undo and redo buttons when their text is not null and shows that text.
        /// </summary>
        public void SetUndoState(string undoState, string redoState)
        {
            // Null means unavailable, while an empty string enables the button with its default
            // caption. For example, ("", null) gives an enabled "Undo" and a disabled "Redo".
            _btnUndo.Enabled = undoState != null;
            _btnUndo.Text = string.IsNullOrEmpty(undoState) ? "Undo" : undoState;
            _btnRedo.Enabled = redoState != null;
            _btnRedo.Text = string.IsNullOrEmpty(redoState) ? "Redo" : redoState;
        }

        /// <summary>
        /// Loads the units, module, module type, orientation, spacing and setbacks of the current
        /// design.
        /// </summary>
        public void RefreshFromPresenter()
        {
            // Before a presenter is set, the panel keeps its built-in defaults.
            if (_presenter == null)
            {
                return;
            }

            bool ignore = _ignoreEvents;
            _ignoreEvents = true;
            try
            {
                // Units go first, so the unit labels are right before the values are filled in.
                MeasurementUnits = _presenter.MeasurementUnits;
                LoadDesignValues();
            }
            finally
            {
                _ignoreEvents = ignore;
            }
        }

        #endregion

        private void LoadDesignValues()
        {
            // With no current design the editors keep whatever they showed before.
            var design = _presenter.CurrentDesign;
            if (design == null)
            {
                return;
            }

            PanelCharacteristics = design.PanelCharacteristics;
            // The module type comes from the presenter, not from the design object.
            ModuleType = _presenter.ModuleType;
            // False loads spacing and orientation as well as the setbacks.
            LoadFromSaveData(false);
        }

        /// <summary>
        /// Spacing, setbacks and orientation (or only the setbacks) come from the solar target's
        /// live save data, which is the current design's, or from the design when no target is
        /// known.
        /// </summary>
        private void LoadFromSaveData(bool setbacksOnly)
        {
            SolarTargetSaveData saveData = null;
            if (_singleSolarTarget != null)
            {
                // The target's save data comes first because it reflects edits made on the target
                // since the design was loaded.
                saveData = _singleSolarTarget.SolarTargetSaveData;
            }

            if (saveData == null && _presenter != null && _presenter.CurrentDesign != null)
            {
                saveData = _presenter.CurrentDesign.SolarTargetSaveData;
            }

            if (saveData == null)
            {
                return;
            }

            bool ignore = _ignoreEvents;
            _ignoreEvents = true;
            try
            {
                RoofSetbacks setbacks = saveData.RoofSetbacks;
                // Negative stored setbacks show as 0, the spinners' minimum. For example, a Top of
                // -1 shows as 0, while 0.5 stays 0.5.
                _seSetbackTop.EditValue = (decimal)Math.Max(0F, setbacks.Top);
                _seSetbackRight.EditValue = (decimal)Math.Max(0F, setbacks.Right);
                _seSetbackBottom.EditValue = (decimal)Math.Max(0F, setbacks.Bottom);
                _seSetbackLeft.EditValue = (decimal)Math.Max(0F, setbacks.Left);
                if (setbacksOnly)
                {
                    // The setbacks-only path (from OnVisibleChanged) leaves spacing and
                    // orientation as the user last set them.
                    return;
                }

                ModuleSpacing = saveData.ModuleSpacing;
                RectangleF size = saveData.PanelSizeInCmUnits;
                // A zero or negative size leaves the orientation shown unchanged. Otherwise a size
                // of 100 by 170 shows portrait, and a square shows landscape because width is not
                // less than height.
                if (size.Width > 0 && size.Height > 0)
                {
                    Portrait = size.Width < size.Height;
                }
            }
            finally
            {
                _ignoreEvents = ignore;
            }
        }

        /// <summary>The setbacks may have been changed on the size panel meanwhile.</summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && _presenter != null)
            {
                // Only the setbacks are reloaded, with events suppressed, so the values copied in
                // are not pushed straight back to the presenter.
                LoadFromSaveData(true);
            }
        }

        #region Handlers

        private bool LayoutEnabled
        {
            // Needs a presenter, a current design, and layout not disabled on that design. The
            // module-choice, layout, setback and delete-all handlers all check it first.
            get { return _presenter != null && _presenter.CurrentDesign != null && !_presenter.CurrentDesign.DisableModuleLayout; }
        }

        private void btnSelectModule_Click(object sender, EventArgs e)
        {
            if (!LayoutEnabled)
            {
                return;
            }

            var design = _presenter.CurrentDesign;
            // The dialog opens with the design's current module, units and the roof report's
            // extreme temperatures. A null result (no module chosen) leaves everything as it was.
            PanelCharacteristics panel = EquipmentSelectManager.GetModuleFromDialog(_presenter.MainForm, _equipmentType,
                design.PanelCharacteristics, _presenter.MeasurementUnits, _presenter.RoofReport.ExtremeTemperatures);
            if (panel == null)
            {
                return;
            }

            // Every module on the target takes the new module's size (ResizeAllModules), and the
            // design's modules take its characteristics; production is recalculated.
            _presenter.ChangeAllPanelCharacteristics((PanelCharacteristics)panel.Clone());
            // The design's own value is shown after the change. The dialog's module is shown only
            // if the design reports none.
            PanelCharacteristics = _presenter.CurrentDesign.PanelCharacteristics ?? panel;
            RedrawTarget();
        }

        private void cbModuleType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index below 0 means the selection was cleared, which is not a module type to
            // send.
            if (_ignoreEvents || _presenter == null || _cbModuleType.SelectedIndex < 0)
            {
                return;
            }

            _presenter.ModuleType = ModuleTypeFromIndex(_cbModuleType.SelectedIndex);
        }

        private void rbOrientation_CheckedChanged(object sender, EventArgs e)
        {
            var radio = (CheckEdit)sender;
            // Checking one radio also unchecks the other, and the unchecked one returns here, so
            // each orientation change raises the event once, with true for portrait.
            if (_ignoreEvents || !radio.Checked)
            {
                return;
            }

            if (PanelPortraitEvent != null)
            {
                PanelPortraitEvent(radio == _rbPortrait);
            }
        }

        private void cbLayout_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateLayoutInputs();
        }

        private void UpdateLayoutInputs()
        {
            // A cleared selection (index -1) counts as index 0, so the cast stays within the
            // combo's entries.
            var layout = (ModuleLayout)Math.Max(0, _cbLayout.SelectedIndex);
            // Spinners that do not apply to the chosen layout are disabled, not hidden. Fill the
            // roof enables neither.
            _seKwp.Enabled = layout == ModuleLayout.MaxkWp;
            _seModuleCount.Enabled = layout == ModuleLayout.MaxModuleCount;
        }

        private void setback_EditValueChanged(object sender, EventArgs e)
        {
            // The ignore check keeps loads from OnVisibleChanged or RefreshFromPresenter from
            // being written back.
            if (_ignoreEvents || !LayoutEnabled)
            {
                return;
            }

            // The presenter keeps the setbacks for the next layout and stores them with the design.
            _presenter.RoofSetbacks = CurrentSetbacks;
        }

        private RoofSetbacks CurrentSetbacks
        {
            get
            {
                // Built in top, right, bottom, left order from the four spinners, converted from
                // decimal to float.
                return new RoofSetbacks((float)_seSetbackTop.Value, (float)_seSetbackRight.Value,
                    (float)_seSetbackBottom.Value, (float)_seSetbackLeft.Value);
            }
        }

        private void btnLayout_Click(object sender, EventArgs e)
        {
            if (!LayoutEnabled)
            {
                return;
            }

            // The same index-to-layout rule as UpdateLayoutInputs, so the spinners enabled there
            // are the ones used here.
            var layout = (ModuleLayout)Math.Max(0, _cbLayout.SelectedIndex);
            if (layout == ModuleLayout.MaxkWp)
            {
                PanelCharacteristics template = _presenter.CurrentDesign.BaseEquipment.PanelTemplate;
                // A kWp target is turned into a module count from the module rating. With no
                // template, or a rating of 0 or less, the layout stops with a message and nothing
                // changes.
                if (template == null || template.STCRating <= 0)
                {
                    XtraMessageBox.Show("Select a module first: a kWp target needs the module rating.", "Module Layout",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }

            // A click placement in progress would otherwise add a module on the next click.
            PanelAddState = false;
            // Same setbacks as shown, even when the presenter still has older ones.
            _presenter.RoofSetbacks = CurrentSetbacks;
            Cursor previous = Cursor;
            // The layout can take a while; the old cursor is restored in finally even if the
            // presenter throws.
            Cursor = Cursors.WaitCursor;
            try
            {
                // All inputs are passed whatever the layout, and the presenter picks the ones it
                // needs. The casts to int drop fractions, and a Max rows of 0 is passed as 0,
                // which the caption reads as no limit.
                ModuleLayoutData result = _presenter.DoLayoutEvent(layout, ModuleSpacing, (int)_seModuleCount.Value,
                    (int)_seMaxRows.Value, (double)_seKwp.Value);
                // A null result clears the label. Otherwise RowLimit and MaximumRows are shown,
                // for example "Rows used: 3 of 5".
                _lblLayoutResult.Text = result == null
                    ? string.Empty
                    : string.Format("Rows used: {0} of {1}", result.RowLimit, result.MaximumRows);
            }
            finally
            {
                Cursor = previous;
            }

            // Reached only when the layout returned without an exception.
            RedrawTarget();
        }

        private void chkAddModules_CheckedChanged(object sender, EventArgs e)
        {
            // Raised whether the user or PanelAddState changed the box, so the host's add mode
            // follows both.
            if (PanelAddEvent != null)
            {
                PanelAddEvent(_chkAddModules.Checked);
            }
        }

        private void btnDeleteAll_Click(object sender, EventArgs e)
        {
            if (!LayoutEnabled)
            {
                return;
            }

            // Button2 (No) is the default, so pressing Enter keeps the modules.
            if (XtraMessageBox.Show("Remove all modules from this design? This cannot be undone.", "Delete All Modules",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            // Add mode goes off before the modules are removed, so the next click on the target
            // does not place a module.
            PanelAddState = false;
            // The presenter removes the modules first; the host event follows for its own
            // clean-up, then the last layout's result text is cleared.
            _presenter.RemoveAllModules();
            if (RemoveAllModules != null)
            {
                RemoveAllModules();
            }

            _lblLayoutResult.Text = string.Empty;
            RedrawTarget();
        }

        private void btnUndo_Click(object sender, EventArgs e)
        {
            if (UndoEvent != null)
            {
                UndoEvent();
            }
        }

        private void btnRedo_Click(object sender, EventArgs e)
        {
            if (RedoEvent != null)
            {
                RedoEvent();
            }
        }

        private void RedrawTarget()
        {
            // Before a target control is set, redraws are skipped.
            if (_solarTargetControl != null)
            {
                _solarTargetControl.Invalidate();
            }
        }

        #endregion

        #region Display helpers

        private void UpdateModuleLabel()
        {
            // A module without a valid name shows the prompt, even when other fields are set.
            if (_panelCharacteristics != null && _panelCharacteristics.HasValidName)
            {
                // Three lines: manufacturer, model and rating, for example "400 W". The label
                // sizes itself vertically, and the 48 pixels added after it leave room for them.
                _lblModule.Text = string.Format("{0}\n{1}\n{2} W", _panelCharacteristics.Manufacturer,
                    _panelCharacteristics.Model, _panelCharacteristics.STCRating);
            }
            else
            {
                _lblModule.Text = "<Select a Module>";
            }
        }

        private static int ModuleTypeIndex(ModuleType moduleType)
        {
            // Indexes follow the combo's item order Standard, Premium, Thin Film; any other type
            // shows as Standard.
            switch (moduleType)
            {
                case ModuleType.Premium:
                    return 1;
                case ModuleType.ThinFilm:
                    return 2;
                default:
                    return 0;
            }
        }

        private static ModuleType ModuleTypeFromIndex(int index)
        {
            // The inverse of ModuleTypeIndex; any index other than 1 or 2 gives Standard, so the
            // two round-trip for the three listed types.
            switch (index)
            {
                case 1:
                    return ModuleType.Premium;
                case 2:
                    return ModuleType.ThinFilm;
                default:
                    return ModuleType.Standard;
            }
        }

        #endregion

        #region Layout in code

        private void BuildLayout()
        {
            // Layout is suspended while controls are placed by absolute position, and resumed once
            // at the end.
            SuspendLayout();
            AutoScroll = true;
            int width = 200;
            // y is the top of the next group on the panel; gy is the running top inside the
            // current group and becomes its height.
            int y = Margin0;

            var grpModule = NewGroup(ModuleCaption, ref y, width);
            int gy = 20;
            _lblModule = new LabelControl { Location = new Point(Margin0, gy), AutoSizeMode = LabelAutoSizeMode.Vertical, Width = width - 2 * Margin0 };
            grpModule.Controls.Add(_lblModule);
            // The module group adds 20 + 48 + 30 + 28 + 28 = 154 for gy, so the next group starts
            // at 6 + 154 + 6 = 166.
            gy += 48;
            _btnSelectModule = NewButton("Select Module...", Margin0, gy, width - 2 * Margin0);
            _btnSelectModule.Click += btnSelectModule_Click;
            grpModule.Controls.Add(_btnSelectModule);
            gy += 30;
            _cbModuleType = new ComboBoxEdit { Width = width - 2 * Margin0, Location = new Point(Margin0, gy) };
            _cbModuleType.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            _cbModuleType.Properties.Items.AddRange(new object[] { "Standard", "Premium", "Thin Film" });
            // The default index is set before the handler is attached, so building the combo tells
            // no presenter anything.
            _cbModuleType.SelectedIndex = 0;
            _cbModuleType.SelectedIndexChanged += cbModuleType_SelectedIndexChanged;
            grpModule.Controls.Add(_cbModuleType);
            gy += 28;
            _rbPortrait = NewRadio("Portrait", Margin0, gy);
            _rbLandscape = NewRadio("Landscape", Margin0 + 90, gy);
            // Portrait is checked before the CheckedChanged handlers are attached, so no
            // PanelPortraitEvent is raised while building.
            _rbPortrait.Checked = true;
            grpModule.Controls.Add(_rbPortrait);
            grpModule.Controls.Add(_rbLandscape);
            _rbPortrait.CheckedChanged += rbOrientation_CheckedChanged;
            _rbLandscape.CheckedChanged += rbOrientation_CheckedChanged;
            gy += 28;
            grpModule.Height = gy;
            y += gy + Margin0;

            var grpLayout = NewGroup("Automatic Layout", ref y, width);
            gy = 20;
            _cbLayout = new ComboBoxEdit { Width = width - 2 * Margin0, Location = new Point(Margin0, gy) };
            _cbLayout.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            // Index = ModuleLayout value.
            _cbLayout.Properties.Items.AddRange(new object[] { "Fill the roof", "Target size (kWp)", "Module count" });
            _cbLayout.SelectedIndex = 0;
            _cbLayout.SelectedIndexChanged += cbLayout_SelectedIndexChanged;
            grpLayout.Controls.Add(_cbLayout);
            gy += 28;
            // Each spin row adds 26 to gy. Nine rows take the layout group from 48 to 282, and
            // then the button and result label bring it to 334.
            _seKwp = AddSpinRow(grpLayout, "kWp", ref gy, 0m, 100000m, 2, 0.5m, null);
            _seKwp.EditValue = 5m;
            _seModuleCount = AddSpinRow(grpLayout, "Modules", ref gy, 0m, 100000m, 0, 1m, null);
            _seModuleCount.EditValue = 20m;
            _seMaxRows = AddSpinRow(grpLayout, "Max rows (0=any)", ref gy, 0m, 10000m, 0, 1m, null);
            _seSpacingHorizontal = AddSpinRow(grpLayout, "Spacing across", ref gy, 0m, 1000m, 2, 0.05m, "ft");
            _seSpacingVertical = AddSpinRow(grpLayout, "Spacing down", ref gy, 0m, 1000m, 2, 0.05m, "ft");
            _seSetbackTop = AddSpinRow(grpLayout, "Setback top", ref gy, 0m, 1000m, 2, 0.25m, "ft");
            _seSetbackRight = AddSpinRow(grpLayout, "Setback right", ref gy, 0m, 1000m, 2, 0.25m, "ft");
            _seSetbackBottom = AddSpinRow(grpLayout, "Setback bottom", ref gy, 0m, 1000m, 2, 0.25m, "ft");
            _seSetbackLeft = AddSpinRow(grpLayout, "Setback left", ref gy, 0m, 1000m, 2, 0.25m, "ft");
            // These defaults are set before the EditValueChanged handlers are attached, so they do
            // not count as setback edits.
            _seSetbackTop.EditValue = 0.5m;
            _seSetbackRight.EditValue = 0.5m;
            _seSetbackBottom.EditValue = 0.5m;
            _seSetbackLeft.EditValue = 0.5m;
            _seSetbackTop.EditValueChanged += setback_EditValueChanged;
            _seSetbackRight.EditValueChanged += setback_EditValueChanged;
            _seSetbackBottom.EditValueChanged += setback_EditValueChanged;
            _seSetbackLeft.EditValueChanged += setback_EditValueChanged;
            _btnLayout = NewButton("Lay Out Modules", Margin0, gy, width - 2 * Margin0);
            _btnLayout.Click += btnLayout_Click;
            grpLayout.Controls.Add(_btnLayout);
            gy += 30;
            _lblLayoutResult = new LabelControl { Location = new Point(Margin0, gy), Text = string.Empty };
            grpLayout.Controls.Add(_lblLayoutResult);
            gy += 22;
            grpLayout.Height = gy;
            y += gy + Margin0;

            var grpEdit = NewGroup("Edit", ref y, width);
            gy = 20;
            _chkAddModules = new CheckEdit { Text = "Add modules by clicking", Location = new Point(Margin0, gy), Width = width - 2 * Margin0 };
            _chkAddModules.CheckedChanged += chkAddModules_CheckedChanged;
            grpEdit.Controls.Add(_chkAddModules);
            gy += 26;
            _btnDeleteAll = NewButton("Delete All Modules", Margin0, gy, width - 2 * Margin0);
            _btnDeleteAll.Click += btnDeleteAll_Click;
            grpEdit.Controls.Add(_btnDeleteAll);
            gy += 30;
            // For a width of 200, half is (200 - 18) / 2 = 91. Undo sits at 6 and Redo at 103,
            // leaving a 6-pixel margin on each side.
            int half = (width - 3 * Margin0) / 2;
            _btnUndo = NewButton("Undo", Margin0, gy, half);
            _btnUndo.Click += btnUndo_Click;
            _btnRedo = NewButton("Redo", 2 * Margin0 + half, gy, half);
            _btnRedo.Click += btnRedo_Click;
            grpEdit.Controls.Add(_btnUndo);
            grpEdit.Controls.Add(_btnRedo);
            gy += 30;
            grpEdit.Height = gy;

            Controls.Add(grpModule);
            Controls.Add(grpLayout);
            Controls.Add(grpEdit);
            Name = "NavPanelControl";
            // For the sizes above, y is 506 when the Edit group is placed, and the group is 106
            // high. That gives a control of 212 by 618; AutoScroll covers smaller hosts.
            Size = new Size(width + 2 * Margin0, y + gy + Margin0);
            ResumeLayout(false);
        }

        /// <summary>
        /// y is only read for the position; each caller advances it after fixing the group's
        /// height.
        /// </summary>
        private static GroupControl NewGroup(string caption, ref int y, int width)
        {
            return new GroupControl { Text = caption, Location = new Point(Margin0, y), Width = width };
        }

        private static SimpleButton NewButton(string text, int x, int y, int width)
        {
            return new SimpleButton { Text = text, Location = new Point(x, y), Size = new Size(width, 24) };
        }

        private static CheckEdit NewRadio(string text, int x, int y)
        {
            var radio = new CheckEdit { Text = text, Location = new Point(x, y), Width = 85 };
            radio.Properties.CheckStyle = CheckStyles.Radio;
            radio.Properties.RadioGroupIndex = 1;
            return radio;
        }

        private SpinEdit AddSpinRow(Control parent, string caption, ref int y, decimal min, decimal max, int decimals,
            decimal increment, string unit)
        {
            var label = new LabelControl { Text = caption, Location = new Point(Margin0, y + 3) };
            // The spinner is right-aligned inside the group, at 200 - 68 - 28 = 104 for these
            // groups, leaving room for the unit label at 174.
            var spin = new SpinEdit { Location = new Point(parent.Width - EditorWidth - 28, y), Width = EditorWidth };
            // Rows with zero decimals take integers only; otherwise the "n" mask shows the given
            // number of decimals, for example "n2".
            spin.Properties.IsFloatValue = decimals > 0;
            spin.Properties.Mask.EditMask = "n" + decimals;
            spin.Properties.MinValue = min;
            spin.Properties.MaxValue = max;
            spin.Properties.Increment = increment;
            parent.Controls.Add(label);
            parent.Controls.Add(spin);
            if (unit != null)
            {
                var unitLabel = new LabelControl { Text = unit, Location = new Point(parent.Width - 26, y + 3) };
                parent.Controls.Add(unitLabel);
                // Registered so a later change of MeasurementUnits retitles this label. Its first
                // text matches the default feet setting.
                _unitLabels.Add(unitLabel);
            }

            // Every row takes 26 pixels, whether or not it has a unit label.
            y += 26;
            return spin;
        }

        #endregion
    }
}
