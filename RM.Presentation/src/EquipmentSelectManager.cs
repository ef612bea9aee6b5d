/*
 * Two dialogs pick a module or an inverter in the same steps: load the catalogue if nothing is
 * loaded, merge catalogue and custom equipment into one sorted dictionary from manufacturer to
 * models, remove what does not suit the report, and show EquipmentSelectForm with the given item
 * or the last chosen one preselected. The form shows manufacturers in sorted key order, the chosen
 * manufacturer's models, and details text from a delegate each caller supplies. A confirmed choice
 * is saved to the user configuration as the next default and returned through MakeTemplate; a
 * cancelled dialog returns null. Filtering drops manufacturers left without models.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BrinoTra.EquipmentLists;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;

namespace RM.Presentation
{
    /// <summary>
    /// Dialogs that pick a module or an inverter by manufacturer and model from the equipment
    /// catalogue (EquipmentV2) and the user's custom equipment (EquipmentV2Custom). A CSI report
    /// is offered only the equipment on the CSI list. The result is a template copy, or null when
    /// the user cancels.
    /// </summary>
    public static class EquipmentSelectManager
    {
        public static PanelCharacteristics GetModuleFromDialog(XtraForm owner, EquipmentType equipmentType,
            PanelCharacteristics panelCharacteristics, MeasurementUnits measurementUnits, ITemperature temperature)
        {
            LoadCatalogue();
            var catalogue = new SortedDictionary<string, List<object>>();
            // Catalogue entries go in first and custom ones after, so a manufacturer found in both
            // gets one key whose list holds catalogue models followed by custom models.
            AddToCatalogue(catalogue, EquipmentV2.ModuleManufacturers, EquipmentV2.GetModules);
            AddToCatalogue(catalogue, CustomManufacturers(() => EquipmentV2Custom.ModuleManufacturers), EquipmentV2Custom.GetModules);
            // Only a CSI report is narrowed; for any other type every loaded module is offered.
            if (equipmentType == EquipmentType.CSI)
                Filter(catalogue, item => EquipmentLists.GetPanelModel(((PanelCharacteristics)item).Manufacturer, ((PanelCharacteristics)item).Model) != null);

            var config = UserConfiguration.GetSingleton();
            // The given module wins when it has a valid name, otherwise the last module chosen in
            // an earlier dialog; if that manufacturer was filtered out, the form falls back to the
            // first manufacturer in sorted order.
            var selected = panelCharacteristics != null && panelCharacteristics.HasValidName
                ? new[] { panelCharacteristics.Manufacturer, panelCharacteristics.Model }
                : new[] { config.PanelManufacturer, config.PanelModel };

            using (var form = new EquipmentSelectForm("Select Module", catalogue, selected[0], selected[1],
                item => string.Join(Environment.NewLine, ((PanelCharacteristics)item).Specifications(temperature, measurementUnits))))
            {
                // Cancelling leaves the saved defaults untouched.
                if (form.ShowDialog(owner) != DialogResult.OK || form.SelectedItem == null)
                    return null;
                var module = (PanelCharacteristics)form.SelectedItem;
                // The choice becomes the preselection for the next module dialog.
                config.PanelManufacturer = module.Manufacturer;
                config.PanelModel = module.Model;
                config.Save();
                return PanelCharacteristics.MakeTemplate(module);
            }
        }

        /// <summary>
        /// Offers the inverters that run on the report's grid frequency and AC output voltage.
        /// The details show how each one strings up with panelCharacteristics.
        /// </summary>
        public static InverterCharacteristics GetInverterFromDialog(XtraForm owner, EquipmentType equipmentType,
            InverterCharacteristics inverterCharacteristics, GridFrequencyMask gridFrequency, int acOutputVoltage,
            MeasurementUnits measurementUnits, ITemperature temperature, PanelCharacteristics panelCharacteristics)
        {
            LoadCatalogue();
            var catalogue = new SortedDictionary<string, List<object>>();
            AddToCatalogue(catalogue, EquipmentV2.InverterManufacturers, EquipmentV2.GetInverters);
            AddToCatalogue(catalogue, CustomManufacturers(() => EquipmentV2Custom.InverterManufacturers), EquipmentV2Custom.GetInverters);
            Filter(catalogue, item =>
            {
                var inverter = (InverterCharacteristics)item;
                // One shared bit in the frequency masks is enough, and the voltage range is
                // inclusive: with an inverter range of 211 to 264, an output of 240 or 264 passes
                // and 208 does not. The CSI list check applies only to CSI reports.
                return (inverter.GridFrequencyMask & gridFrequency) != 0
                       && inverter.MinACOperatingRange <= acOutputVoltage && acOutputVoltage <= inverter.MaxACOperatingRange
                       && (equipmentType != EquipmentType.CSI || EquipmentLists.GetInverterModel(inverter.Manufacturer, inverter.Model) != null);
            });

            var config = UserConfiguration.GetSingleton();
            var selected = inverterCharacteristics != null && inverterCharacteristics.HasValidName
                ? new[] { inverterCharacteristics.Manufacturer, inverterCharacteristics.Model }
                : new[] { config.InverterManufacturer, config.InverterModel };

            using (var form = new EquipmentSelectForm("Select Inverter", catalogue, selected[0], selected[1],
                item =>
                {
                    var inverter = (InverterCharacteristics)item;
                    // Details are the specification lines, a blank line, then the design message
                    // for stringing with the given module.
                    return string.Join(Environment.NewLine, inverter.Specifications(panelCharacteristics, temperature, measurementUnits))
                           + Environment.NewLine + Environment.NewLine
                           + inverter.DesignMessage(temperature, measurementUnits, panelCharacteristics);
                }))
            {
                if (form.ShowDialog(owner) != DialogResult.OK || form.SelectedItem == null)
                    return null;
                var inverter = (InverterCharacteristics)form.SelectedItem;
                config.InverterManufacturer = inverter.Manufacturer;
                config.InverterModel = inverter.Model;
                config.Save();
                return InverterCharacteristics.MakeTemplate(inverter);
            }
        }

        /// <summary>
        /// Nothing reads the catalogue file at start-up, so the first dialog does.
        /// </summary>
        private static void LoadCatalogue()
        {
            // Loads only while both manufacturer lists are empty, so later dialogs reuse what was
            // read; with no catalogue file the dialogs offer custom equipment alone.
            if (!EquipmentV2.ModuleManufacturers.Any() && !EquipmentV2.InverterManufacturers.Any()
                && File.Exists(EquipmentV2.EquipmentFullPath))
                EquipmentV2.InitializeAll();
        }

        /// <summary>
        /// The custom equipment store is a database of its own; when it cannot be opened the
        /// catalogue alone is offered.
        /// </summary>
        private static IEnumerable<string> CustomManufacturers(Func<IEnumerable<string>> manufacturers)
        {
            try
            {
                // ToList forces the enumeration inside the try, so a failure surfaces here instead
                // of later in AddToCatalogue.
                return manufacturers().ToList();
            }
            catch (Exception e)
            {
                Logger.LogException("EquipmentSelectManager::CustomManufacturers", e);
                return Enumerable.Empty<string>();
            }
        }

        private static void AddToCatalogue<T>(SortedDictionary<string, List<object>> catalogue,
            IEnumerable<string> manufacturers, Func<string, IEnumerable<T>> models)
        {
            foreach (var manufacturer in manufacturers)
            {
                List<object> list;
                // Reusing an existing key merges a second source into the same manufacturer; the
                // cast to object lets modules and inverters share one dictionary type.
                if (!catalogue.TryGetValue(manufacturer, out list))
                    catalogue[manufacturer] = list = new List<object>();
                list.AddRange(models(manufacturer).Cast<object>());
            }
        }

        private static void Filter(SortedDictionary<string, List<object>> catalogue, Func<object, bool> keep)
        {
            // Keys are copied first because removing entries while enumerating the dictionary's
            // own key collection would throw.
            foreach (var manufacturer in catalogue.Keys.ToList())
            {
                catalogue[manufacturer].RemoveAll(item => !keep(item));
                // Manufacturers left with no models are dropped, so every manufacturer in the
                // combo box has at least one model.
                if (catalogue[manufacturer].Count == 0)
                    catalogue.Remove(manufacturer);
            }
        }

        /// <summary>
        /// Manufacturer list, model list and the chosen model's details.
        /// </summary>
        private class EquipmentSelectForm : XtraForm
        {
            private readonly SortedDictionary<string, List<object>> _catalogue;
            private readonly Func<object, string> _details;

            public EquipmentSelectForm(string title, SortedDictionary<string, List<object>> catalogue,
                string manufacturer, string model, Func<object, string> details)
            {
                _catalogue = catalogue;
                _details = details;
                InitializeComponent();
                Text = title;

                cmbManufacturer.Properties.Items.AddRange(catalogue.Keys.Cast<object>().ToArray());
                // Selecting the manufacturer runs cmbManufacturer_SelectedIndexChanged, which
                // fills lstModels, so the model can only be chosen after it; a model that is not
                // found leaves no selection.
                if (manufacturer != null && catalogue.ContainsKey(manufacturer))
                {
                    cmbManufacturer.SelectedItem = manufacturer;
                    lstModels.SelectedItem = catalogue[manufacturer].FirstOrDefault(item => ModelOf(item) == model);
                }
                else if (catalogue.Count > 0)
                    cmbManufacturer.SelectedIndex = 0;
                // Set last because the manufacturer handler disables OK; it ends enabled only when
                // the requested model was found.
                btnOk.Enabled = lstModels.SelectedItem != null;
            }

            public object SelectedItem
            {
                get { return lstModels.SelectedItem; }
            }

            /// <summary>
            /// Any item that is not a PanelCharacteristics is treated as an inverter, so another
            /// type would fail the cast.
            /// </summary>
            private static string ModelOf(object item)
            {
                var module = item as PanelCharacteristics;
                return module != null ? module.Model : ((InverterCharacteristics)item).Model;
            }

            private void cmbManufacturer_SelectedIndexChanged(object sender, EventArgs e)
            {
                lstModels.BeginUpdate();
                lstModels.Items.Clear();
                var manufacturer = cmbManufacturer.SelectedItem as string;
                // Null when nothing is selected, in which case the model list stays empty.
                if (manufacturer != null)
                    lstModels.Items.AddRange(_catalogue[manufacturer].ToArray());
                lstModels.EndUpdate();
                // Clearing the list drops the model selection, so the details and OK are reset to
                // match.
                txtDetails.Text = string.Empty;
                btnOk.Enabled = false;
            }

            private void lstModels_SelectedIndexChanged(object sender, EventArgs e)
            {
                var item = lstModels.SelectedItem;
                txtDetails.Text = item == null ? string.Empty : _details(item);
                btnOk.Enabled = item != null;
            }

            /// <summary>
            /// A double-click with no model selected does nothing.
            /// </summary>
            private void lstModels_DoubleClick(object sender, EventArgs e)
            {
                if (lstModels.SelectedItem != null)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }

            #region form designer methods

            /// <summary>
            /// lstModels shows each item through DisplayMember Model, so items are listed by their
            /// Model property.
            /// </summary>
            private void InitializeComponent()
            {
                this.lblManufacturer = new DevExpress.XtraEditors.LabelControl();
                this.cmbManufacturer = new DevExpress.XtraEditors.ComboBoxEdit();
                this.lstModels = new DevExpress.XtraEditors.ListBoxControl();
                this.txtDetails = new System.Windows.Forms.TextBox();
                this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
                this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
                this.btnOk = new DevExpress.XtraEditors.SimpleButton();
                this.panelControl1.SuspendLayout();
                this.SuspendLayout();
                // 
                // lblManufacturer
                // 
                this.lblManufacturer.Location = new System.Drawing.Point(12, 15);
                this.lblManufacturer.Name = "lblManufacturer";
                this.lblManufacturer.Text = "Manufacturer:";
                // 
                // cmbManufacturer
                // 
                this.cmbManufacturer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
                this.cmbManufacturer.Location = new System.Drawing.Point(100, 12);
                this.cmbManufacturer.Name = "cmbManufacturer";
                this.cmbManufacturer.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                this.cmbManufacturer.Size = new System.Drawing.Size(488, 20);
                this.cmbManufacturer.TabIndex = 0;
                this.cmbManufacturer.SelectedIndexChanged += new System.EventHandler(this.cmbManufacturer_SelectedIndexChanged);
                // 
                // lstModels
                // 
                this.lstModels.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
                this.lstModels.DisplayMember = "Model";
                this.lstModels.Location = new System.Drawing.Point(12, 44);
                this.lstModels.Name = "lstModels";
                this.lstModels.Size = new System.Drawing.Size(200, 300);
                this.lstModels.TabIndex = 1;
                this.lstModels.SelectedIndexChanged += new System.EventHandler(this.lstModels_SelectedIndexChanged);
                this.lstModels.DoubleClick += new System.EventHandler(this.lstModels_DoubleClick);
                // 
                // txtDetails
                // 
                this.txtDetails.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
                this.txtDetails.Location = new System.Drawing.Point(220, 44);
                this.txtDetails.Multiline = true;
                this.txtDetails.Name = "txtDetails";
                this.txtDetails.ReadOnly = true;
                this.txtDetails.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
                this.txtDetails.Size = new System.Drawing.Size(368, 300);
                this.txtDetails.TabIndex = 2;
                // 
                // panelControl1
                // 
                this.panelControl1.Controls.Add(this.btnCancel);
                this.panelControl1.Controls.Add(this.btnOk);
                this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
                this.panelControl1.Name = "panelControl1";
                this.panelControl1.Size = new System.Drawing.Size(600, 38);
                this.panelControl1.TabIndex = 3;
                // 
                // btnCancel
                // 
                this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
                this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.btnCancel.Location = new System.Drawing.Point(515, 8);
                this.btnCancel.Name = "btnCancel";
                this.btnCancel.Size = new System.Drawing.Size(75, 23);
                this.btnCancel.TabIndex = 1;
                this.btnCancel.Text = "Cancel";
                // 
                // btnOk
                // 
                this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Right;
                this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.btnOk.Location = new System.Drawing.Point(434, 8);
                this.btnOk.Name = "btnOk";
                this.btnOk.Size = new System.Drawing.Size(75, 23);
                this.btnOk.TabIndex = 0;
                this.btnOk.Text = "Ok";
                // 
                // EquipmentSelectForm
                // 
                this.AcceptButton = this.btnOk;
                this.CancelButton = this.btnCancel;
                this.ClientSize = new System.Drawing.Size(600, 394);
                this.Controls.Add(this.lblManufacturer);
                this.Controls.Add(this.cmbManufacturer);
                this.Controls.Add(this.lstModels);
                this.Controls.Add(this.txtDetails);
                this.Controls.Add(this.panelControl1);
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = "EquipmentSelectForm";
                this.ShowInTaskbar = false;
                this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                this.panelControl1.ResumeLayout(false);
                this.ResumeLayout(false);
                this.PerformLayout();
            }

            #endregion

            private DevExpress.XtraEditors.LabelControl lblManufacturer;
            private DevExpress.XtraEditors.ComboBoxEdit cmbManufacturer;
            private DevExpress.XtraEditors.ListBoxControl lstModels;
            private System.Windows.Forms.TextBox txtDetails;
            private DevExpress.XtraEditors.PanelControl panelControl1;
            private DevExpress.XtraEditors.SimpleButton btnCancel;
            private DevExpress.XtraEditors.SimpleButton btnOk;
        }
    }
}
