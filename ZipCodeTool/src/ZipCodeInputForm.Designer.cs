using System.ComponentModel;

namespace ZipCodeTool
{
	partial class ZipCodeInputForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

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
			this.panZipCode = new DevExpress.XtraEditors.PanelControl();
			this.label1 = new DevExpress.XtraEditors.LabelControl();
			this.txtZipCode = new DevExpress.XtraEditors.TextEdit();
			this.errorProvider1 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider();
			((System.ComponentModel.ISupportInitialize)(this.panZipCode)).BeginInit();
			this.panZipCode.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtZipCode.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// panZipCode
			// 
			this.panZipCode.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panZipCode.Controls.Add(this.label1);
			this.panZipCode.Controls.Add(this.txtZipCode);
			this.panZipCode.Location = new System.Drawing.Point(12, 12);
			this.panZipCode.Name = "panZipCode";
			this.panZipCode.Size = new System.Drawing.Size(220, 94);
			this.panZipCode.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(119, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Site Zip Code (USA Only)";
			// 
			// txtZipCode
			// 
			this.txtZipCode.Location = new System.Drawing.Point(15, 36);
			this.txtZipCode.Name = "txtZipCode";
			this.txtZipCode.Size = new System.Drawing.Size(109, 20);
			this.txtZipCode.TabIndex = 0;
			this.txtZipCode.TextChanged += new System.EventHandler(this.txtZipCode_TextChanged);
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// ZipCodeInputForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(307, 179);
			this.Controls.Add(this.panZipCode);
			this.Name = "ZipCodeInputForm";
			this.Text = "InputForm";
			((System.ComponentModel.ISupportInitialize)(this.panZipCode)).EndInit();
			this.panZipCode.ResumeLayout(false);
			this.panZipCode.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtZipCode.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

        private DevExpress.XtraEditors.PanelControl panZipCode;
        private DevExpress.XtraEditors.LabelControl label1;
        private DevExpress.XtraEditors.TextEdit txtZipCode;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider errorProvider1;
    }
}
