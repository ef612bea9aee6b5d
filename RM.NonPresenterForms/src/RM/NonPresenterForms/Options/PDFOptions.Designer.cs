namespace RM.NonPresenterForms.Options
{
	partial class PDFOptions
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
			this.lblDefaultFontSize = new DevExpress.XtraEditors.LabelControl();
			this.udDefaultFontSize = new DevExpress.XtraEditors.SpinEdit();
			this.lblTitleFontSize = new DevExpress.XtraEditors.LabelControl();
			this.udTitleFontSize = new DevExpress.XtraEditors.SpinEdit();
			this.lblColumnFontSize = new DevExpress.XtraEditors.LabelControl();
			this.udColumnFontSize = new DevExpress.XtraEditors.SpinEdit();
			this.lblCoverTitleFontSize = new DevExpress.XtraEditors.LabelControl();
			this.udCoverTitleFontSize = new DevExpress.XtraEditors.SpinEdit();
			this.lblPageSize = new DevExpress.XtraEditors.LabelControl();
			this.cmbPageSize = new DevExpress.XtraEditors.ComboBoxEdit();
			this.chkLandscape = new DevExpress.XtraEditors.CheckEdit();
			this.chkPageSizeQuery = new DevExpress.XtraEditors.CheckEdit();
			this.lblPixelsPerFoot = new DevExpress.XtraEditors.LabelControl();
			this.udPixelsPerFoot = new DevExpress.XtraEditors.SpinEdit();
			this.chkSmallerSiteImages = new DevExpress.XtraEditors.CheckEdit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udDefaultFontSize.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udTitleFontSize.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udColumnFontSize.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udCoverTitleFontSize.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cmbPageSize.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkLandscape.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkPageSizeQuery.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udPixelsPerFoot.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkSmallerSiteImages.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// panelControl1
			// 
			this.panelControl1.Controls.Add(this.lblDefaultFontSize);
			this.panelControl1.Controls.Add(this.udDefaultFontSize);
			this.panelControl1.Controls.Add(this.lblTitleFontSize);
			this.panelControl1.Controls.Add(this.udTitleFontSize);
			this.panelControl1.Controls.Add(this.lblColumnFontSize);
			this.panelControl1.Controls.Add(this.udColumnFontSize);
			this.panelControl1.Controls.Add(this.lblCoverTitleFontSize);
			this.panelControl1.Controls.Add(this.udCoverTitleFontSize);
			this.panelControl1.Controls.Add(this.lblPageSize);
			this.panelControl1.Controls.Add(this.cmbPageSize);
			this.panelControl1.Controls.Add(this.chkLandscape);
			this.panelControl1.Controls.Add(this.chkPageSizeQuery);
			this.panelControl1.Controls.Add(this.lblPixelsPerFoot);
			this.panelControl1.Controls.Add(this.udPixelsPerFoot);
			this.panelControl1.Controls.Add(this.chkSmallerSiteImages);
			this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControl1.Location = new System.Drawing.Point(0, 0);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Size = new System.Drawing.Size(560, 330);
			this.panelControl1.TabIndex = 0;
			// 
			// lblDefaultFontSize
			// 
			this.lblDefaultFontSize.Location = new System.Drawing.Point(14, 17);
			this.lblDefaultFontSize.Name = "lblDefaultFontSize";
			this.lblDefaultFontSize.TabIndex = 0;
			this.lblDefaultFontSize.Text = "Text font size:";
			// 
			// udDefaultFontSize
			// 
			this.udDefaultFontSize.Location = new System.Drawing.Point(280, 14);
			this.udDefaultFontSize.Name = "udDefaultFontSize";
			this.udDefaultFontSize.Properties.Increment = new decimal(new int[] {
			5,
			0,
			0,
			65536});
			this.udDefaultFontSize.Properties.Mask.EditMask = "n1";
			this.udDefaultFontSize.Properties.MaxValue = new decimal(new int[] {
			72,
			0,
			0,
			0});
			this.udDefaultFontSize.Properties.MinValue = new decimal(new int[] {
			4,
			0,
			0,
			0});
			this.udDefaultFontSize.Size = new System.Drawing.Size(80, 20);
			this.udDefaultFontSize.TabIndex = 1;
			// 
			// lblTitleFontSize
			// 
			this.lblTitleFontSize.Location = new System.Drawing.Point(14, 43);
			this.lblTitleFontSize.Name = "lblTitleFontSize";
			this.lblTitleFontSize.TabIndex = 2;
			this.lblTitleFontSize.Text = "Title font size:";
			// 
			// udTitleFontSize
			// 
			this.udTitleFontSize.Location = new System.Drawing.Point(280, 40);
			this.udTitleFontSize.Name = "udTitleFontSize";
			this.udTitleFontSize.Properties.Increment = new decimal(new int[] {
			5,
			0,
			0,
			65536});
			this.udTitleFontSize.Properties.Mask.EditMask = "n1";
			this.udTitleFontSize.Properties.MaxValue = new decimal(new int[] {
			72,
			0,
			0,
			0});
			this.udTitleFontSize.Properties.MinValue = new decimal(new int[] {
			4,
			0,
			0,
			0});
			this.udTitleFontSize.Size = new System.Drawing.Size(80, 20);
			this.udTitleFontSize.TabIndex = 3;
			// 
			// lblColumnFontSize
			// 
			this.lblColumnFontSize.Location = new System.Drawing.Point(14, 69);
			this.lblColumnFontSize.Name = "lblColumnFontSize";
			this.lblColumnFontSize.TabIndex = 4;
			this.lblColumnFontSize.Text = "Column font size:";
			// 
			// udColumnFontSize
			// 
			this.udColumnFontSize.Location = new System.Drawing.Point(280, 66);
			this.udColumnFontSize.Name = "udColumnFontSize";
			this.udColumnFontSize.Properties.Increment = new decimal(new int[] {
			5,
			0,
			0,
			65536});
			this.udColumnFontSize.Properties.Mask.EditMask = "n1";
			this.udColumnFontSize.Properties.MaxValue = new decimal(new int[] {
			72,
			0,
			0,
			0});
			this.udColumnFontSize.Properties.MinValue = new decimal(new int[] {
			4,
			0,
			0,
			0});
			this.udColumnFontSize.Size = new System.Drawing.Size(80, 20);
			this.udColumnFontSize.TabIndex = 5;
			// 
			// lblCoverTitleFontSize
			// 
			this.lblCoverTitleFontSize.Location = new System.Drawing.Point(14, 95);
			this.lblCoverTitleFontSize.Name = "lblCoverTitleFontSize";
			this.lblCoverTitleFontSize.TabIndex = 6;
			this.lblCoverTitleFontSize.Text = "Cover page title font size:";
			// 
			// udCoverTitleFontSize
			// 
			this.udCoverTitleFontSize.Location = new System.Drawing.Point(280, 92);
			this.udCoverTitleFontSize.Name = "udCoverTitleFontSize";
			this.udCoverTitleFontSize.Properties.Increment = new decimal(new int[] {
			5,
			0,
			0,
			65536});
			this.udCoverTitleFontSize.Properties.Mask.EditMask = "n1";
			this.udCoverTitleFontSize.Properties.MaxValue = new decimal(new int[] {
			72,
			0,
			0,
			0});
			this.udCoverTitleFontSize.Properties.MinValue = new decimal(new int[] {
			4,
			0,
			0,
			0});
			this.udCoverTitleFontSize.Size = new System.Drawing.Size(80, 20);
			this.udCoverTitleFontSize.TabIndex = 7;
			// 
			// lblPageSize
			// 
			this.lblPageSize.Location = new System.Drawing.Point(14, 131);
			this.lblPageSize.Name = "lblPageSize";
			this.lblPageSize.TabIndex = 8;
			this.lblPageSize.Text = "Page size:";
			// 
			// cmbPageSize
			// 
			this.cmbPageSize.Location = new System.Drawing.Point(280, 128);
			this.cmbPageSize.Name = "cmbPageSize";
			this.cmbPageSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cmbPageSize.Properties.Items.AddRange(new object[] {
			"Letter",
			"Legal",
			"A4"});
			this.cmbPageSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cmbPageSize.Size = new System.Drawing.Size(120, 20);
			this.cmbPageSize.TabIndex = 9;
			// 
			// chkLandscape
			// 
			this.chkLandscape.Location = new System.Drawing.Point(278, 154);
			this.chkLandscape.Name = "chkLandscape";
			this.chkLandscape.Properties.AutoWidth = true;
			this.chkLandscape.Properties.Caption = "Landscape";
			this.chkLandscape.TabIndex = 10;
			// 
			// chkPageSizeQuery
			// 
			this.chkPageSizeQuery.Location = new System.Drawing.Point(12, 180);
			this.chkPageSizeQuery.Name = "chkPageSizeQuery";
			this.chkPageSizeQuery.Properties.AutoWidth = true;
			this.chkPageSizeQuery.Properties.Caption = "Ask for the page size and orientation when a PDF is made";
			this.chkPageSizeQuery.TabIndex = 11;
			// 
			// lblPixelsPerFoot
			// 
			this.lblPixelsPerFoot.Location = new System.Drawing.Point(14, 217);
			this.lblPixelsPerFoot.Name = "lblPixelsPerFoot";
			this.lblPixelsPerFoot.TabIndex = 12;
			this.lblPixelsPerFoot.Text = "Roof layout resolution (pixels per foot):";
			// 
			// udPixelsPerFoot
			// 
			this.udPixelsPerFoot.Location = new System.Drawing.Point(280, 214);
			this.udPixelsPerFoot.Name = "udPixelsPerFoot";
			this.udPixelsPerFoot.Properties.Increment = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.udPixelsPerFoot.Properties.Mask.EditMask = "n1";
			this.udPixelsPerFoot.Properties.MaxValue = new decimal(new int[] {
			200,
			0,
			0,
			0});
			this.udPixelsPerFoot.Properties.MinValue = new decimal(new int[] {
			5,
			0,
			0,
			0});
			this.udPixelsPerFoot.Size = new System.Drawing.Size(80, 20);
			this.udPixelsPerFoot.TabIndex = 13;
			// 
			// chkSmallerSiteImages
			// 
			this.chkSmallerSiteImages.Location = new System.Drawing.Point(12, 244);
			this.chkSmallerSiteImages.Name = "chkSmallerSiteImages";
			this.chkSmallerSiteImages.Properties.AutoWidth = true;
			this.chkSmallerSiteImages.Properties.Caption = "Use smaller site images in the PDF";
			this.chkSmallerSiteImages.TabIndex = 14;
			// 
			// PDFOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelControl1);
			this.Name = "PDFOptions";
			this.Size = new System.Drawing.Size(560, 330);
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.panelControl1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.udDefaultFontSize.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udTitleFontSize.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udColumnFontSize.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udCoverTitleFontSize.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cmbPageSize.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkLandscape.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkPageSizeQuery.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udPixelsPerFoot.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkSmallerSiteImages.Properties)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private DevExpress.XtraEditors.PanelControl panelControl1;
		private DevExpress.XtraEditors.LabelControl lblDefaultFontSize;
		private DevExpress.XtraEditors.SpinEdit udDefaultFontSize;
		private DevExpress.XtraEditors.LabelControl lblTitleFontSize;
		private DevExpress.XtraEditors.SpinEdit udTitleFontSize;
		private DevExpress.XtraEditors.LabelControl lblColumnFontSize;
		private DevExpress.XtraEditors.SpinEdit udColumnFontSize;
		private DevExpress.XtraEditors.LabelControl lblCoverTitleFontSize;
		private DevExpress.XtraEditors.SpinEdit udCoverTitleFontSize;
		private DevExpress.XtraEditors.LabelControl lblPageSize;
		private DevExpress.XtraEditors.ComboBoxEdit cmbPageSize;
		private DevExpress.XtraEditors.CheckEdit chkLandscape;
		private DevExpress.XtraEditors.CheckEdit chkPageSizeQuery;
		private DevExpress.XtraEditors.LabelControl lblPixelsPerFoot;
		private DevExpress.XtraEditors.SpinEdit udPixelsPerFoot;
		private DevExpress.XtraEditors.CheckEdit chkSmallerSiteImages;
	}
}
