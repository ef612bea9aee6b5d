using DevExpress.XtraEditors;

namespace RM.NonPresenterForms.Options
{
    partial class SunpathOptions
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SunpathOptions));
            this.btnSunpathDefaults = new DevExpress.XtraEditors.SimpleButton();
            this.label24 = new DevExpress.XtraEditors.LabelControl();
            this.udSunpathYear = new DevExpress.XtraEditors.SpinEdit();
            this.chkSunpathYear = new DevExpress.XtraEditors.CheckEdit();
            this.udOct = new DevExpress.XtraEditors.SpinEdit();
            this.udAug = new DevExpress.XtraEditors.SpinEdit();
            this.udJul = new DevExpress.XtraEditors.SpinEdit();
            this.udDec = new DevExpress.XtraEditors.SpinEdit();
            this.udNov = new DevExpress.XtraEditors.SpinEdit();
            this.udSep = new DevExpress.XtraEditors.SpinEdit();
            this.udJun = new DevExpress.XtraEditors.SpinEdit();
            this.udMay = new DevExpress.XtraEditors.SpinEdit();
            this.udApr = new DevExpress.XtraEditors.SpinEdit();
            this.udMar = new DevExpress.XtraEditors.SpinEdit();
            this.udFeb = new DevExpress.XtraEditors.SpinEdit();
            this.lblDec = new DevExpress.XtraEditors.LabelControl();
            this.lblNov = new DevExpress.XtraEditors.LabelControl();
            this.lblOct = new DevExpress.XtraEditors.LabelControl();
            this.lblSep = new DevExpress.XtraEditors.LabelControl();
            this.lblAug = new DevExpress.XtraEditors.LabelControl();
            this.lblJul = new DevExpress.XtraEditors.LabelControl();
            this.lblJun = new DevExpress.XtraEditors.LabelControl();
            this.lblMay = new DevExpress.XtraEditors.LabelControl();
            this.lblApr = new DevExpress.XtraEditors.LabelControl();
            this.lblMar = new DevExpress.XtraEditors.LabelControl();
            this.lblFeb = new DevExpress.XtraEditors.LabelControl();
            this.lblJan = new DevExpress.XtraEditors.LabelControl();
            this.udJan = new DevExpress.XtraEditors.SpinEdit();
            this.chkSunpathSameDay = new DevExpress.XtraEditors.CheckEdit();
            this.label11 = new DevExpress.XtraEditors.LabelControl();
            this.label6 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.udSunpathYear.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSunpathYear.Properties)).BeginInit();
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
            ((System.ComponentModel.ISupportInitialize)(this.udJan.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSunpathSameDay.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSunpathDefaults
            // 
            resources.ApplyResources(this.btnSunpathDefaults, "btnSunpathDefaults");
            this.btnSunpathDefaults.Name = "btnSunpathDefaults";
            this.btnSunpathDefaults.Click += new System.EventHandler(this.btnSunpathDefaults_Click);
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            // 
            // udSunpathYear
            // 
            resources.ApplyResources(this.udSunpathYear, "udSunpathYear");
            this.udSunpathYear.Name = "udSunpathYear";
            this.udSunpathYear.Properties.MaxValue = new decimal(new int[] {
            2099,
            0,
            0,
            0});
            // 
            // chkSunpathYear
            // 
            resources.ApplyResources(this.chkSunpathYear, "chkSunpathYear");
            this.chkSunpathYear.Name = "chkSunpathYear";
            this.chkSunpathYear.Properties.Caption = resources.GetString("chkSunpathYear.Properties.Caption");
            this.chkSunpathYear.CheckedChanged += new System.EventHandler(this.chkSunpathYear_CheckedChanged);
            // 
            // udOct
            // 
            resources.ApplyResources(this.udOct, "udOct");
            this.udOct.Name = "udOct";
            this.udOct.Properties.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.udOct.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // udAug
            // 
            resources.ApplyResources(this.udAug, "udAug");
            this.udAug.Name = "udAug";
            this.udAug.Properties.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.udAug.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // udJul
            // 
            resources.ApplyResources(this.udJul, "udJul");
            this.udJul.Name = "udJul";
            this.udJul.Properties.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.udJul.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // udDec
            // 
            resources.ApplyResources(this.udDec, "udDec");
            this.udDec.Name = "udDec";
            this.udDec.Properties.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.udDec.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // udNov
            // 
            resources.ApplyResources(this.udNov, "udNov");
            this.udNov.Name = "udNov";
            this.udNov.Properties.MaxValue = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.udNov.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // udSep
            // 
            resources.ApplyResources(this.udSep, "udSep");
            this.udSep.Name = "udSep";
            this.udSep.Properties.MaxValue = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.udSep.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // udJun
            // 
            resources.ApplyResources(this.udJun, "udJun");
            this.udJun.Name = "udJun";
            this.udJun.Properties.MaxValue = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.udJun.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // udMay
            // 
            resources.ApplyResources(this.udMay, "udMay");
            this.udMay.Name = "udMay";
            this.udMay.Properties.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.udMay.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // udApr
            // 
            resources.ApplyResources(this.udApr, "udApr");
            this.udApr.Name = "udApr";
            this.udApr.Properties.MaxValue = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.udApr.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // udMar
            // 
            resources.ApplyResources(this.udMar, "udMar");
            this.udMar.Name = "udMar";
            this.udMar.Properties.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.udMar.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // udFeb
            // 
            resources.ApplyResources(this.udFeb, "udFeb");
            this.udFeb.Name = "udFeb";
            this.udFeb.Properties.MaxValue = new decimal(new int[] {
            28,
            0,
            0,
            0});
            this.udFeb.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblDec
            // 
            resources.ApplyResources(this.lblDec, "lblDec");
            this.lblDec.Name = "lblDec";
            // 
            // lblNov
            // 
            resources.ApplyResources(this.lblNov, "lblNov");
            this.lblNov.Name = "lblNov";
            // 
            // lblOct
            // 
            resources.ApplyResources(this.lblOct, "lblOct");
            this.lblOct.Name = "lblOct";
            // 
            // lblSep
            // 
            resources.ApplyResources(this.lblSep, "lblSep");
            this.lblSep.Name = "lblSep";
            // 
            // lblAug
            // 
            resources.ApplyResources(this.lblAug, "lblAug");
            this.lblAug.Name = "lblAug";
            // 
            // lblJul
            // 
            resources.ApplyResources(this.lblJul, "lblJul");
            this.lblJul.Name = "lblJul";
            // 
            // lblJun
            // 
            resources.ApplyResources(this.lblJun, "lblJun");
            this.lblJun.Name = "lblJun";
            // 
            // lblMay
            // 
            resources.ApplyResources(this.lblMay, "lblMay");
            this.lblMay.Name = "lblMay";
            // 
            // lblApr
            // 
            resources.ApplyResources(this.lblApr, "lblApr");
            this.lblApr.Name = "lblApr";
            // 
            // lblMar
            // 
            resources.ApplyResources(this.lblMar, "lblMar");
            this.lblMar.Name = "lblMar";
            // 
            // lblFeb
            // 
            resources.ApplyResources(this.lblFeb, "lblFeb");
            this.lblFeb.Name = "lblFeb";
            // 
            // lblJan
            // 
            resources.ApplyResources(this.lblJan, "lblJan");
            this.lblJan.Name = "lblJan";
            // 
            // udJan
            // 
            resources.ApplyResources(this.udJan, "udJan");
            this.udJan.Name = "udJan";
            this.udJan.Properties.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.udJan.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udJan.ValueChanged += new System.EventHandler(this.udJan_ValueChanged);
            // 
            // chkSunpathSameDay
            // 
            resources.ApplyResources(this.chkSunpathSameDay, "chkSunpathSameDay");
            this.chkSunpathSameDay.Name = "chkSunpathSameDay";
            this.chkSunpathSameDay.Properties.Caption = resources.GetString("chkSunpathSameDay.Properties.Caption");
            this.chkSunpathSameDay.CheckedChanged += new System.EventHandler(this.chkSunpathSameDay_CheckedChanged);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.label6);
            this.panelControl1.Controls.Add(this.btnSunpathDefaults);
            this.panelControl1.Controls.Add(this.label11);
            this.panelControl1.Controls.Add(this.label24);
            this.panelControl1.Controls.Add(this.chkSunpathSameDay);
            this.panelControl1.Controls.Add(this.udSunpathYear);
            this.panelControl1.Controls.Add(this.udJan);
            this.panelControl1.Controls.Add(this.chkSunpathYear);
            this.panelControl1.Controls.Add(this.lblJan);
            this.panelControl1.Controls.Add(this.udOct);
            this.panelControl1.Controls.Add(this.lblFeb);
            this.panelControl1.Controls.Add(this.udAug);
            this.panelControl1.Controls.Add(this.lblMar);
            this.panelControl1.Controls.Add(this.udJul);
            this.panelControl1.Controls.Add(this.lblApr);
            this.panelControl1.Controls.Add(this.udDec);
            this.panelControl1.Controls.Add(this.lblMay);
            this.panelControl1.Controls.Add(this.udNov);
            this.panelControl1.Controls.Add(this.lblJun);
            this.panelControl1.Controls.Add(this.udSep);
            this.panelControl1.Controls.Add(this.lblJul);
            this.panelControl1.Controls.Add(this.udJun);
            this.panelControl1.Controls.Add(this.lblAug);
            this.panelControl1.Controls.Add(this.udMay);
            this.panelControl1.Controls.Add(this.lblSep);
            this.panelControl1.Controls.Add(this.udApr);
            this.panelControl1.Controls.Add(this.lblOct);
            this.panelControl1.Controls.Add(this.udMar);
            this.panelControl1.Controls.Add(this.lblNov);
            this.panelControl1.Controls.Add(this.udFeb);
            this.panelControl1.Controls.Add(this.lblDec);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // SunpathOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelControl1);
            this.MinimumSize = new System.Drawing.Size(568, 368);
            this.Name = "SunpathOptions";
            ((System.ComponentModel.ISupportInitialize)(this.udSunpathYear.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSunpathYear.Properties)).EndInit();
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
            ((System.ComponentModel.ISupportInitialize)(this.udJan.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSunpathSameDay.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private SimpleButton btnSunpathDefaults;
        private LabelControl label24;
        private SpinEdit udSunpathYear;
        private CheckEdit chkSunpathYear;
        private SpinEdit udOct;
        private SpinEdit udAug;
        private SpinEdit udJul;
        private SpinEdit udDec;
        private SpinEdit udNov;
        private SpinEdit udSep;
        private SpinEdit udJun;
        private SpinEdit udMay;
        private SpinEdit udApr;
        private SpinEdit udMar;
        private SpinEdit udFeb;
        private LabelControl lblDec;
        private LabelControl lblNov;
        private LabelControl lblOct;
        private LabelControl lblSep;
        private LabelControl lblAug;
        private LabelControl lblJul;
        private LabelControl lblJun;
        private LabelControl lblMay;
        private LabelControl lblApr;
        private LabelControl lblMar;
        private LabelControl lblFeb;
        private LabelControl lblJan;
        private SpinEdit udJan;
        private CheckEdit chkSunpathSameDay;
        private LabelControl label11;
        private LabelControl label6;
        private PanelControl panelControl1;
    }
}
