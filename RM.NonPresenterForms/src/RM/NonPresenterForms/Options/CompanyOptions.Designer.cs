namespace RM.NonPresenterForms.Options
{
	partial class CompanyOptions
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
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			this.lblName = new DevExpress.XtraEditors.LabelControl();
			this.txtName = new DevExpress.XtraEditors.TextEdit();
			this.lblAddress = new DevExpress.XtraEditors.LabelControl();
			this.txtAddressLine1 = new DevExpress.XtraEditors.TextEdit();
			this.txtAddressLine2 = new DevExpress.XtraEditors.TextEdit();
			this.txtAddressLine3 = new DevExpress.XtraEditors.TextEdit();
			this.lblFooter = new DevExpress.XtraEditors.LabelControl();
			this.txtFooter = new DevExpress.XtraEditors.TextEdit();
			this.lblLogo = new DevExpress.XtraEditors.LabelControl();
			this.picLogo = new System.Windows.Forms.PictureBox();
			this.btnBrowseLogo = new DevExpress.XtraEditors.SimpleButton();
			this.btnClearLogo = new DevExpress.XtraEditors.SimpleButton();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
			this.SuspendLayout();
			// 
			// panelControl1
			// 
			this.panelControl1.Controls.Add(this.lblName);
			this.panelControl1.Controls.Add(this.txtName);
			this.panelControl1.Controls.Add(this.lblAddress);
			this.panelControl1.Controls.Add(this.txtAddressLine1);
			this.panelControl1.Controls.Add(this.txtAddressLine2);
			this.panelControl1.Controls.Add(this.txtAddressLine3);
			this.panelControl1.Controls.Add(this.lblFooter);
			this.panelControl1.Controls.Add(this.txtFooter);
			this.panelControl1.Controls.Add(this.lblLogo);
			this.panelControl1.Controls.Add(this.picLogo);
			this.panelControl1.Controls.Add(this.btnBrowseLogo);
			this.panelControl1.Controls.Add(this.btnClearLogo);
			this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControl1.Location = new System.Drawing.Point(0, 0);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Size = new System.Drawing.Size(560, 330);
			this.panelControl1.TabIndex = 0;
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(14, 17);
			this.lblName.Name = "lblName";
			this.lblName.TabIndex = 0;
			this.lblName.Text = "Company name:";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(130, 14);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(320, 20);
			this.txtName.TabIndex = 1;
			// 
			// lblAddress
			// 
			this.lblAddress.Location = new System.Drawing.Point(14, 45);
			this.lblAddress.Name = "lblAddress";
			this.lblAddress.TabIndex = 2;
			this.lblAddress.Text = "Address:";
			// 
			// txtAddressLine1
			// 
			this.txtAddressLine1.Location = new System.Drawing.Point(130, 42);
			this.txtAddressLine1.Name = "txtAddressLine1";
			this.txtAddressLine1.Size = new System.Drawing.Size(320, 20);
			this.txtAddressLine1.TabIndex = 3;
			// 
			// txtAddressLine2
			// 
			this.txtAddressLine2.Location = new System.Drawing.Point(130, 68);
			this.txtAddressLine2.Name = "txtAddressLine2";
			this.txtAddressLine2.Size = new System.Drawing.Size(320, 20);
			this.txtAddressLine2.TabIndex = 4;
			// 
			// txtAddressLine3
			// 
			this.txtAddressLine3.Location = new System.Drawing.Point(130, 94);
			this.txtAddressLine3.Name = "txtAddressLine3";
			this.txtAddressLine3.Size = new System.Drawing.Size(320, 20);
			this.txtAddressLine3.TabIndex = 5;
			// 
			// lblFooter
			// 
			this.lblFooter.Location = new System.Drawing.Point(14, 125);
			this.lblFooter.Name = "lblFooter";
			this.lblFooter.TabIndex = 6;
			this.lblFooter.Text = "Report footer:";
			// 
			// txtFooter
			// 
			this.txtFooter.Location = new System.Drawing.Point(130, 122);
			this.txtFooter.Name = "txtFooter";
			this.txtFooter.Size = new System.Drawing.Size(320, 20);
			this.txtFooter.TabIndex = 7;
			// 
			// lblLogo
			// 
			this.lblLogo.Location = new System.Drawing.Point(14, 153);
			this.lblLogo.Name = "lblLogo";
			this.lblLogo.TabIndex = 8;
			this.lblLogo.Text = "Logo:";
			// 
			// picLogo
			// 
			this.picLogo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picLogo.Location = new System.Drawing.Point(130, 150);
			this.picLogo.Name = "picLogo";
			this.picLogo.Size = new System.Drawing.Size(200, 100);
			this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.picLogo.TabIndex = 9;
			this.picLogo.TabStop = false;
			// 
			// btnBrowseLogo
			// 
			this.btnBrowseLogo.Location = new System.Drawing.Point(340, 150);
			this.btnBrowseLogo.Name = "btnBrowseLogo";
			this.btnBrowseLogo.Size = new System.Drawing.Size(110, 23);
			this.btnBrowseLogo.TabIndex = 10;
			this.btnBrowseLogo.Text = "Browse...";
			this.btnBrowseLogo.Click += new System.EventHandler(this.btnBrowseLogo_Click);
			// 
			// btnClearLogo
			// 
			this.btnClearLogo.Location = new System.Drawing.Point(340, 179);
			this.btnClearLogo.Name = "btnClearLogo";
			this.btnClearLogo.Size = new System.Drawing.Size(110, 23);
			this.btnClearLogo.TabIndex = 11;
			this.btnClearLogo.Text = "Clear";
			this.btnClearLogo.Click += new System.EventHandler(this.btnClearLogo_Click);
			// 
			// CompanyOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelControl1);
			this.Name = "CompanyOptions";
			this.Size = new System.Drawing.Size(560, 330);
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.panelControl1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private DevExpress.XtraEditors.PanelControl panelControl1;
		private DevExpress.XtraEditors.LabelControl lblName;
		private DevExpress.XtraEditors.TextEdit txtName;
		private DevExpress.XtraEditors.LabelControl lblAddress;
		private DevExpress.XtraEditors.TextEdit txtAddressLine1;
		private DevExpress.XtraEditors.TextEdit txtAddressLine2;
		private DevExpress.XtraEditors.TextEdit txtAddressLine3;
		private DevExpress.XtraEditors.LabelControl lblFooter;
		private DevExpress.XtraEditors.TextEdit txtFooter;
		private DevExpress.XtraEditors.LabelControl lblLogo;
		private System.Windows.Forms.PictureBox picLogo;
		private DevExpress.XtraEditors.SimpleButton btnBrowseLogo;
		private DevExpress.XtraEditors.SimpleButton btnClearLogo;
	}
}
