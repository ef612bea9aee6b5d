namespace RM.NonPresenterForms.Options
{
	partial class GeneralOptions
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralOptions));
			this.label1 = new DevExpress.XtraEditors.LabelControl();
			this.cbQuickStart = new DevExpress.XtraEditors.CheckEdit();
			this.cbShowSplashScreen = new DevExpress.XtraEditors.CheckEdit();
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			this.lnkConvertTemplates = new System.Windows.Forms.LinkLabel();
			this.chkAzimuthAltitudeData = new DevExpress.XtraEditors.CheckEdit();
			this.chkReverseSunpath = new DevExpress.XtraEditors.CheckEdit();
			this.cbIncludeImageColumns = new DevExpress.XtraEditors.CheckEdit();
			this.rbSouthOneEighty = new DevExpress.XtraEditors.CheckEdit();
			this.rbSouthZero = new DevExpress.XtraEditors.CheckEdit();
			((System.ComponentModel.ISupportInitialize)(this.cbQuickStart.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbShowSplashScreen.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.chkAzimuthAltitudeData.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkReverseSunpath.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbIncludeImageColumns.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbSouthOneEighty.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbSouthZero.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// cbQuickStart
			// 
			resources.ApplyResources(this.cbQuickStart, "cbQuickStart");
			this.cbQuickStart.Name = "cbQuickStart";
			this.cbQuickStart.Properties.AutoWidth = true;
			this.cbQuickStart.Properties.Caption = resources.GetString("cbQuickStart.Properties.Caption");
			// 
			// cbShowSplashScreen
			// 
			resources.ApplyResources(this.cbShowSplashScreen, "cbShowSplashScreen");
			this.cbShowSplashScreen.Name = "cbShowSplashScreen";
			this.cbShowSplashScreen.Properties.AutoWidth = true;
			this.cbShowSplashScreen.Properties.Caption = resources.GetString("cbShowSplashScreen.Properties.Caption");
			// 
			// panelControl1
			// 
			this.panelControl1.Controls.Add(this.lnkConvertTemplates);
			this.panelControl1.Controls.Add(this.chkAzimuthAltitudeData);
			this.panelControl1.Controls.Add(this.chkReverseSunpath);
			this.panelControl1.Controls.Add(this.cbIncludeImageColumns);
			this.panelControl1.Controls.Add(this.rbSouthOneEighty);
			this.panelControl1.Controls.Add(this.rbSouthZero);
			this.panelControl1.Controls.Add(this.cbShowSplashScreen);
			this.panelControl1.Controls.Add(this.cbQuickStart);
			this.panelControl1.Controls.Add(this.label1);
			resources.ApplyResources(this.panelControl1, "panelControl1");
			this.panelControl1.Name = "panelControl1";
			// 
			// lnkConvertTemplates
			// 
			this.lnkConvertTemplates.ActiveLinkColor = System.Drawing.Color.Blue;
			resources.ApplyResources(this.lnkConvertTemplates, "lnkConvertTemplates");
			this.lnkConvertTemplates.Name = "lnkConvertTemplates";
			this.lnkConvertTemplates.TabStop = true;
			this.lnkConvertTemplates.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkConvertTemplates_LinkClicked);
			// 
			// chkAzimuthAltitudeData
			// 
			resources.ApplyResources(this.chkAzimuthAltitudeData, "chkAzimuthAltitudeData");
			this.chkAzimuthAltitudeData.Name = "chkAzimuthAltitudeData";
			this.chkAzimuthAltitudeData.Properties.Caption = resources.GetString("chkAzimuthAltitudeData.Properties.Caption");
			// 
			// chkReverseSunpath
			// 
			resources.ApplyResources(this.chkReverseSunpath, "chkReverseSunpath");
			this.chkReverseSunpath.Name = "chkReverseSunpath";
			this.chkReverseSunpath.Properties.Caption = resources.GetString("chkReverseSunpath.Properties.Caption");
			// 
			// cbIncludeImageColumns
			// 
			resources.ApplyResources(this.cbIncludeImageColumns, "cbIncludeImageColumns");
			this.cbIncludeImageColumns.Name = "cbIncludeImageColumns";
			this.cbIncludeImageColumns.Properties.AutoWidth = true;
			this.cbIncludeImageColumns.Properties.Caption = resources.GetString("cbIncludeImageColumns.Properties.Caption");
			// 
			// rbSouthOneEighty
			// 
			resources.ApplyResources(this.rbSouthOneEighty, "rbSouthOneEighty");
			this.rbSouthOneEighty.Name = "rbSouthOneEighty";
			this.rbSouthOneEighty.Properties.Caption = resources.GetString("rbSouthOneEighty.Properties.Caption");
			this.rbSouthOneEighty.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.rbSouthOneEighty.Properties.RadioGroupIndex = 1;
			this.rbSouthOneEighty.TabStop = false;
			// 
			// rbSouthZero
			// 
			resources.ApplyResources(this.rbSouthZero, "rbSouthZero");
			this.rbSouthZero.Name = "rbSouthZero";
			this.rbSouthZero.Properties.Caption = resources.GetString("rbSouthZero.Properties.Caption");
			this.rbSouthZero.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.rbSouthZero.Properties.RadioGroupIndex = 1;
			this.rbSouthZero.TabStop = false;
			// 
			// GeneralOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelControl1);
			this.MinimumSize = new System.Drawing.Size(418, 287);
			this.Name = "GeneralOptions";
			((System.ComponentModel.ISupportInitialize)(this.cbQuickStart.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbShowSplashScreen.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.panelControl1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.chkAzimuthAltitudeData.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkReverseSunpath.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbIncludeImageColumns.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbSouthOneEighty.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbSouthZero.Properties)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private DevExpress.XtraEditors.LabelControl label1;
		private DevExpress.XtraEditors.CheckEdit cbQuickStart;
		private DevExpress.XtraEditors.CheckEdit cbShowSplashScreen;
		private DevExpress.XtraEditors.PanelControl panelControl1;
		private DevExpress.XtraEditors.CheckEdit rbSouthOneEighty;
		private DevExpress.XtraEditors.CheckEdit rbSouthZero;
		private DevExpress.XtraEditors.CheckEdit cbIncludeImageColumns;
		private System.Windows.Forms.LinkLabel lnkConvertTemplates;
		private DevExpress.XtraEditors.CheckEdit chkAzimuthAltitudeData;
		private DevExpress.XtraEditors.CheckEdit chkReverseSunpath;
	}
}
