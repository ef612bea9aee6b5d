/*
 * Backs the equipment panel where a user picks the module, module type, module count, PV
 * optimizer, inverter and inverter count for a design without a target. RefreshFromPresenter
 * copies the presenter's current design into local fields and controls, while the event handlers
 * write user edits back into EquipmentCollNoTarget and either start a recalculation or mark the
 * report dirty. The shared _ignoreEvent flag is raised around many programmatic control changes so
 * their change handlers skip writing back to the presenter. Module and inverter choices come from
 * EquipmentSelectManager dialogs; the result is kept locally and a clone is handed to the
 * presenter or design.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RM.Presentation;
using BradaVik;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using SP_EquipmentType = BrinoTra.Types.EquipmentType;
using SP_ModuleType = BrinoTra.Plugin.Types.ModuleType;

namespace RM.WinForm.Controls.StackNavigator
{
    public partial class EquipmentWithNoTarget
    {
        public EquipmentWithNoTarget()
        {
            InitializeComponent();
            // Raised so rbModuleType_CheckedChanged returns at once; without it the handler would
            // reach _designPresenter.ReportIsDirty while _designPresenter is still null.
            _ignoreEvent = true;
            rbStandard.Checked = true;
            _ignoreEvent = false;
            InitPanelCharacteristics();
            InitInverterCharacteristics();
        }

        /// <summary>
        /// Write-only; the stored value is passed to both the module and inverter selection
        /// dialogs.
        /// </summary>
        public SP_EquipmentType EquipmentType
        {
            set { _equipmentType = value; }
        }

        /// <summary>
        /// Shows the held module only when both manufacturer and model are non-empty, e.g.
        /// STCRating 300 gives "300 Watts"; otherwise it resets to the placeholder state.
        /// </summary>
        private void UpdatePanelView()
        {
            if (_panelCharacteristics != null && !string.IsNullOrEmpty(_panelCharacteristics.Manufacturer) &&
                !string.IsNullOrEmpty(_panelCharacteristics.Model))
            {
                lblModuleManufacturer.Text = _panelCharacteristics.Manufacturer;
                lblModuleModel.Text = _panelCharacteristics.Model;
                lblModuleRating.Text = _panelCharacteristics.STCRating + " Watts";
                return;
            }

            // This reset also returns the module type radios to Standard without notifying the
            // presenter.
            InitPanelCharacteristics();
        }

        /// <summary>
        ///  Start out with a clean slate with no module information, no DesignPresenter information
        /// </summary>
        private void InitPanelCharacteristics()
        {
            // The placeholder strings are non-empty, so a later UpdatePanelView on this object
            // takes the display branch and shows them.
            _panelCharacteristics = new PanelCharacteristics {Manufacturer = _defaultManufacturer, Model = _defaultModel};

            lblModuleManufacturer.Text = "<Select a Module>";
            lblModuleModel.Text = string.Empty;
            lblModuleRating.Text = string.Empty;
            _ignoreEvent = true;
            rbStandard.Checked = true;
            _ignoreEvent = false;
        }

        /// <summary>
        /// Same display-or-reset rule as UpdatePanelView, plus handling of inverters flagged as
        /// multi-design.
        /// </summary>
        private void UpdateInverterView()
        {
            if (_inverterCharacteristics != null && !string.IsNullOrEmpty(_inverterCharacteristics.Manufacturer) &&
                !string.IsNullOrEmpty(_inverterCharacteristics.Model))
            {
                if (_inverterCharacteristics.InverterDisplayData == null)
                {
                    // Gives an empty display-data object so the MultiDesignInverter read below
                    // never meets null.
                    _inverterCharacteristics.InverterDisplayData = new InverterDisplayData();
                }
                // Keeps seInverterCount_EditValueChanged from writing the forced count back to the
                // design and starting a calculation; the finally clears the flag even if a setter
                // throws.
                _ignoreEvent = true;

                try
                {
                    if (_inverterCharacteristics.InverterDisplayData.MultiDesignInverter)
                    {
                        lblInverterManufacturer.Text = "[Multi-Design] " + _inverterCharacteristics.Manufacturer;
                        // A multi-design inverter is shown with a fixed count of 1 and the spin
                        // edit is locked.
                        seInverterCount.Value = 1;
                        seInverterCount.Enabled = false;
                    }
                    else
                    {
                        lblInverterManufacturer.Text = _inverterCharacteristics.Manufacturer;
                        seInverterCount.Enabled = true;
                    }
                }
                finally
                {
                    _ignoreEvent = false;
                }
                
                
                lblInverterModel.Text = _inverterCharacteristics.Model;
                lblInverterRating.Text = _inverterCharacteristics.Rating + " Watts";
                return;
            }
            InitInverterCharacteristics();
        }

        /// <summary>
        /// Start out with a clean slate with no inverter information, no DesignPresenter information
        /// </summary>
        private void InitInverterCharacteristics()
        {
            _inverterCharacteristics = new InverterCharacteristics
                                           {Manufacturer = _defaultManufacturer, Model = _defaultModel};
            lblInverterManufacturer.Text = "<Select an Inverter>";
            lblInverterModel.Text = string.Empty;
            lblInverterRating.Text = string.Empty;
        }

        /// <summary>
        /// Maps the presenter's type onto the radios; any value other than Premium or ThinFilm
        /// selects Standard, and the flag stops the change being sent back as a notification.
        /// </summary>
        private SP_ModuleType ModuleType
        {
            set
            {
                _ignoreEvent = true;
                switch (value)
                {
                    case SP_ModuleType.Premium:
                        rbPremium.Checked = true;
                        break;
                    case SP_ModuleType.ThinFilm:
                        rbThinFilm.Checked = true;
                        break;
                    default:
                        rbStandard.Checked = true;
                        break;
                }
                _ignoreEvent = false;
            }
        }

        public DesignPresenter DesignPresenter
        {
            set { _designPresenter = value; }
        }

        /// <summary>
        /// Returns false without a presenter or when the dialog yields null; the dialog is seeded
        /// with the design's panel template.
        /// </summary>
        private bool SelectModule()
        {
            if (_designPresenter != null)
            {
                ITemperature extremeTemperatures = _designPresenter.RoofReport.ExtremeTemperatures;
                MeasurementUnits measurementUnits = _designPresenter.MeasurementUnits;
                PanelCharacteristics panelCharacteristics =
                    _designPresenter.CurrentDesign.EquipmentCollNoTarget.PanelTemplate;

                PanelCharacteristics panel =
                    EquipmentSelectManager.GetModuleFromDialog(_designPresenter.MainForm, _equipmentType, panelCharacteristics,
                                                               measurementUnits, extremeTemperatures);
                if (panel != null)
                {
                    _panelCharacteristics = panel;
                    // The presenter gets a clone, so later changes to the local object are not
                    // shared with it.
                    _designPresenter.ChangeAllPanelCharacteristics((PanelCharacteristics) panel.Clone());
                    UpdatePanelView();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the grid frequency and AC voltage last captured by RefreshFromPresenter, or 60 Hz
        /// and 240 before the first refresh.
        /// </summary>
        private bool SelectInverter()
        {
            if (_designPresenter != null)
            {
                MeasurementUnits measurementUnits = _designPresenter.RoofReport.MeasurementUnits;
                ITemperature extremeTemperatures = _designPresenter.RoofReport.ExtremeTemperatures;
                PanelCharacteristics panelCharacteristics = _designPresenter.CurrentDesign.PanelCharacteristics;
                InverterCharacteristics inverterCharacteristics =
                    _designPresenter.CurrentDesign.EquipmentCollNoTarget.InverterTemplate;

                InverterCharacteristics inverter =
                    EquipmentSelectManager.GetInverterFromDialog(_designPresenter.MainForm, _equipmentType, inverterCharacteristics, _gridFrequency, _acOutputVoltage,
                                                                 measurementUnits, extremeTemperatures,
                                                                 panelCharacteristics);
                if (inverter != null)
                {
                    _inverterCharacteristics = inverter;
                    _designPresenter.CurrentDesign.EquipmentCollNoTarget.InverterTemplate = (InverterCharacteristics) inverter.Clone();
                    UpdateInverterView();
                    // Starts the calculation here, and btnSelectInverter_Click starts it again
                    // when this returns true.
                    _designPresenter.CalculationThreadStart();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A radio switch raises this for both the box being unchecked and the one being checked;
        /// only the checked one sends a type, but both mark the report dirty.
        /// </summary>
        private void rbModuleType_CheckedChanged(object sender, EventArgs e)
        {
            if (!_ignoreEvent)
            {
                var oCheck = (CheckEdit) sender;
                if (oCheck.Checked)
                {
                    if (oCheck == rbStandard)
                    {
                        ModuleTypeNotification(SP_ModuleType.Standard);
                    }
                    else if (oCheck == rbPremium)
                    {
                        ModuleTypeNotification(SP_ModuleType.Premium);
                    }
                    else if (oCheck == rbThinFilm)
                    {
                        ModuleTypeNotification(SP_ModuleType.ThinFilm);
                    }
                }
                _designPresenter.ReportIsDirty = true;
            }
        }

        private void ModuleTypeNotification(SP_ModuleType moduleType)
        {
            if (_designPresenter != null)
            {
                _designPresenter.ModuleType = moduleType;
                _designPresenter.ReportIsDirty = true;
            }
        }

        /// <summary>
        /// Module selection leaves the recalculation to this handler, since SelectModule does not
        /// start it.
        /// </summary>
        private void btnSelectModule_Click(object sender, EventArgs e)
        {
            if (SelectModule())
            {
                _designPresenter.CalculationThreadStart();
            }
        }

        /// <summary>
        /// Snapshot the data from the presenter into the local variables. We want this
        /// so we have hold of these values when there is no DesignManipulatorCollection, or a valid
        /// design object.
        /// </summary>
        public void RefreshFromPresenter()
        {
            // Does nothing until a presenter is set.
            if (_designPresenter != null)
            {
                // The flag is not raised here, so cbUsePVOptimizer_CheckedChanged runs for a real
                // change and may clear the stored name and start a calculation; the text set next
                // then fires txtPVOptimizer_EditValueChanged, which writes that text back as the
                // name.
                cbUsePVOptimizer.Checked = _designPresenter.CurrentDesign.EquipmentCollNoTarget.UsePVOptimizer;
                txtPVOptimizer.Text = _designPresenter.CurrentDesign.EquipmentCollNoTarget.PVOptimizerName;
                _gridFrequency = _designPresenter.RoofReport.GridFrequency;
                _acOutputVoltage = _designPresenter.RoofReport.AcOutputVoltage;
                _panelCharacteristics = _designPresenter.CurrentDesign.PanelCharacteristics; 
                UpdatePanelView();
                _ignoreEvent = true;
                seModuleCount.Value = _designPresenter.CurrentDesign.EquipmentCollNoTarget.ModuleCount;
                _ignoreEvent = false;

                // AllInverters is reached through BaseEquipment; with no inverters the default
                // inverter is shown, otherwise the first one.
                var inverters = ((BaseEquipment) _designPresenter.CurrentDesign.EquipmentCollNoTarget).AllInverters;
                if (inverters.Count == 0)
                {
                    _inverterCharacteristics = InverterCharacteristics.DefaultInverter;
                }
                else
                {
                    _inverterCharacteristics = inverters[0];
                }
                UpdateInverterView();
                _ignoreEvent = true;
                // Runs after UpdateInverterView, so the design's InverterCount replaces the count
                // of 1 that a multi-design inverter would set.
                seInverterCount.Value = _designPresenter.CurrentDesign.EquipmentCollNoTarget.InverterCount;
                _ignoreEvent = false;
                // Set last so the radios match the presenter's module type after UpdatePanelView
                // may have reset them to Standard.
                ModuleType = _designPresenter.ModuleType;
            }
        }

        private void cbUsePVOptimizer_CheckedChanged(object sender, EventArgs e)
        {
            if (!_ignoreEvent)
            {
                // The name box is editable only while the optimizer is in use.
                txtPVOptimizer.Enabled = cbUsePVOptimizer.Checked;
                if (_designPresenter != null)
                {
                    if (!cbUsePVOptimizer.Checked)
                    {
                        _designPresenter.CurrentDesign.EquipmentCollNoTarget.PVOptimizerName = string.Empty;
                        // Raised so clearing the text does not re-enter
                        // txtPVOptimizer_EditValueChanged and mark the report dirty again.
                        _ignoreEvent = true;
                        txtPVOptimizer.Text = string.Empty;
                        _ignoreEvent = false;
                    }
                    _designPresenter.CalculationThreadStart();
                }
            }
        }

        private void txtPVOptimizer_EditValueChanged(object sender, EventArgs e)
        {
            if (!_ignoreEvent && _designPresenter != null)
            {
                _designPresenter.CurrentDesign.EquipmentCollNoTarget.PVOptimizerName = txtPVOptimizer.Text;
                _designPresenter.ReportIsDirty = true;
            }
        }

        private void btnSelectInverter_Click(object sender, EventArgs e)
        {
            if (SelectInverter())
            {
                _designPresenter.CalculationThreadStart();
            }
        }

        private void seModuleCount_EditValueChanged(object sender, EventArgs e)
        {
            if (!_ignoreEvent)
            {
                // The spin edit holds whole numbers (no float values, n0 mask), so the cast to int
                // drops nothing.
                _designPresenter.CurrentDesign.EquipmentCollNoTarget.ModuleCount = (int) seModuleCount.Value;
                _designPresenter.CalculationThreadStart();
            }
        }

        /// <summary>
        /// Like the module count handler, this dereferences _designPresenter, so the presenter must
        /// be set before the user edits the count.
        /// </summary>
        private void seInverterCount_EditValueChanged(object sender, EventArgs e)
        {
            if (!_ignoreEvent)
            {
                _designPresenter.CurrentDesign.EquipmentCollNoTarget.InverterCount = (int) seInverterCount.Value;
                _designPresenter.CalculationThreadStart();
            }
        }

        private void lnkAddMultiDesignInverter_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Only when the presenter reports success is the report marked dirty and the whole
            // panel re-read, which shows the "[Multi-Design]" label and locked count.
            if (_designPresenter != null && _designPresenter.InverterAddMultiDesignEvent())
            {
                _designPresenter.ReportIsDirty = true;
                RefreshFromPresenter();
            }
        }

        /// <summary>
        /// Placeholder values stored in fresh characteristics objects; they are non-empty strings.
        /// </summary>
        private const string _defaultManufacturer = "Select Manafacturer";
        private const string _defaultModel = "Select Model";
        /// <summary>
        /// True while code changes controls itself; checked by every handler except the two button
        /// handlers and the link handler.
        /// </summary>
        private bool _ignoreEvent;
        private PanelCharacteristics _panelCharacteristics;
        private InverterCharacteristics _inverterCharacteristics;
        /// <summary>
        /// Read only by SelectInverter; replaced from the roof report on each refresh.
        /// </summary>
        private GridFrequencyMask _gridFrequency = GridFrequencyMask.SixtyHertz;
        private int _acOutputVoltage = 240;
        private SP_EquipmentType _equipmentType;
        private DesignPresenter _designPresenter;
    }
}
#pragma warning restore 612,618
