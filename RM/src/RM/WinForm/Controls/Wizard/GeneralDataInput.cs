using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RM.NonPresenterForms;
using RM.NonPresenterForms.TraceWizard;
using RM.Presentation;
using BradaVik.CSITool;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Serialization;
using Icon = System.Drawing.Icon;
using TextMessages = BrinoTra.Types.Resources.TextMessages;

namespace RM.WinForm.Controls.Wizard
{
    public partial class GeneralDataInput : XtraForm, IGeneralDataView
    {
        /// <summary>
        /// Starts at 0, so the first ShowPage detaches panGeneral before attaching it again; any
        /// other non-negative start value must be a key in _pageDataMap.
        /// </summary>
        private int _currentPage;
        private readonly GeneralDataPresenter _presenter;
        private readonly Dictionary<int, WizardPageData<int>> _pageDataMap = new Dictionary<int, WizardPageData<int>>();

        /// <summary>
        /// This variable lets us set control values without selection changed
        /// events being fired.  Any time we fill a combo box we should
        /// set this flag to true so that events are not fired until the
        /// full set of data is loaded and someone deliberately alters
        /// the content.
        /// </summary>
        private bool _ignoreEvent;



        private GeneralReturnData _generalReturnData;

        private readonly SpinEdit[] _udArray;

        private static readonly string NextButtonText = $"{TextMessages.Next} >>";

        /// <summary>
        /// Starts true only until the first ShowPage; ShowButtons sets it for each page from then
        /// on.
        /// </summary>
        private bool _onLastPage = true;

        /// <summary>
        /// Tracks whether the CSI checkbox is offered; UseCsi reports true only when the box is
        /// both checked and offered, so a stale check mark is ignored once the box is hidden.
        /// </summary>
        private bool _csiVisible = true;

        public GeneralDataInput(IProvideReportData reportData)
        {
            InitializeComponent();
            Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            FormHelpers.PassF1ToForm(this, OnHelpRequested);
            FillCSIIncentiveType();
            FillCSIMountingMethod();

            // Default the customer type to Not Applicable
            cmbCustomerType.SelectedIndex = 0;

            lblJan.Text = $"{PluginEnumToString.Convert(Month.January)}";
            lblFeb.Text = $"{PluginEnumToString.Convert(Month.February)}";
            lblMar.Text = $"{PluginEnumToString.Convert(Month.March)}";
            lblApr.Text = $"{PluginEnumToString.Convert(Month.April)}";
            lblMay.Text = $"{PluginEnumToString.Convert(Month.May)}";
            lblJun.Text = $"{PluginEnumToString.Convert(Month.June)}";
            lblJul.Text = $"{PluginEnumToString.Convert(Month.July)}";
            lblAug.Text = $"{PluginEnumToString.Convert(Month.August)}";
            lblSep.Text = $"{PluginEnumToString.Convert(Month.September)}";
            lblOct.Text = $"{PluginEnumToString.Convert(Month.October)}";
            lblNov.Text = $"{PluginEnumToString.Convert(Month.November)}";
            lblDec.Text = $"{PluginEnumToString.Convert(Month.December)}";

            _udArray = new SpinEdit[12];

            _udArray[0] = udJan;
            _udArray[1] = udFeb;
            _udArray[2] = udMar;
            _udArray[3] = udApr;
            _udArray[4] = udMay;
            _udArray[5] = udJun;
            _udArray[6] = udJul;
            _udArray[7] = udAug;
            _udArray[8] = udSep;
            _udArray[9] = udOct;
            _udArray[10] = udNov;
            _udArray[11] = udDec;

            // The presenter is created before BuildPageDataMap and after _udArray is filled,
            // because presenter callbacks into the view may touch the month editors or other view
            // members.
            _presenter = new GeneralDataPresenter(this, reportData);
            // Must come after InitializeComponent, because it reads cbUseCsi and the page panels.
            BuildPageDataMap();

        }

        /// <summary>
        /// Fills the location method combo box with the specified items.
        /// </summary>
        public void RefillLocationMethodComboBox(IEnumerable<string> comboBoxEntries)
        {
            // The old selection is kept so that refilling the list does not reset the user's
            // choice; an empty combo (-1) falls back to the first entry.
            var index = cmbLocationFinder.SelectedIndex;

            cmbLocationFinder.SuspendLayout();
            cmbLocationFinder.Properties.Items.Clear();
            foreach (var entry in comboBoxEntries)
                cmbLocationFinder.Properties.Items.Add(entry);
            cmbLocationFinder.ResumeLayout();

            if (index == -1)
                index = 0;

            // Two different behaviors depending on whether or not the lat/long option is selected
            SetLocationPanel(null);

            // The saved index is not checked against the new item count, so a shorter list may not
            // keep the same selection.
            cmbLocationFinder.SelectedIndex = index;
        }



        /// <summary>
        /// Sets the text of the city and state label to the specified text.
        /// </summary>
        public string MsgCityAndState
        {
            set => lblCityAndState.Text = value;
        }

        /// <summary>
        /// Sets the text of the latitude label to the specified text.
        /// </summary>
        public string MsgLatitude
        {
            set => lblLatitude.Text = value;
        }

        /// <summary>
        /// Sets the text of the longitude label to the specified text.
        /// </summary>
        public string MsgLongitude
        {
            set => lblLongitude.Text = value;
        }

        /// <summary>
        /// Sets the text of the declination label to the specified text.
        /// </summary>
        public string MsgDeclination
        {
            set => lblDeclination.Text = value;
        }

        /// <summary>
        /// Sets the text of the weather station label to the specified text.
        /// </summary>
        public string MsgWeatherDataInformation
        {
            set => lblWeatherDataInformation.Text = value;
        }

        /// <summary>
        /// Clears error marking on the location selection box.
        /// </summary>
        public void ErrorLocationClear()
        {
            // Only the Next button is affected; nothing is shown on a control for a location
            // error.
            AllowNext = true;
        }

        /// <summary>
        /// Marks the location selection as having an error.
        /// </summary>
        public void SetErrorLocation(Control locationControl, string message)
        {
            // locationControl and message are not used here; the only effect is disabling Next.
            AllowNext = false;
        }

        /// <summary>
        /// Clears error marking on the latitude and longitude entry boxes.
        /// </summary>
        public void ErrorLatLongClear()
        {
            errorLatLong.ClearErrors();
            AllowNext = true;
        }

        /// <summary>
        /// Gets or sets the edited latitude.
        /// </summary>
        public string Latitude
        {
            get => txtSiteLat.Text;
            set
            {
                // Suppresses txtSiteLatLong_EditValueChanged so that a value pushed in by the
                // presenter does not come back as a user edit; the finally resets the flag even if
                // the setter throws.
                _ignoreEvent = true;
                try
                {
                    txtSiteLat.Text = value;
                }
                finally
                {
                    _ignoreEvent = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the edited longitude.
        /// </summary>
        public string Longitude
        {
            get => txtSiteLong.Text;
            set
            {
                _ignoreEvent = true;
                try
                {
                    txtSiteLong.Text = value;
                }
                finally
                {
                    _ignoreEvent = false;
                }
            }
        }


        /// <summary>
        /// Gets or sets the selected index in Location Finder combo box.
        /// </summary>
        public int LocationFinderIndex
        {
            get => cmbLocationFinder.SelectedIndex;
            set => cmbLocationFinder.SelectedIndex = value;
        }


        /// <summary>
        /// Gets or sets the maximum weatherStationTemperature on screen.
        /// </summary>
        /// <value>The maximum weatherStationTemperature.</value>
        public double MaxTemperature
        {
            // The spin value is a decimal; the view exposes it as a double, so the value goes
            // through a decimal-to-double conversion each way.
            get => (double)udMaxTemperature.Value;
            set
            {
                // Keeps udExtremeTemperature_ValueChanged from auto-checking the override box when
                // the presenter sets the temperature.
                _ignoreEvent = true;
                try
                {
                    udMaxTemperature.Value = (decimal)value;
                }
                finally
                {
                    _ignoreEvent = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum weatherStationTemperature on screen.
        /// </summary>
        public double MinTemperature
        {
            get => (double)udMinTemperature.Value;
            set
            {
                _ignoreEvent = true;
                try
                {
                    udMinTemperature.Value = (decimal)value;
                }
                finally
                {
                    _ignoreEvent = false;
                }
            }
        }

        /// <summary>
        /// Marks the specified data field as having an error.
        /// </summary>
        public void ErrorLatitude(string msg)
        {
            errorLatLong.SetError(txtSiteLat, msg);
            AllowNext = false;
        }

        /// <summary>
        /// Marks the specified data field as having an error.
        /// </summary>
        public void ErrorLongitude(string msg)
        {
            errorLatLong.SetError(txtSiteLong, msg);
            AllowNext = false;
        }


        /// <summary>
        /// Replace the content of the location panel with the
        /// specified panel.  If the panel is null, the
        /// latitude/longitude entry panel is shown instead.
        /// </summary>
        public void SetLocationPanel(PanelControl panel)
        {
            panLocation.Controls.Clear();
            if (panel == null)
            {
                // The lat/long panel is reused rather than recreated; Controls.Clear only detaches
                // controls, so the provider panels and panLatLong survive being swapped out.
                panLatLong.Parent = panLocation;
                panLatLong.Dock = DockStyle.Top;
                panLatLong.Visible = true;
            }
            else
            {
                panel.Parent = panLocation;
                panel.Dock = DockStyle.Top;
                panel.Visible = true;
            }
        }

        /// <summary>
        /// Sets the measurement units, which determine the temperature
        /// unit labels.
        /// </summary>
        public MeasurementUnits MeasurementUnits
        {
            set
            {
                // Any unit other than US shows Celsius.
                if (value == MeasurementUnits.Feet)
                {
                    lblMinTemperatureUnit.Text = "°F";
                    lblMaxTemperatureUnit.Text = "°F";
                }
                else
                {
                    lblMinTemperatureUnit.Text = "°C";
                    lblMaxTemperatureUnit.Text = "°C";
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the report.
        /// </summary>
        public string ReportName
        {
            get => txtReportName.Text;
            set => txtReportName.Text = value;
        }

        /// <summary>
        /// Gets or sets the notes which will appear at the bottom of the
        /// report.
        /// </summary>
        public string Notes
        {
            get => txtNotes.Text;
            set => txtNotes.Text = value;
        }



        /// <summary>
        /// Gets or sets the cost of electricity in unit per kilowatt hour.
        /// </summary>
        /// <value>The electric cost as a decimal value.</value>
        public decimal ElectricCost
        {
            get => udElectricCost.Value;
            set => udElectricCost.Value = value;
        }

        /// <summary>
        /// Sets the unit label next to the electric cost.
        /// </summary>
        public string CostUnitLabel
        {
            set => lblElectricCostUnit.Text = value;
        }


        /// <summary>
        /// Usage is always returned as a new 12-entry array in the January to December order of
        /// _udArray.
        /// </summary>
        public CustomerInfo CustomerInfo
        {
            get
            {
                var customer = new CustomerInfo
                {
                    Name = txtCustomerName.Text,
                    AddressLine1 = txtCustomerAddressLine1.Text,
                    AddressLine2 = txtCustomerAddressLine2.Text,
                    AddressLine3 = txtCustomerAddressLine3.Text
                };

                double[] usage = new double[12];

                for (var i = 0; i < usage.Length; i++)
                {
                    usage[i] = (double)_udArray[i].Value;
                }

                customer.HistoricalUsage = usage;
                return customer;
            }
            set
            {
                // A null customer clears every field and sets all months to zero rather than
                // leaving the last customer's data.
                if (value == null)
                {
                    txtCustomerName.Text = string.Empty;
                    txtCustomerAddressLine1.Text = string.Empty;
                    txtCustomerAddressLine2.Text = string.Empty;
                    txtCustomerAddressLine3.Text = string.Empty;

                    for (int i = 0; i < _udArray.Length; i++)
                    {
                        _udArray[i].Value = 0;
                    }
                }
                else
                {
                    txtCustomerName.Text = value.Name;
                    txtCustomerAddressLine1.Text = value.AddressLine1;
                    txtCustomerAddressLine2.Text = value.AddressLine2;
                    txtCustomerAddressLine3.Text = value.AddressLine3;

                    // Usage arrays of any length other than 12 are ignored and every month is set
                    // to zero, so a partial array never shifts months.
                    if (value.HistoricalUsage != null && value.HistoricalUsage.Length == 12)
                    {
                        for (int i = 0; i < _udArray.Length; i++)
                        {
                            // The cast from double to decimal throws OverflowException for values
                            // outside the decimal range.
                            _udArray[i].Value = (decimal)value.HistoricalUsage[i];
                        }
                    }
                    else
                    {
                        for (var i = 0; i < _udArray.Length; i++)
                        {
                            _udArray[i].Value = 0;
                        }
                    }
                }
            }
        }

        public GridFrequencyMask GridFrequency
        {
            get
            {
                // If neither radio is checked the value reads as 50 Hz.
                if (rb60Hertz.Checked)
                    return GridFrequencyMask.SixtyHertz;
                return GridFrequencyMask.FiftyHertz;
            }
            set
            {
                // Any value other than Hertz50 selects 60 Hz.
                if (value == GridFrequencyMask.FiftyHertz)
                    rb50Hertz.Checked = true;
                else
                    rb60Hertz.Checked = true;
            }
        }


        public int UtilityVoltage
        {
            // The cast drops any fraction; the designer sets IsFloatValue to false and MinValue to
            // 1 for this editor.
            get => (int)udUtilityVoltage.Value;
            set => udUtilityVoltage.Value = value;
        }

  
        /// <summary>
        /// Validate Location Page is a public method, with the purpose of streamlining unit-testing.
        /// 1, Collecting test data for a single method is more convenient then collecting data from the whole screen
        /// 2, Data are validated individually, so there is minimum impact among all data collection and validation processes.
        /// </summary>
        /// <returns></returns>
        public bool ValidateLocationPage()
        {
            return _presenter.ValidateLocation();
        }

        public GeneralReturnData GeneralReturnData => _generalReturnData;

        private void SunTraceWizardMainForm_Load(object sender, EventArgs e)
        {
            ShowPage(0, PageDirection.Next);
        }

        /// <summary>
        /// Collects data and hands it off to the main plugin engine.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            // _onLastPage is set only by ShowButtons for the Ok button, so this branch runs only
            // on the final page.
            if (_onLastPage)
            {
                // When the Next button is shown as an OK button we are on the last page
                // and we want to acquire our data from the presenter and end the view.

                _generalReturnData = _presenter.GeneralReturnData;
                DialogResult = DialogResult.OK;
            }
            else
            {
                // When the Next button is shown as "NEXT >>" we are not on the last page.

                if (!ValidateLocationPage())
                {
                    // The current data on the Location page is not valid
                    XtraMessageBox.Show(
                        "This form has errors.  Please correct the errors before continuing.",
                        "Location Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The map is keyed by page position, so this relies on the Next button being
                // disabled on the last page; there NextPage is -1 and ShowPage does nothing with
                // it.
                ShowPage(_pageDataMap[_currentPage].NextPage, PageDirection.Next);
            }

        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            // Leaving the last page goes back to the Next caption; ShowButtons then sets the
            // caption for the target page anyway.
            if (btnNext.Text != NextButtonText)
            {
                btnNext.Text = NextButtonText;
            }

            ShowPage(_pageDataMap[_currentPage].PreviousPage, PageDirection.Previous);
        }

        private void ShowPage(int pageToShow, PageDirection pageDirection)
        {
            // A target of -1 means there is no page in that direction, so the call does nothing
            // and the current page stays shown.
            if (pageToShow != -1)
            {
                // The validator must point to a page that exists.
                // First we remove the current page from the sentry panel.

                if (_currentPage != -1)
                {
                    // Detaching by setting Parent to null keeps the panel alive for reuse, so each
                    // page keeps its control values when the user moves back and forth.
                    _pageDataMap[_currentPage].Panel.Parent = null;
                }

                // Then we show the page that was requested, if any.

                _currentPage = pageToShow;
                var pageData = _pageDataMap[_currentPage];

                pageData.Panel.Parent = panMain;
                ShowButtons(pageData.Buttons);

                // Runs after ShowButtons so a page handler, such as the CSI one, gets the final
                // say on whether Next is enabled.
                pageData.OnPageShow?.Invoke(pageDirection);
            }
        }

        private void ShowButtons(params WizardButton[] buttonsToShow)
        {

            // _onLastPage is reset for every page and set again only by the Ok case, so
            // btnNext_Click finishes the dialog only on the page built with lastButtons.
            _onLastPage = false;
            btnNext.Enabled = false;
            btnPrevious.Enabled = false;
            btnCancel.Enabled = false;

            foreach (var button in buttonsToShow)
            {
                switch (button)
                {
                    case WizardButton.Previous:
                        btnPrevious.Enabled = true;
                        break;
                    case WizardButton.Next:
                        btnNext.Text = NextButtonText;
                        btnNext.Enabled = true;
                        break;
                    case WizardButton.Ok:
                        btnNext.Text = TextMessages.Finished;
                        btnNext.Enabled = true;
                        _onLastPage = true;
                        break;
                    case WizardButton.Cancel:
                        btnCancel.Enabled = true;
                        break;
                }
            }

            // Next ends up enabled whatever buttons were asked for, so a page that omits Next or
            // Ok still gets a clickable Next button; the page's OnPageShow delegate runs after
            // this and may disable it again.
            btnNext.Enabled = true;
        }

        private void BuildPageDataMap()
        {
            // Build a list of the pages we want the user to see:

            // Session 0: General Data
            // Session 1: CSI Data (optional)
            // Session 2: Customer Data

            var pages = new List<PanelControl>();

            pages.Add(panGeneral);

            // With CSI off there are two pages and the customer page comes straight after the
            // general page; with it on, CSI becomes the middle page at index 1 and customer moves
            // to index 2.
            if (UseCsi)
            {
                pages.Add(panCSI);

                FiltersVisible = false;
            }
            else
            {
                FiltersVisible = true;
            }

            pages.Add(panCustomer);

            WizardButton[] firstButtons = { WizardButton.Next, WizardButton.Cancel };
            WizardButton[] middleButtons = { WizardButton.Previous, WizardButton.Next, WizardButton.Cancel };
            WizardButton[] lastButtons = { WizardButton.Previous, WizardButton.Ok, WizardButton.Cancel };

            // The map is rebuilt from scratch each time CSI is toggled, so page indexes can shift
            // under _currentPage; a rebuild while the CSI page is showing leaves _currentPage
            // pointing at whatever page now holds that index.
            _pageDataMap.Clear();

            for (var i = 0; i < pages.Count; ++i)
            {
                WizardButton[] buttons;
                int prev, next;

                WizardPageData<int>.PageShowDelegate pageShowDelegate = null;

                if (i == 0)
                {
                    // First page
                    prev = -1;
                    next = i + 1;
                    buttons = firstButtons;
                }
                else if (i == pages.Count - 1)
                {
                    // Last page
                    prev = i - 1;
                    next = -1;
                    buttons = lastButtons;
                }
                else
                {
                    // Middle page
                    prev = i - 1;
                    next = i + 1;
                    buttons = middleButtons;
                }

                // Only the CSI page has an OnPageShow handler, because its contents depend on
                // whether the current location is a CSI location.
                if (pages[i].Equals(panCSI))
                {
                    pageShowDelegate = OnPageShowCSI;
                }

                _pageDataMap.Add(i, new WizardPageData<int>(i, prev, next, pages[i], pageShowDelegate, buttons));
            }
        }

        private void cmbLocationFinder_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ignoreEvent)
                return;

            // Changing the location method hides the CSI option and rebuilds the page map,
            // removing the CSI page until the presenter makes it visible again.
            UseCsiVisible = false;

            var index = cmbLocationFinder.SelectedIndex;
            // The null check covers events fired while the constructor runs, before _presenter is
            // assigned.
            _presenter?.LocationIndexChanged(index);
        }

        public bool AllowNext
        {
            set => btnNext.Enabled = value;
        }

        public DateTime ReportDate
        {
            get => dateEdit1.DateTime;
            set => dateEdit1.DateTime = value;
        }

        public bool UseCsi
        {
            // The getter is also the filter BuildPageDataMap uses to decide whether the CSI page
            // is included.
            get => cbUseCsi.Checked && _csiVisible;
            set
            {
                if (value)
                {
                    cbUseCsi.Visible = true;
                    _csiVisible = true;
                    // The flag stops cbUseCsi_CheckedChanged from rebuilding the map; the explicit
                    // call that follows does the rebuild once.
                    _ignoreEvent = true;
                    cbUseCsi.Checked = true;
                    _ignoreEvent = false;
                    BuildPageDataMap();
                }
                else
                {
                    // Turning CSI off only unchecks the box and shows the filters; the page map is
                    // not rebuilt, so a CSI page already in the map stays until the next rebuild.
                    _ignoreEvent = true;
                    cbUseCsi.Checked = false;
                    _ignoreEvent = false;
                    FiltersVisible = true;
                }
            }
        }

        protected bool FiltersVisible
        {
            set
            {
                labelControl1.Visible = value;
                udUtilityVoltage.Visible = value;
                labelControl4.Visible = value;
                labelControl6.Visible = value;
                rb60Hertz.Visible = value;
                rb50Hertz.Visible = value;
            }
        }

        public bool UseCsiVisible
        {
            set
            {
                cbUseCsi.Visible = value;
                _csiVisible = value;
                // Showing or hiding the checkbox changes UseCsi, so the page list is rebuilt to
                // match.
                BuildPageDataMap();
            }
        }

        private void txtSiteLatLong_EditValueChanged(object sender, EventArgs e)
        {
            if (_ignoreEvent == true)
                return;

            _presenter.LatitudeLongitudeChanged();
        }

        private void cbUseCsi_CheckedChanged(object sender, EventArgs e)
        {
            if (_ignoreEvent == true)
                return;

            BuildPageDataMap();
        }

        private void FillCSIMountingMethod()
        {
            cmbMountingMethod.SuspendLayout();
            cmbMountingMethod.Properties.Items.Clear();

            foreach (string mountingMethodOption in CSIMountingMethodStrings.Options)
            {
                cmbMountingMethod.Properties.Items.Add(mountingMethodOption);
            }

            cmbMountingMethod.SelectedIndex = 0;
            cmbMountingMethod.ResumeLayout();
        }

        private void FillCSIIncentiveType()
        {
            cmbIncentiveType.SuspendLayout();
            cmbIncentiveType.Properties.Items.Clear();

            cmbIncentiveType.Properties.Items.Add(CSIIncentiveType.EPBB);
            cmbIncentiveType.Properties.Items.Add(CSIIncentiveType.PBI);

            cmbIncentiveType.SelectedIndex = 0;
            cmbIncentiveType.ResumeLayout();
        }

        public CSICustomerType CSICustomerType
        {
            // The enum value is taken as the combo index, so the designer item order (Not
            // Applicable first) must match CSICustomerType.
            get => (CSICustomerType) cmbCustomerType.SelectedIndex;
            set => cmbCustomerType.SelectedIndex = (int)value;
        }

        public CSIUtilityType CSIUtilityType
        {
            get
            {
                // Items are CSIUtilityType values, so an item in the list can be cast back
                // directly.
                var selectedItem = cmbUtilityType.SelectedItem;

                if (selectedItem != null)
                {
                    return (CSIUtilityType)selectedItem;
                }

                // If no item is selected then we select the "Not Applicable" option
                return CSIUtilityType.Undefined;
            }
            set => SelectCsiUtilityComboBoxItem(value);
        }

        public void InitCSIUtilityTypes(List<CSIUtilityType> utilityTypes)
        {
            cmbUtilityType.SuspendLayout();
            cmbUtilityType.Properties.Items.Clear();

            foreach (CSIUtilityType utilityType in utilityTypes)
            {
                cmbUtilityType.Properties.Items.Add(utilityType);
            }

            cmbUtilityType.ResumeLayout();
        }

        /// <summary>
        /// Selects the desired CSI utility combo box item, or if that item is not present adds it and selects it
        /// </summary>
        /// <param name="selectedCsiUtilityType"></param>
        private void SelectCsiUtilityComboBoxItem(CSIUtilityType selectedCsiUtilityType)
        {
            cmbUtilityType.SuspendLayout();

            // Utility types are matched by IndexOf; adding a type that is missing means the stored
            // value is always shown, even when the presenter's list does not contain it.
            int selectedIndex = cmbUtilityType.Properties.Items.IndexOf(selectedCsiUtilityType);

            // Add the item if it is not present
            if (selectedIndex < 0)
            {
                cmbUtilityType.Properties.Items.Add(selectedCsiUtilityType);
                selectedIndex = cmbUtilityType.Properties.Items.IndexOf(selectedCsiUtilityType);
            }

            // Select the utility type
            cmbUtilityType.SelectedIndex = selectedIndex;
            cmbUtilityType.ResumeLayout();
        }

        public CSIIncentiveType CSIIncentiveType
        {
            // Items were added in the order ExistingSystem, NewSystem, so the index maps to the
            // enum only if the enum uses that order starting at 0.
            get => (CSIIncentiveType) cmbIncentiveType.SelectedIndex;
            set => cmbIncentiveType.SelectedIndex = (int)value;
        }

        public CSIMountingMethod MountingMethod
        {
            // The index is cast straight to the enum, so CSIMountingMethodStrings.Options must
            // follow the CSIMountingMethod order.
            get => (CSIMountingMethod)cmbMountingMethod.SelectedIndex;
            set => cmbMountingMethod.SelectedIndex = (int)value;
        }

        public bool ExtremeTemperatureOverride
        {
            get => cbOverrideTemperature.Checked;
            set
            {
                _ignoreEvent = true;
                try
                {
                    cbOverrideTemperature.Checked = value;
                }
                finally
                {
                    _ignoreEvent = false;
                }
            }
        }

        public WeatherDataSource WeatherDataSource { get; set; }

        public DailyWeatherData UserProvidedDailyWeatherData { get; set; }

        public string UserProvidedDataDescription { get; set; }

        public WeatherStation GetUserSelectedWeatherStation(CodedLocation location, WeatherStation selectedStation)
        {
            // The cast throws InvalidCastException if the location is not an ExactLocation.
            return UserWBANSelection.OpenWeatherStationSelectionDialog((ExactLocation)location, selectedStation);
        }

        private void OnPageShowCSI(PageDirection pageDirection)
        {
            // This is not a pretty way to enable and disable the next button...
            btnNext.Enabled = true;

            if (_presenter.IsCSILocation)
            {
                _presenter.UpdateCSIUtilityComboBox();

                panCSINotAvailable.Visible = false;
                grpCSIData.Visible = true;

                // Place the visible panel within the sentry panel.
                panCSINotAvailable.Parent = null;
                grpCSIData.Parent = panCSI;
                grpCSIData.Dock = DockStyle.Top;

                var validCSISettings = ValidateCSISettings();
                btnNext.Enabled = validCSISettings;
            }
            else
            {
                grpCSIData.Visible = false;
                panCSINotAvailable.Visible = true;

                // Place the visible panel within the sentry panel.
                grpCSIData.Parent = null;
                panCSINotAvailable.Parent = panCSI;
                panCSINotAvailable.Dock = DockStyle.Top;
            }
        }

        private bool ValidateCSISettings()
        {
            bool valid = true;

            // Index 0 is treated as no selection, so the first utility entry (and Not Applicable
            // for customer type) never counts as a valid choice.
            if (cmbUtilityType.SelectedIndex <= 0)
            {
                errorProvider1.SetError(cmbUtilityType, $"A utility must be selected");
                valid = false;
            }
            else
            {
                // ClearErrors clears all errors on this provider, which is why each combo has its
                // own provider.
                errorProvider1.ClearErrors();
            }

            if (cmbCustomerType.SelectedIndex <= 0)
            {
                errorProvider2.SetError(cmbCustomerType, $"A customer type must be selected");
                valid = false;
            }
            else
            {
                errorProvider2.ClearErrors();
            }            

            return valid;
        }

        private void cmbCSIDropdown_SelectedIndexChanged(object sender, EventArgs e)
        {
            var validCSISettings = ValidateCSISettings();
            // This handler is wired to all four CSI combos, so a change to any of them re-checks
            // the utility and customer type.
            btnNext.Enabled = validCSISettings;
        }

        private void GeneralDataInput_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            FormHelpers.OpenHelpFilePage("Location_Wizard");
        }

        private void cbOverrideTemperature_CheckedChanged(object sender, EventArgs e)
        {
            if (_ignoreEvent)
                return;

            _presenter?.OverrideTemperature(cbOverrideTemperature.Checked);
        }

        private void udExtremeTemperature_ValueChanged(object sender, EventArgs e)
        {
            if (_ignoreEvent)
                return;

            // Any attempt by the user to override the extreme temperatures
            // should check the "override" box.
            if (!cbOverrideTemperature.Checked)
                cbOverrideTemperature.CheckState = CheckState.Checked;
        }

        private void txtSiteLatLongFocusEnter(object sender, EventArgs e)
        {
            ErrorLatLongClear();
        }

        private void lnkChangeWeatherStation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (_ignoreEvent)
                return;

            Cursor = Cursors.WaitCursor;
            try
            {
                if (_presenter.OpenWeatherStationSelectionWindow())
                {
                    lblWeatherDataInformation.Text = string.Empty;

                    // Clear out any alternate weather data
                    WeatherDataSource = WeatherDataSource.EnergyPlusWeatherStation;
                    _presenter.WeatherDataSourceChanged();
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void lnkUseAlternateWeatherData_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (_ignoreEvent)
                return;

            Cursor = Cursors.WaitCursor;
            try
            {
                using (var dailyWeatherInput = new DailyWeatherInput())
                {
                    dailyWeatherInput.SiteLocation = (ExactLocation)_presenter.CodedLocation;
                    if (WeatherDataSource == WeatherDataSource.UserProvided)
                    {
                        // Initialize the form with the data we already have
                        dailyWeatherInput.WeatherDataSource = WeatherDataSource;
                        dailyWeatherInput.DailyWeatherData = UserProvidedDailyWeatherData;
                        dailyWeatherInput.DataSetName = UserProvidedDataDescription;
                    }
                    else
                    {
                        // Initialize the form with NASA defaults based on location
                        dailyWeatherInput.InitializeWithNasa(((ExactLocation)_presenter.CodedLocation).Latitude, ((ExactLocation)_presenter.CodedLocation).Longitude);
                    }

                    var dialogResult = dailyWeatherInput.ShowDialog();

                    // Save any changes
                    if (dialogResult == DialogResult.OK)
                    {
                        var weatherDataSource = dailyWeatherInput.WeatherDataSource;

                        if (weatherDataSource == WeatherDataSource.UserProvided)
                        {
                            WeatherDataSource = weatherDataSource;
                            UserProvidedDailyWeatherData = dailyWeatherInput.DailyWeatherData;
                            UserProvidedDataDescription = dailyWeatherInput.DataSetName;
                        }
                        else
                        {
                            WeatherDataSource = weatherDataSource;
                            // The description is kept when the source stops being User; only the
                            // data itself is dropped.
                            UserProvidedDailyWeatherData = null;
                        }

                        _presenter.WeatherDataSourceChanged();
                    }
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }


        private void SpinEditHistoricalUsageValueChanged(Object sender, EventArgs e)
        {
            if (_ignoreEvent)
                return;

            // Setting the value to zero raises this handler again; the flag stops that inner call
            // from doing anything.
            _ignoreEvent = true;
            try
            {
                SpinEdit spinEdit = sender as SpinEdit;

                // Don't allow negative historical usage values
                if (spinEdit.Value < 0)
                {
                    spinEdit.Value = 0;
                }
            }
            finally
            {
                _ignoreEvent = false;
            }
        }


    }
}
