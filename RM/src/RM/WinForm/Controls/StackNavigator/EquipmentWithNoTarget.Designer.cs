using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using RM.WinForm.Controls.Properties;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RM.WinForm.Controls.StackNavigator
{
    public partial class EquipmentWithNoTarget : XtraUserControl
    {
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
            layoutControl1 = new LayoutControl();
            lnkAddMultiDesignInverter = new LinkLabel();
            lblInverterModel = new LabelControl();
            lblInverterRating = new LabelControl();
            seInverterCount = new SpinEdit();
            lblInverterManufacturer = new LabelControl();
            btnSelectInverter = new SimpleButton();
            txtPVOptimizer = new TextEdit();
            cbUsePVOptimizer = new CheckEdit();
            rbThinFilm = new CheckEdit();
            rbPremium = new CheckEdit();
            rbStandard = new CheckEdit();
            btnSelectModule = new SimpleButton();
            lblModuleRating = new LabelControl();
            lblModuleModel = new LabelControl();
            lblModuleManufacturer = new LabelControl();
            seModuleCount = new SpinEdit();
            layoutControlGroup2 = new LayoutControlGroup();
            layoutControlGroup8 = new LayoutControlGroup();
            layoutControlItem20 = new LayoutControlItem();
            layoutControlItem19 = new LayoutControlItem();
            layoutControlItem3 = new LayoutControlItem();
            layoutControlItem2 = new LayoutControlItem();
            emptySpaceItem4 = new EmptySpaceItem();
            layoutControlGroup9 = new LayoutControlGroup();
            layoutControlItem21 = new LayoutControlItem();
            layoutControlItem22 = new LayoutControlItem();
            layoutControlItem23 = new LayoutControlItem();
            layoutControlItem13 = new LayoutControlItem();
            layoutControlGroup10 = new LayoutControlGroup();
            layoutControlItem1 = new LayoutControlItem();
            layoutControlItem24 = new LayoutControlItem();
            layoutControlGroup7 = new LayoutControlGroup();
            layoutControlItem6 = new LayoutControlItem();
            emptySpaceItem6 = new EmptySpaceItem();
            layoutControlItem4 = new LayoutControlItem();
            layoutControlItem10 = new LayoutControlItem();
            layoutControlItem8 = new LayoutControlItem();
            layoutControlItem7 = new LayoutControlItem();
            layoutControlItem11 = new LayoutControlItem();
            emptySpaceItem1 = new EmptySpaceItem();
            ((ISupportInitialize)layoutControl1).BeginInit();
            layoutControl1.SuspendLayout();
            ((ISupportInitialize)seInverterCount.Properties).BeginInit();
            ((ISupportInitialize)txtPVOptimizer.Properties).BeginInit();
            ((ISupportInitialize)cbUsePVOptimizer.Properties).BeginInit();
            ((ISupportInitialize)rbThinFilm.Properties).BeginInit();
            ((ISupportInitialize)rbPremium.Properties).BeginInit();
            ((ISupportInitialize)rbStandard.Properties).BeginInit();
            ((ISupportInitialize)seModuleCount.Properties).BeginInit();
            ((ISupportInitialize)layoutControlGroup2).BeginInit();
            ((ISupportInitialize)layoutControlGroup8).BeginInit();
            ((ISupportInitialize)layoutControlItem20).BeginInit();
            ((ISupportInitialize)layoutControlItem19).BeginInit();
            ((ISupportInitialize)layoutControlItem3).BeginInit();
            ((ISupportInitialize)layoutControlItem2).BeginInit();
            ((ISupportInitialize)emptySpaceItem4).BeginInit();
            ((ISupportInitialize)layoutControlGroup9).BeginInit();
            ((ISupportInitialize)layoutControlItem21).BeginInit();
            ((ISupportInitialize)layoutControlItem22).BeginInit();
            ((ISupportInitialize)layoutControlItem23).BeginInit();
            ((ISupportInitialize)layoutControlItem13).BeginInit();
            ((ISupportInitialize)layoutControlGroup10).BeginInit();
            ((ISupportInitialize)layoutControlItem1).BeginInit();
            ((ISupportInitialize)layoutControlItem24).BeginInit();
            ((ISupportInitialize)layoutControlGroup7).BeginInit();
            ((ISupportInitialize)layoutControlItem6).BeginInit();
            ((ISupportInitialize)emptySpaceItem6).BeginInit();
            ((ISupportInitialize)layoutControlItem4).BeginInit();
            ((ISupportInitialize)layoutControlItem10).BeginInit();
            ((ISupportInitialize)layoutControlItem8).BeginInit();
            ((ISupportInitialize)layoutControlItem7).BeginInit();
            ((ISupportInitialize)layoutControlItem11).BeginInit();
            ((ISupportInitialize)emptySpaceItem1).BeginInit();
            SuspendLayout();
            // 
            // layoutControl1
            // 
            layoutControl1.AllowCustomizationMenu = false;
            layoutControl1.Controls.Add(lnkAddMultiDesignInverter);
            layoutControl1.Controls.Add(lblInverterModel);
            layoutControl1.Controls.Add(lblInverterRating);
            layoutControl1.Controls.Add(seInverterCount);
            layoutControl1.Controls.Add(lblInverterManufacturer);
            layoutControl1.Controls.Add(btnSelectInverter);
            layoutControl1.Controls.Add(txtPVOptimizer);
            layoutControl1.Controls.Add(cbUsePVOptimizer);
            layoutControl1.Controls.Add(rbThinFilm);
            layoutControl1.Controls.Add(rbPremium);
            layoutControl1.Controls.Add(rbStandard);
            layoutControl1.Controls.Add(btnSelectModule);
            layoutControl1.Controls.Add(lblModuleRating);
            layoutControl1.Controls.Add(lblModuleModel);
            layoutControl1.Controls.Add(lblModuleManufacturer);
            layoutControl1.Controls.Add(seModuleCount);
            layoutControl1.Dock = DockStyle.Fill;
            layoutControl1.Location = new Point(0, 0);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(847, 181, 358, 793);
            layoutControl1.Root = layoutControlGroup2;
            layoutControl1.Size = new Size(268, 651);
            layoutControl1.TabIndex = 10;
            layoutControl1.Text = "layoutControl2";
            // 
            // lnkAddMultiDesignInverter
            // 
            lnkAddMultiDesignInverter.Location = new Point(7, 359);
            lnkAddMultiDesignInverter.Name = "lnkAddMultiDesignInverter";
            lnkAddMultiDesignInverter.Size = new Size(254, 20);
            lnkAddMultiDesignInverter.TabIndex = 23;
            lnkAddMultiDesignInverter.TabStop = true;
            lnkAddMultiDesignInverter.Text = "Use Inverter From Other Design";
            lnkAddMultiDesignInverter.LinkClicked += lnkAddMultiDesignInverter_LinkClicked;
            // 
            // lblInverterModel
            // 
            lblInverterModel.Location = new Point(7, 299);
            lblInverterModel.Name = "lblInverterModel";
            lblInverterModel.Size = new Size(8, 13);
            lblInverterModel.StyleController = layoutControl1;
            lblInverterModel.TabIndex = 38;
            lblInverterModel.Text = "--";
            // 
            // lblInverterRating
            // 
            lblInverterRating.Location = new Point(7, 316);
            lblInverterRating.Name = "lblInverterRating";
            lblInverterRating.Size = new Size(8, 13);
            lblInverterRating.StyleController = layoutControl1;
            lblInverterRating.TabIndex = 37;
            lblInverterRating.Text = "--";
            // 
            // seInverterCount
            // 
            seInverterCount.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            seInverterCount.Location = new Point(82, 383);
            seInverterCount.Name = "seInverterCount";
            seInverterCount.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton() });
            seInverterCount.Properties.DisplayFormat.FormatString = "n0";
            seInverterCount.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            seInverterCount.Properties.EditFormat.FormatString = "n0";
            seInverterCount.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            seInverterCount.Properties.IsFloatValue = false;
            seInverterCount.Properties.Mask.EditMask = "n0";
            seInverterCount.Size = new Size(179, 20);
            seInverterCount.StyleController = layoutControl1;
            seInverterCount.TabIndex = 21;
            seInverterCount.EditValueChanged += seInverterCount_EditValueChanged;
            // 
            // lblInverterManufacturer
            // 
            lblInverterManufacturer.Location = new Point(7, 282);
            lblInverterManufacturer.Name = "lblInverterManufacturer";
            lblInverterManufacturer.Size = new Size(8, 13);
            lblInverterManufacturer.StyleController = layoutControl1;
            lblInverterManufacturer.TabIndex = 35;
            lblInverterManufacturer.Text = "--";
            // 
            // btnSelectInverter
            // 
            btnSelectInverter.Image = Properties.Resources.edit_16x16;
            btnSelectInverter.Location = new Point(116, 333);
            btnSelectInverter.Name = "btnSelectInverter";
            btnSelectInverter.Size = new Size(145, 22);
            btnSelectInverter.StyleController = layoutControl1;
            btnSelectInverter.TabIndex = 12;
            btnSelectInverter.Text = "Select";
            btnSelectInverter.Click += btnSelectInverter_Click;
            // 
            // txtPVOptimizer
            // 
            txtPVOptimizer.Enabled = false;
            txtPVOptimizer.Location = new Point(11, 226);
            txtPVOptimizer.Name = "txtPVOptimizer";
            txtPVOptimizer.Properties.NullValuePrompt = "Enter PV Optimizer Name";
            txtPVOptimizer.Properties.NullValuePromptShowForEmptyValue = true;
            txtPVOptimizer.Size = new Size(246, 20);
            txtPVOptimizer.StyleController = layoutControl1;
            txtPVOptimizer.TabIndex = 34;
            txtPVOptimizer.EditValueChanged += txtPVOptimizer_EditValueChanged;
            // 
            // cbUsePVOptimizer
            // 
            cbUsePVOptimizer.Location = new Point(11, 203);
            cbUsePVOptimizer.Name = "cbUsePVOptimizer";
            cbUsePVOptimizer.Properties.Caption = "Use PV Optimizer";
            cbUsePVOptimizer.Size = new Size(246, 19);
            cbUsePVOptimizer.StyleController = layoutControl1;
            cbUsePVOptimizer.TabIndex = 33;
            cbUsePVOptimizer.CheckedChanged += cbUsePVOptimizer_CheckedChanged;
            // 
            // rbThinFilm
            // 
            rbThinFilm.Location = new Point(190, 128);
            rbThinFilm.Name = "rbThinFilm";
            rbThinFilm.Properties.Caption = "Thin Film";
            rbThinFilm.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            rbThinFilm.Properties.RadioGroupIndex = 4;
            rbThinFilm.Size = new Size(67, 19);
            rbThinFilm.StyleController = layoutControl1;
            rbThinFilm.TabIndex = 32;
            rbThinFilm.TabStop = false;
            rbThinFilm.CheckedChanged += rbModuleType_CheckedChanged;
            // 
            // rbPremium
            // 
            rbPremium.Location = new Point(108, 128);
            rbPremium.Name = "rbPremium";
            rbPremium.Properties.Caption = "Premium";
            rbPremium.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            rbPremium.Properties.RadioGroupIndex = 4;
            rbPremium.Size = new Size(78, 19);
            rbPremium.StyleController = layoutControl1;
            rbPremium.TabIndex = 31;
            rbPremium.TabStop = false;
            rbPremium.CheckedChanged += rbModuleType_CheckedChanged;
            // 
            // rbStandard
            // 
            rbStandard.Location = new Point(11, 128);
            rbStandard.Name = "rbStandard";
            rbStandard.Properties.Caption = "Standard";
            rbStandard.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            rbStandard.Properties.RadioGroupIndex = 4;
            rbStandard.Size = new Size(93, 19);
            rbStandard.StyleController = layoutControl1;
            rbStandard.TabIndex = 30;
            rbStandard.TabStop = false;
            rbStandard.CheckedChanged += rbModuleType_CheckedChanged;
            // 
            // btnSelectModule
            // 
            btnSelectModule.Image = Properties.Resources.edit_16x16;
            btnSelectModule.Location = new Point(117, 78);
            btnSelectModule.Name = "btnSelectModule";
            btnSelectModule.Size = new Size(144, 22);
            btnSelectModule.StyleController = layoutControl1;
            btnSelectModule.TabIndex = 11;
            btnSelectModule.Text = "Select";
            btnSelectModule.Click += btnSelectModule_Click;
            // 
            // lblModuleRating
            // 
            lblModuleRating.Location = new Point(7, 61);
            lblModuleRating.Name = "lblModuleRating";
            lblModuleRating.Size = new Size(8, 13);
            lblModuleRating.StyleController = layoutControl1;
            lblModuleRating.TabIndex = 29;
            lblModuleRating.Text = "--";
            // 
            // lblModuleModel
            // 
            lblModuleModel.Location = new Point(7, 44);
            lblModuleModel.Name = "lblModuleModel";
            lblModuleModel.Size = new Size(8, 13);
            lblModuleModel.StyleController = layoutControl1;
            lblModuleModel.TabIndex = 28;
            lblModuleModel.Text = "--";
            // 
            // lblModuleManufacturer
            // 
            lblModuleManufacturer.Location = new Point(7, 27);
            lblModuleManufacturer.Name = "lblModuleManufacturer";
            lblModuleManufacturer.Size = new Size(8, 13);
            lblModuleManufacturer.StyleController = layoutControl1;
            lblModuleManufacturer.TabIndex = 27;
            lblModuleManufacturer.Text = "--";
            // 
            // seModuleCount
            // 
            seModuleCount.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            seModuleCount.Location = new Point(82, 155);
            seModuleCount.Name = "seModuleCount";
            seModuleCount.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton() });
            seModuleCount.Properties.DisplayFormat.FormatString = "n0";
            seModuleCount.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            seModuleCount.Properties.EditFormat.FormatString = "n0";
            seModuleCount.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            seModuleCount.Properties.IsFloatValue = false;
            seModuleCount.Properties.Mask.EditMask = "n0";
            seModuleCount.Size = new Size(179, 20);
            seModuleCount.StyleController = layoutControl1;
            seModuleCount.TabIndex = 20;
            seModuleCount.EditValueChanged += seModuleCount_EditValueChanged;
            // 
            // layoutControlGroup2
            // 
            layoutControlGroup2.CustomizationFormText = "Root";
            layoutControlGroup2.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup2.GroupBordersVisible = false;
            layoutControlGroup2.Items.AddRange(new BaseLayoutItem[] { layoutControlGroup8, layoutControlGroup7, emptySpaceItem1 });
            layoutControlGroup2.Location = new Point(0, 0);
            layoutControlGroup2.Name = "Root";
            layoutControlGroup2.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            layoutControlGroup2.Size = new Size(268, 651);
            layoutControlGroup2.Text = "Root";
            layoutControlGroup2.TextVisible = false;
            // 
            // layoutControlGroup8
            // 
            layoutControlGroup8.CustomizationFormText = "Module Information";
            layoutControlGroup8.Items.AddRange(new BaseLayoutItem[] { layoutControlItem20, layoutControlItem19, layoutControlItem3, layoutControlItem2, emptySpaceItem4, layoutControlGroup9, layoutControlItem13, layoutControlGroup10 });
            layoutControlGroup8.Location = new Point(0, 0);
            layoutControlGroup8.Name = "layoutControlGroup8";
            layoutControlGroup8.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            layoutControlGroup8.Size = new Size(266, 255);
            layoutControlGroup8.Text = "Module Information";
            // 
            // layoutControlItem20
            // 
            layoutControlItem20.Control = btnSelectModule;
            layoutControlItem20.CustomizationFormText = "layoutControlItem20";
            layoutControlItem20.Location = new Point(110, 51);
            layoutControlItem20.Name = "layoutControlItem20";
            layoutControlItem20.Size = new Size(148, 26);
            layoutControlItem20.Text = "layoutControlItem20";
            layoutControlItem20.TextSize = new Size(0, 0);
            layoutControlItem20.TextToControlDistance = 0;
            layoutControlItem20.TextVisible = false;
            // 
            // layoutControlItem19
            // 
            layoutControlItem19.Control = lblModuleRating;
            layoutControlItem19.CustomizationFormText = "layoutControlItem19";
            layoutControlItem19.Location = new Point(0, 34);
            layoutControlItem19.Name = "layoutControlItem19";
            layoutControlItem19.Size = new Size(258, 17);
            layoutControlItem19.Text = "layoutControlItem19";
            layoutControlItem19.TextSize = new Size(0, 0);
            layoutControlItem19.TextToControlDistance = 0;
            layoutControlItem19.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = lblModuleModel;
            layoutControlItem3.CustomizationFormText = "layoutControlItem3";
            layoutControlItem3.Location = new Point(0, 17);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Size = new Size(258, 17);
            layoutControlItem3.Text = "layoutControlItem3";
            layoutControlItem3.TextSize = new Size(0, 0);
            layoutControlItem3.TextToControlDistance = 0;
            layoutControlItem3.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = lblModuleManufacturer;
            layoutControlItem2.CustomizationFormText = "layoutControlItem2";
            layoutControlItem2.Location = new Point(0, 0);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Size = new Size(258, 17);
            layoutControlItem2.Text = "layoutControlItem2";
            layoutControlItem2.TextSize = new Size(0, 0);
            layoutControlItem2.TextToControlDistance = 0;
            layoutControlItem2.TextVisible = false;
            // 
            // emptySpaceItem4
            // 
            emptySpaceItem4.AllowHotTrack = false;
            emptySpaceItem4.CustomizationFormText = "emptySpaceItem4";
            emptySpaceItem4.Location = new Point(0, 51);
            emptySpaceItem4.Name = "emptySpaceItem4";
            emptySpaceItem4.Size = new Size(110, 26);
            emptySpaceItem4.Text = "emptySpaceItem4";
            emptySpaceItem4.TextSize = new Size(0, 0);
            // 
            // layoutControlGroup9
            // 
            layoutControlGroup9.CustomizationFormText = "Module Type";
            layoutControlGroup9.Items.AddRange(new BaseLayoutItem[] { layoutControlItem21, layoutControlItem22, layoutControlItem23 });
            layoutControlGroup9.Location = new Point(0, 77);
            layoutControlGroup9.Name = "layoutControlGroup9";
            layoutControlGroup9.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            layoutControlGroup9.Size = new Size(258, 51);
            layoutControlGroup9.Text = "Module Type";
            // 
            // layoutControlItem21
            // 
            layoutControlItem21.Control = rbStandard;
            layoutControlItem21.CustomizationFormText = "layoutControlItem21";
            layoutControlItem21.Location = new Point(0, 0);
            layoutControlItem21.Name = "layoutControlItem21";
            layoutControlItem21.Size = new Size(97, 23);
            layoutControlItem21.Text = "layoutControlItem21";
            layoutControlItem21.TextSize = new Size(0, 0);
            layoutControlItem21.TextToControlDistance = 0;
            layoutControlItem21.TextVisible = false;
            // 
            // layoutControlItem22
            // 
            layoutControlItem22.Control = rbPremium;
            layoutControlItem22.CustomizationFormText = "layoutControlItem22";
            layoutControlItem22.Location = new Point(97, 0);
            layoutControlItem22.Name = "layoutControlItem22";
            layoutControlItem22.Size = new Size(82, 23);
            layoutControlItem22.Text = "layoutControlItem22";
            layoutControlItem22.TextSize = new Size(0, 0);
            layoutControlItem22.TextToControlDistance = 0;
            layoutControlItem22.TextVisible = false;
            // 
            // layoutControlItem23
            // 
            layoutControlItem23.Control = rbThinFilm;
            layoutControlItem23.CustomizationFormText = "layoutControlItem23";
            layoutControlItem23.Location = new Point(179, 0);
            layoutControlItem23.Name = "layoutControlItem23";
            layoutControlItem23.Size = new Size(71, 23);
            layoutControlItem23.Text = "layoutControlItem23";
            layoutControlItem23.TextSize = new Size(0, 0);
            layoutControlItem23.TextToControlDistance = 0;
            layoutControlItem23.TextVisible = false;
            // 
            // layoutControlItem13
            // 
            layoutControlItem13.Control = seModuleCount;
            layoutControlItem13.CustomizationFormText = "layoutControlItem13";
            layoutControlItem13.Location = new Point(0, 128);
            layoutControlItem13.Name = "layoutControlItem13";
            layoutControlItem13.Size = new Size(258, 24);
            layoutControlItem13.Text = "Module Count";
            layoutControlItem13.TextSize = new Size(72, 13);
            // 
            // layoutControlGroup10
            // 
            layoutControlGroup10.CustomizationFormText = "Group: PV Optimizer";
            layoutControlGroup10.Items.AddRange(new BaseLayoutItem[] { layoutControlItem1, layoutControlItem24 });
            layoutControlGroup10.Location = new Point(0, 152);
            layoutControlGroup10.Name = "layoutControlGroup10";
            layoutControlGroup10.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            layoutControlGroup10.Size = new Size(258, 75);
            layoutControlGroup10.Text = "PV Optimizer";
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = cbUsePVOptimizer;
            layoutControlItem1.CustomizationFormText = "layoutControlItem1";
            layoutControlItem1.Location = new Point(0, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Size = new Size(250, 23);
            layoutControlItem1.Text = "layoutControlItem1";
            layoutControlItem1.TextSize = new Size(0, 0);
            layoutControlItem1.TextToControlDistance = 0;
            layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem24
            // 
            layoutControlItem24.Control = txtPVOptimizer;
            layoutControlItem24.CustomizationFormText = "Name";
            layoutControlItem24.Location = new Point(0, 23);
            layoutControlItem24.Name = "layoutControlItem24";
            layoutControlItem24.Size = new Size(250, 24);
            layoutControlItem24.Text = "Name";
            layoutControlItem24.TextSize = new Size(0, 0);
            layoutControlItem24.TextToControlDistance = 0;
            layoutControlItem24.TextVisible = false;
            // 
            // layoutControlGroup7
            // 
            layoutControlGroup7.CustomizationFormText = "layoutControlGroup7";
            layoutControlGroup7.Items.AddRange(new BaseLayoutItem[] { layoutControlItem6, emptySpaceItem6, layoutControlItem4, layoutControlItem10, layoutControlItem8, layoutControlItem7, layoutControlItem11 });
            layoutControlGroup7.Location = new Point(0, 255);
            layoutControlGroup7.Name = "layoutControlGroup7";
            layoutControlGroup7.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            layoutControlGroup7.Size = new Size(266, 153);
            layoutControlGroup7.Text = "Inverter Information";
            // 
            // layoutControlItem6
            // 
            layoutControlItem6.Control = lblInverterManufacturer;
            layoutControlItem6.CustomizationFormText = "layoutControlItem6";
            layoutControlItem6.Location = new Point(0, 0);
            layoutControlItem6.Name = "layoutControlItem6";
            layoutControlItem6.Size = new Size(258, 17);
            layoutControlItem6.Text = "layoutControlItem6";
            layoutControlItem6.TextSize = new Size(0, 0);
            layoutControlItem6.TextToControlDistance = 0;
            layoutControlItem6.TextVisible = false;
            // 
            // emptySpaceItem6
            // 
            emptySpaceItem6.AllowHotTrack = false;
            emptySpaceItem6.CustomizationFormText = "emptySpaceItem6";
            emptySpaceItem6.Location = new Point(0, 51);
            emptySpaceItem6.Name = "emptySpaceItem6";
            emptySpaceItem6.Size = new Size(109, 26);
            emptySpaceItem6.Text = "emptySpaceItem6";
            emptySpaceItem6.TextSize = new Size(0, 0);
            // 
            // layoutControlItem4
            // 
            layoutControlItem4.Control = btnSelectInverter;
            layoutControlItem4.CustomizationFormText = "layoutControlItem4";
            layoutControlItem4.Location = new Point(109, 51);
            layoutControlItem4.Name = "layoutControlItem4";
            layoutControlItem4.Size = new Size(149, 26);
            layoutControlItem4.Text = "layoutControlItem4";
            layoutControlItem4.TextSize = new Size(0, 0);
            layoutControlItem4.TextToControlDistance = 0;
            layoutControlItem4.TextVisible = false;
            // 
            // layoutControlItem10
            // 
            layoutControlItem10.Control = seInverterCount;
            layoutControlItem10.CustomizationFormText = "Inverter Count";
            layoutControlItem10.Location = new Point(0, 101);
            layoutControlItem10.Name = "layoutControlItem10";
            layoutControlItem10.Size = new Size(258, 24);
            layoutControlItem10.Text = "Inverter Count";
            layoutControlItem10.TextSize = new Size(72, 13);
            // 
            // layoutControlItem8
            // 
            layoutControlItem8.Control = lblInverterModel;
            layoutControlItem8.CustomizationFormText = "layoutControlItem8";
            layoutControlItem8.Location = new Point(0, 17);
            layoutControlItem8.Name = "layoutControlItem8";
            layoutControlItem8.Size = new Size(258, 17);
            layoutControlItem8.Text = "layoutControlItem8";
            layoutControlItem8.TextSize = new Size(0, 0);
            layoutControlItem8.TextToControlDistance = 0;
            layoutControlItem8.TextVisible = false;
            // 
            // layoutControlItem7
            // 
            layoutControlItem7.Control = lblInverterRating;
            layoutControlItem7.CustomizationFormText = "layoutControlItem7";
            layoutControlItem7.Location = new Point(0, 34);
            layoutControlItem7.Name = "layoutControlItem7";
            layoutControlItem7.Size = new Size(258, 17);
            layoutControlItem7.Text = "layoutControlItem7";
            layoutControlItem7.TextSize = new Size(0, 0);
            layoutControlItem7.TextToControlDistance = 0;
            layoutControlItem7.TextVisible = false;
            // 
            // layoutControlItem11
            // 
            layoutControlItem11.Control = lnkAddMultiDesignInverter;
            layoutControlItem11.CustomizationFormText = "layoutControlItem11";
            layoutControlItem11.Location = new Point(0, 77);
            layoutControlItem11.Name = "layoutControlItem11";
            layoutControlItem11.Size = new Size(258, 24);
            layoutControlItem11.Text = "layoutControlItem11";
            layoutControlItem11.TextSize = new Size(0, 0);
            layoutControlItem11.TextToControlDistance = 0;
            layoutControlItem11.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            emptySpaceItem1.AllowHotTrack = false;
            emptySpaceItem1.CustomizationFormText = "emptySpaceItem1";
            emptySpaceItem1.Location = new Point(0, 408);
            emptySpaceItem1.Name = "emptySpaceItem1";
            emptySpaceItem1.Size = new Size(266, 241);
            emptySpaceItem1.Text = "emptySpaceItem1";
            emptySpaceItem1.TextSize = new Size(0, 0);
            // 
            // EquipmentWithNoTarget
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            AutoSize = true;
            Controls.Add(layoutControl1);
            Name = "EquipmentWithNoTarget";
            Size = new Size(268, 651);
            ((ISupportInitialize)layoutControl1).EndInit();
            layoutControl1.ResumeLayout(false);
            ((ISupportInitialize)seInverterCount.Properties).EndInit();
            ((ISupportInitialize)txtPVOptimizer.Properties).EndInit();
            ((ISupportInitialize)cbUsePVOptimizer.Properties).EndInit();
            ((ISupportInitialize)rbThinFilm.Properties).EndInit();
            ((ISupportInitialize)rbPremium.Properties).EndInit();
            ((ISupportInitialize)rbStandard.Properties).EndInit();
            ((ISupportInitialize)seModuleCount.Properties).EndInit();
            ((ISupportInitialize)layoutControlGroup2).EndInit();
            ((ISupportInitialize)layoutControlGroup8).EndInit();
            ((ISupportInitialize)layoutControlItem20).EndInit();
            ((ISupportInitialize)layoutControlItem19).EndInit();
            ((ISupportInitialize)layoutControlItem3).EndInit();
            ((ISupportInitialize)layoutControlItem2).EndInit();
            ((ISupportInitialize)emptySpaceItem4).EndInit();
            ((ISupportInitialize)layoutControlGroup9).EndInit();
            ((ISupportInitialize)layoutControlItem21).EndInit();
            ((ISupportInitialize)layoutControlItem22).EndInit();
            ((ISupportInitialize)layoutControlItem23).EndInit();
            ((ISupportInitialize)layoutControlItem13).EndInit();
            ((ISupportInitialize)layoutControlGroup10).EndInit();
            ((ISupportInitialize)layoutControlItem1).EndInit();
            ((ISupportInitialize)layoutControlItem24).EndInit();
            ((ISupportInitialize)layoutControlGroup7).EndInit();
            ((ISupportInitialize)layoutControlItem6).EndInit();
            ((ISupportInitialize)emptySpaceItem6).EndInit();
            ((ISupportInitialize)layoutControlItem4).EndInit();
            ((ISupportInitialize)layoutControlItem10).EndInit();
            ((ISupportInitialize)layoutControlItem8).EndInit();
            ((ISupportInitialize)layoutControlItem7).EndInit();
            ((ISupportInitialize)layoutControlItem11).EndInit();
            ((ISupportInitialize)emptySpaceItem1).EndInit();
            ResumeLayout(false);
        }

        private IContainer components;

        private SpinEdit seModuleCount;
        private LayoutControl layoutControl1;
        private LayoutControlGroup layoutControlGroup2;
        private LabelControl lblModuleRating;
        private LabelControl lblModuleModel;
        private LabelControl lblModuleManufacturer;
        private LayoutControlItem layoutControlItem2;
        private LayoutControlItem layoutControlItem3;
        private LayoutControlItem layoutControlItem19;
        private SimpleButton btnSelectModule;
        private CheckEdit rbThinFilm;
        private CheckEdit rbPremium;
        private CheckEdit rbStandard;
        private LayoutControlGroup layoutControlGroup8;
        private LayoutControlItem layoutControlItem20;
        private EmptySpaceItem emptySpaceItem4;
        private LayoutControlGroup layoutControlGroup9;
        private LayoutControlItem layoutControlItem23;
        private LayoutControlItem layoutControlItem21;
        private LayoutControlItem layoutControlItem22;
        private TextEdit txtPVOptimizer;
        private CheckEdit cbUsePVOptimizer;
        private LayoutControlGroup layoutControlGroup10;
        private LayoutControlItem layoutControlItem1;
        private LayoutControlItem layoutControlItem24;
        private SpinEdit seInverterCount;
        private LabelControl lblInverterManufacturer;
        private SimpleButton btnSelectInverter;
        private LayoutControlGroup layoutControlGroup7;
        private LayoutControlItem layoutControlItem6;
        private EmptySpaceItem emptySpaceItem6;
        private LayoutControlItem layoutControlItem4;
        private LayoutControlItem layoutControlItem13;
        private LayoutControlItem layoutControlItem10;
        private EmptySpaceItem emptySpaceItem1;
        private LabelControl lblInverterModel;
        private LabelControl lblInverterRating;
        private LayoutControlItem layoutControlItem8;
        private LayoutControlItem layoutControlItem7;
        private LinkLabel lnkAddMultiDesignInverter;
        private LayoutControlItem layoutControlItem11;
    }
}
