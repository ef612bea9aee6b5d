namespace RM.WinForm.Controls.Wizard
{
    partial class GeneralDataInput
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralDataInput));
            this.panMainBottom = new DevExpress.XtraEditors.PanelControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnNext = new DevExpress.XtraEditors.SimpleButton();
            this.btnPrevious = new DevExpress.XtraEditors.SimpleButton();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.panGeneral = new DevExpress.XtraEditors.PanelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.udUtilityVoltage = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.dateEdit1 = new DevExpress.XtraEditors.DateEdit();
            this.panLatLong = new System.Windows.Forms.Panel();
            this.txtSiteLong = new DevExpress.XtraEditors.TextEdit();
            this.label17 = new DevExpress.XtraEditors.LabelControl();
            this.label16 = new DevExpress.XtraEditors.LabelControl();
            this.txtSiteLat = new DevExpress.XtraEditors.TextEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.rb50Hertz = new DevExpress.XtraEditors.CheckEdit();
            this.rb60Hertz = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.label4 = new DevExpress.XtraEditors.LabelControl();
            this.lblElectricCostUnit = new DevExpress.XtraEditors.LabelControl();
            this.udElectricCost = new DevExpress.XtraEditors.SpinEdit();
            this.groupBox1 = new DevExpress.XtraEditors.GroupControl();
            this.cbOverrideTemperature = new DevExpress.XtraEditors.CheckEdit();
            this.lblMaxTemperatureUnit = new DevExpress.XtraEditors.LabelControl();
            this.lblMinTemperatureUnit = new DevExpress.XtraEditors.LabelControl();
            this.label3 = new DevExpress.XtraEditors.LabelControl();
            this.label2 = new DevExpress.XtraEditors.LabelControl();
            this.udMaxTemperature = new DevExpress.XtraEditors.SpinEdit();
            this.udMinTemperature = new DevExpress.XtraEditors.SpinEdit();
            this.groupBox4 = new DevExpress.XtraEditors.GroupControl();
            this.lnkUseAlternateWeatherData = new System.Windows.Forms.LinkLabel();
            this.lnkChangeWeatherStation = new System.Windows.Forms.LinkLabel();
            this.lblWeatherDataInformation = new DevExpress.XtraEditors.LabelControl();
            this.groupBox3 = new DevExpress.XtraEditors.GroupControl();
            this.lblLocation = new DevExpress.XtraEditors.LabelControl();
            this.label5 = new DevExpress.XtraEditors.LabelControl();
            this.label6 = new DevExpress.XtraEditors.LabelControl();
            this.lblDeclination = new DevExpress.XtraEditors.LabelControl();
            this.label7 = new DevExpress.XtraEditors.LabelControl();
            this.lblLongitude = new DevExpress.XtraEditors.LabelControl();
            this.lblCityAndState = new DevExpress.XtraEditors.LabelControl();
            this.lblLatitude = new DevExpress.XtraEditors.LabelControl();
            this.groupBox2 = new DevExpress.XtraEditors.GroupControl();
            this.cbUseCsi = new DevExpress.XtraEditors.CheckEdit();
            this.cmbLocationFinder = new DevExpress.XtraEditors.ComboBoxEdit();
            this.panLocation = new DevExpress.XtraEditors.PanelControl();
            this.txtNotes = new DevExpress.XtraEditors.MemoEdit();
            this.txtReportName = new DevExpress.XtraEditors.TextEdit();
            this.label20 = new DevExpress.XtraEditors.LabelControl();
            this.label1 = new DevExpress.XtraEditors.LabelControl();
            this.tabCustomer = new System.Windows.Forms.TabPage();
            this.panCustomer = new DevExpress.XtraEditors.PanelControl();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.txtCustomerAddressLine3 = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.txtCustomerAddressLine2 = new DevExpress.XtraEditors.TextEdit();
            this.txtCustomerName = new DevExpress.XtraEditors.TextEdit();
            this.txtCustomerAddressLine1 = new DevExpress.XtraEditors.TextEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.udJan = new DevExpress.XtraEditors.SpinEdit();
            this.lblJan = new DevExpress.XtraEditors.LabelControl();
            this.udOct = new DevExpress.XtraEditors.SpinEdit();
            this.lblFeb = new DevExpress.XtraEditors.LabelControl();
            this.udAug = new DevExpress.XtraEditors.SpinEdit();
            this.lblMar = new DevExpress.XtraEditors.LabelControl();
            this.udJul = new DevExpress.XtraEditors.SpinEdit();
            this.lblApr = new DevExpress.XtraEditors.LabelControl();
            this.udDec = new DevExpress.XtraEditors.SpinEdit();
            this.lblMay = new DevExpress.XtraEditors.LabelControl();
            this.udNov = new DevExpress.XtraEditors.SpinEdit();
            this.lblJun = new DevExpress.XtraEditors.LabelControl();
            this.udSep = new DevExpress.XtraEditors.SpinEdit();
            this.lblJul = new DevExpress.XtraEditors.LabelControl();
            this.udJun = new DevExpress.XtraEditors.SpinEdit();
            this.lblAug = new DevExpress.XtraEditors.LabelControl();
            this.udMay = new DevExpress.XtraEditors.SpinEdit();
            this.lblSep = new DevExpress.XtraEditors.LabelControl();
            this.udApr = new DevExpress.XtraEditors.SpinEdit();
            this.lblOct = new DevExpress.XtraEditors.LabelControl();
            this.udMar = new DevExpress.XtraEditors.SpinEdit();
            this.lblNov = new DevExpress.XtraEditors.LabelControl();
            this.udFeb = new DevExpress.XtraEditors.SpinEdit();
            this.lblDec = new DevExpress.XtraEditors.LabelControl();
            this.tabCSI = new System.Windows.Forms.TabPage();
            this.panCSI = new DevExpress.XtraEditors.PanelControl();
            this.grpCSIData = new DevExpress.XtraEditors.GroupControl();
            this.cmbMountingMethod = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cmbIncentiveType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label32 = new DevExpress.XtraEditors.LabelControl();
            this.label8 = new DevExpress.XtraEditors.LabelControl();
            this.label33 = new DevExpress.XtraEditors.LabelControl();
            this.label9 = new DevExpress.XtraEditors.LabelControl();
            this.cmbUtilityType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label10 = new DevExpress.XtraEditors.LabelControl();
            this.cmbCustomerType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.panCSINotAvailable = new DevExpress.XtraEditors.PanelControl();
            this.label19 = new DevExpress.XtraEditors.LabelControl();
            this.lblNotCSICapable = new DevExpress.XtraEditors.LabelControl();
            this.panMain = new DevExpress.XtraEditors.PanelControl();
            this.errorLatLong = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.errorProvider1 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.errorProvider2 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.errorLocation = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.panMainBottom)).BeginInit();
            this.panMainBottom.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panGeneral)).BeginInit();
            this.panGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udUtilityVoltage.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEdit1.Properties.VistaTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEdit1.Properties)).BeginInit();
            this.panLatLong.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtSiteLong.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSiteLat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rb50Hertz.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rb60Hertz.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udElectricCost.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbOverrideTemperature.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udMaxTemperature.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udMinTemperature.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox4)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox3)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox2)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbUseCsi.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbLocationFinder.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panLocation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNotes.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtReportName.Properties)).BeginInit();
            this.tabCustomer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panCustomer)).BeginInit();
            this.panCustomer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCustomerAddressLine3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCustomerAddressLine2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCustomerName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCustomerAddressLine1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udJan.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udOct.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udAug.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udJul.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udDec.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udNov.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udSep.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udJun.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udMay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udApr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udMar.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udFeb.Properties)).BeginInit();
            this.tabCSI.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panCSI)).BeginInit();
            this.panCSI.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpCSIData)).BeginInit();
            this.grpCSIData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbMountingMethod.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbIncentiveType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbUtilityType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbCustomerType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panCSINotAvailable)).BeginInit();
            this.panCSINotAvailable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panMain)).BeginInit();
            this.panMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorLatLong)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorLocation)).BeginInit();
            this.SuspendLayout();
            // 
            // panMainBottom
            // 
            this.panMainBottom.Controls.Add(this.btnCancel);
            this.panMainBottom.Controls.Add(this.btnNext);
            this.panMainBottom.Controls.Add(this.btnPrevious);
            this.panMainBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panMainBottom.Location = new System.Drawing.Point(0, 630);
            this.panMainBottom.Name = "panMainBottom";
            this.panMainBottom.Size = new System.Drawing.Size(763, 67);
            this.panMainBottom.TabIndex = 3;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(634, 15);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(101, 35);
            this.btnCancel.TabIndex = 34;
            this.btnCancel.Text = "Cancel";
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.Location = new System.Drawing.Point(527, 15);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(101, 35);
            this.btnNext.TabIndex = 0;
            this.btnNext.Text = "Next >>";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnPrevious
            // 
            this.btnPrevious.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrevious.Location = new System.Drawing.Point(420, 15);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Size = new System.Drawing.Size(101, 35);
            this.btnPrevious.TabIndex = 32;
            this.btnPrevious.Text = "<< Previous";
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabGeneral);
            this.tabControl.Controls.Add(this.tabCustomer);
            this.tabControl.Controls.Add(this.tabCSI);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(2, 2);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(759, 626);
            this.tabControl.TabIndex = 1;
            this.tabControl.Visible = false;
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.panGeneral);
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabGeneral.Size = new System.Drawing.Size(751, 600);
            this.tabGeneral.TabIndex = 6;
            this.tabGeneral.Text = "tabGeneral";
            this.tabGeneral.UseVisualStyleBackColor = true;
            // 
            // panGeneral
            // 
            this.panGeneral.Controls.Add(this.labelControl6);
            this.panGeneral.Controls.Add(this.udUtilityVoltage);
            this.panGeneral.Controls.Add(this.labelControl5);
            this.panGeneral.Controls.Add(this.dateEdit1);
            this.panGeneral.Controls.Add(this.panLatLong);
            this.panGeneral.Controls.Add(this.labelControl4);
            this.panGeneral.Controls.Add(this.rb50Hertz);
            this.panGeneral.Controls.Add(this.rb60Hertz);
            this.panGeneral.Controls.Add(this.labelControl1);
            this.panGeneral.Controls.Add(this.label4);
            this.panGeneral.Controls.Add(this.lblElectricCostUnit);
            this.panGeneral.Controls.Add(this.udElectricCost);
            this.panGeneral.Controls.Add(this.groupBox1);
            this.panGeneral.Controls.Add(this.groupBox4);
            this.panGeneral.Controls.Add(this.groupBox3);
            this.panGeneral.Controls.Add(this.groupBox2);
            this.panGeneral.Controls.Add(this.txtNotes);
            this.panGeneral.Controls.Add(this.txtReportName);
            this.panGeneral.Controls.Add(this.label20);
            this.panGeneral.Controls.Add(this.label1);
            this.panGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panGeneral.Location = new System.Drawing.Point(3, 3);
            this.panGeneral.Name = "panGeneral";
            this.panGeneral.Size = new System.Drawing.Size(745, 594);
            this.panGeneral.TabIndex = 0;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(399, 526);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(20, 13);
            this.labelControl6.TabIndex = 72;
            this.labelControl6.Text = "VAC";
            // 
            // udUtilityVoltage
            // 
            this.udUtilityVoltage.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udUtilityVoltage.Location = new System.Drawing.Point(316, 523);
            this.udUtilityVoltage.Name = "udUtilityVoltage";
            this.udUtilityVoltage.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.udUtilityVoltage.Properties.DisplayFormat.FormatString = "n0";
            this.udUtilityVoltage.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.udUtilityVoltage.Properties.EditFormat.FormatString = "n0";
            this.udUtilityVoltage.Properties.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.udUtilityVoltage.Properties.IsFloatValue = false;
            this.udUtilityVoltage.Properties.Mask.EditMask = "N00";
            this.udUtilityVoltage.Properties.MaxValue = new decimal(new int[] {
            9999999,
            0,
            0,
            0});
            this.udUtilityVoltage.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udUtilityVoltage.Size = new System.Drawing.Size(77, 20);
            this.udUtilityVoltage.TabIndex = 4;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(49, 64);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(59, 13);
            this.labelControl5.TabIndex = 70;
            this.labelControl5.Text = "Report Date";
            // 
            // dateEdit1
            // 
            this.dateEdit1.EditValue = null;
            this.dateEdit1.Location = new System.Drawing.Point(153, 61);
            this.dateEdit1.Name = "dateEdit1";
            this.dateEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEdit1.Properties.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.dateEdit1.Size = new System.Drawing.Size(159, 20);
            this.dateEdit1.TabIndex = 1;
            // 
            // panLatLong
            // 
            this.panLatLong.Controls.Add(this.txtSiteLong);
            this.panLatLong.Controls.Add(this.label17);
            this.panLatLong.Controls.Add(this.label16);
            this.panLatLong.Controls.Add(this.txtSiteLat);
            this.panLatLong.Location = new System.Drawing.Point(581, 469);
            this.panLatLong.Name = "panLatLong";
            this.panLatLong.Size = new System.Drawing.Size(200, 110);
            this.panLatLong.TabIndex = 59;
            this.panLatLong.Visible = false;
            // 
            // txtSiteLong
            // 
            this.txtSiteLong.Location = new System.Drawing.Point(14, 83);
            this.txtSiteLong.Name = "txtSiteLong";
            this.txtSiteLong.Size = new System.Drawing.Size(159, 20);
            this.txtSiteLong.TabIndex = 1;
            this.txtSiteLong.EditValueChanged += new System.EventHandler(this.txtSiteLatLong_EditValueChanged);
            this.txtSiteLong.Enter += new System.EventHandler(this.txtSiteLatLongFocusEnter);
            // 
            // label17
            // 
            this.label17.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label17.Location = new System.Drawing.Point(11, 62);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(157, 13);
            this.label17.TabIndex = 2;
            this.label17.Text = "Site Longitude (west is negative)";
            // 
            // label16
            // 
            this.label16.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label16.Location = new System.Drawing.Point(11, 7);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(153, 13);
            this.label16.TabIndex = 0;
            this.label16.Text = "Site Latitude (south is negative)";
            // 
            // txtSiteLat
            // 
            this.txtSiteLat.Location = new System.Drawing.Point(13, 28);
            this.txtSiteLat.Name = "txtSiteLat";
            this.txtSiteLat.Size = new System.Drawing.Size(159, 20);
            this.txtSiteLat.TabIndex = 0;
            this.txtSiteLat.EditValueChanged += new System.EventHandler(this.txtSiteLatLong_EditValueChanged);
            this.txtSiteLat.Enter += new System.EventHandler(this.txtSiteLatLongFocusEnter);
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(485, 442);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(73, 13);
            this.labelControl4.TabIndex = 68;
            this.labelControl4.Text = "Grid Frequency";
            // 
            // rb50Hertz
            // 
            this.rb50Hertz.Location = new System.Drawing.Point(483, 489);
            this.rb50Hertz.Name = "rb50Hertz";
            this.rb50Hertz.Properties.Caption = "50 Hertz";
            this.rb50Hertz.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.rb50Hertz.Properties.RadioGroupIndex = 2;
            this.rb50Hertz.Size = new System.Drawing.Size(75, 19);
            this.rb50Hertz.TabIndex = 67;
            this.rb50Hertz.TabStop = false;
            // 
            // rb60Hertz
            // 
            this.rb60Hertz.Location = new System.Drawing.Point(483, 464);
            this.rb60Hertz.Name = "rb60Hertz";
            this.rb60Hertz.Properties.Caption = "60 Hertz";
            this.rb60Hertz.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.rb60Hertz.Properties.RadioGroupIndex = 2;
            this.rb60Hertz.Size = new System.Drawing.Size(75, 19);
            this.rb60Hertz.TabIndex = 66;
            this.rb60Hertz.TabStop = false;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(316, 504);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(66, 13);
            this.labelControl1.TabIndex = 65;
            this.labelControl1.Text = "Utility Voltage";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(316, 442);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(59, 13);
            this.label4.TabIndex = 63;
            this.label4.Text = "Electric Cost";
            // 
            // lblElectricCostUnit
            // 
            this.lblElectricCostUnit.Location = new System.Drawing.Point(399, 463);
            this.lblElectricCostUnit.Name = "lblElectricCostUnit";
            this.lblElectricCostUnit.Size = new System.Drawing.Size(8, 13);
            this.lblElectricCostUnit.TabIndex = 62;
            this.lblElectricCostUnit.Text = "--";
            // 
            // udElectricCost
            // 
            this.udElectricCost.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udElectricCost.Location = new System.Drawing.Point(316, 461);
            this.udElectricCost.Name = "udElectricCost";
            this.udElectricCost.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.udElectricCost.Properties.DisplayFormat.FormatString = "n3";
            this.udElectricCost.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.udElectricCost.Properties.EditFormat.FormatString = "n3";
            this.udElectricCost.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.udElectricCost.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.udElectricCost.Properties.Mask.EditMask = "n3";
            this.udElectricCost.Size = new System.Drawing.Size(77, 20);
            this.udElectricCost.TabIndex = 3;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbOverrideTemperature);
            this.groupBox1.Controls.Add(this.lblMaxTemperatureUnit);
            this.groupBox1.Controls.Add(this.lblMinTemperatureUnit);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.udMaxTemperature);
            this.groupBox1.Controls.Add(this.udMinTemperature);
            this.groupBox1.Location = new System.Drawing.Point(52, 442);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(219, 137);
            this.groupBox1.TabIndex = 60;
            this.groupBox1.Text = "Extreme Temperatures";
            // 
            // cbOverrideTemperature
            // 
            this.cbOverrideTemperature.Location = new System.Drawing.Point(6, 112);
            this.cbOverrideTemperature.Name = "cbOverrideTemperature";
            this.cbOverrideTemperature.Properties.AutoWidth = true;
            this.cbOverrideTemperature.Properties.Caption = "Override Temperatures";
            this.cbOverrideTemperature.Size = new System.Drawing.Size(135, 19);
            this.cbOverrideTemperature.TabIndex = 2;
            this.cbOverrideTemperature.CheckedChanged += new System.EventHandler(this.cbOverrideTemperature_CheckedChanged);
            // 
            // lblMaxTemperatureUnit
            // 
            this.lblMaxTemperatureUnit.Location = new System.Drawing.Point(87, 89);
            this.lblMaxTemperatureUnit.Name = "lblMaxTemperatureUnit";
            this.lblMaxTemperatureUnit.Size = new System.Drawing.Size(8, 13);
            this.lblMaxTemperatureUnit.TabIndex = 5;
            this.lblMaxTemperatureUnit.Text = "--";
            // 
            // lblMinTemperatureUnit
            // 
            this.lblMinTemperatureUnit.Location = new System.Drawing.Point(87, 46);
            this.lblMinTemperatureUnit.Name = "lblMinTemperatureUnit";
            this.lblMinTemperatureUnit.Size = new System.Drawing.Size(8, 13);
            this.lblMinTemperatureUnit.TabIndex = 4;
            this.lblMinTemperatureUnit.Text = "--";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 69);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(44, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Maximum";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Minimum";
            // 
            // udMaxTemperature
            // 
            this.udMaxTemperature.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udMaxTemperature.Location = new System.Drawing.Point(8, 86);
            this.udMaxTemperature.Name = "udMaxTemperature";
            this.udMaxTemperature.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.udMaxTemperature.Properties.DisplayFormat.FormatString = "n1";
            this.udMaxTemperature.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.udMaxTemperature.Size = new System.Drawing.Size(73, 20);
            this.udMaxTemperature.TabIndex = 1;
            this.udMaxTemperature.ValueChanged += new System.EventHandler(this.udExtremeTemperature_ValueChanged);
            // 
            // udMinTemperature
            // 
            this.udMinTemperature.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udMinTemperature.Location = new System.Drawing.Point(8, 43);
            this.udMinTemperature.Name = "udMinTemperature";
            this.udMinTemperature.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.udMinTemperature.Properties.DisplayFormat.FormatString = "n1";
            this.udMinTemperature.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.udMinTemperature.Size = new System.Drawing.Size(73, 20);
            this.udMinTemperature.TabIndex = 0;
            this.udMinTemperature.ValueChanged += new System.EventHandler(this.udExtremeTemperature_ValueChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.lnkUseAlternateWeatherData);
            this.groupBox4.Controls.Add(this.lnkChangeWeatherStation);
            this.groupBox4.Controls.Add(this.lblWeatherDataInformation);
            this.groupBox4.Location = new System.Drawing.Point(318, 272);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(355, 148);
            this.groupBox4.TabIndex = 58;
            this.groupBox4.Text = "Weather Data Source";
            // 
            // lnkUseAlternateWeatherData
            // 
            this.lnkUseAlternateWeatherData.AutoSize = true;
            this.lnkUseAlternateWeatherData.Location = new System.Drawing.Point(181, 132);
            this.lnkUseAlternateWeatherData.Name = "lnkUseAlternateWeatherData";
            this.lnkUseAlternateWeatherData.Size = new System.Drawing.Size(144, 13);
            this.lnkUseAlternateWeatherData.TabIndex = 11;
            this.lnkUseAlternateWeatherData.TabStop = true;
            this.lnkUseAlternateWeatherData.Text = "Use Alternate Weather Data";
            this.lnkUseAlternateWeatherData.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkUseAlternateWeatherData.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkUseAlternateWeatherData_LinkClicked);
            // 
            // lnkChangeWeatherStation
            // 
            this.lnkChangeWeatherStation.AutoSize = true;
            this.lnkChangeWeatherStation.Location = new System.Drawing.Point(8, 132);
            this.lnkChangeWeatherStation.Name = "lnkChangeWeatherStation";
            this.lnkChangeWeatherStation.Size = new System.Drawing.Size(126, 13);
            this.lnkChangeWeatherStation.TabIndex = 10;
            this.lnkChangeWeatherStation.TabStop = true;
            this.lnkChangeWeatherStation.Text = "Change Weather Station";
            this.lnkChangeWeatherStation.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkChangeWeatherStation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkChangeWeatherStation_LinkClicked);
            // 
            // lblWeatherDataInformation
            // 
            this.lblWeatherDataInformation.AutoEllipsis = true;
            this.lblWeatherDataInformation.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lblWeatherDataInformation.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblWeatherDataInformation.Location = new System.Drawing.Point(5, 26);
            this.lblWeatherDataInformation.MaximumSize = new System.Drawing.Size(400, 300);
            this.lblWeatherDataInformation.Name = "lblWeatherDataInformation";
            this.lblWeatherDataInformation.Size = new System.Drawing.Size(341, 13);
            this.lblWeatherDataInformation.TabIndex = 9;
            this.lblWeatherDataInformation.Text = "<Not Selected>";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lblLocation);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.lblDeclination);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.lblLongitude);
            this.groupBox3.Controls.Add(this.lblCityAndState);
            this.groupBox3.Controls.Add(this.lblLatitude);
            this.groupBox3.Location = new System.Drawing.Point(318, 159);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(355, 107);
            this.groupBox3.TabIndex = 57;
            this.groupBox3.Text = "Site Location Information";
            // 
            // lblLocation
            // 
            this.lblLocation.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblLocation.Location = new System.Drawing.Point(5, 26);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new System.Drawing.Size(47, 13);
            this.lblLocation.TabIndex = 0;
            this.lblLocation.Text = "Location :";
            // 
            // label5
            // 
            this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label5.Location = new System.Drawing.Point(5, 47);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(46, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "Latitude :";
            // 
            // label6
            // 
            this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label6.Location = new System.Drawing.Point(5, 66);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(54, 13);
            this.label6.TabIndex = 4;
            this.label6.Text = "Longitude :";
            // 
            // lblDeclination
            // 
            this.lblDeclination.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblDeclination.Location = new System.Drawing.Point(124, 85);
            this.lblDeclination.Name = "lblDeclination";
            this.lblDeclination.Size = new System.Drawing.Size(8, 13);
            this.lblDeclination.TabIndex = 7;
            this.lblDeclination.Text = "--";
            // 
            // label7
            // 
            this.label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label7.Location = new System.Drawing.Point(5, 85);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(59, 13);
            this.label7.TabIndex = 6;
            this.label7.Text = "Declination :";
            // 
            // lblLongitude
            // 
            this.lblLongitude.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblLongitude.Location = new System.Drawing.Point(124, 66);
            this.lblLongitude.Name = "lblLongitude";
            this.lblLongitude.Size = new System.Drawing.Size(8, 13);
            this.lblLongitude.TabIndex = 5;
            this.lblLongitude.Text = "--";
            // 
            // lblCityAndState
            // 
            this.lblCityAndState.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblCityAndState.Location = new System.Drawing.Point(124, 28);
            this.lblCityAndState.Name = "lblCityAndState";
            this.lblCityAndState.Size = new System.Drawing.Size(8, 13);
            this.lblCityAndState.TabIndex = 1;
            this.lblCityAndState.Text = "--";
            // 
            // lblLatitude
            // 
            this.lblLatitude.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblLatitude.Location = new System.Drawing.Point(124, 47);
            this.lblLatitude.Name = "lblLatitude";
            this.lblLatitude.Size = new System.Drawing.Size(8, 13);
            this.lblLatitude.TabIndex = 3;
            this.lblLatitude.Text = "--";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbUseCsi);
            this.groupBox2.Controls.Add(this.cmbLocationFinder);
            this.groupBox2.Controls.Add(this.panLocation);
            this.groupBox2.Location = new System.Drawing.Point(52, 159);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(260, 261);
            this.groupBox2.TabIndex = 56;
            this.groupBox2.Text = "Site Location Finder";
            // 
            // cbUseCsi
            // 
            this.cbUseCsi.Location = new System.Drawing.Point(6, 230);
            this.cbUseCsi.Name = "cbUseCsi";
            this.cbUseCsi.Properties.AutoWidth = true;
            this.cbUseCsi.Properties.Caption = "CSI (California Solar Initiative)";
            this.cbUseCsi.Size = new System.Drawing.Size(168, 19);
            this.cbUseCsi.TabIndex = 71;
            this.cbUseCsi.CheckedChanged += new System.EventHandler(this.cbUseCsi_CheckedChanged);
            // 
            // cmbLocationFinder
            // 
            this.cmbLocationFinder.Location = new System.Drawing.Point(5, 33);
            this.cmbLocationFinder.Name = "cmbLocationFinder";
            this.cmbLocationFinder.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbLocationFinder.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbLocationFinder.Size = new System.Drawing.Size(206, 20);
            this.cmbLocationFinder.TabIndex = 0;
            this.cmbLocationFinder.SelectedIndexChanged += new System.EventHandler(this.cmbLocationFinder_SelectedIndexChanged);
            // 
            // panLocation
            // 
            this.panLocation.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panLocation.Location = new System.Drawing.Point(5, 64);
            this.panLocation.Name = "panLocation";
            this.panLocation.Size = new System.Drawing.Size(240, 160);
            this.panLocation.TabIndex = 1;
            // 
            // txtNotes
            // 
            this.txtNotes.Location = new System.Drawing.Point(153, 93);
            this.txtNotes.Name = "txtNotes";
            this.txtNotes.Size = new System.Drawing.Size(512, 60);
            this.txtNotes.TabIndex = 2;
            // 
            // txtReportName
            // 
            this.txtReportName.Location = new System.Drawing.Point(153, 32);
            this.txtReportName.Name = "txtReportName";
            this.txtReportName.Properties.MaxLength = 75;
            this.txtReportName.Size = new System.Drawing.Size(512, 20);
            this.txtReportName.TabIndex = 0;
            // 
            // label20
            // 
            this.label20.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label20.Location = new System.Drawing.Point(49, 93);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(28, 13);
            this.label20.TabIndex = 51;
            this.label20.Text = "Notes";
            // 
            // label1
            // 
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(49, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 49;
            this.label1.Text = "Report Name";
            // 
            // tabCustomer
            // 
            this.tabCustomer.Controls.Add(this.panCustomer);
            this.tabCustomer.Location = new System.Drawing.Point(4, 22);
            this.tabCustomer.Name = "tabCustomer";
            this.tabCustomer.Padding = new System.Windows.Forms.Padding(3);
            this.tabCustomer.Size = new System.Drawing.Size(751, 600);
            this.tabCustomer.TabIndex = 7;
            this.tabCustomer.Text = "tabCustomer";
            this.tabCustomer.UseVisualStyleBackColor = true;
            // 
            // panCustomer
            // 
            this.panCustomer.Controls.Add(this.groupControl1);
            this.panCustomer.Controls.Add(this.groupControl2);
            this.panCustomer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panCustomer.Location = new System.Drawing.Point(3, 3);
            this.panCustomer.Name = "panCustomer";
            this.panCustomer.Size = new System.Drawing.Size(745, 594);
            this.panCustomer.TabIndex = 0;
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.txtCustomerAddressLine3);
            this.groupControl1.Controls.Add(this.labelControl2);
            this.groupControl1.Controls.Add(this.txtCustomerAddressLine2);
            this.groupControl1.Controls.Add(this.txtCustomerName);
            this.groupControl1.Controls.Add(this.txtCustomerAddressLine1);
            this.groupControl1.Controls.Add(this.labelControl3);
            this.groupControl1.Location = new System.Drawing.Point(5, 5);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(595, 250);
            this.groupControl1.TabIndex = 8;
            this.groupControl1.Text = "Client Information";
            // 
            // txtCustomerAddressLine3
            // 
            this.txtCustomerAddressLine3.Location = new System.Drawing.Point(23, 202);
            this.txtCustomerAddressLine3.Name = "txtCustomerAddressLine3";
            this.txtCustomerAddressLine3.Size = new System.Drawing.Size(538, 20);
            this.txtCustomerAddressLine3.TabIndex = 5;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(23, 35);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(27, 13);
            this.labelControl2.TabIndex = 0;
            this.labelControl2.Text = "Name";
            // 
            // txtCustomerAddressLine2
            // 
            this.txtCustomerAddressLine2.Location = new System.Drawing.Point(23, 165);
            this.txtCustomerAddressLine2.Name = "txtCustomerAddressLine2";
            this.txtCustomerAddressLine2.Size = new System.Drawing.Size(538, 20);
            this.txtCustomerAddressLine2.TabIndex = 4;
            // 
            // txtCustomerName
            // 
            this.txtCustomerName.Location = new System.Drawing.Point(23, 54);
            this.txtCustomerName.Name = "txtCustomerName";
            this.txtCustomerName.Size = new System.Drawing.Size(538, 20);
            this.txtCustomerName.TabIndex = 1;
            // 
            // txtCustomerAddressLine1
            // 
            this.txtCustomerAddressLine1.Location = new System.Drawing.Point(23, 126);
            this.txtCustomerAddressLine1.Name = "txtCustomerAddressLine1";
            this.txtCustomerAddressLine1.Size = new System.Drawing.Size(538, 20);
            this.txtCustomerAddressLine1.TabIndex = 3;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(23, 107);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(39, 13);
            this.labelControl3.TabIndex = 2;
            this.labelControl3.Text = "Address";
            // 
            // groupControl2
            // 
            this.groupControl2.Controls.Add(this.udJan);
            this.groupControl2.Controls.Add(this.lblJan);
            this.groupControl2.Controls.Add(this.udOct);
            this.groupControl2.Controls.Add(this.lblFeb);
            this.groupControl2.Controls.Add(this.udAug);
            this.groupControl2.Controls.Add(this.lblMar);
            this.groupControl2.Controls.Add(this.udJul);
            this.groupControl2.Controls.Add(this.lblApr);
            this.groupControl2.Controls.Add(this.udDec);
            this.groupControl2.Controls.Add(this.lblMay);
            this.groupControl2.Controls.Add(this.udNov);
            this.groupControl2.Controls.Add(this.lblJun);
            this.groupControl2.Controls.Add(this.udSep);
            this.groupControl2.Controls.Add(this.lblJul);
            this.groupControl2.Controls.Add(this.udJun);
            this.groupControl2.Controls.Add(this.lblAug);
            this.groupControl2.Controls.Add(this.udMay);
            this.groupControl2.Controls.Add(this.lblSep);
            this.groupControl2.Controls.Add(this.udApr);
            this.groupControl2.Controls.Add(this.lblOct);
            this.groupControl2.Controls.Add(this.udMar);
            this.groupControl2.Controls.Add(this.lblNov);
            this.groupControl2.Controls.Add(this.udFeb);
            this.groupControl2.Controls.Add(this.lblDec);
            this.groupControl2.Location = new System.Drawing.Point(5, 261);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new System.Drawing.Size(595, 272);
            this.groupControl2.TabIndex = 9;
            this.groupControl2.Text = "Enter Energy Usage History in kWh (Optional)";
            // 
            // udJan
            // 
            this.udJan.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udJan.Location = new System.Drawing.Point(80, 46);
            this.udJan.Name = "udJan";
            this.udJan.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.udJan.Size = new System.Drawing.Size(86, 20);
            this.udJan.TabIndex = 31;
            this.udJan.EditValueChanged += new System.EventHandler(this.SpinEditHistoricalUsageValueChanged);
            // 
            // lblJan
            // 
            this.lblJan.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblJan.Location = new System.Drawing.Point(26, 48);
            this.lblJan.Name = "lblJan";
            this.lblJan.Size = new System.Drawing.Size(8, 13);
            this.lblJan.TabIndex = 30;
            this.lblJan.Text = "--";
            // 
            // udOct
            // 
            this.udOct.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udOct.Location = new System.Drawing.Point(246, 147);
            this.udOct.Name = "udOct";
            this.udOct.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.udOct.Size = new System.Drawing.Size(86, 20);
            this.udOct.TabIndex = 49;
            this.udOct.ValueChanged += new System.EventHandler(this.SpinEditHistoricalUsageValueChanged);
            // 
            // lblFeb
            // 
            this.lblFeb.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblFeb.Location = new System.Drawing.Point(26, 81);
            this.lblFeb.Name = "lblFeb";
            this.lblFeb.Size = new System.Drawing.Size(8, 13);
            this.lblFeb.TabIndex = 32;
            this.lblFeb.Text = "--";
            // 
            // udAug
            // 
            this.udAug.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udAug.Location = new System.Drawing.Point(246, 79);
            this.udAug.Name = "udAug";
            this.udAug.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.udAug.Size = new System.Drawing.Size(86, 20);
            this.udAug.TabIndex = 45;
            this.udAug.ValueChanged += new System.EventHandler(this.SpinEditHistoricalUsageValueChanged);
            // 
            // lblMar
            // 
            this.lblMar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblMar.Location = new System.Drawing.Point(26, 113);
            this.lblMar.Name = "lblMar";
            this.lblMar.Size = new System.Drawing.Size(8, 13);
            this.lblMar.TabIndex = 34;
            this.lblMar.Text = "--";
            // 
            // udJul
            // 
            this.udJul.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udJul.Location = new System.Drawing.Point(246, 46);
            this.udJul.Name = "udJul";
            this.udJul.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.udJul.Size = new System.Drawing.Size(86, 20);
            this.udJul.TabIndex = 43;
            this.udJul.ValueChanged += new System.EventHandler(this.SpinEditHistoricalUsageValueChanged);
            // 
            // lblApr
            // 
            this.lblApr.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblApr.Location = new System.Drawing.Point(26, 149);
            this.lblApr.Name = "lblApr";
            this.lblApr.Size = new System.Drawing.Size(8, 13);
            this.lblApr.TabIndex = 36;
            this.lblApr.Text = "--";
            // 
            // udDec
            // 
            this.udDec.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udDec.Location = new System.Drawing.Point(246, 213);
            this.udDec.Name = "udDec";
            this.udDec.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.udDec.Size = new System.Drawing.Size(86, 20);
            this.udDec.TabIndex = 53;
            this.udDec.ValueChanged += new System.EventHandler(this.SpinEditHistoricalUsageValueChanged);
            // 
            // lblMay
            // 
            this.lblMay.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblMay.Location = new System.Drawing.Point(26, 184);
            this.lblMay.Name = "lblMay";
            this.lblMay.Size = new System.Drawing.Size(8, 13);
            this.lblMay.TabIndex = 38;
            this.lblMay.Text = "--";
            // 
            // udNov
            // 
            this.udNov.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udNov.Location = new System.Drawing.Point(246, 184);
            this.udNov.Name = "udNov";
            this.udNov.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.udNov.Size = new System.Drawing.Size(86, 20);
            this.udNov.TabIndex = 51;
            this.udNov.ValueChanged += new System.EventHandler(this.SpinEditHistoricalUsageValueChanged);
            // 
            // lblJun
            // 
            this.lblJun.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblJun.Location = new System.Drawing.Point(26, 218);
            this.lblJun.Name = "lblJun";
            this.lblJun.Size = new System.Drawing.Size(8, 13);
            this.lblJun.TabIndex = 40;
            this.lblJun.Text = "--";
            // 
            // udSep
            // 
            this.udSep.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udSep.Location = new System.Drawing.Point(246, 111);
            this.udSep.Name = "udSep";
            this.udSep.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.udSep.Size = new System.Drawing.Size(86, 20);
            this.udSep.TabIndex = 47;
            this.udSep.ValueChanged += new System.EventHandler(this.SpinEditHistoricalUsageValueChanged);
            // 
            // lblJul
            // 
            this.lblJul.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblJul.Location = new System.Drawing.Point(182, 48);
            this.lblJul.Name = "lblJul";
            this.lblJul.Size = new System.Drawing.Size(8, 13);
            this.lblJul.TabIndex = 42;
            this.lblJul.Text = "--";
            // 
            // udJun
            // 
            this.udJun.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udJun.Location = new System.Drawing.Point(80, 218);
            this.udJun.Name = "udJun";
            this.udJun.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.udJun.Size = new System.Drawing.Size(86, 20);
            this.udJun.TabIndex = 41;
            this.udJun.ValueChanged += new System.EventHandler(this.SpinEditHistoricalUsageValueChanged);
            // 
            // lblAug
            // 
            this.lblAug.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblAug.Location = new System.Drawing.Point(182, 81);
            this.lblAug.Name = "lblAug";
            this.lblAug.Size = new System.Drawing.Size(8, 13);
            this.lblAug.TabIndex = 44;
            this.lblAug.Text = "--";
            // 
            // udMay
            // 
            this.udMay.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udMay.Location = new System.Drawing.Point(80, 184);
            this.udMay.Name = "udMay";
            this.udMay.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.udMay.Size = new System.Drawing.Size(86, 20);
            this.udMay.TabIndex = 39;
            this.udMay.ValueChanged += new System.EventHandler(this.SpinEditHistoricalUsageValueChanged);
            // 
            // lblSep
            // 
            this.lblSep.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblSep.Location = new System.Drawing.Point(182, 113);
            this.lblSep.Name = "lblSep";
            this.lblSep.Size = new System.Drawing.Size(8, 13);
            this.lblSep.TabIndex = 46;
            this.lblSep.Text = "--";
            // 
            // udApr
            // 
            this.udApr.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udApr.Location = new System.Drawing.Point(80, 147);
            this.udApr.Name = "udApr";
            this.udApr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.udApr.Size = new System.Drawing.Size(86, 20);
            this.udApr.TabIndex = 37;
            this.udApr.ValueChanged += new System.EventHandler(this.SpinEditHistoricalUsageValueChanged);
            // 
            // lblOct
            // 
            this.lblOct.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblOct.Location = new System.Drawing.Point(182, 149);
            this.lblOct.Name = "lblOct";
            this.lblOct.Size = new System.Drawing.Size(8, 13);
            this.lblOct.TabIndex = 48;
            this.lblOct.Text = "--";
            // 
            // udMar
            // 
            this.udMar.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udMar.Location = new System.Drawing.Point(80, 111);
            this.udMar.Name = "udMar";
            this.udMar.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.udMar.Size = new System.Drawing.Size(86, 20);
            this.udMar.TabIndex = 35;
            this.udMar.ValueChanged += new System.EventHandler(this.SpinEditHistoricalUsageValueChanged);
            // 
            // lblNov
            // 
            this.lblNov.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblNov.Location = new System.Drawing.Point(182, 184);
            this.lblNov.Name = "lblNov";
            this.lblNov.Size = new System.Drawing.Size(8, 13);
            this.lblNov.TabIndex = 50;
            this.lblNov.Text = "--";
            // 
            // udFeb
            // 
            this.udFeb.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.udFeb.Location = new System.Drawing.Point(80, 79);
            this.udFeb.Name = "udFeb";
            this.udFeb.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.udFeb.Size = new System.Drawing.Size(86, 20);
            this.udFeb.TabIndex = 33;
            this.udFeb.ValueChanged += new System.EventHandler(this.SpinEditHistoricalUsageValueChanged);
            this.udFeb.EditValueChanged += new System.EventHandler(this.SpinEditHistoricalUsageValueChanged);
            // 
            // lblDec
            // 
            this.lblDec.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblDec.Location = new System.Drawing.Point(182, 218);
            this.lblDec.Name = "lblDec";
            this.lblDec.Size = new System.Drawing.Size(8, 13);
            this.lblDec.TabIndex = 52;
            this.lblDec.Text = "--";
            // 
            // tabCSI
            // 
            this.tabCSI.Controls.Add(this.panCSI);
            this.tabCSI.Location = new System.Drawing.Point(4, 22);
            this.tabCSI.Name = "tabCSI";
            this.tabCSI.Padding = new System.Windows.Forms.Padding(3);
            this.tabCSI.Size = new System.Drawing.Size(751, 600);
            this.tabCSI.TabIndex = 8;
            this.tabCSI.Text = "tabCSI";
            this.tabCSI.UseVisualStyleBackColor = true;
            // 
            // panCSI
            // 
            this.panCSI.Controls.Add(this.grpCSIData);
            this.panCSI.Controls.Add(this.panCSINotAvailable);
            this.panCSI.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panCSI.Location = new System.Drawing.Point(3, 3);
            this.panCSI.Name = "panCSI";
            this.panCSI.Size = new System.Drawing.Size(745, 594);
            this.panCSI.TabIndex = 0;
            // 
            // grpCSIData
            // 
            this.grpCSIData.Controls.Add(this.cmbMountingMethod);
            this.grpCSIData.Controls.Add(this.cmbIncentiveType);
            this.grpCSIData.Controls.Add(this.label32);
            this.grpCSIData.Controls.Add(this.label8);
            this.grpCSIData.Controls.Add(this.label33);
            this.grpCSIData.Controls.Add(this.label9);
            this.grpCSIData.Controls.Add(this.cmbUtilityType);
            this.grpCSIData.Controls.Add(this.label10);
            this.grpCSIData.Controls.Add(this.cmbCustomerType);
            this.grpCSIData.Location = new System.Drawing.Point(5, 5);
            this.grpCSIData.Name = "grpCSIData";
            this.grpCSIData.Size = new System.Drawing.Size(659, 284);
            this.grpCSIData.TabIndex = 67;
            this.grpCSIData.Text = "Enter CSI Specific Data";
            // 
            // cmbMountingMethod
            // 
            this.cmbMountingMethod.Location = new System.Drawing.Point(123, 138);
            this.cmbMountingMethod.Name = "cmbMountingMethod";
            this.cmbMountingMethod.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbMountingMethod.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbMountingMethod.Size = new System.Drawing.Size(262, 20);
            this.cmbMountingMethod.TabIndex = 9;
            this.cmbMountingMethod.SelectedIndexChanged += new System.EventHandler(this.cmbCSIDropdown_SelectedIndexChanged);
            // 
            // cmbIncentiveType
            // 
            this.cmbIncentiveType.Location = new System.Drawing.Point(114, 104);
            this.cmbIncentiveType.Name = "cmbIncentiveType";
            this.cmbIncentiveType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbIncentiveType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbIncentiveType.Size = new System.Drawing.Size(161, 20);
            this.cmbIncentiveType.TabIndex = 8;
            this.cmbIncentiveType.SelectedIndexChanged += new System.EventHandler(this.cmbCSIDropdown_SelectedIndexChanged);
            // 
            // label32
            // 
            this.label32.Location = new System.Drawing.Point(5, 40);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(54, 13);
            this.label32.TabIndex = 0;
            this.label32.Text = "Utility Type";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(5, 141);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(83, 13);
            this.label8.TabIndex = 7;
            this.label8.Text = "Mounting Method";
            // 
            // label33
            // 
            this.label33.Location = new System.Drawing.Point(5, 71);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(73, 13);
            this.label33.TabIndex = 3;
            this.label33.Text = "Customer Type";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(5, 107);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(72, 13);
            this.label9.TabIndex = 6;
            this.label9.Text = "Incentive Type";
            // 
            // cmbUtilityType
            // 
            this.cmbUtilityType.Location = new System.Drawing.Point(114, 37);
            this.cmbUtilityType.Name = "cmbUtilityType";
            this.cmbUtilityType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbUtilityType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbUtilityType.Size = new System.Drawing.Size(161, 20);
            this.cmbUtilityType.TabIndex = 1;
            this.cmbUtilityType.SelectedIndexChanged += new System.EventHandler(this.cmbCSIDropdown_SelectedIndexChanged);
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(302, 32);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(266, 26);
            this.label10.TabIndex = 5;
            this.label10.Text = "If the drop down box doesn't contain a utility company,\r\nthen your location is not eligible for CSI.";
            // 
            // cmbCustomerType
            // 
            this.cmbCustomerType.Location = new System.Drawing.Point(114, 68);
            this.cmbCustomerType.Name = "cmbCustomerType";
            this.cmbCustomerType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbCustomerType.Properties.Items.AddRange(new object[] {
            "Not Applicable",
            "Residential",
            "Commercial",
            "Government/Non-Profit"});
            this.cmbCustomerType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbCustomerType.Size = new System.Drawing.Size(161, 20);
            this.cmbCustomerType.TabIndex = 4;
            this.cmbCustomerType.SelectedIndexChanged += new System.EventHandler(this.cmbCSIDropdown_SelectedIndexChanged);
            // 
            // panCSINotAvailable
            // 
            this.panCSINotAvailable.Controls.Add(this.label19);
            this.panCSINotAvailable.Controls.Add(this.lblNotCSICapable);
            this.panCSINotAvailable.Location = new System.Drawing.Point(23, 326);
            this.panCSINotAvailable.Name = "panCSINotAvailable";
            this.panCSINotAvailable.Size = new System.Drawing.Size(317, 154);
            this.panCSINotAvailable.TabIndex = 66;
            // 
            // label19
            // 
            this.label19.Location = new System.Drawing.Point(3, 33);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(159, 65);
            this.label19.TabIndex = 64;
            this.label19.Text = "You must have a valid zip code\r\nto enable CSI functionality.\r\nOnly locations in California\r\nreceiving service by an approved\r\nelectric utility my apply.";
            // 
            // lblNotCSICapable
            // 
            this.lblNotCSICapable.Location = new System.Drawing.Point(3, 6);
            this.lblNotCSICapable.Name = "lblNotCSICapable";
            this.lblNotCSICapable.Size = new System.Drawing.Size(168, 13);
            this.lblNotCSICapable.TabIndex = 63;
            this.lblNotCSICapable.Text = "CSI is not available for this location";
            // 
            // panMain
            // 
            this.panMain.Controls.Add(this.tabControl);
            this.panMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panMain.Location = new System.Drawing.Point(0, 0);
            this.panMain.Name = "panMain";
            this.panMain.Size = new System.Drawing.Size(763, 630);
            this.panMain.TabIndex = 7;
            // 
            // errorLatLong
            // 
            this.errorLatLong.ContainerControl = this;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // errorProvider2
            // 
            this.errorProvider2.ContainerControl = this;
            // 
            // errorLocation
            // 
            this.errorLocation.ContainerControl = this;
            // 
            // GeneralDataInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(763, 697);
            this.Controls.Add(this.panMain);
            this.Controls.Add(this.panMainBottom);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "GeneralDataInput";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "General Location Information";
            this.Load += new System.EventHandler(this.SunTraceWizardMainForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.GeneralDataInput_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.panMainBottom)).EndInit();
            this.panMainBottom.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panGeneral)).EndInit();
            this.panGeneral.ResumeLayout(false);
            this.panGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udUtilityVoltage.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEdit1.Properties.VistaTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEdit1.Properties)).EndInit();
            this.panLatLong.ResumeLayout(false);
            this.panLatLong.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtSiteLong.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSiteLat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rb50Hertz.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rb60Hertz.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udElectricCost.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbOverrideTemperature.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udMaxTemperature.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udMinTemperature.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox4)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox3)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox2)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbUseCsi.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbLocationFinder.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panLocation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNotes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtReportName.Properties)).EndInit();
            this.tabCustomer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panCustomer)).EndInit();
            this.panCustomer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCustomerAddressLine3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCustomerAddressLine2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCustomerName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCustomerAddressLine1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            this.groupControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udJan.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udOct.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udAug.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udJul.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udDec.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udNov.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udSep.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udJun.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udMay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udApr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udMar.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udFeb.Properties)).EndInit();
            this.tabCSI.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panCSI)).EndInit();
            this.panCSI.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grpCSIData)).EndInit();
            this.grpCSIData.ResumeLayout(false);
            this.grpCSIData.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbMountingMethod.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbIncentiveType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbUtilityType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbCustomerType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panCSINotAvailable)).EndInit();
            this.panCSINotAvailable.ResumeLayout(false);
            this.panCSINotAvailable.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panMain)).EndInit();
            this.panMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorLatLong)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorLocation)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraEditors.PanelControl panMainBottom;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnNext;
        private DevExpress.XtraEditors.SimpleButton btnPrevious;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabGeneral;
        private DevExpress.XtraEditors.PanelControl panGeneral;
        private DevExpress.XtraEditors.PanelControl panMain;
        private System.Windows.Forms.Panel panLatLong;
        private DevExpress.XtraEditors.TextEdit txtSiteLong;
        private DevExpress.XtraEditors.LabelControl label17;
        private DevExpress.XtraEditors.LabelControl label16;
        private DevExpress.XtraEditors.TextEdit txtSiteLat;
        private DevExpress.XtraEditors.GroupControl groupBox4;
        private DevExpress.XtraEditors.LabelControl lblWeatherDataInformation;
        private DevExpress.XtraEditors.GroupControl groupBox3;
        private DevExpress.XtraEditors.LabelControl lblLocation;
        private DevExpress.XtraEditors.LabelControl label5;
        private DevExpress.XtraEditors.LabelControl label6;
        private DevExpress.XtraEditors.LabelControl lblDeclination;
        private DevExpress.XtraEditors.LabelControl label7;
        private DevExpress.XtraEditors.LabelControl lblLongitude;
        private DevExpress.XtraEditors.LabelControl lblCityAndState;
        private DevExpress.XtraEditors.LabelControl lblLatitude;
        private DevExpress.XtraEditors.GroupControl groupBox2;
        private DevExpress.XtraEditors.ComboBoxEdit cmbLocationFinder;
        private DevExpress.XtraEditors.PanelControl panLocation;
        private DevExpress.XtraEditors.TextEdit txtReportName;
        private DevExpress.XtraEditors.LabelControl label20;
        private DevExpress.XtraEditors.LabelControl label1;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider errorLatLong;
        private DevExpress.XtraEditors.LabelControl lblElectricCostUnit;
        private DevExpress.XtraEditors.SpinEdit udElectricCost;
        private DevExpress.XtraEditors.GroupControl groupBox1;
        private DevExpress.XtraEditors.LabelControl lblMaxTemperatureUnit;
        private DevExpress.XtraEditors.LabelControl lblMinTemperatureUnit;
        private DevExpress.XtraEditors.LabelControl label3;
        private DevExpress.XtraEditors.LabelControl label2;
        private DevExpress.XtraEditors.SpinEdit udMaxTemperature;
        private DevExpress.XtraEditors.SpinEdit udMinTemperature;
        private DevExpress.XtraEditors.LabelControl label4;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private System.Windows.Forms.TabPage tabCustomer;
        private DevExpress.XtraEditors.PanelControl panCustomer;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.TextEdit txtCustomerAddressLine3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.TextEdit txtCustomerAddressLine2;
        private DevExpress.XtraEditors.TextEdit txtCustomerName;
        private DevExpress.XtraEditors.TextEdit txtCustomerAddressLine1;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.CheckEdit rb50Hertz;
        private DevExpress.XtraEditors.CheckEdit rb60Hertz;
        private DevExpress.XtraEditors.MemoEdit txtNotes;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.DateEdit dateEdit1;
        private DevExpress.XtraEditors.CheckEdit cbUseCsi;
        private System.Windows.Forms.TabPage tabCSI;
        private DevExpress.XtraEditors.PanelControl panCSI;
        private DevExpress.XtraEditors.ComboBoxEdit cmbMountingMethod;
        private DevExpress.XtraEditors.ComboBoxEdit cmbIncentiveType;
        private DevExpress.XtraEditors.LabelControl label8;
        private DevExpress.XtraEditors.LabelControl label9;
        private DevExpress.XtraEditors.LabelControl label10;
        private DevExpress.XtraEditors.ComboBoxEdit cmbCustomerType;
        private DevExpress.XtraEditors.ComboBoxEdit cmbUtilityType;
        private DevExpress.XtraEditors.LabelControl label33;
        private DevExpress.XtraEditors.LabelControl label32;
        private DevExpress.XtraEditors.PanelControl panCSINotAvailable;
        private DevExpress.XtraEditors.LabelControl label19;
        private DevExpress.XtraEditors.LabelControl lblNotCSICapable;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider errorProvider1;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider errorProvider2;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider errorLocation;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.SpinEdit udUtilityVoltage;
        private DevExpress.XtraEditors.CheckEdit cbOverrideTemperature;
        private System.Windows.Forms.LinkLabel lnkUseAlternateWeatherData;
        private System.Windows.Forms.LinkLabel lnkChangeWeatherStation;
        private DevExpress.XtraEditors.GroupControl grpCSIData;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.XtraEditors.SpinEdit udJan;
        private DevExpress.XtraEditors.LabelControl lblJan;
        private DevExpress.XtraEditors.SpinEdit udOct;
        private DevExpress.XtraEditors.LabelControl lblFeb;
        private DevExpress.XtraEditors.SpinEdit udAug;
        private DevExpress.XtraEditors.LabelControl lblMar;
        private DevExpress.XtraEditors.SpinEdit udJul;
        private DevExpress.XtraEditors.LabelControl lblApr;
        private DevExpress.XtraEditors.SpinEdit udDec;
        private DevExpress.XtraEditors.LabelControl lblMay;
        private DevExpress.XtraEditors.SpinEdit udNov;
        private DevExpress.XtraEditors.LabelControl lblJun;
        private DevExpress.XtraEditors.SpinEdit udSep;
        private DevExpress.XtraEditors.LabelControl lblJul;
        private DevExpress.XtraEditors.SpinEdit udJun;
        private DevExpress.XtraEditors.LabelControl lblAug;
        private DevExpress.XtraEditors.SpinEdit udMay;
        private DevExpress.XtraEditors.LabelControl lblSep;
        private DevExpress.XtraEditors.SpinEdit udApr;
        private DevExpress.XtraEditors.LabelControl lblOct;
        private DevExpress.XtraEditors.SpinEdit udMar;
        private DevExpress.XtraEditors.LabelControl lblNov;
        private DevExpress.XtraEditors.SpinEdit udFeb;
        private DevExpress.XtraEditors.LabelControl lblDec;
    }
}
