/*
 * A side panel that shows notes on the selected solar modules and lets the user delete them, set
 * their orientation and assign them to an inverter string. Update reads the panel locations from
 * the presenter's current design, caches them, passes them to the position view and fills the
 * notes list. The button handlers later work on that cached array, so Update has to run before
 * they can see any selection. Deletes, moves and orientation changes go to the target of the
 * wrapped SolarTargetControl. String assignment is raised as InverterStringEvent for the owner to
 * apply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;

using RM.Presentation;
using BradaVik.SolarTarget;
using RM.WinForm.Controls.Properties;

using BrinoTra.Plugin.Types;

namespace RM.WinForm.Controls
{
    public class PanelPositionControl : XtraUserControl
    {
        /// <summary>
        /// Every change the user makes here (move, delete, orientation) is sent to this control's
        /// SolarTarget.
        /// </summary>
        private readonly SolarTargetControl _target;
        /// <summary>
        /// Stays null until Update succeeds. While it is null, SelectedPanels returns an empty
        /// list, so delete does nothing.
        /// </summary>
        private PanelLocation[] _panelLocations;
        /// <summary>
        /// True while code sets the radio buttons itself, so rbPortrait_CheckedChanged does not
        /// push that orientation to the target.
        /// </summary>
        private bool _ignoreEvent;

        private IContainer components;
        private PanelPosition panelPosition1;
        private SimpleButton btnDeleteSelectedPanels;
        private ComboBoxEdit comboBoxEdit1;
        private LayoutControl layoutControl1;
        private LayoutControlGroup layoutControlGroup1;
        private SimpleButton btnAssignToString;
        private CheckEdit rbLandscape;
        private CheckEdit rbPortrait;
        private GroupControl groupControl1;
        private LayoutControlItem layoutControlItem5;
        private LayoutControlGroup layoutControlGroup2;
        private LayoutControlItem layoutControlItem8;
        private LayoutControlItem layoutControlItem9;
        private LayoutControlItem layoutControlItem1;
        private LayoutControlItem layoutControlItem3;
        private LayoutControlItem layoutControlItem6;
        private EmptySpaceItem emptySpaceItem2;
        private EmptySpaceItem emptySpaceItem1;
        private LayoutControlItem layoutControlItem2;
        private ListBoxControl listBoxControl1;

        public PanelPositionControl(SolarTargetControl solarTargetControl)
        {
            InitializeComponent();
            _target = solarTargetControl;

            // Distance edits made in the position view are passed on as panel moves.
            panelPosition1.DistancesChanged += panelPosition1_DistancesChanged;

            // Assign stays disabled until a string is chosen in the combo.
            btnAssignToString.Enabled = false;

            // Sets the default orientation without applying it to the selected panels.
            _ignoreEvent = true;
            rbPortrait.Checked = true;
            _ignoreEvent = false;
        }

        /// <summary>
        /// Set-only. Landscape is checked explicitly on false, so that one of the pair ends up
        /// checked. Event suppression keeps this a display-only change.
        /// </summary>
        public bool Portrait
        {
            set
            {
                _ignoreEvent = true;
                rbPortrait.Checked = value;
                if (!value)
                {
                    rbLandscape.Checked = true;
                }
                _ignoreEvent = false;
            }
        }

        /// <summary>
        /// Pairs an InverterString with the zero-based position of its inverter in the inverter
        /// list, for display in the combo. If no inverter Guid matches, the position stays 0 and
        /// the string shows under the first inverter.
        /// </summary>
        private class FullInverterString
        {
            public InverterString InverterString { get; private set; }
            private readonly int inverterIndex;

            public FullInverterString(IEnumerable<InverterCharacteristics> inverters, InverterString inverterString)
            {
                InverterString = inverterString;
                int i = 0;
                inverterIndex = 0;
                foreach (var inverter in inverters)
                {
                    if (inverter.Guid == inverterString.InverterGuid)
                    {
                        inverterIndex = i;
                        break;
                    }
                    i++;
                }
            }

            /// <summary>
            /// Numbers are shown one-based. For example, an inverter at position 1 with string
            /// Index 0 shows the numbers 2 and 1.
            /// </summary>
            public override string ToString()
            {
                return
                    string.Format(CultureInfo.CurrentCulture, "{0} {1} - {2} {3}",
                        Resources.TextMessages.Inverter, inverterIndex + 1, Resources.TextMessages.String, InverterString.Index + 1);
            }
        }

        /// <summary>
        /// Rebuilds the combo items inside BeginUpdate/EndUpdate. It then leaves nothing selected,
        /// with placeholder text in place of a choice.
        /// </summary>
        public void InitInverterStrings(IEnumerable<InverterCharacteristics> inverters, IEnumerable<InverterString> inverterStringList)
        {
            comboBoxEdit1.Properties.BeginUpdate();
            comboBoxEdit1.Properties.Items.Clear();
            foreach (var inverterString in inverterStringList)
            {
                var inv = new FullInverterString(inverters, inverterString);
                comboBoxEdit1.Properties.Items.Add(inv);
            }
            comboBoxEdit1.SelectedIndex = -1;       // For some reason it doesn't clear unless I do it twice.
            comboBoxEdit1.SelectedIndex = -1;
            comboBoxEdit1.EditValue = "Select String";
            comboBoxEdit1.Properties.EndUpdate();
        }

        /// <summary>
        /// Returns true only when at least one panel is selected. If the presenter, design or save
        /// data is null, it returns false and keeps the previously cached locations.
        /// </summary>
        public bool Update(DesignPresenter presenter, RectangleF workspaceBounds, MeasurementUnits units)
        {
            if ((presenter == null) || (presenter.CurrentDesign == null) || (presenter.CurrentDesign.SolarTargetSaveData == null))
            {
                return false;
            }

            // This array is what later delete and assign clicks read their selection from.
            _panelLocations = presenter.CurrentDesign.SolarTargetSaveData.ClonedPanelLocations;
            var selectedPanels = SelectedPanels(_panelLocations);
            var selectedPanelsExist = selectedPanels.Count > 0;

            panelPosition1.Calculate(_panelLocations, workspaceBounds, units);

            listBoxControl1.Items.Clear();
            var notes = new List<string>();
            if (selectedPanelsExist)
            {
                var s = string.Format("{0}: {1} {2}", Resources.TextMessages.Selected, selectedPanels.Count,
                    selectedPanels.Count == 1 ? Resources.TextMessages.Module : Resources.TextMessages.Modules);
                notes.Add(s);
                // The notes describe only the first selected panel's module. For example, with
                // three selected they give the count line "3 Modules", then that module's
                // manufacturer, model and STC watts. If GetModule returns null, only the count
                // line appears.
                var guid = selectedPanels[0].PanelGuid;
                var panelCharacteristics = presenter.GetModule(guid);
                if (panelCharacteristics != null)
                {
                    s = string.Format("{0} {1}", panelCharacteristics.Manufacturer, panelCharacteristics.Model);
                    notes.Add(s);
                    s = string.Format("{0} watts", panelCharacteristics.STCRating);
                    notes.Add(s);
                }

                var width = selectedPanels[0].Panel.Width;
                var height = selectedPanels[0].Panel.Height;
                // Orientation is inferred from the first selected panel, and a square panel counts
                // as portrait. Going through Portrait keeps this from being sent back to the
                // target.
                Portrait = (width <= height);
            }
            if (notes.Count > 0)
            {
                listBoxControl1.Items.AddRange(notes.ToArray());
            }

            return selectedPanelsExist;
        }

        /// <summary>
        /// A null sequence yields an empty list, never null.
        /// </summary>
        private static List<PanelLocation> SelectedPanels(IEnumerable<PanelLocation> solarPanels)
        {
            var selectedPanels = new List<PanelLocation>();
            if (solarPanels != null)
            {
                selectedPanels.AddRange(solarPanels.Where(panelLocation => panelLocation.Selected));
            }
            return selectedPanels;
        }

        private void panelPosition1_DistancesChanged(PanelLocation[] panelLocations)
        {
            _target.SolarTarget.MovePanels(panelLocations);
        }

        private void btnDeleteSelectedPanels_Click(object sender, EventArgs e)
        {
            var selectedPanels = SelectedPanels(_panelLocations);
            if (selectedPanels.Count > 0)
            {
                var s = string.Format(Resources.TextMessages.ConfirmDeleteOfPar2, selectedPanels.Count,
                    selectedPanels.Count == 1 ? Resources.TextMessages.Module : Resources.TextMessages.Modules);
                // Button2 (Cancel) is the default, so pressing Enter does not delete.
                if (XtraMessageBox.Show(s, Resources.TextMessages.Confirm, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                {
                    ISolarTarget target = _target.SolarTarget;
                    // The cached _panelLocations is not changed here and only reflects the
                    // deletion after the next Update.
                    target.DeleteSelectedPanels();
                    target.Refresh();
                }
            }
        }

        public delegate void InverterStringHandler(InverterString inverterString, List<PanelLocation> selectedPanels);
        public event InverterStringHandler InverterStringEvent;

        /// <summary>
        /// Assign is enabled only while an item is selected.
        /// </summary>
        private void comboBoxEdit1_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnAssignToString.Enabled = comboBoxEdit1.SelectedIndex != -1;
        }

        /// <summary>
        /// Opening the list puts the placeholder text back.
        /// </summary>
        private void comboBoxEdit1_Popup(object sender, EventArgs e)
        {
            comboBoxEdit1.EditValue = "Select String";
        }

        /// <summary>
        /// The event fires only when a string is chosen and a handler is attached. The cast holds
        /// because InitInverterStrings adds only FullInverterString items. Afterwards the text
        /// shows "Ok" and Assign is disabled either way.
        /// </summary>
        private void btnAssignToString_Click(object sender, EventArgs e)
        {
            if ((comboBoxEdit1.SelectedIndex != -1) && (InverterStringEvent != null))
            {
                var selectedPanels = SelectedPanels(_panelLocations);
                var fullInverterString = (FullInverterString)comboBoxEdit1.SelectedItem;
                InverterStringEvent(fullInverterString.InverterString, selectedPanels);
            }
            comboBoxEdit1.EditValue = "Ok";
            btnAssignToString.Enabled = false;
        }

        /// <summary>
        /// Only rbPortrait is wired to this handler. Both buttons share radio group 4, so choosing
        /// Landscape clears Portrait and arrives here with false.
        /// </summary>
        private void rbPortrait_CheckedChanged(object sender, EventArgs e)
        {
            if (!_ignoreEvent)
            {
                ISolarTarget target = _target.SolarTarget;
                target.SelectedPanelsPortraitEvent(rbPortrait.Checked);
                target.Refresh();
            }
        }

        /// <summary>
        /// Left and Right docking use the vertical layout, and every other style uses the
        /// horizontal one. The layout XML string is encoded to UTF-8 bytes, because
        /// RestoreLayoutFromStream reads a stream.
        /// </summary>
        public void SetDockingStyle(DockingStyle dockingStyle)
        {
            string xmlLayout;
            if ((dockingStyle == DockingStyle.Left) || (dockingStyle == DockingStyle.Right))
            {
                xmlLayout = Properties.Resources.PanelPositionVertical;
            }
            else
            {
                xmlLayout = Properties.Resources.PanelPositionHorizontal;
            }

            using (var stream = new MemoryStream(new UTF8Encoding().GetBytes(xmlLayout)))
            {
                layoutControl1.RestoreLayoutFromStream(stream);
            }
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls and the layout items that place them. The BeginInit and
        /// SuspendLayout calls at the start pair with the EndInit and ResumeLayout calls at the
        /// end, so layout is worked out once after every property is set. The position view starts
        /// hidden.
        /// </summary>
        private void InitializeComponent()
        {
            layoutControl1 = new LayoutControl();
            groupControl1 = new GroupControl();
            listBoxControl1 = new ListBoxControl();
            rbLandscape = new CheckEdit();
            rbPortrait = new CheckEdit();
            btnDeleteSelectedPanels = new SimpleButton();
            comboBoxEdit1 = new ComboBoxEdit();
            btnAssignToString = new SimpleButton();
            panelPosition1 = new PanelPosition();
            layoutControlGroup1 = new LayoutControlGroup();
            layoutControlItem5 = new LayoutControlItem();
            layoutControlGroup2 = new LayoutControlGroup();
            layoutControlItem8 = new LayoutControlItem();
            layoutControlItem9 = new LayoutControlItem();
            layoutControlItem3 = new LayoutControlItem();
            layoutControlItem6 = new LayoutControlItem();
            emptySpaceItem2 = new EmptySpaceItem();
            emptySpaceItem1 = new EmptySpaceItem();
            layoutControlItem2 = new LayoutControlItem();
            layoutControlItem1 = new LayoutControlItem();
            ((ISupportInitialize)layoutControl1).BeginInit();
            layoutControl1.SuspendLayout();
            ((ISupportInitialize)groupControl1).BeginInit();
            groupControl1.SuspendLayout();
            ((ISupportInitialize)listBoxControl1).BeginInit();
            ((ISupportInitialize)rbLandscape.Properties).BeginInit();
            ((ISupportInitialize)rbPortrait.Properties).BeginInit();
            ((ISupportInitialize)comboBoxEdit1.Properties).BeginInit();
            ((ISupportInitialize)layoutControlGroup1).BeginInit();
            ((ISupportInitialize)layoutControlItem5).BeginInit();
            ((ISupportInitialize)layoutControlGroup2).BeginInit();
            ((ISupportInitialize)layoutControlItem8).BeginInit();
            ((ISupportInitialize)layoutControlItem9).BeginInit();
            ((ISupportInitialize)layoutControlItem3).BeginInit();
            ((ISupportInitialize)layoutControlItem6).BeginInit();
            ((ISupportInitialize)emptySpaceItem2).BeginInit();
            ((ISupportInitialize)emptySpaceItem1).BeginInit();
            ((ISupportInitialize)layoutControlItem2).BeginInit();
            ((ISupportInitialize)layoutControlItem1).BeginInit();
            SuspendLayout();
            // 
            // layoutControl1
            // 
            layoutControl1.AllowCustomizationMenu = false;
            layoutControl1.Controls.Add(groupControl1);
            layoutControl1.Controls.Add(rbLandscape);
            layoutControl1.Controls.Add(rbPortrait);
            layoutControl1.Controls.Add(btnDeleteSelectedPanels);
            layoutControl1.Controls.Add(comboBoxEdit1);
            layoutControl1.Controls.Add(btnAssignToString);
            layoutControl1.Controls.Add(panelPosition1);
            layoutControl1.Dock = DockStyle.Fill;
            layoutControl1.Location = new Point(0, 0);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(1146, 199, 412, 547);
            layoutControl1.Root = layoutControlGroup1;
            layoutControl1.Size = new Size(751, 561);
            layoutControl1.TabIndex = 6;
            layoutControl1.Text = "layoutControl1";
            // 
            // groupControl1
            // 
            groupControl1.Controls.Add(listBoxControl1);
            groupControl1.Location = new Point(3, 3);
            groupControl1.MinimumSize = new Size(0, 120);
            groupControl1.Name = "groupControl1";
            groupControl1.Size = new Size(300, 122);
            groupControl1.TabIndex = 10;
            groupControl1.Text = "Selected Module Notes";
            // 
            // listBoxControl1
            // 
            listBoxControl1.Dock = DockStyle.Fill;
            listBoxControl1.Location = new Point(2, 22);
            listBoxControl1.Name = "listBoxControl1";
            listBoxControl1.Size = new Size(296, 98);
            listBoxControl1.TabIndex = 0;
            // 
            // rbLandscape
            // 
            rbLandscape.Location = new Point(155, 205);
            rbLandscape.Name = "rbLandscape";
            rbLandscape.Properties.Caption = "Landscape";
            rbLandscape.Properties.CheckStyle = CheckStyles.Radio;
            rbLandscape.Properties.RadioGroupIndex = 4;
            rbLandscape.Size = new Size(144, 19);
            rbLandscape.StyleController = layoutControl1;
            rbLandscape.TabIndex = 9;
            rbLandscape.TabStop = false;
            // 
            // rbPortrait
            // 
            rbPortrait.Location = new Point(7, 205);
            rbPortrait.Name = "rbPortrait";
            rbPortrait.Properties.Caption = "Portrait";
            rbPortrait.Properties.CheckStyle = CheckStyles.Radio;
            rbPortrait.Properties.RadioGroupIndex = 4;
            rbPortrait.Size = new Size(144, 19);
            rbPortrait.StyleController = layoutControl1;
            rbPortrait.TabIndex = 8;
            rbPortrait.TabStop = false;
            rbPortrait.CheckedChanged += rbPortrait_CheckedChanged;
            // 
            // btnDeleteSelectedPanels
            // 
            btnDeleteSelectedPanels.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnDeleteSelectedPanels.AutoWidthInLayoutControl = true;
            btnDeleteSelectedPanels.Location = new Point(3, 129);
            btnDeleteSelectedPanels.Name = "btnDeleteSelectedPanels";
            btnDeleteSelectedPanels.Size = new Size(128, 22);
            btnDeleteSelectedPanels.StyleController = layoutControl1;
            btnDeleteSelectedPanels.TabIndex = 3;
            btnDeleteSelectedPanels.Text = "Delete Selected Modules";
            btnDeleteSelectedPanels.Click += btnDeleteSelectedPanels_Click;
            // 
            // comboBoxEdit1
            // 
            comboBoxEdit1.Location = new Point(3, 155);
            comboBoxEdit1.Name = "comboBoxEdit1";
            comboBoxEdit1.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            comboBoxEdit1.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            comboBoxEdit1.Size = new Size(210, 20);
            comboBoxEdit1.StyleController = layoutControl1;
            comboBoxEdit1.TabIndex = 4;
            comboBoxEdit1.SelectedIndexChanged += comboBoxEdit1_SelectedIndexChanged;
            comboBoxEdit1.Popup += comboBoxEdit1_Popup;
            // 
            // btnAssignToString
            // 
            btnAssignToString.Location = new Point(217, 155);
            btnAssignToString.Name = "btnAssignToString";
            btnAssignToString.Size = new Size(78, 22);
            btnAssignToString.StyleController = layoutControl1;
            btnAssignToString.TabIndex = 5;
            btnAssignToString.Text = "Assign";
            btnAssignToString.Click += btnAssignToString_Click;
            // 
            // panelPosition1
            // 
            panelPosition1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panelPosition1.Location = new Point(307, 3);
            panelPosition1.MinimumSize = new Size(300, 175);
            panelPosition1.Name = "panelPosition1";
            panelPosition1.Size = new Size(441, 555);
            panelPosition1.TabIndex = 1;
            panelPosition1.Visible = false;
            // 
            // layoutControlGroup1
            // 
            layoutControlGroup1.CustomizationFormText = "Root";
            layoutControlGroup1.EnableIndentsWithoutBorders = DefaultBoolean.True;
            layoutControlGroup1.GroupBordersVisible = false;
            layoutControlGroup1.Items.AddRange(new BaseLayoutItem[] {
                layoutControlItem5,
                layoutControlGroup2,
                layoutControlItem3,
                layoutControlItem6,
                emptySpaceItem2,
                emptySpaceItem1,
                layoutControlItem2,
                layoutControlItem1});
            layoutControlGroup1.Location = new Point(0, 0);
            layoutControlGroup1.Name = "Root";
            layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            layoutControlGroup1.Size = new Size(751, 561);
            layoutControlGroup1.Text = "Root";
            layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            layoutControlItem5.Control = btnDeleteSelectedPanels;
            layoutControlItem5.CustomizationFormText = "layoutControlItem5";
            layoutControlItem5.Location = new Point(0, 126);
            layoutControlItem5.Name = "layoutControlItem5";
            layoutControlItem5.Size = new Size(132, 26);
            layoutControlItem5.Text = "layoutControlItem5";
            layoutControlItem5.TextSize = new Size(0, 0);
            layoutControlItem5.TextToControlDistance = 0;
            layoutControlItem5.TextVisible = false;
            // 
            // layoutControlGroup2
            // 
            layoutControlGroup2.CustomizationFormText = "Module Orientation";
            layoutControlGroup2.Items.AddRange(new BaseLayoutItem[] {
                layoutControlItem8,
                layoutControlItem9});
            layoutControlGroup2.Location = new Point(0, 178);
            layoutControlGroup2.Name = "layoutControlGroup2";
            layoutControlGroup2.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            layoutControlGroup2.Size = new Size(304, 51);
            layoutControlGroup2.Text = "Module Orientation";
            // 
            // layoutControlItem8
            // 
            layoutControlItem8.Control = rbPortrait;
            layoutControlItem8.CustomizationFormText = "layoutControlItem8";
            layoutControlItem8.Location = new Point(0, 0);
            layoutControlItem8.MaxSize = new Size(148, 23);
            layoutControlItem8.MinSize = new Size(148, 23);
            layoutControlItem8.Name = "layoutControlItem8";
            layoutControlItem8.Size = new Size(148, 23);
            layoutControlItem8.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem8.Text = "layoutControlItem8";
            layoutControlItem8.TextSize = new Size(0, 0);
            layoutControlItem8.TextToControlDistance = 0;
            layoutControlItem8.TextVisible = false;
            // 
            // layoutControlItem9
            // 
            layoutControlItem9.Control = rbLandscape;
            layoutControlItem9.CustomizationFormText = "layoutControlItem9";
            layoutControlItem9.Location = new Point(148, 0);
            layoutControlItem9.MaxSize = new Size(148, 23);
            layoutControlItem9.MinSize = new Size(148, 23);
            layoutControlItem9.Name = "layoutControlItem9";
            layoutControlItem9.Size = new Size(148, 23);
            layoutControlItem9.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem9.Text = "layoutControlItem9";
            layoutControlItem9.TextSize = new Size(0, 0);
            layoutControlItem9.TextToControlDistance = 0;
            layoutControlItem9.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = comboBoxEdit1;
            layoutControlItem3.CustomizationFormText = "layoutControlItem3";
            layoutControlItem3.Location = new Point(0, 152);
            layoutControlItem3.MaxSize = new Size(214, 24);
            layoutControlItem3.MinSize = new Size(214, 24);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Size = new Size(214, 26);
            layoutControlItem3.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem3.Text = "Assign to Inverter String";
            layoutControlItem3.TextLocation = Locations.Top;
            layoutControlItem3.TextSize = new Size(0, 0);
            layoutControlItem3.TextToControlDistance = 0;
            layoutControlItem3.TextVisible = false;
            // 
            // layoutControlItem6
            // 
            layoutControlItem6.Control = btnAssignToString;
            layoutControlItem6.CustomizationFormText = "layoutControlItem6";
            layoutControlItem6.Location = new Point(214, 152);
            layoutControlItem6.MaxSize = new Size(82, 26);
            layoutControlItem6.MinSize = new Size(82, 26);
            layoutControlItem6.Name = "layoutControlItem6";
            layoutControlItem6.Size = new Size(90, 26);
            layoutControlItem6.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem6.Text = "layoutControlItem6";
            layoutControlItem6.TextSize = new Size(0, 0);
            layoutControlItem6.TextToControlDistance = 0;
            layoutControlItem6.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            emptySpaceItem2.AllowHotTrack = false;
            emptySpaceItem2.CustomizationFormText = "emptySpaceItem2";
            emptySpaceItem2.Location = new Point(132, 126);
            emptySpaceItem2.Name = "emptySpaceItem2";
            emptySpaceItem2.Size = new Size(172, 26);
            emptySpaceItem2.Text = "emptySpaceItem2";
            emptySpaceItem2.TextSize = new Size(0, 0);
            // 
            // emptySpaceItem1
            // 
            emptySpaceItem1.AllowHotTrack = false;
            emptySpaceItem1.CustomizationFormText = "emptySpaceItem1";
            emptySpaceItem1.Location = new Point(0, 229);
            emptySpaceItem1.Name = "emptySpaceItem1";
            emptySpaceItem1.Size = new Size(304, 330);
            emptySpaceItem1.Text = "emptySpaceItem1";
            emptySpaceItem1.TextSize = new Size(0, 0);
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = groupControl1;
            layoutControlItem2.CustomizationFormText = "layoutControlItem2";
            layoutControlItem2.Location = new Point(0, 0);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Size = new Size(304, 126);
            layoutControlItem2.Text = "layoutControlItem2";
            layoutControlItem2.TextSize = new Size(0, 0);
            layoutControlItem2.TextToControlDistance = 0;
            layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = panelPosition1;
            layoutControlItem1.CustomizationFormText = "layoutControlItem1";
            layoutControlItem1.Location = new Point(304, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Size = new Size(445, 559);
            layoutControlItem1.Text = "layoutControlItem1";
            layoutControlItem1.TextLocation = Locations.Top;
            layoutControlItem1.TextSize = new Size(0, 0);
            layoutControlItem1.TextToControlDistance = 0;
            layoutControlItem1.TextVisible = false;
            // 
            // PanelPositionControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(layoutControl1);
            Name = "PanelPositionControl";
            Size = new Size(751, 561);
            ((ISupportInitialize)layoutControl1).EndInit();
            layoutControl1.ResumeLayout(false);
            ((ISupportInitialize)groupControl1).EndInit();
            groupControl1.ResumeLayout(false);
            ((ISupportInitialize)listBoxControl1).EndInit();
            ((ISupportInitialize)rbLandscape.Properties).EndInit();
            ((ISupportInitialize)rbPortrait.Properties).EndInit();
            ((ISupportInitialize)comboBoxEdit1.Properties).EndInit();
            ((ISupportInitialize)layoutControlGroup1).EndInit();
            ((ISupportInitialize)layoutControlItem5).EndInit();
            ((ISupportInitialize)layoutControlGroup2).EndInit();
            ((ISupportInitialize)layoutControlItem8).EndInit();
            ((ISupportInitialize)layoutControlItem9).EndInit();
            ((ISupportInitialize)layoutControlItem3).EndInit();
            ((ISupportInitialize)layoutControlItem6).EndInit();
            ((ISupportInitialize)emptySpaceItem2).EndInit();
            ((ISupportInitialize)emptySpaceItem1).EndInit();
            ((ISupportInitialize)layoutControlItem2).EndInit();
            ((ISupportInitialize)layoutControlItem1).EndInit();
            ResumeLayout(false);
        }
    }
}
