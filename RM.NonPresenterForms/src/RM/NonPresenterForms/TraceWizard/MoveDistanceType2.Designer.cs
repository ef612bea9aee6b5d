namespace RM.NonPresenterForms.TraceWizard
{
    partial class MoveDistanceType2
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
            this.components = new System.ComponentModel.Container();
            this.lblUpDown = new DevExpress.XtraEditors.LabelControl();
            this.udUpDown = new DevExpress.XtraEditors.SpinEdit();
            this.lblUpDownUnits = new DevExpress.XtraEditors.LabelControl();
            this.cmbUpDown = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblForwardBackward = new DevExpress.XtraEditors.LabelControl();
            this.udForwardBackward = new DevExpress.XtraEditors.SpinEdit();
            this.lblForwardBackwardUnits = new DevExpress.XtraEditors.LabelControl();
            this.cmbForwardBackward = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblRightLeft = new DevExpress.XtraEditors.LabelControl();
            this.udRightLeft = new DevExpress.XtraEditors.SpinEdit();
            this.lblRightLeftUnits = new DevExpress.XtraEditors.LabelControl();
            this.cmbRightLeft = new DevExpress.XtraEditors.ComboBoxEdit();
            this.errorProvider = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.udUpDown.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbUpDown.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udForwardBackward.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbForwardBackward.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udRightLeft.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbRightLeft.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // lblUpDown
            // 
            this.lblUpDown.Location = new System.Drawing.Point(3, 7);
            this.lblUpDown.Name = "lblUpDown";
            this.lblUpDown.Size = new System.Drawing.Size(70, 13);
            this.lblUpDown.TabIndex = 0;
            this.lblUpDown.Text = "Up/Down:";
            // 
            // udUpDown
            // 
            this.udUpDown.Location = new System.Drawing.Point(88, 3);
            this.udUpDown.Name = "udUpDown";
            this.udUpDown.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.udUpDown.Properties.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.udUpDown.Properties.Mask.EditMask = "n1";
            this.udUpDown.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.udUpDown.Size = new System.Drawing.Size(50, 20);
            this.udUpDown.TabIndex = 1;
            this.udUpDown.EditValueChanged += new System.EventHandler(this.InputChanged);
            // 
            // lblUpDownUnits
            // 
            this.lblUpDownUnits.Location = new System.Drawing.Point(142, 7);
            this.lblUpDownUnits.Name = "lblUpDownUnits";
            this.lblUpDownUnits.Size = new System.Drawing.Size(36, 13);
            this.lblUpDownUnits.TabIndex = 2;
            this.lblUpDownUnits.Text = "Feet";
            // 
            // cmbUpDown
            // 
            this.cmbUpDown.Location = new System.Drawing.Point(182, 3);
            this.cmbUpDown.Name = "cmbUpDown";
            this.cmbUpDown.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbUpDown.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbUpDown.Size = new System.Drawing.Size(64, 20);
            this.cmbUpDown.TabIndex = 3;
            this.cmbUpDown.SelectedIndexChanged += new System.EventHandler(this.InputChanged);
            // 
            // lblForwardBackward
            // 
            this.lblForwardBackward.Location = new System.Drawing.Point(3, 35);
            this.lblForwardBackward.Name = "lblForwardBackward";
            this.lblForwardBackward.Size = new System.Drawing.Size(70, 13);
            this.lblForwardBackward.TabIndex = 4;
            this.lblForwardBackward.Text = "Forward/Back:";
            // 
            // udForwardBackward
            // 
            this.udForwardBackward.Location = new System.Drawing.Point(88, 31);
            this.udForwardBackward.Name = "udForwardBackward";
            this.udForwardBackward.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.udForwardBackward.Properties.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.udForwardBackward.Properties.Mask.EditMask = "n1";
            this.udForwardBackward.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.udForwardBackward.Size = new System.Drawing.Size(50, 20);
            this.udForwardBackward.TabIndex = 5;
            this.udForwardBackward.EditValueChanged += new System.EventHandler(this.InputChanged);
            // 
            // lblForwardBackwardUnits
            // 
            this.lblForwardBackwardUnits.Location = new System.Drawing.Point(142, 35);
            this.lblForwardBackwardUnits.Name = "lblForwardBackwardUnits";
            this.lblForwardBackwardUnits.Size = new System.Drawing.Size(36, 13);
            this.lblForwardBackwardUnits.TabIndex = 6;
            this.lblForwardBackwardUnits.Text = "Feet";
            // 
            // cmbForwardBackward
            // 
            this.cmbForwardBackward.Location = new System.Drawing.Point(182, 31);
            this.cmbForwardBackward.Name = "cmbForwardBackward";
            this.cmbForwardBackward.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbForwardBackward.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbForwardBackward.Size = new System.Drawing.Size(64, 20);
            this.cmbForwardBackward.TabIndex = 7;
            this.cmbForwardBackward.SelectedIndexChanged += new System.EventHandler(this.InputChanged);
            // 
            // lblRightLeft
            // 
            this.lblRightLeft.Location = new System.Drawing.Point(3, 63);
            this.lblRightLeft.Name = "lblRightLeft";
            this.lblRightLeft.Size = new System.Drawing.Size(70, 13);
            this.lblRightLeft.TabIndex = 8;
            this.lblRightLeft.Text = "Right/Left:";
            // 
            // udRightLeft
            // 
            this.udRightLeft.Location = new System.Drawing.Point(88, 59);
            this.udRightLeft.Name = "udRightLeft";
            this.udRightLeft.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.udRightLeft.Properties.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.udRightLeft.Properties.Mask.EditMask = "n1";
            this.udRightLeft.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.udRightLeft.Size = new System.Drawing.Size(50, 20);
            this.udRightLeft.TabIndex = 9;
            this.udRightLeft.EditValueChanged += new System.EventHandler(this.InputChanged);
            // 
            // lblRightLeftUnits
            // 
            this.lblRightLeftUnits.Location = new System.Drawing.Point(142, 63);
            this.lblRightLeftUnits.Name = "lblRightLeftUnits";
            this.lblRightLeftUnits.Size = new System.Drawing.Size(36, 13);
            this.lblRightLeftUnits.TabIndex = 10;
            this.lblRightLeftUnits.Text = "Feet";
            // 
            // cmbRightLeft
            // 
            this.cmbRightLeft.Location = new System.Drawing.Point(182, 59);
            this.cmbRightLeft.Name = "cmbRightLeft";
            this.cmbRightLeft.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbRightLeft.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbRightLeft.Size = new System.Drawing.Size(64, 20);
            this.cmbRightLeft.TabIndex = 11;
            this.cmbRightLeft.SelectedIndexChanged += new System.EventHandler(this.InputChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // MoveDistanceType2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cmbUpDown);
            this.Controls.Add(this.lblUpDownUnits);
            this.Controls.Add(this.udUpDown);
            this.Controls.Add(this.lblUpDown);
            this.Controls.Add(this.cmbForwardBackward);
            this.Controls.Add(this.lblForwardBackwardUnits);
            this.Controls.Add(this.udForwardBackward);
            this.Controls.Add(this.lblForwardBackward);
            this.Controls.Add(this.cmbRightLeft);
            this.Controls.Add(this.lblRightLeftUnits);
            this.Controls.Add(this.udRightLeft);
            this.Controls.Add(this.lblRightLeft);
            this.Name = "MoveDistanceType2";
            this.Size = new System.Drawing.Size(246, 84);
            ((System.ComponentModel.ISupportInitialize)(this.udUpDown.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbUpDown.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udForwardBackward.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbForwardBackward.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udRightLeft.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbRightLeft.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblUpDown;
        private DevExpress.XtraEditors.SpinEdit udUpDown;
        private DevExpress.XtraEditors.LabelControl lblUpDownUnits;
        private DevExpress.XtraEditors.ComboBoxEdit cmbUpDown;
        private DevExpress.XtraEditors.LabelControl lblForwardBackward;
        private DevExpress.XtraEditors.SpinEdit udForwardBackward;
        private DevExpress.XtraEditors.LabelControl lblForwardBackwardUnits;
        private DevExpress.XtraEditors.ComboBoxEdit cmbForwardBackward;
        private DevExpress.XtraEditors.LabelControl lblRightLeft;
        private DevExpress.XtraEditors.SpinEdit udRightLeft;
        private DevExpress.XtraEditors.LabelControl lblRightLeftUnits;
        private DevExpress.XtraEditors.ComboBoxEdit cmbRightLeft;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider errorProvider;
    }
}
