namespace RM.NonPresenterForms.TraceWizard
{
    partial class CreateTraceForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateTraceForm));
            this.panel2 = new DevExpress.XtraEditors.PanelControl();
            this.btnHelp = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnNext = new DevExpress.XtraEditors.SimpleButton();
            this.btnPrevious = new DevExpress.XtraEditors.SimpleButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.llClearDataPoints = new System.Windows.Forms.LinkLabel();
            this.llResetReferencePoints = new System.Windows.Forms.LinkLabel();
            this.linkLabel3 = new System.Windows.Forms.LinkLabel();
            this.linkLabel5 = new System.Windows.Forms.LinkLabel();
            this.linkLabel6 = new System.Windows.Forms.LinkLabel();
            this.panMain = new DevExpress.XtraEditors.PanelControl();
            this.tabControl = new DevExpress.XtraTab.XtraTabControl();
            this.tabCrop = new DevExpress.XtraTab.XtraTabPage();
            this.panCrop = new DevExpress.XtraEditors.PanelControl();
            this.panCropRight = new DevExpress.XtraEditors.PanelControl();
            this.panel8 = new DevExpress.XtraEditors.PanelControl();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.memoEdit1 = new DevExpress.XtraEditors.MemoEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.txtImageName = new DevExpress.XtraEditors.TextEdit();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.label1 = new DevExpress.XtraEditors.LabelControl();
            this.llPadImage = new System.Windows.Forms.LinkLabel();
            this.llResetCropping = new System.Windows.Forms.LinkLabel();
            this.tabCalibrate = new DevExpress.XtraTab.XtraTabPage();
            this.panCalibrate = new DevExpress.XtraEditors.PanelControl();
            this.panCalibrationRight = new DevExpress.XtraEditors.PanelControl();
            this.panRtCalibrate = new DevExpress.XtraEditors.PanelControl();
            this.panel7 = new DevExpress.XtraEditors.PanelControl();
            this.label20 = new DevExpress.XtraEditors.LabelControl();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.tabTracer = new DevExpress.XtraTab.XtraTabPage();
            this.panTracer = new DevExpress.XtraEditors.PanelControl();
            this.panTracerRight = new DevExpress.XtraEditors.PanelControl();
            this.panel5 = new DevExpress.XtraEditors.PanelControl();
            this.gbRectilinearSize = new DevExpress.XtraEditors.GroupControl();
            this.rectilinearAspectRatio1 = new BrinoTra.Forms.RectilinearAspectRatio();
            this.label21 = new DevExpress.XtraEditors.LabelControl();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.llChangeTraceColor = new System.Windows.Forms.LinkLabel();
            this.lblTraceColor = new DevExpress.XtraEditors.LabelControl();
            this.tabDeciduous = new DevExpress.XtraTab.XtraTabPage();
            this.panDeciduous = new DevExpress.XtraEditors.PanelControl();
            this.panDeciduousRight = new DevExpress.XtraEditors.PanelControl();
            this.panel27 = new DevExpress.XtraEditors.PanelControl();
            this.panel28 = new DevExpress.XtraEditors.PanelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.label22 = new DevExpress.XtraEditors.LabelControl();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new DevExpress.XtraEditors.GroupControl();
            this.udDeciduousTransparency = new DevExpress.XtraEditors.SpinEdit();
            this.cmbDeciduousLastMonth = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label17 = new DevExpress.XtraEditors.LabelControl();
            this.label19 = new DevExpress.XtraEditors.LabelControl();
            this.label18 = new DevExpress.XtraEditors.LabelControl();
            this.label15 = new DevExpress.XtraEditors.LabelControl();
            this.label16 = new DevExpress.XtraEditors.LabelControl();
            this.cmbDeciduousFirstMonth = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblHemisphere = new DevExpress.XtraEditors.LabelControl();
            this.tabDistance = new DevExpress.XtraTab.XtraTabPage();
            this.panDistance = new DevExpress.XtraEditors.PanelControl();
            this.panDistanceRight = new DevExpress.XtraEditors.PanelControl();
            this.panDistanceLeft = new DevExpress.XtraEditors.PanelControl();
            this.panDistanceLeftUser = new DevExpress.XtraEditors.PanelControl();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.ucMoveDistance = new RM.NonPresenterForms.TraceWizard.MoveDistanceType2();
            this.label12 = new DevExpress.XtraEditors.LabelControl();
            this.label11 = new DevExpress.XtraEditors.LabelControl();
            this.linkLabel7 = new System.Windows.Forms.LinkLabel();
            this.label14 = new DevExpress.XtraEditors.LabelControl();
            this.btnResetShade = new DevExpress.XtraEditors.SimpleButton();
            this.btnAdjustShade = new DevExpress.XtraEditors.SimpleButton();
            this.label13 = new DevExpress.XtraEditors.LabelControl();
            this.label9 = new DevExpress.XtraEditors.LabelControl();
            this.label8 = new DevExpress.XtraEditors.LabelControl();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.panel15 = new DevExpress.XtraEditors.PanelControl();
            this.panel16 = new DevExpress.XtraEditors.PanelControl();
            this.panel17 = new DevExpress.XtraEditors.PanelControl();
            this.panel18 = new DevExpress.XtraEditors.PanelControl();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.panel19 = new DevExpress.XtraEditors.PanelControl();
            this.panel20 = new DevExpress.XtraEditors.PanelControl();
            this.panel21 = new DevExpress.XtraEditors.PanelControl();
            this.panel22 = new DevExpress.XtraEditors.PanelControl();
            this.panel23 = new DevExpress.XtraEditors.PanelControl();
            this.panel24 = new DevExpress.XtraEditors.PanelControl();
            this.panel25 = new DevExpress.XtraEditors.PanelControl();
            this.panel26 = new DevExpress.XtraEditors.PanelControl();
            this.linkLabel4 = new System.Windows.Forms.LinkLabel();
            this.label3 = new DevExpress.XtraEditors.LabelControl();
            this.dxErrorProvider1 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.lblImageName2 = new DevExpress.XtraEditors.LabelControl();
            this.txtImageName2 = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.panel2)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panMain)).BeginInit();
            this.panMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabCrop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panCrop)).BeginInit();
            this.panCrop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panCropRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel8)).BeginInit();
            this.panel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtImageName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.tabCalibrate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panCalibrate)).BeginInit();
            this.panCalibrate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panCalibrationRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panRtCalibrate)).BeginInit();
            this.panRtCalibrate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel7)).BeginInit();
            this.panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.tabTracer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panTracer)).BeginInit();
            this.panTracer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panTracerRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel5)).BeginInit();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbRectilinearSize)).BeginInit();
            this.gbRectilinearSize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.tabDeciduous.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panDeciduous)).BeginInit();
            this.panDeciduous.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panDeciduousRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel27)).BeginInit();
            this.panel27.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel28)).BeginInit();
            this.panel28.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udDeciduousTransparency.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbDeciduousLastMonth.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbDeciduousFirstMonth.Properties)).BeginInit();
            this.tabDistance.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panDistance)).BeginInit();
            this.panDistance.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panDistanceRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panDistanceLeft)).BeginInit();
            this.panDistanceLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panDistanceLeftUser)).BeginInit();
            this.panDistanceLeftUser.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel15)).BeginInit();
            this.panel15.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel17)).BeginInit();
            this.panel17.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel18)).BeginInit();
            this.panel18.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel19)).BeginInit();
            this.panel19.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel21)).BeginInit();
            this.panel21.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel22)).BeginInit();
            this.panel22.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel23)).BeginInit();
            this.panel23.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel24)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel25)).BeginInit();
            this.panel25.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel26)).BeginInit();
            this.panel26.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtImageName2.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panel2.Controls.Add(this.btnHelp);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnNext);
            this.panel2.Controls.Add(this.btnPrevious);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnHelp.Appearance.Font")));
            this.btnHelp.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnHelp.Appearance.ForeColor")));
            this.btnHelp.Appearance.Options.UseFont = true;
            this.btnHelp.Appearance.Options.UseForeColor = true;
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Click += new System.EventHandler(this.BtnHelpClick);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.Name = "btnNext";
            this.btnNext.Click += new System.EventHandler(this.BtnNextClick);
            // 
            // btnPrevious
            // 
            resources.ApplyResources(this.btnPrevious, "btnPrevious");
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Click += new System.EventHandler(this.BtnPreviousClick);
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // llClearDataPoints
            // 
            resources.ApplyResources(this.llClearDataPoints, "llClearDataPoints");
            this.llClearDataPoints.Name = "llClearDataPoints";
            this.llClearDataPoints.TabStop = true;
            this.toolTip1.SetToolTip(this.llClearDataPoints, resources.GetString("llClearDataPoints.ToolTip"));
            this.llClearDataPoints.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkClearDataPointsLinkClicked);
            // 
            // llResetReferencePoints
            // 
            resources.ApplyResources(this.llResetReferencePoints, "llResetReferencePoints");
            this.llResetReferencePoints.Name = "llResetReferencePoints";
            this.llResetReferencePoints.TabStop = true;
            this.toolTip1.SetToolTip(this.llResetReferencePoints, resources.GetString("llResetReferencePoints.ToolTip"));
            this.llResetReferencePoints.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkResetReferencePointsLinkClicked);
            // 
            // linkLabel3
            // 
            resources.ApplyResources(this.linkLabel3, "linkLabel3");
            this.linkLabel3.Name = "linkLabel3";
            this.linkLabel3.TabStop = true;
            this.toolTip1.SetToolTip(this.linkLabel3, resources.GetString("linkLabel3.ToolTip"));
            // 
            // linkLabel5
            // 
            resources.ApplyResources(this.linkLabel5, "linkLabel5");
            this.linkLabel5.Name = "linkLabel5";
            this.linkLabel5.TabStop = true;
            this.toolTip1.SetToolTip(this.linkLabel5, resources.GetString("linkLabel5.ToolTip"));
            // 
            // linkLabel6
            // 
            resources.ApplyResources(this.linkLabel6, "linkLabel6");
            this.linkLabel6.Name = "linkLabel6";
            this.linkLabel6.TabStop = true;
            this.toolTip1.SetToolTip(this.linkLabel6, resources.GetString("linkLabel6.ToolTip"));
            // 
            // panMain
            // 
            this.panMain.Controls.Add(this.tabControl);
            resources.ApplyResources(this.panMain, "panMain");
            this.panMain.Name = "panMain";
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedTabPage = this.tabCrop;
            this.tabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabCrop,
            this.tabCalibrate,
            this.tabTracer,
            this.tabDeciduous,
            this.tabDistance});
            // 
            // tabCrop
            // 
            this.tabCrop.Controls.Add(this.panCrop);
            this.tabCrop.Name = "tabCrop";
            resources.ApplyResources(this.tabCrop, "tabCrop");
            // 
            // panCrop
            // 
            this.panCrop.Controls.Add(this.panCropRight);
            this.panCrop.Controls.Add(this.panel8);
            resources.ApplyResources(this.panCrop, "panCrop");
            this.panCrop.Name = "panCrop";
            // 
            // panCropRight
            // 
            resources.ApplyResources(this.panCropRight, "panCropRight");
            this.panCropRight.Name = "panCropRight";
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.groupControl1);
            this.panel8.Controls.Add(this.labelControl2);
            this.panel8.Controls.Add(this.memoEdit1);
            this.panel8.Controls.Add(this.labelControl1);
            this.panel8.Controls.Add(this.txtImageName);
            this.panel8.Controls.Add(this.pictureBox3);
            this.panel8.Controls.Add(this.label1);
            this.panel8.Controls.Add(this.llPadImage);
            this.panel8.Controls.Add(this.llResetCropping);
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.Name = "panel8";
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.labelControl5);
            this.groupControl1.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.Name = "groupControl1";
            // 
            // labelControl5
            // 
            this.labelControl5.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl5.Appearance.Font")));
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // labelControl2
            // 
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // 
            // memoEdit1
            // 
            resources.ApplyResources(this.memoEdit1, "memoEdit1");
            this.memoEdit1.Name = "memoEdit1";
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // txtImageName
            // 
            resources.ApplyResources(this.txtImageName, "txtImageName");
            this.txtImageName.Name = "txtImageName";
            this.txtImageName.EditValueChanged += new System.EventHandler(this.txtImageName_EditValueChanged);
            // 
            // pictureBox3
            // 
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // label1
            // 
            this.label1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("label1.Appearance.Font")));
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // llPadImage
            // 
            resources.ApplyResources(this.llPadImage, "llPadImage");
            this.llPadImage.Name = "llPadImage";
            this.llPadImage.TabStop = true;
            this.llPadImage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LlPadImageLinkClicked);
            // 
            // llResetCropping
            // 
            resources.ApplyResources(this.llResetCropping, "llResetCropping");
            this.llResetCropping.Name = "llResetCropping";
            this.llResetCropping.TabStop = true;
            this.llResetCropping.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LlResetCroppingLinkClicked);
            // 
            // tabCalibrate
            // 
            this.tabCalibrate.Controls.Add(this.panCalibrate);
            this.tabCalibrate.Name = "tabCalibrate";
            resources.ApplyResources(this.tabCalibrate, "tabCalibrate");
            // 
            // panCalibrate
            // 
            this.panCalibrate.Controls.Add(this.panCalibrationRight);
            this.panCalibrate.Controls.Add(this.panRtCalibrate);
            resources.ApplyResources(this.panCalibrate, "panCalibrate");
            this.panCalibrate.Name = "panCalibrate";
            // 
            // panCalibrationRight
            // 
            resources.ApplyResources(this.panCalibrationRight, "panCalibrationRight");
            this.panCalibrationRight.Name = "panCalibrationRight";
            // 
            // panRtCalibrate
            // 
            this.panRtCalibrate.Controls.Add(this.panel7);
            resources.ApplyResources(this.panRtCalibrate, "panRtCalibrate");
            this.panRtCalibrate.Name = "panRtCalibrate";
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.label20);
            this.panel7.Controls.Add(this.pictureBox2);
            this.panel7.Controls.Add(this.llResetReferencePoints);
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Name = "panel7";
            // 
            // label20
            // 
            this.label20.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("label20.Appearance.Font")));
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // tabTracer
            // 
            this.tabTracer.Controls.Add(this.panTracer);
            this.tabTracer.Name = "tabTracer";
            resources.ApplyResources(this.tabTracer, "tabTracer");
            // 
            // panTracer
            // 
            this.panTracer.Controls.Add(this.panTracerRight);
            this.panTracer.Controls.Add(this.panel5);
            resources.ApplyResources(this.panTracer, "panTracer");
            this.panTracer.Name = "panTracer";
            // 
            // panTracerRight
            // 
            resources.ApplyResources(this.panTracerRight, "panTracerRight");
            this.panTracerRight.Name = "panTracerRight";
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.lblImageName2);
            this.panel5.Controls.Add(this.txtImageName2);
            this.panel5.Controls.Add(this.gbRectilinearSize);
            this.panel5.Controls.Add(this.label21);
            this.panel5.Controls.Add(this.pictureBox4);
            this.panel5.Controls.Add(this.llChangeTraceColor);
            this.panel5.Controls.Add(this.lblTraceColor);
            this.panel5.Controls.Add(this.llClearDataPoints);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // gbRectilinearSize
            // 
            this.gbRectilinearSize.Controls.Add(this.rectilinearAspectRatio1);
            resources.ApplyResources(this.gbRectilinearSize, "gbRectilinearSize");
            this.gbRectilinearSize.Name = "gbRectilinearSize";
            // 
            // rectilinearAspectRatio1
            // 
            resources.ApplyResources(this.rectilinearAspectRatio1, "rectilinearAspectRatio1");
            this.rectilinearAspectRatio1.Name = "rectilinearAspectRatio1";
            // 
            // label21
            // 
            this.label21.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("label21.Appearance.Font")));
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // pictureBox4
            // 
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // llChangeTraceColor
            // 
            this.llChangeTraceColor.ActiveLinkColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.llChangeTraceColor, "llChangeTraceColor");
            this.llChangeTraceColor.Name = "llChangeTraceColor";
            this.llChangeTraceColor.TabStop = true;
            this.llChangeTraceColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LlChangeTraceColorLinkClicked);
            // 
            // lblTraceColor
            // 
            this.lblTraceColor.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("lblTraceColor.Appearance.BackColor")));
            this.lblTraceColor.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.lblTraceColor, "lblTraceColor");
            this.lblTraceColor.Name = "lblTraceColor";
            // 
            // tabDeciduous
            // 
            this.tabDeciduous.Controls.Add(this.panDeciduous);
            this.tabDeciduous.Name = "tabDeciduous";
            resources.ApplyResources(this.tabDeciduous, "tabDeciduous");
            // 
            // panDeciduous
            // 
            this.panDeciduous.Controls.Add(this.panDeciduousRight);
            this.panDeciduous.Controls.Add(this.panel27);
            resources.ApplyResources(this.panDeciduous, "panDeciduous");
            this.panDeciduous.Name = "panDeciduous";
            // 
            // panDeciduousRight
            // 
            resources.ApplyResources(this.panDeciduousRight, "panDeciduousRight");
            this.panDeciduousRight.Name = "panDeciduousRight";
            // 
            // panel27
            // 
            this.panel27.Controls.Add(this.panel28);
            resources.ApplyResources(this.panel27, "panel27");
            this.panel27.Name = "panel27";
            // 
            // panel28
            // 
            this.panel28.Controls.Add(this.labelControl3);
            this.panel28.Controls.Add(this.label22);
            this.panel28.Controls.Add(this.pictureBox5);
            this.panel28.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.panel28, "panel28");
            this.panel28.Name = "panel28";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl3.Appearance.Font")));
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            // 
            // label22
            // 
            this.label22.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("label22.Appearance.Font")));
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // pictureBox5
            // 
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.udDeciduousTransparency);
            this.groupBox1.Controls.Add(this.cmbDeciduousLastMonth);
            this.groupBox1.Controls.Add(this.label17);
            this.groupBox1.Controls.Add(this.label19);
            this.groupBox1.Controls.Add(this.label18);
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this.cmbDeciduousFirstMonth);
            this.groupBox1.Controls.Add(this.lblHemisphere);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            // 
            // udDeciduousTransparency
            // 
            resources.ApplyResources(this.udDeciduousTransparency, "udDeciduousTransparency");
            this.udDeciduousTransparency.Name = "udDeciduousTransparency";
            this.udDeciduousTransparency.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.udDeciduousTransparency.Properties.IsFloatValue = false;
            this.udDeciduousTransparency.Properties.Mask.EditMask = resources.GetString("udDeciduousTransparency.Properties.Mask.EditMask");
            this.udDeciduousTransparency.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.udDeciduousTransparency.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // cmbDeciduousLastMonth
            // 
            resources.ApplyResources(this.cmbDeciduousLastMonth, "cmbDeciduousLastMonth");
            this.cmbDeciduousLastMonth.Name = "cmbDeciduousLastMonth";
            this.cmbDeciduousLastMonth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbDeciduousLastMonth.Properties.Buttons"))))});
            this.cmbDeciduousLastMonth.Properties.Items.AddRange(new object[] {
            resources.GetString("cmbDeciduousLastMonth.Properties.Items"),
            resources.GetString("cmbDeciduousLastMonth.Properties.Items1"),
            resources.GetString("cmbDeciduousLastMonth.Properties.Items2"),
            resources.GetString("cmbDeciduousLastMonth.Properties.Items3"),
            resources.GetString("cmbDeciduousLastMonth.Properties.Items4"),
            resources.GetString("cmbDeciduousLastMonth.Properties.Items5"),
            resources.GetString("cmbDeciduousLastMonth.Properties.Items6"),
            resources.GetString("cmbDeciduousLastMonth.Properties.Items7"),
            resources.GetString("cmbDeciduousLastMonth.Properties.Items8"),
            resources.GetString("cmbDeciduousLastMonth.Properties.Items9"),
            resources.GetString("cmbDeciduousLastMonth.Properties.Items10"),
            resources.GetString("cmbDeciduousLastMonth.Properties.Items11")});
            this.cmbDeciduousLastMonth.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // cmbDeciduousFirstMonth
            // 
            resources.ApplyResources(this.cmbDeciduousFirstMonth, "cmbDeciduousFirstMonth");
            this.cmbDeciduousFirstMonth.Name = "cmbDeciduousFirstMonth";
            this.cmbDeciduousFirstMonth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbDeciduousFirstMonth.Properties.Buttons"))))});
            this.cmbDeciduousFirstMonth.Properties.Items.AddRange(new object[] {
            resources.GetString("cmbDeciduousFirstMonth.Properties.Items"),
            resources.GetString("cmbDeciduousFirstMonth.Properties.Items1"),
            resources.GetString("cmbDeciduousFirstMonth.Properties.Items2"),
            resources.GetString("cmbDeciduousFirstMonth.Properties.Items3"),
            resources.GetString("cmbDeciduousFirstMonth.Properties.Items4"),
            resources.GetString("cmbDeciduousFirstMonth.Properties.Items5"),
            resources.GetString("cmbDeciduousFirstMonth.Properties.Items6"),
            resources.GetString("cmbDeciduousFirstMonth.Properties.Items7"),
            resources.GetString("cmbDeciduousFirstMonth.Properties.Items8"),
            resources.GetString("cmbDeciduousFirstMonth.Properties.Items9"),
            resources.GetString("cmbDeciduousFirstMonth.Properties.Items10"),
            resources.GetString("cmbDeciduousFirstMonth.Properties.Items11")});
            this.cmbDeciduousFirstMonth.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // lblHemisphere
            // 
            this.lblHemisphere.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblHemisphere.Appearance.Font")));
            resources.ApplyResources(this.lblHemisphere, "lblHemisphere");
            this.lblHemisphere.Name = "lblHemisphere";
            // 
            // tabDistance
            // 
            this.tabDistance.Controls.Add(this.panDistance);
            this.tabDistance.Name = "tabDistance";
            resources.ApplyResources(this.tabDistance, "tabDistance");
            // 
            // panDistance
            // 
            this.panDistance.Controls.Add(this.panDistanceRight);
            this.panDistance.Controls.Add(this.panDistanceLeft);
            resources.ApplyResources(this.panDistance, "panDistance");
            this.panDistance.Name = "panDistance";
            // 
            // panDistanceRight
            // 
            resources.ApplyResources(this.panDistanceRight, "panDistanceRight");
            this.panDistanceRight.Name = "panDistanceRight";
            // 
            // panDistanceLeft
            // 
            this.panDistanceLeft.Controls.Add(this.panDistanceLeftUser);
            resources.ApplyResources(this.panDistanceLeft, "panDistanceLeft");
            this.panDistanceLeft.Name = "panDistanceLeft";
            // 
            // panDistanceLeftUser
            // 
            this.panDistanceLeftUser.Controls.Add(this.pictureBox6);
            this.panDistanceLeftUser.Controls.Add(this.labelControl4);
            this.panDistanceLeftUser.Controls.Add(this.ucMoveDistance);
            this.panDistanceLeftUser.Controls.Add(this.label12);
            this.panDistanceLeftUser.Controls.Add(this.label11);
            this.panDistanceLeftUser.Controls.Add(this.linkLabel7);
            this.panDistanceLeftUser.Controls.Add(this.label14);
            this.panDistanceLeftUser.Controls.Add(this.btnResetShade);
            this.panDistanceLeftUser.Controls.Add(this.btnAdjustShade);
            this.panDistanceLeftUser.Controls.Add(this.label13);
            this.panDistanceLeftUser.Controls.Add(this.label9);
            this.panDistanceLeftUser.Controls.Add(this.label8);
            resources.ApplyResources(this.panDistanceLeftUser, "panDistanceLeftUser");
            this.panDistanceLeftUser.Name = "panDistanceLeftUser";
            // 
            // pictureBox6
            // 
            resources.ApplyResources(this.pictureBox6, "pictureBox6");
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.TabStop = false;
            // 
            // labelControl4
            // 
            this.labelControl4.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl4.Appearance.Font")));
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            // 
            // ucMoveDistance
            // 
            resources.ApplyResources(this.ucMoveDistance, "ucMoveDistance");
            this.ucMoveDistance.Name = "ucMoveDistance";
            // 
            // label12
            // 
            this.label12.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("label12.Appearance.Font")));
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label11
            // 
            this.label11.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("label11.Appearance.Font")));
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // linkLabel7
            // 
            resources.ApplyResources(this.linkLabel7, "linkLabel7");
            this.linkLabel7.Name = "linkLabel7";
            this.linkLabel7.TabStop = true;
            this.linkLabel7.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SurveyPositionAdjusterHelp_LinkClicked);
            // 
            // label14
            // 
            this.label14.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("label14.Appearance.Font")));
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // btnResetShade
            // 
            resources.ApplyResources(this.btnResetShade, "btnResetShade");
            this.btnResetShade.Name = "btnResetShade";
            this.btnResetShade.Click += new System.EventHandler(this.BtnResetShadeClick);
            // 
            // btnAdjustShade
            // 
            resources.ApplyResources(this.btnAdjustShade, "btnAdjustShade");
            this.btnAdjustShade.Name = "btnAdjustShade";
            this.btnAdjustShade.Click += new System.EventHandler(this.BtnAdjustShadeClick);
            // 
            // label13
            // 
            this.label13.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("label13.Appearance.Font")));
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label9
            // 
            this.label9.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("label9.Appearance.Font")));
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label8
            // 
            this.label8.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("label8.Appearance.Font")));
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // panel15
            // 
            this.panel15.Controls.Add(this.panel16);
            this.panel15.Controls.Add(this.panel17);
            resources.ApplyResources(this.panel15, "panel15");
            this.panel15.Name = "panel15";
            // 
            // panel16
            // 
            resources.ApplyResources(this.panel16, "panel16");
            this.panel16.Name = "panel16";
            // 
            // panel17
            // 
            this.panel17.Controls.Add(this.panel18);
            resources.ApplyResources(this.panel17, "panel17");
            this.panel17.Name = "panel17";
            // 
            // panel18
            // 
            this.panel18.Controls.Add(this.linkLabel1);
            this.panel18.Controls.Add(this.linkLabel2);
            resources.ApplyResources(this.panel18, "panel18");
            this.panel18.Name = "panel18";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            // 
            // linkLabel2
            // 
            resources.ApplyResources(this.linkLabel2, "linkLabel2");
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.TabStop = true;
            // 
            // panel19
            // 
            this.panel19.Controls.Add(this.panel20);
            this.panel19.Controls.Add(this.panel21);
            resources.ApplyResources(this.panel19, "panel19");
            this.panel19.Name = "panel19";
            // 
            // panel20
            // 
            resources.ApplyResources(this.panel20, "panel20");
            this.panel20.Name = "panel20";
            // 
            // panel21
            // 
            this.panel21.Controls.Add(this.panel22);
            resources.ApplyResources(this.panel21, "panel21");
            this.panel21.Name = "panel21";
            // 
            // panel22
            // 
            this.panel22.Controls.Add(this.linkLabel3);
            resources.ApplyResources(this.panel22, "panel22");
            this.panel22.Name = "panel22";
            // 
            // panel23
            // 
            this.panel23.Controls.Add(this.panel24);
            this.panel23.Controls.Add(this.panel25);
            resources.ApplyResources(this.panel23, "panel23");
            this.panel23.Name = "panel23";
            // 
            // panel24
            // 
            resources.ApplyResources(this.panel24, "panel24");
            this.panel24.Name = "panel24";
            // 
            // panel25
            // 
            this.panel25.Controls.Add(this.panel26);
            resources.ApplyResources(this.panel25, "panel25");
            this.panel25.Name = "panel25";
            // 
            // panel26
            // 
            this.panel26.Controls.Add(this.linkLabel4);
            this.panel26.Controls.Add(this.label3);
            this.panel26.Controls.Add(this.linkLabel5);
            this.panel26.Controls.Add(this.linkLabel6);
            resources.ApplyResources(this.panel26, "panel26");
            this.panel26.Name = "panel26";
            // 
            // linkLabel4
            // 
            this.linkLabel4.ActiveLinkColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.linkLabel4, "linkLabel4");
            this.linkLabel4.Name = "linkLabel4";
            this.linkLabel4.TabStop = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("label3.Appearance.BackColor")));
            this.label3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.label3.Name = "label3";
            // 
            // dxErrorProvider1
            // 
            this.dxErrorProvider1.ContainerControl = this;
            // 
            // lblImageName2
            // 
            resources.ApplyResources(this.lblImageName2, "lblImageName2");
            this.lblImageName2.Name = "lblImageName2";
            // 
            // txtImageName2
            // 
            resources.ApplyResources(this.txtImageName2, "txtImageName2");
            this.txtImageName2.Name = "txtImageName2";
            this.txtImageName2.EditValueChanged += new System.EventHandler(this.txtImageName2_EditValueChanged);
            // 
            // CreateTraceForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panMain);
            this.Controls.Add(this.panel2);
            this.DoubleBuffered = true;
            this.Name = "CreateTraceForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CreateTraceForm_FormClosing);
            this.Load += new System.EventHandler(this.SunTraceWizardMainForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.CreateTraceForm_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.panel2)).EndInit();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panMain)).EndInit();
            this.panMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabCrop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panCrop)).EndInit();
            this.panCrop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panCropRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel8)).EndInit();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtImageName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.tabCalibrate.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panCalibrate)).EndInit();
            this.panCalibrate.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panCalibrationRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panRtCalibrate)).EndInit();
            this.panRtCalibrate.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panel7)).EndInit();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.tabTracer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panTracer)).EndInit();
            this.panTracer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panTracerRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel5)).EndInit();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbRectilinearSize)).EndInit();
            this.gbRectilinearSize.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.tabDeciduous.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panDeciduous)).EndInit();
            this.panDeciduous.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panDeciduousRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel27)).EndInit();
            this.panel27.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panel28)).EndInit();
            this.panel28.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udDeciduousTransparency.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbDeciduousLastMonth.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbDeciduousFirstMonth.Properties)).EndInit();
            this.tabDistance.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panDistance)).EndInit();
            this.panDistance.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panDistanceRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panDistanceLeft)).EndInit();
            this.panDistanceLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panDistanceLeftUser)).EndInit();
            this.panDistanceLeftUser.ResumeLayout(false);
            this.panDistanceLeftUser.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel15)).EndInit();
            this.panel15.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panel16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel17)).EndInit();
            this.panel17.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panel18)).EndInit();
            this.panel18.ResumeLayout(false);
            this.panel18.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel19)).EndInit();
            this.panel19.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panel20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel21)).EndInit();
            this.panel21.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panel22)).EndInit();
            this.panel22.ResumeLayout(false);
            this.panel22.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panel23)).EndInit();
            this.panel23.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panel24)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel25)).EndInit();
            this.panel25.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panel26)).EndInit();
            this.panel26.ResumeLayout(false);
            this.panel26.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtImageName2.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.PanelControl panel2;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnNext;
        private DevExpress.XtraEditors.SimpleButton btnPrevious;
        private System.Windows.Forms.ToolTip toolTip1;
        private DevExpress.XtraEditors.PanelControl panMain;
        private DevExpress.XtraTab.XtraTabControl tabControl;
        private DevExpress.XtraTab.XtraTabPage tabCalibrate;
        private DevExpress.XtraEditors.PanelControl panCalibrate;
        private DevExpress.XtraEditors.PanelControl panRtCalibrate;
        private DevExpress.XtraEditors.PanelControl panel7;
        private System.Windows.Forms.LinkLabel llResetReferencePoints;
        private DevExpress.XtraTab.XtraTabPage tabTracer;
        private DevExpress.XtraEditors.PanelControl panTracer;
        private DevExpress.XtraEditors.PanelControl panel5;
        private System.Windows.Forms.LinkLabel llClearDataPoints;
        private DevExpress.XtraTab.XtraTabPage tabDistance;
        private DevExpress.XtraEditors.PanelControl panDistance;
        private DevExpress.XtraEditors.PanelControl panDistanceLeft;
        private DevExpress.XtraEditors.PanelControl panCalibrationRight;
        private DevExpress.XtraEditors.PanelControl panTracerRight;
        private DevExpress.XtraEditors.PanelControl panDistanceRight;
        private DevExpress.XtraTab.XtraTabPage tabCrop;
        private DevExpress.XtraEditors.PanelControl panCrop;
        private DevExpress.XtraEditors.PanelControl panCropRight;
        private DevExpress.XtraEditors.PanelControl panel8;
        private System.Windows.Forms.LinkLabel llResetCropping;
        private System.Windows.Forms.LinkLabel llPadImage;
        private DevExpress.XtraEditors.LabelControl lblTraceColor;
        private System.Windows.Forms.LinkLabel llChangeTraceColor;
        private System.Windows.Forms.ColorDialog colorDialog;
        private DevExpress.XtraEditors.PanelControl panel15;
        private DevExpress.XtraEditors.PanelControl panel16;
        private DevExpress.XtraEditors.PanelControl panel17;
        private DevExpress.XtraEditors.PanelControl panel18;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.LinkLabel linkLabel2;
        private DevExpress.XtraEditors.PanelControl panel19;
        private DevExpress.XtraEditors.PanelControl panel20;
        private DevExpress.XtraEditors.PanelControl panel21;
        private DevExpress.XtraEditors.PanelControl panel22;
        private System.Windows.Forms.LinkLabel linkLabel3;
        private DevExpress.XtraEditors.PanelControl panel23;
        private DevExpress.XtraEditors.PanelControl panel24;
        private DevExpress.XtraEditors.PanelControl panel25;
        private DevExpress.XtraEditors.PanelControl panel26;
        private System.Windows.Forms.LinkLabel linkLabel4;
        private DevExpress.XtraEditors.LabelControl label3;
        private System.Windows.Forms.LinkLabel linkLabel5;
        private System.Windows.Forms.LinkLabel linkLabel6;
        private DevExpress.XtraEditors.PanelControl panDistanceLeftUser;
        private DevExpress.XtraEditors.LabelControl label8;
        private DevExpress.XtraEditors.LabelControl label9;
        private DevExpress.XtraEditors.SimpleButton btnResetShade;
        private DevExpress.XtraEditors.SimpleButton btnAdjustShade;
        private DevExpress.XtraEditors.LabelControl label13;
        private DevExpress.XtraEditors.LabelControl label14;
        private System.Windows.Forms.LinkLabel linkLabel7;
        private DevExpress.XtraEditors.LabelControl label12;
        private DevExpress.XtraEditors.LabelControl label11;
        private DevExpress.XtraEditors.SimpleButton btnHelp;
        private DevExpress.XtraTab.XtraTabPage tabDeciduous;
        private DevExpress.XtraEditors.PanelControl panDeciduous;
        private DevExpress.XtraEditors.PanelControl panel27;
        private DevExpress.XtraEditors.PanelControl panDeciduousRight;
        private DevExpress.XtraEditors.LabelControl lblHemisphere;
        private DevExpress.XtraEditors.LabelControl label15;
        private DevExpress.XtraEditors.ComboBoxEdit cmbDeciduousFirstMonth;
        private DevExpress.XtraEditors.LabelControl label16;
        private DevExpress.XtraEditors.GroupControl groupBox1;
        private DevExpress.XtraEditors.LabelControl label19;
        private DevExpress.XtraEditors.LabelControl label18;
        private DevExpress.XtraEditors.PanelControl panel28;
        private DevExpress.XtraEditors.ComboBoxEdit cmbDeciduousLastMonth;
        private DevExpress.XtraEditors.LabelControl label17;
        private System.Windows.Forms.PictureBox pictureBox3;
        private DevExpress.XtraEditors.LabelControl label1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private DevExpress.XtraEditors.LabelControl label20;
        private DevExpress.XtraEditors.LabelControl label21;
        private System.Windows.Forms.PictureBox pictureBox4;
        private DevExpress.XtraEditors.LabelControl label22;
        private System.Windows.Forms.PictureBox pictureBox5;
        private DevExpress.XtraEditors.GroupControl gbRectilinearSize;
        private MoveDistanceType2 ucMoveDistance;
        private BrinoTra.Forms.RectilinearAspectRatio rectilinearAspectRatio1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.TextEdit txtImageName;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.MemoEdit memoEdit1;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider1;
        private DevExpress.XtraEditors.SpinEdit udDeciduousTransparency;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox6;
        private DevExpress.XtraEditors.LabelControl lblImageName2;
        private DevExpress.XtraEditors.TextEdit txtImageName2;
    }
}
