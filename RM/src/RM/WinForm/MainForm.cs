/*
 * Builds the main window's controls and menu, then creates the DesignPresenter with this form as
 * its view, so the controls must exist before the presenter does. Each IDesignView member hands
 * its call or value to the editor, the chart, the location panel or the status grid, and each menu
 * item calls a presenter command when clicked. Shared state ties the calls together: _designCount
 * follows the designs on the chart and returns to zero in Clear, and _csiMessageShown shows the
 * CSI message only once per upload command or export. OnShown restores the splitters and then
 * initializes the report. OnFormClosing lets the presenter cancel the close before layout and
 * window placement are saved.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BradaVik;
using BradaVik.Report;
using BradaVik.SolarTarget;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.OutOfPlaceForms;
using BrinoTra.Types.Serialization;
using DevExpress.XtraEditors;
using RM.NonPresenterForms;
using RM.Presentation;
using RM.WinForm.Controls;
using RM.WinForm.Controls.Wizard;

namespace RM.WinForm
{
    /// <summary>
    /// The main window. It hosts the layout editor (NavAndEditorControl), the energy chart
    /// (ChartManager), the site summary (LocationDisplayControl) and the status list of the
    /// current design, and is the DesignPresenter's view: each IDesignView member hands on to the
    /// control that does the work. The menu calls the presenter's commands.
    /// </summary>
    public class MainForm : XtraForm, IDesignView
    {
        #region Members

        private readonly NavAndEditorControl _navAndEditor;
        private readonly ChartManager _chart;
        private readonly LocationDisplayControl _locationDisplay;
        private readonly DataGridView _statusGrid;
        /// <summary>
        /// The three split containers nest: _splitMain holds the editor above _splitBottom, which
        /// holds the chart beside _splitInfo, which holds the location panel beside the status
        /// grid.
        /// </summary>
        private readonly SplitContainerControl _splitMain;
        private readonly SplitContainerControl _splitBottom;
        private readonly SplitContainerControl _splitInfo;
        private readonly MenuStrip _menu;
        /// <summary>
        /// These menu items are kept as fields because their Enabled or Checked state is set later
        /// through the UseCSI, CombineDesignOutput and DisableModuleLayout view members.
        /// </summary>
        private ToolStripMenuItem _menuCsiUpload;
        private ToolStripMenuItem _menuCombine;
        private ToolStripMenuItem _menuDisableModuleLayout;

        /// <summary>
        /// Stays null until the DesignPresenter constructor returns, so any view member called from
        /// that constructor sees null; AddDesign, ShowCurrentStatus and ExportFolder read it with
        /// ?. for that reason.
        /// </summary>
        private readonly DesignPresenter _presenter;

        // Chart positions follow the report's design slots, which stay contiguous (RoofDesigns
        // closes the gap on delete), so the next design index is the number of designs shown.
        private int _designCount;

        /// <summary>
        /// At most one processing window at a time; it is reused while not disposed and set back to
        /// null when closed.
        /// </summary>
        private ProcessingForm _processingForm;
        /// <summary>
        /// Set by PluginsNotFoundExit while the presenter is being built; the constructor checks it
        /// as soon as the presenter exists.
        /// </summary>
        private bool _pluginsNotFound;
        /// <summary>
        /// Limits the CSI message to one per upload command or export; CsiUploadFromMenu and
        /// ExportReportToFile clear it before they start.
        /// </summary>
        private bool _csiMessageShown;
        /// <summary>
        /// Set the first time RestoreSplitters runs; splitter positions are saved only after that,
        /// so layout defaults from before the window was shown are never saved.
        /// </summary>
        private bool _geometryRestored;

        #endregion Members

        #region Construction

        /// <summary>
        /// Starts without a report to open.
        /// </summary>
        public MainForm()
            : this(null)
        {
        }

        /// <summary>
        /// The controls are built first: the presenter's constructor reads the solar target, the
        /// module spacing and the save data from this view.
        /// </summary>
        public MainForm(string reportToOpen)
        {
            // Set before the presenter is created, so it is already in place whenever the
            // presenter reads it through IDesignView.
            ReportToOpen = reportToOpen;

            // Layout is held back while the control tree is built and runs once at ResumeLayout
            // and PerformLayout below.
            SuspendLayout();
            Text = "PV Design Studio";
            Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            StartPosition = FormStartPosition.WindowsDefaultLocation;
            ClientSize = new Size(1200, 820);
            // Lets the form see key presses before the focused control does.
            KeyPreview = true;

            _navAndEditor = new NavAndEditorControl { Dock = DockStyle.Fill, Name = "navAndEditorControl" };
            _chart = new ChartManager { Dock = DockStyle.Fill, Name = "chartManager" };
            _chart.Clear(); // drop the designer's sample series; designs are added by index
            _locationDisplay = new LocationDisplayControl { Dock = DockStyle.Fill, Name = "locationDisplayControl" };
            _statusGrid = CreateStatusGrid();

            // Vertical orientation puts the two panels side by side, so the location panel sits to
            // the left of the status grid.
            _splitInfo = new SplitContainerControl { Dock = DockStyle.Fill, Name = "splitInfo", Orientation = Orientation.Vertical };
            _splitInfo.Panel1.Controls.Add(_locationDisplay);
            _splitInfo.Panel2.Controls.Add(_statusGrid);

            // The chart goes on the left of the bottom area, with the location and status split on
            // its right.
            _splitBottom = new SplitContainerControl { Dock = DockStyle.Fill, Name = "splitBottom", Orientation = Orientation.Vertical };
            _splitBottom.Panel1.Controls.Add(_chart);
            _splitBottom.Panel2.Controls.Add(_splitInfo);

            // Editor on top, chart, location and status below; the bottom keeps its height when
            // the window is resized.
            _splitMain = new SplitContainerControl
            {
                Dock = DockStyle.Fill,
                Name = "splitMain",
                Orientation = Orientation.Horizontal,
                FixedPanel = FixedPanel.Panel2
            };
            _splitMain.Panel1.Controls.Add(_navAndEditor);
            _splitMain.Panel2.Controls.Add(_splitBottom);

            // The menu can be built before the presenter exists because its handlers read
            // _presenter only when an item is clicked.
            _menu = CreateMenu();
            MainMenuStrip = _menu;
            // Docked controls are laid out in reverse order of adding, so the menu, added last,
            // takes the top edge first and the filled split takes the remaining space.
            Controls.Add(_splitMain);
            Controls.Add(_menu);
            ResumeLayout(false);
            PerformLayout();

            // Size, place and maximized state are applied before the window is shown; the
            // splitters wait for OnShown, when the final size is known.
            RestoreWindowPlacement();

            // The presenter's constructor reads this view, which is complete by now; Version is
            // assigned only after that constructor returns.
            _presenter = new DesignPresenter(this)
            {
                Version = Assembly.GetExecutingAssembly().GetName().Version
            };
            // When PluginsNotFoundExit was called during construction, the editor and chart are
            // left without a presenter; the caller is expected to check PluginsNotFound and not
            // run the window.
            if (_pluginsNotFound)
            {
                return;
            }

            // Wired here, after the plug-in check, so the editor and chart only ever get a
            // presenter that can be used.
            _navAndEditor.DesignPresenter = _presenter;
            _chart.Presenter = _presenter;
        }

        /// <summary>
        /// True when the presenter found no PV plug-in; the presenter is then unusable and the
        /// window must not be run.
        /// </summary>
        public bool PluginsNotFound => _pluginsNotFound;

        /// <summary>
        /// Only the two columns below are shown, because AutoGenerateColumns is off; they bind by
        /// DataPropertyName to StatusGridRecord's Severity and Status.
        /// </summary>
        private DataGridView CreateStatusGrid()
        {
            var grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                Name = "statusGrid",
                AutoGenerateColumns = false,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                BackgroundColor = SystemColors.Window,
                BorderStyle = BorderStyle.None
            };
            grid.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "Severity",
                HeaderText = "Severity",
                DataPropertyName = nameof(StatusGridRecord.Severity),
                Width = 80
            });
            grid.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "Status",
                HeaderText = "Status",
                DataPropertyName = nameof(StatusGridRecord.Status),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
            });
            // The severity is the design's HealthEntryType as a number; it is shown by name.
            grid.CellFormatting += (sender, e) =>
            {
                // Column 0 is Severity; only an int value is turned into its HealthEntryType name,
                // and any other value is left as it is.
                if (e.ColumnIndex == 0 && e.Value is int severity)
                {
                    e.Value = ((HealthEntryType)severity).ToString();
                    e.FormattingApplied = true;
                }
            };
            return grid;
        }

        /// <summary>
        /// Builds the four top menus; each item runs its action through Item, so nothing is called
        /// on the presenter until the user clicks.
        /// </summary>
        private MenuStrip CreateMenu()
        {
            var menu = new MenuStrip { Name = "mainMenu" };

            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add(Item("&New Report", Keys.Control | Keys.N, () => _presenter.NewReport()));
            file.DropDownItems.Add(Item("&Open Report...", Keys.Control | Keys.O, () => _presenter.OpenReportFromMenu()));
            file.DropDownItems.Add(Item("&Save Report", Keys.Control | Keys.S, () => _presenter.SaveReport()));
            file.DropDownItems.Add(Item("Save Report &As...", Keys.None, () => _presenter.SaveAsReport()));
            file.DropDownItems.Add(Item("Change &Location...", Keys.None, () => _presenter.ChangeLocationEvent()));
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add(Item("O&ptions...", Keys.None, () => _presenter.ShowOptions()));
            file.DropDownItems.Add(new ToolStripSeparator());
            // Close goes through OnFormClosing, where the presenter may still cancel.
            file.DropDownItems.Add(Item("E&xit", Keys.None, Close));

            var reports = new ToolStripMenuItem("&Reports");
            reports.DropDownItems.Add(Item("&PDF Report...", Keys.None, () => _presenter.ExportAndDisplayReport(ExportReportType.PDF)));
            reports.DropDownItems.Add(Item("&CSV Report...", Keys.None, () => _presenter.ExportAndDisplayReport(ExportReportType.CSV)));
            reports.DropDownItems.Add(new ToolStripSeparator());
            reports.DropDownItems.Add(Item("Export &Shading Data (CSV)...", Keys.None, () => _presenter.ExportShadingDataAsCsv()));
            reports.DropDownItems.Add(Item("Export &Horizon Angles...", Keys.None, () => _presenter.ExportHorizonAngles()));
            reports.DropDownItems.Add(Item("Export Clean&Power Data...", Keys.None, () => _presenter.ExportCleanPowerData()));
            reports.DropDownItems.Add(new ToolStripSeparator());
            // Disabled until the presenter sets UseCSI to true.
            _menuCsiUpload = Item("CSI &Upload", Keys.None, CsiUploadFromMenu);
            _menuCsiUpload.Enabled = false;
            reports.DropDownItems.Add(_menuCsiUpload);

            var designs = new ToolStripMenuItem("&Designs");
            designs.DropDownItems.Add(Item("&Add Design", Keys.None, () => _presenter.AddDesign()));
            // Copies whichever design is current at the moment of the click.
            designs.DropDownItems.Add(Item("&Copy Design", Keys.None, () => _presenter.CopyDesign(_presenter.CurrentDesignIndex)));
            designs.DropDownItems.Add(Item("&Delete Design...", Keys.None, DeleteCurrentDesign));
            designs.DropDownItems.Add(Item("&Rename Design...", Keys.None, RenameCurrentDesign));
            // The click only flips the presenter's setting; the check mark changes only when the
            // view's CombineDesignOutput setter runs.
            _menuCombine = Item("C&ombine Design Output", Keys.None, () => _presenter.CombineDesignOutput = !_presenter.CombineDesignOutput);
            designs.DropDownItems.Add(_menuCombine);
            // Asks for the opposite of the current check mark; the mark itself follows the
            // DisableModuleLayout view property.
            _menuDisableModuleLayout = Item("Disable &Module Layout", Keys.None, () => _presenter.DisableModuleLayout(!_menuDisableModuleLayout.Checked));
            designs.DropDownItems.Add(_menuDisableModuleLayout);
            designs.DropDownItems.Add(new ToolStripSeparator());
            designs.DropDownItems.Add(Item("&Optimal Orientation...", Keys.None, () => _presenter.OptimalOrientationTool()));
            designs.DropDownItems.Add(new ToolStripSeparator());
            // The report's designs by name, the current one checked; refilled on each opening.
            int listStart = designs.DropDownItems.Count;
            designs.DropDownOpening += (sender, e) =>
            {
                // Removes the list built on the previous opening, so no design appears twice.
                while (designs.DropDownItems.Count > listStart)
                {
                    designs.DropDownItems.RemoveAt(listStart);
                }
                // Goes over every slot, and null slots get no item. Example: designs in slots 0
                // and 1 and slot 2 empty give two items, with the current one checked.
                for (int i = 0; i < _presenter.RoofReport.RoofDesigns.Length; i++)
                {
                    // A copy for each pass, so each item's click selects its own slot and not the
                    // final value of i.
                    int index = i;
                    if (_presenter.RoofReport.RoofDesigns[i] != null)
                    {
                        ToolStripMenuItem item = Item(_presenter.DesignName(i), Keys.None, () => _presenter.CurrentDesignIndex = index);
                        item.Checked = i == _presenter.CurrentDesignIndex;
                        designs.DropDownItems.Add(item);
                    }
                }
            };

            var help = new ToolStripMenuItem("&Help");
            // F1 is the shortcut here; OnHelpRequested opens the same page.
            help.DropDownItems.Add(Item("&Help Contents", Keys.F1, () => FormHelpers.OpenHelpFilePage(string.Empty)));
            help.DropDownItems.Add(Item("User &Manual", Keys.None, FormHelpers.OpenManual));
            help.DropDownItems.Add(new ToolStripSeparator());
            help.DropDownItems.Add(Item("Check for &Updates", Keys.None, CheckForUpdatesFromMenu));
            help.DropDownItems.Add(Item("&News", Keys.None, () => _presenter.CheckForNews()));
            help.DropDownItems.Add(new ToolStripSeparator());
            help.DropDownItems.Add(Item("&Register...", Keys.None, () => _presenter.Register()));

            menu.Items.AddRange(new ToolStripItem[] { file, reports, designs, help });
            return menu;
        }

        /// <summary>
        /// Sets the shortcut only when one is given and runs the action on each click.
        /// </summary>
        private static ToolStripMenuItem Item(string text, Keys shortcut, Action action)
        {
            var item = new ToolStripMenuItem(text);
            if (shortcut != Keys.None)
            {
                item.ShortcutKeys = shortcut;
            }
            item.Click += (sender, e) => action();
            return item;
        }

        #endregion Construction

        #region Menu handlers

        /// <summary>
        /// Deletes the design on screen. The presenter discards the whole report when the current
        /// design is deleted, so another design is made current first; with no other design the
        /// presenter's own rule (start a new report) applies.
        /// </summary>
        private void DeleteCurrentDesign()
        {
            // Taken before SwitchToPrevDesign changes the current design, so the design the user
            // saw is the one deleted.
            int index = _presenter.CurrentDesignIndex;
            string message = string.Format("Delete the design \"{0}\"?", _presenter.DesignName(index));
            // The default button is No, so pressing Enter does not delete.
            if (MessageBoxShow(message, "Delete Design", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            // A negative result means no other design could be made current; the presenter then
            // applies its own rule for deleting the only design.
            if (_presenter.SwitchToPrevDesign() < 0)
            {
                _presenter.DeleteDesign(index);
                return;
            }

            // _designCount drops only when the chart really removed the design, so it keeps
            // matching the number of designs on the chart.
            if (_chart.DeleteDesign(index))
            {
                _designCount--;
            }
            _presenter.DeleteDesign(index);
        }

        private void RenameCurrentDesign()
        {
            int index = _presenter.CurrentDesignIndex;
            // PromptForText gives null when the dialog is cancelled; both null and a blank name
            // leave the design unchanged.
            string name = PromptForText("Rename Design", "Design name:", _presenter.DesignName(index));
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }
            // The presenter and the chart get the same trimmed name, so the menu list and the
            // chart legend agree.
            _presenter.SetDesignName(index, name.Trim());
            SetDesignName(index, name.Trim());
        }

        private void CsiUploadFromMenu()
        {
            // Cleared so the first design that fails during this upload shows its message and
            // later ones do not.
            _csiMessageShown = false;
            try
            {
                _presenter.CSIUpload();
            }
            finally
            {
                // Cleared again even when CSIUpload throws, so the next command starts with the
                // message allowed.
                _csiMessageShown = false;
            }
        }

        private void CheckForUpdatesFromMenu()
        {
            // A null last-checked version offers any update found, even one declined before.
            if (!DesignPresenter.CheckForUpdates(null))
            {
                // Shown only when CheckForUpdates reports false.
                MessageBoxShow("No update is available.", "Check for Updates", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Builds a small modal dialog by hand; the result is the edited text on OK, or null on
        /// Cancel or when the dialog is closed.
        /// </summary>
        private string PromptForText(string title, string label, string value)
        {
            using (var form = new XtraForm())
            {
                form.Text = title;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.ClientSize = new Size(360, 100);

                var labelControl = new LabelControl { Text = label, Location = new Point(12, 12), AutoSize = true };
                var textEdit = new TextEdit { Text = value, Location = new Point(12, 32), Width = 336 };
                var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(192, 66), Width = 75 };
                var cancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(273, 66), Width = 75 };
                form.Controls.AddRange(new Control[] { labelControl, textEdit, ok, cancel });
                // Enter presses OK and Escape presses Cancel.
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                // The text is read before the using block disposes the form and its controls.
                return form.ShowDialog(this) == DialogResult.OK ? textEdit.Text : null;
            }
        }

        #endregion Menu handlers

        #region Form events

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Done here because the window now has its final size, which the fallback splitter
            // positions are computed from.
            RestoreSplitters();
            // The report is initialized only once the window is on screen, after the splitters are
            // set.
            _presenter.InitializeReport();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // With no plug-ins there is nothing to ask or save, but the window placement below is
            // still saved.
            if (!_pluginsNotFound && _presenter != null)
            {
                // The presenter may refuse to close; the close is then cancelled and nothing is
                // saved.
                if (!_presenter.OnFormClosing())
                {
                    e.Cancel = true;
                    base.OnFormClosing(e);
                    return;
                }
                // The editor's custom layout is saved only when closing goes ahead.
                _navAndEditor.SaveCustomLayout();
            }
            SaveWindowPlacement();
            base.OnFormClosing(e);
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Handled is set so the request does not pass on to a parent.
            FormHelpers.OpenHelpFilePage(string.Empty);
            hevent.Handled = true;
            base.OnHelpRequested(hevent);
        }

        #endregion Form events

        #region Window placement

        /// <summary>
        /// Size and place come from UserConfigDb (empty means never saved); the maximized state
        /// from UserConfiguration. A place off every screen is ignored.
        /// </summary>
        private void RestoreWindowPlacement()
        {
            // A saved size of 200 pixels or less in either direction, the empty size included,
            // keeps the default size.
            Size size = UserConfigDb.MainFormSize;
            if (size.Width > 200 && size.Height > 200)
            {
                Size = size;
            }

            Point location = UserConfigDb.MainFormLocation;
            // Tested with the size already applied. Example: a place saved on a screen that is no
            // longer attached meets no working area, so the default position stays.
            if (location != Point.Empty &&
                Screen.AllScreens.Any(screen => screen.WorkingArea.IntersectsWith(new Rectangle(location, Size))))
            {
                // Location takes effect only with a Manual start position.
                StartPosition = FormStartPosition.Manual;
                Location = location;
            }

            // Maximized is set after the size, so the saved size remains the restored size.
            if (UserConfiguration.GetSingleton().MainFormMaximized)
            {
                WindowState = FormWindowState.Maximized;
            }
        }

        /// <summary>
        /// Splitters are set once the window has its final size; 0 means never saved.
        /// </summary>
        private void RestoreSplitters()
        {
            // Runs once; later showings of the form keep the user's splitters.
            if (_geometryRestored)
            {
                return;
            }
            _geometryRestored = true;

            // The bottom area gets 280 pixels, but never more than half the height. Example: a
            // height of 800 gives a fallback distance of 520, and a height of 400 gives 200.
            int bottomHeight = Math.Min(280, _splitMain.Height / 2);
            SetSplitter(_splitMain, UserConfigDb.MainFormSplitter1, _splitMain.Height - bottomHeight);
            // The chart and the info area, and below them the location and status panels, fall
            // back to equal halves.
            SetSplitter(_splitBottom, UserConfigDb.MainFormSplitter2, _splitBottom.Width / 2);
            SetSplitter(_splitInfo, UserConfigDb.MainFormSplitter3, _splitInfo.Width / 2);
        }

        /// <summary>
        /// Uses the saved value when it fits, else the fallback, else leaves the distance
        /// unchanged. Example: extent 1000, splitter width 4 and Panel2MinSize 25 give max 971; a
        /// saved 0 is skipped and a fallback of 500 is used.
        /// </summary>
        private static void SetSplitter(SplitContainer split, int saved, int fallback)
        {
            // With vertical orientation the panels are side by side, so the distance is measured
            // along the width.
            int extent = split.Orientation == Orientation.Vertical ? split.Width : split.Height;
            int max = extent - split.SplitterWidth - split.Panel2MinSize;
            foreach (int value in new[] { saved, fallback })
            {
                if (value > 0 && value >= split.Panel1MinSize && value <= max)
                {
                    split.SplitterDistance = value;
                    return;
                }
            }
        }

        private void SaveWindowPlacement()
        {
            // When the window is maximized or minimized, RestoreBounds gives the normal size and
            // place, which is what RestoreWindowPlacement expects.
            Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            UserConfigDb.MainFormSize = bounds.Size;
            UserConfigDb.MainFormLocation = bounds.Location;
            // Skipped when the splitters were never restored, so saved positions are not
            // overwritten with the defaults.
            if (_geometryRestored)
            {
                UserConfigDb.MainFormSplitter1 = _splitMain.SplitterDistance;
                UserConfigDb.MainFormSplitter2 = _splitBottom.SplitterDistance;
                UserConfigDb.MainFormSplitter3 = _splitInfo.SplitterDistance;
            }

            var config = UserConfiguration.GetSingleton();
            config.MainFormMaximized = WindowState == FormWindowState.Maximized;
            // The maximized state lives in UserConfiguration and is written to disk here.
            config.Save();
        }

        #endregion Window placement

        #region IDesignView: editor (NavAndEditorControl)

        public ISolarTarget SolarTarget => _navAndEditor.SolarTarget;

        public ModuleSpacing ModuleSpacing
        {
            get => _navAndEditor.ModuleSpacing;
            set => _navAndEditor.ModuleSpacing = value;
        }

        /// <summary>
        /// Set-only: the presenter pushes setbacks into the editor and never reads them back.
        /// </summary>
        public BrinoTra.Controls.RoofSetbacks RoofSetbacks
        {
            set => _navAndEditor.RoofSetbacks = value;
        }

        public bool DrawDimensions
        {
            set => _navAndEditor.DrawDimensions = value;
        }

        /// <summary>
        /// The editor does the layout; its result is returned unchanged.
        /// </summary>
        public BrinoTra.Controls.ModuleLayoutData AutoLayoutModules(ModuleSpacing moduleSpacing,
            BrinoTra.Controls.RoofSetbacks roofSetbacks, RectangleF layoutArea, int moduleCount, int maxRows)
        {
            return _navAndEditor.AutoLayoutModules(moduleSpacing, roofSetbacks, layoutArea, moduleCount, maxRows);
        }

        public void ResizeAllModules(SizeF moduleSizeInCm) => _navAndEditor.ResizeAllModules(moduleSizeInCm);

        public void DeleteAllModules() => _navAndEditor.DeleteAllModules();

        public void DeselectAllModules() => _navAndEditor.DeselectAllModules();

        public void SetDefaultModuleDimensions(SizeF moduleSizeInCm) => _navAndEditor.SetDefaultModuleDimensions(moduleSizeInCm);

        public void ClearSolarTarget() => _navAndEditor.ClearSolarTarget();

        public BaseSaveData BaseSaveData
        {
            get => _navAndEditor.BaseSaveData;
            set => _navAndEditor.BaseSaveData = value;
        }

        public void InitEditorView(BaseSaveData saveData)
        {
            // Reset before, so the Loaded change doesn't paint the new design at the old zoom, and
            // after, so the scale fits the new design.
            _navAndEditor.ResetEditorZoom();
            _navAndEditor.BaseSaveData = saveData;
            _navAndEditor.ResetEditorZoom();
            // Refreshed last, once the data and zoom are in place.
            _navAndEditor.RefreshFromPresenter();
        }

        public void UpdateInverterList(InverterCharacteristics[] inverters) => _navAndEditor.UpdateInverterList(inverters);

        public void UpdatePanelDetailInverters(List<InverterCharacteristics> inverters, IEnumerable<InverterString> inverterStringList)
        {
            _navAndEditor.UpdatePanelDetailInverters(inverters, inverterStringList);
        }

        public void UpdatePanelPortraitControl() => _navAndEditor.UpdatePanelPortraitControl();

        public void EnableAdjustableImages(bool enableDisable) => _navAndEditor.EnableAdjustableImages(enableDisable);

        public bool AutoAdjustableImagesCheckBox
        {
            set => _navAndEditor.AutoAdjustableImagesCheckBox = value;
        }

        public void RefreshSurveyDetail() => _navAndEditor.RefreshSurveyDetail();

        public void RefreshFromPresenter() => _navAndEditor.RefreshFromPresenter();

        public void InvalidateEditor() => _navAndEditor.InvalidateEditor();

        public void UpdateSystemSizeLabel(int count, double stcRating) => _navAndEditor.UpdateSystemSizeLabel(count, stcRating);

        public EquipmentType EquipmentType
        {
            set => _navAndEditor.EquipmentType = value;
        }

        public int StringsPerInverter
        {
            set => _navAndEditor.StringsPerInverter = value;
        }

        public int ModulesPerString
        {
            set => _navAndEditor.ModulesPerString = value;
        }

        public Point WorkspacePixelOffset => _navAndEditor.WorkspacePixelOffset;

        public Image SiteImageWithOverlay(SiteImageSaveData siteImageSaveData) => _navAndEditor.SiteImageWithOverlay(siteImageSaveData);

        public Image SolarTargetImage(SolarTargetSaveData solarTargetSaveData, Size targetSize, int designIndex,
            SolarTargetDrawStyle solarTargetDrawStyle)
        {
            return _navAndEditor.SolarTargetImage(solarTargetSaveData, targetSize, designIndex, solarTargetDrawStyle);
        }

        public void SurveyManagerAdd(string key) => _navAndEditor.AddSurvey(key);

        public void SurveyManagerDelete(string key) => _navAndEditor.DeleteSurvey(key);

        public void SurveyManagerClear() => _navAndEditor.ClearAllSurveys();

        public void RefreshEquipmentDetail() => _navAndEditor.RefreshEquipmentDetailView();

        /// <summary>
        /// Set from the presenter's heat map worker thread; the editor is touched on the UI
        /// thread. BeginInvoke keeps the order with the worker's completion, which is posted after.
        /// </summary>
        public Heatmap Heatmap
        {
            set
            {
                // Calls from the worker are posted to the UI thread; before the handle exists
                // BeginInvoke cannot be used, so the value is set directly.
                if (InvokeRequired && IsHandleCreated)
                {
                    BeginInvoke(new Action(() => _navAndEditor.SolarTargetHeatMap = value));
                }
                else
                {
                    _navAndEditor.SolarTargetHeatMap = value;
                }
            }
        }

        public bool DisableModuleLayout
        {
            // The menu item's check mark is the only storage of this setting on the view.
            get => _menuDisableModuleLayout.Checked;
            set => _menuDisableModuleLayout.Checked = value;
        }

        #endregion IDesignView: editor

        #region IDesignView: designs and chart (ChartManager)

        /// <summary>
        /// The chart never shows more designs than the report has: when it already shows them
        /// all (the presenter starts a new report twice when a command-line report is missing),
        /// the current design is renamed instead of added again.
        /// </summary>
        public int AddDesign(string designName)
        {
            // Example: a report with two designs while the chart already shows two; the current
            // design is renamed and its index returned.
            RoofReport roofReport = _presenter?.RoofReport;
            if (roofReport != null && _designCount > 0 &&
                _designCount >= roofReport.RoofDesigns.Count(design => design != null))
            {
                int current = _presenter.CurrentDesignIndex;
                SetDesignName(current, designName);
                return current;
            }

            // The new design goes at the next free chart position, since positions stay
            // contiguous.
            int index = _designCount;
            // The count rises only when the chart accepts the design; -1 tells the caller it was
            // not added.
            if (_chart.AddDesign(index, designName))
            {
                _designCount++;
                return index;
            }
            return -1;
        }

        public void SetDesignName(int index, string designName) => _chart.SetDesignName(index, designName);

        /// <summary>
        /// The monthly energy is drawn in the chart series at the design's index.
        /// </summary>
        public void SetMonthlyProduction(int index, double[] monthlyEnergy) => _chart.Update(index, monthlyEnergy);

        public Image BarChartImage => _chart.BarChartImage;

        public double[] HistoricalUsage
        {
            set => _chart.HistoricalUsage = value;
        }

        public bool CombineDesignOutput
        {
            set
            {
                // The chart and the menu check mark are kept in step.
                _chart.CombineDesignOutput = value;
                _menuCombine.Checked = value;
            }
        }

        /// <summary>
        /// After this the next AddDesign starts again at chart position 0 and the status grid is
        /// empty.
        /// </summary>
        public void Clear()
        {
            _navAndEditor.Clear();
            _chart.Clear();
            _designCount = 0;
            _statusGrid.DataSource = null;
        }

        #endregion IDesignView: designs and chart

        #region IDesignView: location, status

        public void UpdateLocationData(IWeatherData weatherData, MeasurementUnits measurementUnits)
        {
            _locationDisplay.Update(weatherData, measurementUnits);
        }

        /// <summary>
        /// Validates every design (RoofReport.ValidationError, which the report export checks,
        /// is set here) and lists the current design's health entries, most severe first.
        /// </summary>
        public void ShowCurrentStatus()
        {
            // May be called from another thread; the work is posted to the UI thread, because it
            // fills the grid.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(ShowCurrentStatus));
                return;
            }

            RoofReport roofReport = _presenter?.RoofReport;
            if (roofReport == null)
            {
                return;
            }

            bool validationError = false;
            // Every design is validated, not only the current one, because ValidationError covers
            // the whole report.
            foreach (RoofDesign roofDesign in roofReport.RoofDesigns)
            {
                if (roofDesign == null)
                {
                    continue;
                }
                try
                {
                    // One failing design is enough to set the flag; a design whose validation
                    // throws is logged and counts as no error.
                    validationError |= roofDesign.Validate(roofReport);
                }
                catch (Exception exception)
                {
                    Logger.LogException("[MainForm::ShowCurrentStatus] validation failed", exception);
                }
            }
            roofReport.ValidationError = validationError;

            RoofDesign current = roofReport.CurrentRoofDesign;
            // With no current design the grid is emptied; otherwise the numeric severity orders
            // the rows, and entries of equal severity keep their order in HealthEntries.
            List<StatusGridRecord> records = current == null
                ? new List<StatusGridRecord>()
                : current.HealthEntries
                    .Select(entry => new StatusGridRecord((int)entry.HealthEntryType, entry.Description))
                    .OrderByDescending(record => record.Severity)
                    .ToList();
            _statusGrid.DataSource = records;
        }

        #endregion IDesignView: location, status

        #region IDesignView: dialogs

        public DialogResult ShowGeneralDataToStartReport(BrinoTra.Types.Interfaces.IProvideReportData reportData,
            out GeneralReturnData generalReturnData)
        {
            using (var generalDataInput = new GeneralDataInput(reportData))
            {
                // The return data is read even when the dialog is cancelled, so the out value is
                // always assigned.
                DialogResult result = generalDataInput.ShowDialog(this);
                generalReturnData = generalDataInput.GeneralReturnData;
                return result;
            }
        }

        public string OpenFileManager(string title, string defaultFullPath, string defaultExtension, string filter, int filterIndex = 1)
        {
            // Returns the chosen file name, or null when nothing was chosen.
            var openFileManager = new global::RM.WinForm.Controls.OpenFileManager(title, defaultFullPath, defaultExtension, filter, filterIndex);
            return openFileManager.ShowDialog() ? openFileManager.Filename : null;
        }

        public string SaveFileManager(string title, string defaultFullPath, string defaultExtension, string filter, int filterIndex = 1)
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.Title = title;
                dialog.Filter = filter;
                dialog.FilterIndex = filterIndex;
                dialog.DefaultExt = defaultExtension;
                // A name typed without an extension gets the default one, and an existing file is
                // only replaced after confirmation.
                dialog.AddExtension = true;
                dialog.OverwritePrompt = true;

                // As the open dialog: a file path gives folder and name, a folder only the folder.
                if (!string.IsNullOrWhiteSpace(defaultFullPath))
                {
                    if (Directory.Exists(defaultFullPath))
                    {
                        dialog.InitialDirectory = defaultFullPath;
                    }
                    else
                    {
                        // Example: a path ending in Site1_shading.csv in a folder that exists
                        // opens that folder with Site1_shading.csv as the suggested name.
                        string directory = Path.GetDirectoryName(defaultFullPath);
                        if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
                        {
                            dialog.InitialDirectory = directory;
                        }
                        dialog.FileName = Path.GetFileName(defaultFullPath);
                    }
                }

                return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
            }
        }

        /// <summary>
        /// Each export property opens the save dialog when read and gives null when the user
        /// cancels.
        /// </summary>
        public string ExportShadedCSVFileName =>
            SaveFileManager("Export Shading Data", ExportFolder("_shading.csv"), "*.csv",
                "CSV File (*.csv)|*.csv|All Files (*.*)|*.*");

        public string ExportHorizonAnglesFileName =>
            SaveFileManager("Export Horizon Angles", ExportFolder("_horizon.txt"), "*.txt",
                "Text File (*.txt)|*.txt|All Files (*.*)|*.*");

        public string ExportCleanPowerDataFileName(string formTitle)
        {
            return SaveFileManager(formTitle, ExportFolder("_obstructions.xml"), "*.xml",
                "XML File (*.xml)|*.xml|All Files (*.*)|*.*");
        }

        /// <summary>
        /// Beside the open report, named after it with the suffix; else the report folder.
        /// </summary>
        private string ExportFolder(string suffix)
        {
            // Example: an open report Site1.rpt gives Site1_shading.csv beside it; an unsaved
            // report falls back to the folder last used to open reports.
            string reportPath = _presenter?.RoofReport?.FullFilepath;
            if (!string.IsNullOrWhiteSpace(reportPath))
            {
                string directory = Path.GetDirectoryName(reportPath);
                if (!string.IsNullOrEmpty(directory))
                {
                    return Path.Combine(directory, Path.GetFileNameWithoutExtension(reportPath) + suffix);
                }
            }
            return UserConfiguration.GetSingleton().MainFormOpenReportFolder;
        }

        public int SelectMultiDesignInverter(string[] inverterNames)
        {
            using (var form = new SelectSingleItemForm(inverterNames))
            {
                // -1 when the user cancels.
                return form.ShowDialog(this) == DialogResult.OK ? form.SelectedIndex : -1;
            }
        }

        public string SelectRoofImage(List<string> surveyList)
        {
            // No list or an empty list gives null without showing a dialog.
            if (surveyList == null || surveyList.Count == 0)
            {
                return null;
            }
            using (var form = new SelectSingleItemForm(surveyList.ToArray()) { Text = "Select Survey" })
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    int index = form.SelectedIndex;
                    // An index outside the list gives null rather than an exception.
                    if (index >= 0 && index < surveyList.Count)
                    {
                        return surveyList[index];
                    }
                }
                return null;
            }
        }

        public void OptimalOrientationTool(RoofDesign roofDesign, RoofImage roofImage)
        {
            using (var tool = new NonPresenterForms.OptimalAzimuthTiltTool(roofDesign, roofImage))
            {
                tool.ShowDialog(this);
            }
        }

        /// <summary>
        /// Asks for the PDF page size first when the settings say so (Cancel stops the export),
        /// writes the report with ReportWriter and opens the written file.
        /// </summary>
        public void ExportReportToFile(string filename, ExportReportType exportReportType)
        {
            // Cleared so one CSI message can appear during this export.
            _csiMessageShown = false;
            if (exportReportType == ExportReportType.PDF && UserConfigDb.PDFPageSizeQuery)
            {
                using (var pageSizeForm = new PDFPageSizeForm())
                {
                    // The normal cursor is shown while the user chooses, and the wait cursor
                    // returns afterwards.
                    SetDefaultCursor();
                    if (pageSizeForm.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }
                    // The page size is kept only on OK; Cancel ends the export before anything is
                    // written.
                    pageSizeForm.SaveChanges();
                    SetWaitCursor();
                }
            }

            string errorMessage;
            Exception exception;
            // On failure the writer's error message is shown and the file is not opened.
            if (!new ReportWriter().ExportReport(_presenter.RoofReport, exportReportType, filename, out errorMessage, out exception))
            {
                SetDefaultCursor();
                MessageBoxShow("The report could not be written: " + errorMessage, "Report Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                // The shell opens the file with the program registered for its type; a failure is
                // only logged, since the report is already written.
                Process.Start(new ProcessStartInfo(filename) { UseShellExecute = true });
            }
            catch (Exception startException)
            {
                Logger.LogException("[MainForm::ExportReportToFile] could not open {0}", startException, filename);
            }
        }

        /// <summary>
        /// A heat map legend for the PDF (the report asks for 450 x 220): one colour band a row,
        /// with its range of unshaded percent. Null when the target has no heat map.
        /// </summary>
        public Image SolarTargetLegendImage(SolarTargetSaveData solarTargetSaveData)
        {
            HeatmapColors[] colors = solarTargetSaveData?.HeatmapColors;
            if (colors == null || colors.Length == 0)
            {
                return null;
            }

            var bitmap = new Bitmap(450, 220);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 10f))
            {
                graphics.Clear(Color.White);
                // Rows are at most 24 pixels high and shrink so every band fits. Example: 5 bands
                // use 24 pixels each, 120 in all, and 12 bands get about 18.3 each.
                float rowHeight = Math.Min(24f, 220f / colors.Length);
                float y = 0;
                // The band with the highest percent is drawn at the top.
                foreach (HeatmapColors band in colors.OrderByDescending(c => c.MaxPercent))
                {
                    using (var brush = new SolidBrush(band.Color))
                    {
                        // The swatch is inset 2 pixels at the top and bottom of its row, so
                        // neighbouring swatches do not touch.
                        graphics.FillRectangle(brush, 4, y + 2, 40, rowHeight - 4);
                    }
                    graphics.DrawRectangle(Pens.Black, 4, y + 2, 40, rowHeight - 4);
                    string text = string.Format("{0}% - {1}%", band.MinPercent, band.MaxPercent);
                    // The text is centred vertically in its row, to the right of the swatch.
                    graphics.DrawString(text, font, Brushes.Black, 52, y + (rowHeight - font.Height) / 2);
                    y += rowHeight;
                }
            }
            // The bitmap is returned undisposed for the caller to use.
            return bitmap;
        }

        /// <summary>
        /// Sends the design to the CSI calculator (004 CSITool.Upload, setting CSICalculatorUrl) and
        /// keeps the figures in the design; if the site is in no CSI area or the calculator cannot
        /// answer, the design's CSI data is marked unavailable and the user is told once.
        /// </summary>
        public void CSIUpload(RoofDesign roofDesign)
        {
            if (roofDesign == null)
            {
                return;
            }

            CodedLocation location = null;
            try
            {
                // A location of any other type becomes null, which IsCSILocation then judges; an
                // exception while reading is only logged.
                location = roofDesign.Report?.Location as CodedLocation;
            }
            catch (Exception exception)
            {
                Logger.LogException("[MainForm::CSIUpload] no location", exception);
            }
            var csiTool = new BradaVik.CSITool.CSITool();
            string message;
            try
            {
                // A successful upload returns at once and leaves the design's CSI data as the tool
                // set it.
                if (csiTool.IsCSILocation(location))
                {
                    csiTool.Upload(roofDesign);
                    return;
                }
                message = "The site is not in a California Solar Initiative (CSI) service area, so there is nothing to upload.";
            }
            catch (BradaVik.CSITool.CSIException exception)
            {
                Logger.LogException("[MainForm::CSIUpload]", exception);
                message = "The California Solar Initiative (CSI) calculator could not give the CSI results of the design: " +
                          exception.Message + ".";
            }

            // The data is read, changed and assigned back, which stores the change even when the
            // property hands out a copy.
            BradaVik.CSITool.CSIDesignData csiDesignData = roofDesign.CSIDesignData;
            csiDesignData.WebStatus = BradaVik.CSITool.WebStatus.Unavailable;
            roofDesign.CSIDesignData = csiDesignData;

            // Only the first failure since the flag was last cleared is reported; later ones only
            // mark their designs.
            if (_csiMessageShown)
            {
                return;
            }
            _csiMessageShown = true;
            MessageBoxShow(message, "CSI Upload", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion IDesignView: dialogs

        #region IDesignView: window

        public string ReportToOpen { get; set; }

        public bool UseCSI
        {
            set => _menuCsiUpload.Enabled = value;
        }

        public DialogResult MessageBoxShow(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            // Every message of the view goes through the DevExpress message box, with the default
            // button set by the caller.
            return XtraMessageBox.Show(text, caption, buttons, icon, defaultButton);
        }

        public void WeatherNotAvailableMessage(string wmoNumber)
        {
            MessageBoxShow(string.Format("The weather data of station {0} is not available, so the report cannot be opened.", wmoNumber),
                "Weather Data Not Available", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void InvalidReportMessage()
        {
            MessageBoxShow("The file is not a valid report and cannot be opened.", "Invalid Report",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void PluginsNotFoundExit()
        {
            // The flag is set before the message, so the constructor sees it even while the user
            // is still reading the message.
            _pluginsNotFound = true;
            MessageBoxShow("The PV plug-in was not found in the Plugins folder. The program will close.",
                "Plug-ins Not Found", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void SetTitle(string title)
        {
            Text = title;
        }

        public void SetWaitCursor()
        {
            // UseWaitCursor covers the form's controls, and Cursor.Current changes the cursor at
            // once.
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void SetDefaultCursor()
        {
            UseWaitCursor = false;
            Cursor.Current = Cursors.Default;
        }

        public void OpenProcessingWindow(string message)
        {
            // A new window is created only when none is open; otherwise the open one just gets the
            // new message.
            if (_processingForm == null || _processingForm.IsDisposed)
            {
                _processingForm = new ProcessingForm(message);
                _processingForm.Show(this);
            }
            else
            {
                _processingForm.Message = message;
            }
            // Painted at once, since the UI thread may stay busy with the work that follows.
            _processingForm.Refresh();
        }

        public void CloseProcessingWindow()
        {
            // Closed and disposed, so the next OpenProcessingWindow builds a new one.
            if (_processingForm != null)
            {
                _processingForm.Close();
                _processingForm.Dispose();
                _processingForm = null;
            }
        }

        #endregion IDesignView: window
    }
}
