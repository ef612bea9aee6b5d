namespace RM.NonPresenterForms.Options
{
	partial class ColumnOptions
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
			this.lblColumns = new DevExpress.XtraEditors.LabelControl();
			this.lstColumns = new DevExpress.XtraEditors.CheckedListBoxControl();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.lstColumns)).BeginInit();
			this.SuspendLayout();
			// 
			// panelControl1
			// 
			this.panelControl1.Controls.Add(this.lblColumns);
			this.panelControl1.Controls.Add(this.lstColumns);
			this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControl1.Location = new System.Drawing.Point(0, 0);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Size = new System.Drawing.Size(560, 330);
			this.panelControl1.TabIndex = 0;
			// 
			// lblColumns
			// 
			this.lblColumns.Location = new System.Drawing.Point(14, 14);
			this.lblColumns.Name = "lblColumns";
			this.lblColumns.TabIndex = 0;
			this.lblColumns.Text = "Columns shown in the report (the month column is always shown):";
			// 
			// lstColumns
			// 
			this.lstColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.lstColumns.CheckOnClick = true;
			this.lstColumns.Location = new System.Drawing.Point(14, 36);
			this.lstColumns.Name = "lstColumns";
			this.lstColumns.Size = new System.Drawing.Size(530, 280);
			this.lstColumns.TabIndex = 1;
			// 
			// ColumnOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelControl1);
			this.Name = "ColumnOptions";
			this.Size = new System.Drawing.Size(560, 330);
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.panelControl1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.lstColumns)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private DevExpress.XtraEditors.PanelControl panelControl1;
		private DevExpress.XtraEditors.LabelControl lblColumns;
		private DevExpress.XtraEditors.CheckedListBoxControl lstColumns;
	}
}
