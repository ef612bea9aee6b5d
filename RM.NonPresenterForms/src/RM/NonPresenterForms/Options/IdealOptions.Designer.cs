namespace RM.NonPresenterForms.Options
{
	partial class IdealOptions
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IdealOptions));
			this.label39 = new DevExpress.XtraEditors.LabelControl();
			this.llUseDefaultAzimuth = new System.Windows.Forms.LinkLabel();
			this.llUseLatitudeTilt = new System.Windows.Forms.LinkLabel();
			this.label10 = new DevExpress.XtraEditors.LabelControl();
			this.label9 = new DevExpress.XtraEditors.LabelControl();
			this.txtIdealAzimuth = new DevExpress.XtraEditors.TextEdit();
			this.txtIdealTilt = new DevExpress.XtraEditors.TextEdit();
			this.label8 = new DevExpress.XtraEditors.LabelControl();
			this.label7 = new DevExpress.XtraEditors.LabelControl();
			this.errorProvider1 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			((System.ComponentModel.ISupportInitialize)(this.txtIdealAzimuth.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtIdealTilt.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label39
			// 
			resources.ApplyResources(this.label39, "label39");
			this.label39.Name = "label39";
			// 
			// llUseDefaultAzimuth
			// 
			resources.ApplyResources(this.llUseDefaultAzimuth, "llUseDefaultAzimuth");
			this.llUseDefaultAzimuth.Name = "llUseDefaultAzimuth";
			this.llUseDefaultAzimuth.TabStop = true;
			this.llUseDefaultAzimuth.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llUseDefaultAzimuth_LinkClicked);
			// 
			// llUseLatitudeTilt
			// 
			resources.ApplyResources(this.llUseLatitudeTilt, "llUseLatitudeTilt");
			this.llUseLatitudeTilt.Name = "llUseLatitudeTilt";
			this.llUseLatitudeTilt.TabStop = true;
			this.llUseLatitudeTilt.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llUseLatitudeTilt_LinkClicked);
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// txtIdealAzimuth
			// 
			resources.ApplyResources(this.txtIdealAzimuth, "txtIdealAzimuth");
			this.txtIdealAzimuth.Name = "txtIdealAzimuth";
			this.txtIdealAzimuth.TextChanged += new System.EventHandler(this.txtIdealAzimuth_TextChanged);
			// 
			// txtIdealTilt
			// 
			resources.ApplyResources(this.txtIdealTilt, "txtIdealTilt");
			this.txtIdealTilt.Name = "txtIdealTilt";
			this.txtIdealTilt.TextChanged += new System.EventHandler(this.txtIdealTilt_TextChanged);
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// panelControl1
			// 
			resources.ApplyResources(this.panelControl1, "panelControl1");
			this.panelControl1.Controls.Add(this.label39);
			this.panelControl1.Controls.Add(this.label7);
			this.panelControl1.Controls.Add(this.llUseDefaultAzimuth);
			this.panelControl1.Controls.Add(this.label8);
			this.panelControl1.Controls.Add(this.llUseLatitudeTilt);
			this.panelControl1.Controls.Add(this.txtIdealTilt);
			this.panelControl1.Controls.Add(this.label10);
			this.panelControl1.Controls.Add(this.txtIdealAzimuth);
			this.panelControl1.Controls.Add(this.label9);
			this.panelControl1.Name = "panelControl1";
			// 
			// IdealOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelControl1);
			this.MinimumSize = new System.Drawing.Size(594, 317);
			this.Name = "IdealOptions";
			((System.ComponentModel.ISupportInitialize)(this.txtIdealAzimuth.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtIdealTilt.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.panelControl1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private DevExpress.XtraEditors.LabelControl label39;
		private System.Windows.Forms.LinkLabel llUseDefaultAzimuth;
		private System.Windows.Forms.LinkLabel llUseLatitudeTilt;
		private DevExpress.XtraEditors.LabelControl label10;
		private DevExpress.XtraEditors.LabelControl label9;
		private DevExpress.XtraEditors.LabelControl label8;
		private DevExpress.XtraEditors.LabelControl label7;
		private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider errorProvider1;
		private DevExpress.XtraEditors.PanelControl panelControl1;
		private DevExpress.XtraEditors.TextEdit txtIdealAzimuth;
		private DevExpress.XtraEditors.TextEdit txtIdealTilt;
	}
}
