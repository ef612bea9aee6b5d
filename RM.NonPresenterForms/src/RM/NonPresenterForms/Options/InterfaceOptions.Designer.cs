namespace RM.NonPresenterForms.Options
{
	partial class InterfaceOptions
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InterfaceOptions));
			this.cmbWidth = new DevExpress.XtraEditors.ComboBoxEdit();
			this.label5 = new DevExpress.XtraEditors.LabelControl();
			this.label4 = new DevExpress.XtraEditors.LabelControl();
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			this.colorEditConnectorColor = new DevExpress.XtraEditors.ColorEdit();
			((System.ComponentModel.ISupportInitialize)(this.cmbWidth.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditConnectorColor.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// cmbWidth
			// 
			resources.ApplyResources(this.cmbWidth, "cmbWidth");
			this.cmbWidth.Name = "cmbWidth";
			this.cmbWidth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cmbWidth.Properties.Buttons"))))});
			this.cmbWidth.Properties.Items.AddRange(new object[] {
			resources.GetString("cmbWidth.Properties.Items"),
			resources.GetString("cmbWidth.Properties.Items1"),
			resources.GetString("cmbWidth.Properties.Items2"),
			resources.GetString("cmbWidth.Properties.Items3"),
			resources.GetString("cmbWidth.Properties.Items4")});
			this.cmbWidth.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// panelControl1
			// 
			this.panelControl1.Controls.Add(this.colorEditConnectorColor);
			this.panelControl1.Controls.Add(this.label4);
			this.panelControl1.Controls.Add(this.cmbWidth);
			this.panelControl1.Controls.Add(this.label5);
			resources.ApplyResources(this.panelControl1, "panelControl1");
			this.panelControl1.Name = "panelControl1";
			// 
			// colorEditConnectorColor
			// 
			resources.ApplyResources(this.colorEditConnectorColor, "colorEditConnectorColor");
			this.colorEditConnectorColor.Name = "colorEditConnectorColor";
			this.colorEditConnectorColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("colorEditConnectorColor.Properties.Buttons"))))});
			// 
			// InterfaceOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelControl1);
			this.Name = "InterfaceOptions";
			((System.ComponentModel.ISupportInitialize)(this.cmbWidth.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.panelControl1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditConnectorColor.Properties)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private DevExpress.XtraEditors.ComboBoxEdit cmbWidth;
		private DevExpress.XtraEditors.LabelControl label5;
		private DevExpress.XtraEditors.LabelControl label4;
		private DevExpress.XtraEditors.PanelControl panelControl1;
		private DevExpress.XtraEditors.ColorEdit colorEditConnectorColor;
	}
}
