namespace RM.NonPresenterForms
{
    partial class DailyWeatherInput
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DailyWeatherInput));
            this.label1 = new DevExpress.XtraEditors.LabelControl();
            this.panel1 = new DevExpress.XtraEditors.PanelControl();
            this.groupBox1 = new DevExpress.XtraEditors.GroupControl();
            this.txtWs8 = new DevExpress.XtraEditors.TextEdit();
            this.txtWs9 = new DevExpress.XtraEditors.TextEdit();
            this.txtWs7 = new DevExpress.XtraEditors.TextEdit();
            this.txtWs5 = new DevExpress.XtraEditors.TextEdit();
            this.txtWs6 = new DevExpress.XtraEditors.TextEdit();
            this.txtWs4 = new DevExpress.XtraEditors.TextEdit();
            this.txtWs11 = new DevExpress.XtraEditors.TextEdit();
            this.txtWs12 = new DevExpress.XtraEditors.TextEdit();
            this.txtWs10 = new DevExpress.XtraEditors.TextEdit();
            this.txtWs2 = new DevExpress.XtraEditors.TextEdit();
            this.txtWs3 = new DevExpress.XtraEditors.TextEdit();
            this.txtWs1 = new DevExpress.XtraEditors.TextEdit();
            this.txtMa8 = new DevExpress.XtraEditors.TextEdit();
            this.txtMa9 = new DevExpress.XtraEditors.TextEdit();
            this.txtMa7 = new DevExpress.XtraEditors.TextEdit();
            this.txtMa5 = new DevExpress.XtraEditors.TextEdit();
            this.txtMa6 = new DevExpress.XtraEditors.TextEdit();
            this.txtMa4 = new DevExpress.XtraEditors.TextEdit();
            this.txtMa11 = new DevExpress.XtraEditors.TextEdit();
            this.txtMa12 = new DevExpress.XtraEditors.TextEdit();
            this.txtMa10 = new DevExpress.XtraEditors.TextEdit();
            this.txtMa2 = new DevExpress.XtraEditors.TextEdit();
            this.txtMa3 = new DevExpress.XtraEditors.TextEdit();
            this.txtMa1 = new DevExpress.XtraEditors.TextEdit();
            this.txtMi8 = new DevExpress.XtraEditors.TextEdit();
            this.txtMi9 = new DevExpress.XtraEditors.TextEdit();
            this.txtMi7 = new DevExpress.XtraEditors.TextEdit();
            this.txtMi5 = new DevExpress.XtraEditors.TextEdit();
            this.txtMi6 = new DevExpress.XtraEditors.TextEdit();
            this.txtMi4 = new DevExpress.XtraEditors.TextEdit();
            this.txtMi11 = new DevExpress.XtraEditors.TextEdit();
            this.txtMi12 = new DevExpress.XtraEditors.TextEdit();
            this.txtMi10 = new DevExpress.XtraEditors.TextEdit();
            this.txtMi2 = new DevExpress.XtraEditors.TextEdit();
            this.txtMi3 = new DevExpress.XtraEditors.TextEdit();
            this.txtMi1 = new DevExpress.XtraEditors.TextEdit();
            this.txtDi8 = new DevExpress.XtraEditors.TextEdit();
            this.txtDi9 = new DevExpress.XtraEditors.TextEdit();
            this.txtDi7 = new DevExpress.XtraEditors.TextEdit();
            this.txtDi5 = new DevExpress.XtraEditors.TextEdit();
            this.txtDi6 = new DevExpress.XtraEditors.TextEdit();
            this.txtDi4 = new DevExpress.XtraEditors.TextEdit();
            this.txtDi11 = new DevExpress.XtraEditors.TextEdit();
            this.txtDi12 = new DevExpress.XtraEditors.TextEdit();
            this.txtDi10 = new DevExpress.XtraEditors.TextEdit();
            this.txtDi2 = new DevExpress.XtraEditors.TextEdit();
            this.txtDi3 = new DevExpress.XtraEditors.TextEdit();
            this.txtDi1 = new DevExpress.XtraEditors.TextEdit();
            this.txtDni8 = new DevExpress.XtraEditors.TextEdit();
            this.txtDni9 = new DevExpress.XtraEditors.TextEdit();
            this.txtDni7 = new DevExpress.XtraEditors.TextEdit();
            this.txtDni5 = new DevExpress.XtraEditors.TextEdit();
            this.txtDni6 = new DevExpress.XtraEditors.TextEdit();
            this.txtDni4 = new DevExpress.XtraEditors.TextEdit();
            this.txtDni11 = new DevExpress.XtraEditors.TextEdit();
            this.txtDni12 = new DevExpress.XtraEditors.TextEdit();
            this.txtDni10 = new DevExpress.XtraEditors.TextEdit();
            this.txtDni2 = new DevExpress.XtraEditors.TextEdit();
            this.txtDni3 = new DevExpress.XtraEditors.TextEdit();
            this.txtDni1 = new DevExpress.XtraEditors.TextEdit();
            this.label12 = new DevExpress.XtraEditors.LabelControl();
            this.label3 = new DevExpress.XtraEditors.LabelControl();
            this.label13 = new DevExpress.XtraEditors.LabelControl();
            this.label4 = new DevExpress.XtraEditors.LabelControl();
            this.label14 = new DevExpress.XtraEditors.LabelControl();
            this.label5 = new DevExpress.XtraEditors.LabelControl();
            this.label15 = new DevExpress.XtraEditors.LabelControl();
            this.label6 = new DevExpress.XtraEditors.LabelControl();
            this.label16 = new DevExpress.XtraEditors.LabelControl();
            this.label2 = new DevExpress.XtraEditors.LabelControl();
            this.label17 = new DevExpress.XtraEditors.LabelControl();
            this.label7 = new DevExpress.XtraEditors.LabelControl();
            this.label9 = new DevExpress.XtraEditors.LabelControl();
            this.label8 = new DevExpress.XtraEditors.LabelControl();
            this.label10 = new DevExpress.XtraEditors.LabelControl();
            this.label11 = new DevExpress.XtraEditors.LabelControl();
            this.panel2 = new DevExpress.XtraEditors.PanelControl();
            this.btnDelete = new DevExpress.XtraEditors.SimpleButton();
            this.dbDataSetName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.label18 = new DevExpress.XtraEditors.LabelControl();
            this.btnSave = new DevExpress.XtraEditors.SimpleButton();
            this.btnLoad = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox2 = new DevExpress.XtraEditors.GroupControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.rbUserEnterData = new DevExpress.XtraEditors.CheckEdit();
            this.rbNasaSse = new DevExpress.XtraEditors.CheckEdit();
            this.btnUse = new DevExpress.XtraEditors.SimpleButton();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
            ((System.ComponentModel.ISupportInitialize)(this.panel1)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs8.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs9.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs7.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs6.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs11.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs12.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs10.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa8.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa9.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa7.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa6.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa11.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa12.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa10.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi8.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi9.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi7.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi6.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi11.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi12.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi10.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi8.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi9.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi7.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi6.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi11.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi12.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi10.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni8.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni9.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni7.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni6.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni11.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni12.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni10.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel2)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dbDataSetName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox2)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rbUserEnterData.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbNasaSse.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.label1.Location = new System.Drawing.Point(102, 54);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 52);
            this.label1.TabIndex = 0;
            this.label1.Text = "Direct \r\nNormal  \r\nInsolation \r\nkWh/m²/day";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(712, 625);
            this.panel1.TabIndex = 2;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtWs8);
            this.groupBox1.Controls.Add(this.txtWs9);
            this.groupBox1.Controls.Add(this.txtWs7);
            this.groupBox1.Controls.Add(this.txtWs5);
            this.groupBox1.Controls.Add(this.txtWs6);
            this.groupBox1.Controls.Add(this.txtWs4);
            this.groupBox1.Controls.Add(this.txtWs11);
            this.groupBox1.Controls.Add(this.txtWs12);
            this.groupBox1.Controls.Add(this.txtWs10);
            this.groupBox1.Controls.Add(this.txtWs2);
            this.groupBox1.Controls.Add(this.txtWs3);
            this.groupBox1.Controls.Add(this.txtWs1);
            this.groupBox1.Controls.Add(this.txtMa8);
            this.groupBox1.Controls.Add(this.txtMa9);
            this.groupBox1.Controls.Add(this.txtMa7);
            this.groupBox1.Controls.Add(this.txtMa5);
            this.groupBox1.Controls.Add(this.txtMa6);
            this.groupBox1.Controls.Add(this.txtMa4);
            this.groupBox1.Controls.Add(this.txtMa11);
            this.groupBox1.Controls.Add(this.txtMa12);
            this.groupBox1.Controls.Add(this.txtMa10);
            this.groupBox1.Controls.Add(this.txtMa2);
            this.groupBox1.Controls.Add(this.txtMa3);
            this.groupBox1.Controls.Add(this.txtMa1);
            this.groupBox1.Controls.Add(this.txtMi8);
            this.groupBox1.Controls.Add(this.txtMi9);
            this.groupBox1.Controls.Add(this.txtMi7);
            this.groupBox1.Controls.Add(this.txtMi5);
            this.groupBox1.Controls.Add(this.txtMi6);
            this.groupBox1.Controls.Add(this.txtMi4);
            this.groupBox1.Controls.Add(this.txtMi11);
            this.groupBox1.Controls.Add(this.txtMi12);
            this.groupBox1.Controls.Add(this.txtMi10);
            this.groupBox1.Controls.Add(this.txtMi2);
            this.groupBox1.Controls.Add(this.txtMi3);
            this.groupBox1.Controls.Add(this.txtMi1);
            this.groupBox1.Controls.Add(this.txtDi8);
            this.groupBox1.Controls.Add(this.txtDi9);
            this.groupBox1.Controls.Add(this.txtDi7);
            this.groupBox1.Controls.Add(this.txtDi5);
            this.groupBox1.Controls.Add(this.txtDi6);
            this.groupBox1.Controls.Add(this.txtDi4);
            this.groupBox1.Controls.Add(this.txtDi11);
            this.groupBox1.Controls.Add(this.txtDi12);
            this.groupBox1.Controls.Add(this.txtDi10);
            this.groupBox1.Controls.Add(this.txtDi2);
            this.groupBox1.Controls.Add(this.txtDi3);
            this.groupBox1.Controls.Add(this.txtDi1);
            this.groupBox1.Controls.Add(this.txtDni8);
            this.groupBox1.Controls.Add(this.txtDni9);
            this.groupBox1.Controls.Add(this.txtDni7);
            this.groupBox1.Controls.Add(this.txtDni5);
            this.groupBox1.Controls.Add(this.txtDni6);
            this.groupBox1.Controls.Add(this.txtDni4);
            this.groupBox1.Controls.Add(this.txtDni11);
            this.groupBox1.Controls.Add(this.txtDni12);
            this.groupBox1.Controls.Add(this.txtDni10);
            this.groupBox1.Controls.Add(this.txtDni2);
            this.groupBox1.Controls.Add(this.txtDni3);
            this.groupBox1.Controls.Add(this.txtDni1);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label17);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(2, 96);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(708, 527);
            this.groupBox1.TabIndex = 18;
            this.groupBox1.Text = "Average Daily Climate Statistics During Each Month";
            // 
            // txtWs8
            // 
            this.txtWs8.Location = new System.Drawing.Point(474, 329);
            this.txtWs8.Name = "txtWs8";
            this.txtWs8.Size = new System.Drawing.Size(62, 20);
            this.txtWs8.TabIndex = 77;
            // 
            // txtWs9
            // 
            this.txtWs9.Location = new System.Drawing.Point(474, 360);
            this.txtWs9.Name = "txtWs9";
            this.txtWs9.Size = new System.Drawing.Size(62, 20);
            this.txtWs9.TabIndex = 76;
            // 
            // txtWs7
            // 
            this.txtWs7.Location = new System.Drawing.Point(474, 298);
            this.txtWs7.Name = "txtWs7";
            this.txtWs7.Size = new System.Drawing.Size(62, 20);
            this.txtWs7.TabIndex = 75;
            // 
            // txtWs5
            // 
            this.txtWs5.Location = new System.Drawing.Point(474, 236);
            this.txtWs5.Name = "txtWs5";
            this.txtWs5.Size = new System.Drawing.Size(62, 20);
            this.txtWs5.TabIndex = 74;
            // 
            // txtWs6
            // 
            this.txtWs6.Location = new System.Drawing.Point(474, 267);
            this.txtWs6.Name = "txtWs6";
            this.txtWs6.Size = new System.Drawing.Size(62, 20);
            this.txtWs6.TabIndex = 73;
            // 
            // txtWs4
            // 
            this.txtWs4.Location = new System.Drawing.Point(474, 205);
            this.txtWs4.Name = "txtWs4";
            this.txtWs4.Size = new System.Drawing.Size(62, 20);
            this.txtWs4.TabIndex = 72;
            // 
            // txtWs11
            // 
            this.txtWs11.Location = new System.Drawing.Point(474, 422);
            this.txtWs11.Name = "txtWs11";
            this.txtWs11.Size = new System.Drawing.Size(62, 20);
            this.txtWs11.TabIndex = 71;
            // 
            // txtWs12
            // 
            this.txtWs12.Location = new System.Drawing.Point(474, 453);
            this.txtWs12.Name = "txtWs12";
            this.txtWs12.Size = new System.Drawing.Size(62, 20);
            this.txtWs12.TabIndex = 70;
            // 
            // txtWs10
            // 
            this.txtWs10.Location = new System.Drawing.Point(474, 391);
            this.txtWs10.Name = "txtWs10";
            this.txtWs10.Size = new System.Drawing.Size(62, 20);
            this.txtWs10.TabIndex = 69;
            // 
            // txtWs2
            // 
            this.txtWs2.Location = new System.Drawing.Point(474, 143);
            this.txtWs2.Name = "txtWs2";
            this.txtWs2.Size = new System.Drawing.Size(62, 20);
            this.txtWs2.TabIndex = 68;
            // 
            // txtWs3
            // 
            this.txtWs3.Location = new System.Drawing.Point(474, 174);
            this.txtWs3.Name = "txtWs3";
            this.txtWs3.Size = new System.Drawing.Size(62, 20);
            this.txtWs3.TabIndex = 67;
            // 
            // txtWs1
            // 
            this.txtWs1.Location = new System.Drawing.Point(474, 112);
            this.txtWs1.Name = "txtWs1";
            this.txtWs1.Size = new System.Drawing.Size(62, 20);
            this.txtWs1.TabIndex = 66;
            // 
            // txtMa8
            // 
            this.txtMa8.Location = new System.Drawing.Point(384, 329);
            this.txtMa8.Name = "txtMa8";
            this.txtMa8.Size = new System.Drawing.Size(62, 20);
            this.txtMa8.TabIndex = 65;
            // 
            // txtMa9
            // 
            this.txtMa9.Location = new System.Drawing.Point(384, 360);
            this.txtMa9.Name = "txtMa9";
            this.txtMa9.Size = new System.Drawing.Size(62, 20);
            this.txtMa9.TabIndex = 64;
            // 
            // txtMa7
            // 
            this.txtMa7.Location = new System.Drawing.Point(384, 298);
            this.txtMa7.Name = "txtMa7";
            this.txtMa7.Size = new System.Drawing.Size(62, 20);
            this.txtMa7.TabIndex = 63;
            // 
            // txtMa5
            // 
            this.txtMa5.Location = new System.Drawing.Point(384, 236);
            this.txtMa5.Name = "txtMa5";
            this.txtMa5.Size = new System.Drawing.Size(62, 20);
            this.txtMa5.TabIndex = 62;
            // 
            // txtMa6
            // 
            this.txtMa6.Location = new System.Drawing.Point(384, 267);
            this.txtMa6.Name = "txtMa6";
            this.txtMa6.Size = new System.Drawing.Size(62, 20);
            this.txtMa6.TabIndex = 61;
            // 
            // txtMa4
            // 
            this.txtMa4.Location = new System.Drawing.Point(384, 205);
            this.txtMa4.Name = "txtMa4";
            this.txtMa4.Size = new System.Drawing.Size(62, 20);
            this.txtMa4.TabIndex = 60;
            // 
            // txtMa11
            // 
            this.txtMa11.Location = new System.Drawing.Point(384, 422);
            this.txtMa11.Name = "txtMa11";
            this.txtMa11.Size = new System.Drawing.Size(62, 20);
            this.txtMa11.TabIndex = 59;
            // 
            // txtMa12
            // 
            this.txtMa12.Location = new System.Drawing.Point(384, 453);
            this.txtMa12.Name = "txtMa12";
            this.txtMa12.Size = new System.Drawing.Size(62, 20);
            this.txtMa12.TabIndex = 58;
            // 
            // txtMa10
            // 
            this.txtMa10.Location = new System.Drawing.Point(384, 391);
            this.txtMa10.Name = "txtMa10";
            this.txtMa10.Size = new System.Drawing.Size(62, 20);
            this.txtMa10.TabIndex = 57;
            // 
            // txtMa2
            // 
            this.txtMa2.Location = new System.Drawing.Point(384, 143);
            this.txtMa2.Name = "txtMa2";
            this.txtMa2.Size = new System.Drawing.Size(62, 20);
            this.txtMa2.TabIndex = 56;
            // 
            // txtMa3
            // 
            this.txtMa3.Location = new System.Drawing.Point(384, 174);
            this.txtMa3.Name = "txtMa3";
            this.txtMa3.Size = new System.Drawing.Size(62, 20);
            this.txtMa3.TabIndex = 55;
            // 
            // txtMa1
            // 
            this.txtMa1.Location = new System.Drawing.Point(384, 112);
            this.txtMa1.Name = "txtMa1";
            this.txtMa1.Size = new System.Drawing.Size(62, 20);
            this.txtMa1.TabIndex = 54;
            // 
            // txtMi8
            // 
            this.txtMi8.Location = new System.Drawing.Point(283, 329);
            this.txtMi8.Name = "txtMi8";
            this.txtMi8.Size = new System.Drawing.Size(62, 20);
            this.txtMi8.TabIndex = 53;
            // 
            // txtMi9
            // 
            this.txtMi9.Location = new System.Drawing.Point(283, 360);
            this.txtMi9.Name = "txtMi9";
            this.txtMi9.Size = new System.Drawing.Size(62, 20);
            this.txtMi9.TabIndex = 52;
            // 
            // txtMi7
            // 
            this.txtMi7.Location = new System.Drawing.Point(283, 298);
            this.txtMi7.Name = "txtMi7";
            this.txtMi7.Size = new System.Drawing.Size(62, 20);
            this.txtMi7.TabIndex = 51;
            // 
            // txtMi5
            // 
            this.txtMi5.Location = new System.Drawing.Point(283, 236);
            this.txtMi5.Name = "txtMi5";
            this.txtMi5.Size = new System.Drawing.Size(62, 20);
            this.txtMi5.TabIndex = 50;
            // 
            // txtMi6
            // 
            this.txtMi6.Location = new System.Drawing.Point(283, 267);
            this.txtMi6.Name = "txtMi6";
            this.txtMi6.Size = new System.Drawing.Size(62, 20);
            this.txtMi6.TabIndex = 49;
            // 
            // txtMi4
            // 
            this.txtMi4.Location = new System.Drawing.Point(283, 205);
            this.txtMi4.Name = "txtMi4";
            this.txtMi4.Size = new System.Drawing.Size(62, 20);
            this.txtMi4.TabIndex = 48;
            // 
            // txtMi11
            // 
            this.txtMi11.Location = new System.Drawing.Point(283, 422);
            this.txtMi11.Name = "txtMi11";
            this.txtMi11.Size = new System.Drawing.Size(62, 20);
            this.txtMi11.TabIndex = 47;
            // 
            // txtMi12
            // 
            this.txtMi12.Location = new System.Drawing.Point(283, 453);
            this.txtMi12.Name = "txtMi12";
            this.txtMi12.Size = new System.Drawing.Size(62, 20);
            this.txtMi12.TabIndex = 46;
            // 
            // txtMi10
            // 
            this.txtMi10.Location = new System.Drawing.Point(283, 391);
            this.txtMi10.Name = "txtMi10";
            this.txtMi10.Size = new System.Drawing.Size(62, 20);
            this.txtMi10.TabIndex = 45;
            // 
            // txtMi2
            // 
            this.txtMi2.Location = new System.Drawing.Point(283, 143);
            this.txtMi2.Name = "txtMi2";
            this.txtMi2.Size = new System.Drawing.Size(62, 20);
            this.txtMi2.TabIndex = 44;
            // 
            // txtMi3
            // 
            this.txtMi3.Location = new System.Drawing.Point(283, 174);
            this.txtMi3.Name = "txtMi3";
            this.txtMi3.Size = new System.Drawing.Size(62, 20);
            this.txtMi3.TabIndex = 43;
            // 
            // txtMi1
            // 
            this.txtMi1.Location = new System.Drawing.Point(283, 112);
            this.txtMi1.Name = "txtMi1";
            this.txtMi1.Size = new System.Drawing.Size(62, 20);
            this.txtMi1.TabIndex = 42;
            // 
            // txtDi8
            // 
            this.txtDi8.Location = new System.Drawing.Point(188, 329);
            this.txtDi8.Name = "txtDi8";
            this.txtDi8.Size = new System.Drawing.Size(62, 20);
            this.txtDi8.TabIndex = 41;
            // 
            // txtDi9
            // 
            this.txtDi9.Location = new System.Drawing.Point(188, 360);
            this.txtDi9.Name = "txtDi9";
            this.txtDi9.Size = new System.Drawing.Size(62, 20);
            this.txtDi9.TabIndex = 40;
            // 
            // txtDi7
            // 
            this.txtDi7.Location = new System.Drawing.Point(188, 298);
            this.txtDi7.Name = "txtDi7";
            this.txtDi7.Size = new System.Drawing.Size(62, 20);
            this.txtDi7.TabIndex = 39;
            // 
            // txtDi5
            // 
            this.txtDi5.Location = new System.Drawing.Point(188, 236);
            this.txtDi5.Name = "txtDi5";
            this.txtDi5.Size = new System.Drawing.Size(62, 20);
            this.txtDi5.TabIndex = 38;
            // 
            // txtDi6
            // 
            this.txtDi6.Location = new System.Drawing.Point(188, 267);
            this.txtDi6.Name = "txtDi6";
            this.txtDi6.Size = new System.Drawing.Size(62, 20);
            this.txtDi6.TabIndex = 37;
            // 
            // txtDi4
            // 
            this.txtDi4.Location = new System.Drawing.Point(188, 205);
            this.txtDi4.Name = "txtDi4";
            this.txtDi4.Size = new System.Drawing.Size(62, 20);
            this.txtDi4.TabIndex = 36;
            // 
            // txtDi11
            // 
            this.txtDi11.Location = new System.Drawing.Point(188, 422);
            this.txtDi11.Name = "txtDi11";
            this.txtDi11.Size = new System.Drawing.Size(62, 20);
            this.txtDi11.TabIndex = 35;
            // 
            // txtDi12
            // 
            this.txtDi12.Location = new System.Drawing.Point(188, 453);
            this.txtDi12.Name = "txtDi12";
            this.txtDi12.Size = new System.Drawing.Size(62, 20);
            this.txtDi12.TabIndex = 34;
            // 
            // txtDi10
            // 
            this.txtDi10.Location = new System.Drawing.Point(188, 391);
            this.txtDi10.Name = "txtDi10";
            this.txtDi10.Size = new System.Drawing.Size(62, 20);
            this.txtDi10.TabIndex = 33;
            // 
            // txtDi2
            // 
            this.txtDi2.Location = new System.Drawing.Point(188, 143);
            this.txtDi2.Name = "txtDi2";
            this.txtDi2.Size = new System.Drawing.Size(62, 20);
            this.txtDi2.TabIndex = 32;
            // 
            // txtDi3
            // 
            this.txtDi3.Location = new System.Drawing.Point(188, 174);
            this.txtDi3.Name = "txtDi3";
            this.txtDi3.Size = new System.Drawing.Size(62, 20);
            this.txtDi3.TabIndex = 31;
            // 
            // txtDi1
            // 
            this.txtDi1.Location = new System.Drawing.Point(188, 112);
            this.txtDi1.Name = "txtDi1";
            this.txtDi1.Size = new System.Drawing.Size(62, 20);
            this.txtDi1.TabIndex = 30;
            // 
            // txtDni8
            // 
            this.txtDni8.Location = new System.Drawing.Point(100, 329);
            this.txtDni8.Name = "txtDni8";
            this.txtDni8.Size = new System.Drawing.Size(62, 20);
            this.txtDni8.TabIndex = 29;
            // 
            // txtDni9
            // 
            this.txtDni9.Location = new System.Drawing.Point(100, 360);
            this.txtDni9.Name = "txtDni9";
            this.txtDni9.Size = new System.Drawing.Size(62, 20);
            this.txtDni9.TabIndex = 28;
            // 
            // txtDni7
            // 
            this.txtDni7.Location = new System.Drawing.Point(100, 298);
            this.txtDni7.Name = "txtDni7";
            this.txtDni7.Size = new System.Drawing.Size(62, 20);
            this.txtDni7.TabIndex = 27;
            // 
            // txtDni5
            // 
            this.txtDni5.Location = new System.Drawing.Point(100, 236);
            this.txtDni5.Name = "txtDni5";
            this.txtDni5.Size = new System.Drawing.Size(62, 20);
            this.txtDni5.TabIndex = 26;
            // 
            // txtDni6
            // 
            this.txtDni6.Location = new System.Drawing.Point(100, 267);
            this.txtDni6.Name = "txtDni6";
            this.txtDni6.Size = new System.Drawing.Size(62, 20);
            this.txtDni6.TabIndex = 25;
            // 
            // txtDni4
            // 
            this.txtDni4.Location = new System.Drawing.Point(100, 205);
            this.txtDni4.Name = "txtDni4";
            this.txtDni4.Size = new System.Drawing.Size(62, 20);
            this.txtDni4.TabIndex = 24;
            // 
            // txtDni11
            // 
            this.txtDni11.Location = new System.Drawing.Point(100, 422);
            this.txtDni11.Name = "txtDni11";
            this.txtDni11.Size = new System.Drawing.Size(62, 20);
            this.txtDni11.TabIndex = 23;
            // 
            // txtDni12
            // 
            this.txtDni12.Location = new System.Drawing.Point(100, 453);
            this.txtDni12.Name = "txtDni12";
            this.txtDni12.Size = new System.Drawing.Size(62, 20);
            this.txtDni12.TabIndex = 22;
            // 
            // txtDni10
            // 
            this.txtDni10.Location = new System.Drawing.Point(100, 391);
            this.txtDni10.Name = "txtDni10";
            this.txtDni10.Size = new System.Drawing.Size(62, 20);
            this.txtDni10.TabIndex = 21;
            // 
            // txtDni2
            // 
            this.txtDni2.Location = new System.Drawing.Point(100, 143);
            this.txtDni2.Name = "txtDni2";
            this.txtDni2.Size = new System.Drawing.Size(62, 20);
            this.txtDni2.TabIndex = 20;
            // 
            // txtDni3
            // 
            this.txtDni3.Location = new System.Drawing.Point(100, 174);
            this.txtDni3.Name = "txtDni3";
            this.txtDni3.Size = new System.Drawing.Size(62, 20);
            this.txtDni3.TabIndex = 19;
            // 
            // txtDni1
            // 
            this.txtDni1.Location = new System.Drawing.Point(100, 112);
            this.txtDni1.Name = "txtDni1";
            this.txtDni1.Size = new System.Drawing.Size(62, 20);
            this.txtDni1.TabIndex = 18;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(67, 456);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(18, 13);
            this.label12.TabIndex = 17;
            this.label12.Text = "Dec";
            // 
            // label3
            // 
            this.label3.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.label3.Location = new System.Drawing.Point(188, 66);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 39);
            this.label3.TabIndex = 2;
            this.label3.Text = "Diffuse Insolation \r\nkWh/m²/day";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(67, 425);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(19, 13);
            this.label13.TabIndex = 16;
            this.label13.Text = "Nov";
            // 
            // label4
            // 
            this.label4.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.label4.Location = new System.Drawing.Point(384, 67);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(73, 39);
            this.label4.TabIndex = 3;
            this.label4.Text = "Maximum Temperature °C";
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(67, 394);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(17, 13);
            this.label14.TabIndex = 15;
            this.label14.Text = "Oct";
            // 
            // label5
            // 
            this.label5.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.label5.Location = new System.Drawing.Point(283, 66);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 39);
            this.label5.TabIndex = 4;
            this.label5.Text = "Minimum Temperature °C";
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(67, 363);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(18, 13);
            this.label15.TabIndex = 14;
            this.label15.Text = "Sep";
            // 
            // label6
            // 
            this.label6.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.label6.Location = new System.Drawing.Point(474, 66);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(48, 39);
            this.label6.TabIndex = 5;
            this.label6.Text = "Wind \r\nSpeed \r\nm/s";
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(67, 332);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(19, 13);
            this.label16.TabIndex = 13;
            this.label16.Text = "Aug";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(67, 115);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Jan";
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(67, 301);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(13, 13);
            this.label17.TabIndex = 12;
            this.label17.Text = "Jul";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(67, 146);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(18, 13);
            this.label7.TabIndex = 7;
            this.label7.Text = "Feb";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(67, 270);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(17, 13);
            this.label9.TabIndex = 11;
            this.label9.Text = "Jun";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(67, 177);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(18, 13);
            this.label8.TabIndex = 8;
            this.label8.Text = "Mar";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(67, 239);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(20, 13);
            this.label10.TabIndex = 10;
            this.label10.Text = "May";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(67, 208);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(17, 13);
            this.label11.TabIndex = 9;
            this.label11.Text = "Apr";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnDelete);
            this.panel2.Controls.Add(this.dbDataSetName);
            this.panel2.Controls.Add(this.label18);
            this.panel2.Controls.Add(this.btnSave);
            this.panel2.Controls.Add(this.btnLoad);
            this.panel2.Controls.Add(this.groupBox2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(2, 2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(708, 94);
            this.panel2.TabIndex = 19;
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(433, 64);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 6;
            this.btnDelete.Text = "Delete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // dbDataSetName
            // 
            this.dbDataSetName.Location = new System.Drawing.Point(300, 25);
            this.dbDataSetName.Name = "dbDataSetName";
            this.dbDataSetName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dbDataSetName.Size = new System.Drawing.Size(391, 20);
            this.dbDataSetName.TabIndex = 5;
            this.dbDataSetName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dbDataSetName_KeyPress);
            this.dbDataSetName.Validated += new System.EventHandler(this.dbDataSetName_Validated);
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(297, 9);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(72, 13);
            this.label18.TabIndex = 4;
            this.label18.Text = "Data Set Name";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(616, 64);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnLoad
            // 
            this.btnLoad.Location = new System.Drawing.Point(525, 64);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(75, 23);
            this.btnLoad.TabIndex = 1;
            this.btnLoad.Text = "Load";
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnCancel);
            this.groupBox2.Controls.Add(this.rbUserEnterData);
            this.groupBox2.Controls.Add(this.rbNasaSse);
            this.groupBox2.Controls.Add(this.btnUse);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupBox2.Location = new System.Drawing.Point(2, 2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(281, 90);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.Text = "Data Source";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(105, 62);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // rbUserEnterData
            // 
            this.rbUserEnterData.Location = new System.Drawing.Point(132, 24);
            this.rbUserEnterData.Name = "rbUserEnterData";
            this.rbUserEnterData.Properties.Caption = "Enter Data";
            this.rbUserEnterData.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.rbUserEnterData.Properties.RadioGroupIndex = 1;
            this.rbUserEnterData.Size = new System.Drawing.Size(76, 20);
            this.rbUserEnterData.TabIndex = 2;
            this.rbUserEnterData.TabStop = false;
            // 
            // rbNasaSse
            // 
            this.rbNasaSse.Location = new System.Drawing.Point(8, 26);
            this.rbNasaSse.Name = "rbNasaSse";
            this.rbNasaSse.Properties.Caption = "NASA SSE";
            this.rbNasaSse.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.rbNasaSse.Properties.RadioGroupIndex = 1;
            this.rbNasaSse.Size = new System.Drawing.Size(78, 20);
            this.rbNasaSse.TabIndex = 1;
            this.rbNasaSse.TabStop = false;
            this.rbNasaSse.CheckedChanged += new System.EventHandler(this.rbNasaSse_CheckedChanged);
            // 
            // btnUse
            // 
            this.btnUse.Location = new System.Drawing.Point(201, 62);
            this.btnUse.Name = "btnUse";
            this.btnUse.Size = new System.Drawing.Size(75, 23);
            this.btnUse.TabIndex = 0;
            this.btnUse.Text = "Ok";
            this.btnUse.Click += new System.EventHandler(this.btnUse_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.AlwaysBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // DailyWeatherInput
            // 
            this.AcceptButton = this.btnUse;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(712, 625);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DailyWeatherInput";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Average Daily Weather Data";
            ((System.ComponentModel.ISupportInitialize)(this.panel1)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs8.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs9.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs7.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs6.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs11.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs12.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs10.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWs1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa8.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa9.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa7.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa6.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa11.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa12.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa10.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMa1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi8.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi9.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi7.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi6.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi11.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi12.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi10.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtMi1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi8.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi9.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi7.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi6.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi11.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi12.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi10.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDi1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni8.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni9.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni7.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni6.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni11.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni12.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni10.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDni1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panel2)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dbDataSetName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox2)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rbUserEnterData.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbNasaSse.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl label1;
        private DevExpress.XtraEditors.PanelControl panel1;
        private DevExpress.XtraEditors.LabelControl label6;
        private DevExpress.XtraEditors.LabelControl label5;
        private DevExpress.XtraEditors.LabelControl label4;
        private DevExpress.XtraEditors.LabelControl label3;
        private DevExpress.XtraEditors.GroupControl groupBox1;
        private DevExpress.XtraEditors.LabelControl label12;
        private DevExpress.XtraEditors.LabelControl label13;
        private DevExpress.XtraEditors.LabelControl label14;
        private DevExpress.XtraEditors.LabelControl label15;
        private DevExpress.XtraEditors.LabelControl label16;
        private DevExpress.XtraEditors.LabelControl label2;
        private DevExpress.XtraEditors.LabelControl label17;
        private DevExpress.XtraEditors.LabelControl label7;
        private DevExpress.XtraEditors.LabelControl label9;
        private DevExpress.XtraEditors.LabelControl label8;
        private DevExpress.XtraEditors.LabelControl label10;
        private DevExpress.XtraEditors.LabelControl label11;
        private DevExpress.XtraEditors.PanelControl panel2;
        private DevExpress.XtraEditors.GroupControl groupBox2;
        private DevExpress.XtraEditors.CheckEdit rbUserEnterData;
        private DevExpress.XtraEditors.CheckEdit rbNasaSse;
        private DevExpress.XtraEditors.SimpleButton btnUse;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.TextEdit txtMi8;
        private DevExpress.XtraEditors.TextEdit txtMi9;
        private DevExpress.XtraEditors.TextEdit txtMi7;
        private DevExpress.XtraEditors.TextEdit txtMi5;
        private DevExpress.XtraEditors.TextEdit txtMi6;
        private DevExpress.XtraEditors.TextEdit txtMi4;
        private DevExpress.XtraEditors.TextEdit txtMi11;
        private DevExpress.XtraEditors.TextEdit txtMi12;
        private DevExpress.XtraEditors.TextEdit txtMi10;
        private DevExpress.XtraEditors.TextEdit txtMi2;
        private DevExpress.XtraEditors.TextEdit txtMi3;
        private DevExpress.XtraEditors.TextEdit txtMi1;
        private DevExpress.XtraEditors.TextEdit txtDi8;
        private DevExpress.XtraEditors.TextEdit txtDi9;
        private DevExpress.XtraEditors.TextEdit txtDi7;
        private DevExpress.XtraEditors.TextEdit txtDi5;
        private DevExpress.XtraEditors.TextEdit txtDi6;
        private DevExpress.XtraEditors.TextEdit txtDi4;
        private DevExpress.XtraEditors.TextEdit txtDi11;
        private DevExpress.XtraEditors.TextEdit txtDi12;
        private DevExpress.XtraEditors.TextEdit txtDi10;
        private DevExpress.XtraEditors.TextEdit txtDi2;
        private DevExpress.XtraEditors.TextEdit txtDi3;
        private DevExpress.XtraEditors.TextEdit txtDi1;
        private DevExpress.XtraEditors.TextEdit txtDni8;
        private DevExpress.XtraEditors.TextEdit txtDni9;
        private DevExpress.XtraEditors.TextEdit txtDni7;
        private DevExpress.XtraEditors.TextEdit txtDni5;
        private DevExpress.XtraEditors.TextEdit txtDni6;
        private DevExpress.XtraEditors.TextEdit txtDni4;
        private DevExpress.XtraEditors.TextEdit txtDni11;
        private DevExpress.XtraEditors.TextEdit txtDni12;
        private DevExpress.XtraEditors.TextEdit txtDni10;
        private DevExpress.XtraEditors.TextEdit txtDni2;
        private DevExpress.XtraEditors.TextEdit txtDni3;
        private DevExpress.XtraEditors.TextEdit txtDni1;
        private DevExpress.XtraEditors.LabelControl label18;
        private DevExpress.XtraEditors.SimpleButton btnSave;
        private DevExpress.XtraEditors.SimpleButton btnLoad;
        private DevExpress.XtraEditors.TextEdit txtWs8;
        private DevExpress.XtraEditors.TextEdit txtWs9;
        private DevExpress.XtraEditors.TextEdit txtWs7;
        private DevExpress.XtraEditors.TextEdit txtWs5;
        private DevExpress.XtraEditors.TextEdit txtWs6;
        private DevExpress.XtraEditors.TextEdit txtWs4;
        private DevExpress.XtraEditors.TextEdit txtWs11;
        private DevExpress.XtraEditors.TextEdit txtWs12;
        private DevExpress.XtraEditors.TextEdit txtWs10;
        private DevExpress.XtraEditors.TextEdit txtWs2;
        private DevExpress.XtraEditors.TextEdit txtWs3;
        private DevExpress.XtraEditors.TextEdit txtWs1;
        private DevExpress.XtraEditors.TextEdit txtMa8;
        private DevExpress.XtraEditors.TextEdit txtMa9;
        private DevExpress.XtraEditors.TextEdit txtMa7;
        private DevExpress.XtraEditors.TextEdit txtMa5;
        private DevExpress.XtraEditors.TextEdit txtMa6;
        private DevExpress.XtraEditors.TextEdit txtMa4;
        private DevExpress.XtraEditors.TextEdit txtMa11;
        private DevExpress.XtraEditors.TextEdit txtMa12;
        private DevExpress.XtraEditors.TextEdit txtMa10;
        private DevExpress.XtraEditors.TextEdit txtMa2;
        private DevExpress.XtraEditors.TextEdit txtMa3;
        private DevExpress.XtraEditors.TextEdit txtMa1;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private DevExpress.XtraEditors.ComboBoxEdit dbDataSetName;
        private DevExpress.XtraEditors.SimpleButton btnDelete;
    }
}
