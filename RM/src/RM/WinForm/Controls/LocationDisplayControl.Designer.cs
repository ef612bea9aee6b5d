namespace RM.WinForm.Controls
{
    partial class LocationDisplayControl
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
            layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            lblWeatherDataInfo = new DevExpress.XtraEditors.LabelControl();
            lblSiteLatLong = new DevExpress.XtraEditors.LabelControl();
            lblSiteName = new DevExpress.XtraEditors.LabelControl();
            layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            lcgLocationInformation = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)layoutControl1).BeginInit();
            layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)lcgLocationInformation).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)emptySpaceItem2).BeginInit();
            SuspendLayout();
            // 
            // layoutControl1
            // 
            layoutControl1.AllowCustomizationMenu = false;
            layoutControl1.Controls.Add(lblWeatherDataInfo);
            layoutControl1.Controls.Add(lblSiteLatLong);
            layoutControl1.Controls.Add(lblSiteName);
            layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControl1.Location = new System.Drawing.Point(0, 0);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(452, 166, 250, 350);
            layoutControl1.Root = layoutControlGroup1;
            layoutControl1.Size = new System.Drawing.Size(226, 264);
            layoutControl1.TabIndex = 0;
            layoutControl1.Text = "layoutControl1";
            // 
            // lblWeatherDataInfo
            // 
            lblWeatherDataInfo.Location = new System.Drawing.Point(7, 89);
            lblWeatherDataInfo.Name = "lblWeatherDataInfo";
            lblWeatherDataInfo.Size = new System.Drawing.Size(8, 13);
            lblWeatherDataInfo.StyleController = layoutControl1;
            lblWeatherDataInfo.TabIndex = 6;
            lblWeatherDataInfo.Text = "--";
            // 
            // lblSiteLatLong
            // 
            lblSiteLatLong.Location = new System.Drawing.Point(7, 44);
            lblSiteLatLong.Name = "lblSiteLatLong";
            lblSiteLatLong.Size = new System.Drawing.Size(8, 13);
            lblSiteLatLong.StyleController = layoutControl1;
            lblSiteLatLong.TabIndex = 5;
            lblSiteLatLong.Text = "--";
            // 
            // lblSiteName
            // 
            lblSiteName.Location = new System.Drawing.Point(7, 27);
            lblSiteName.Name = "lblSiteName";
            lblSiteName.Size = new System.Drawing.Size(8, 13);
            lblSiteName.StyleController = layoutControl1;
            lblSiteName.TabIndex = 4;
            lblSiteName.Text = "--";
            // 
            // layoutControlGroup1
            // 
            layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
            layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
            layoutControlGroup1.GroupBordersVisible = false;
            layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlGroup2, lcgLocationInformation, emptySpaceItem2 });
            layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            layoutControlGroup1.Name = "layoutControlGroup1";
            layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            layoutControlGroup1.Size = new System.Drawing.Size(226, 264);
            layoutControlGroup1.Text = "layoutControlGroup1";
            layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlGroup2
            // 
            layoutControlGroup2.CustomizationFormText = "Site";
            layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem2, layoutControlItem1 });
            layoutControlGroup2.Location = new System.Drawing.Point(0, 0);
            layoutControlGroup2.Name = "layoutControlGroup2";
            layoutControlGroup2.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            layoutControlGroup2.Size = new System.Drawing.Size(224, 62);
            layoutControlGroup2.Text = "Site";
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = lblSiteLatLong;
            layoutControlItem2.CustomizationFormText = "layoutControlItem2";
            layoutControlItem2.Location = new System.Drawing.Point(0, 17);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Size = new System.Drawing.Size(216, 17);
            layoutControlItem2.Text = "layoutControlItem2";
            layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem2.TextToControlDistance = 0;
            layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = lblSiteName;
            layoutControlItem1.CustomizationFormText = "layoutControlItem1";
            layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Size = new System.Drawing.Size(216, 17);
            layoutControlItem1.Text = "layoutControlItem1";
            layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem1.TextToControlDistance = 0;
            layoutControlItem1.TextVisible = false;
            // 
            // lcgLocationInformation
            // 
            lcgLocationInformation.CustomizationFormText = "Weather Station";
            lcgLocationInformation.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem3 });
            lcgLocationInformation.Location = new System.Drawing.Point(0, 62);
            lcgLocationInformation.Name = "lcgLocationInformation";
            lcgLocationInformation.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            lcgLocationInformation.Size = new System.Drawing.Size(224, 45);
            lcgLocationInformation.Text = "Weather Station";
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = lblWeatherDataInfo;
            layoutControlItem3.CustomizationFormText = "layoutControlItem3";
            layoutControlItem3.Location = new System.Drawing.Point(0, 0);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Size = new System.Drawing.Size(216, 17);
            layoutControlItem3.Text = "layoutControlItem3";
            layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem3.TextToControlDistance = 0;
            layoutControlItem3.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            emptySpaceItem2.AllowHotTrack = false;
            emptySpaceItem2.CustomizationFormText = "emptySpaceItem2";
            emptySpaceItem2.Location = new System.Drawing.Point(0, 107);
            emptySpaceItem2.Name = "emptySpaceItem2";
            emptySpaceItem2.Size = new System.Drawing.Size(224, 155);
            emptySpaceItem2.Text = "emptySpaceItem2";
            emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // LocationDisplayControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(layoutControl1);
            Name = "LocationDisplayControl";
            Size = new System.Drawing.Size(226, 264);
            ((System.ComponentModel.ISupportInitialize)layoutControl1).EndInit();
            layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup2).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).EndInit();
            ((System.ComponentModel.ISupportInitialize)lcgLocationInformation).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem3).EndInit();
            ((System.ComponentModel.ISupportInitialize)emptySpaceItem2).EndInit();
            ResumeLayout(false);
        }
        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraEditors.LabelControl lblSiteLatLong;
        private DevExpress.XtraEditors.LabelControl lblSiteName;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraEditors.LabelControl lblWeatherDataInfo;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControlGroup lcgLocationInformation;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
    }
}
