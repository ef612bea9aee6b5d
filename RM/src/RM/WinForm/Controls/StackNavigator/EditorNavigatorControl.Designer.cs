namespace RM.WinForm.Controls.StackNavigator
{
    using RM.Presentation;
    using BrinoTra.Controls;
    using BrinoTra.Plugin.Types;
    using BrinoTra.Types;

    partial class EditorNavigatorControl
    {
        private DevExpress.XtraNavBar.NavBarControl navBarControl1;
        private DevExpress.XtraNavBar.NavBarGroup nbgRoofProperties;
        private DevExpress.XtraNavBar.NavBarGroup nbgArrayModules;
        private DevExpress.XtraNavBar.NavBarGroup nbgShading;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer1;
        private RoofSizeControl roofSizeControl1;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer2;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer4;
        private DevExpress.XtraNavBar.NavBarGroup nbgPlaneOrientation;
        private DevExpress.XtraNavBar.NavBarGroup nbgInverter;
        private DevExpress.XtraNavBar.NavBarGroup nbgDerate;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer6;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer7;
        private OrientationInputVertControl orientationInputVertControl1;
        private InverterButtonControl inverterButtonControl1;
        private SurveyManager surveyManager1;
        private NavPanelControl navPanelControl1;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer8;
        private DerateControl derateControl1;
        private SystemLossesControl systemLossesControl1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            this.navBarControl1 = new DevExpress.XtraNavBar.NavBarControl();
            this.nbgDerate = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarGroupControlContainer8 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.systemLossesControl1 = new SystemLossesControl();
            this.derateControl1 = new DerateControl();
            this.navBarGroupControlContainer1 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.roofSizeControl1 = new RoofSizeControl();
            this.navBarGroupControlContainer2 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.navPanelControl1 = new NavPanelControl();
            this.navBarGroupControlContainer4 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.surveyManager1 = new SurveyManager();
            this.navBarGroupControlContainer6 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.orientationInputVertControl1 = new OrientationInputVertControl();
            this.navBarGroupControlContainer7 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.inverterButtonControl1 = new InverterButtonControl();
            this.nbgRoofProperties = new DevExpress.XtraNavBar.NavBarGroup();
            this.nbgPlaneOrientation = new DevExpress.XtraNavBar.NavBarGroup();
            this.nbgShading = new DevExpress.XtraNavBar.NavBarGroup();
            this.nbgArrayModules = new DevExpress.XtraNavBar.NavBarGroup();
            this.nbgInverter = new DevExpress.XtraNavBar.NavBarGroup();
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl1)).BeginInit();
            this.navBarControl1.SuspendLayout();
            this.navBarGroupControlContainer8.SuspendLayout();
            this.navBarGroupControlContainer1.SuspendLayout();
            this.navBarGroupControlContainer2.SuspendLayout();
            this.navBarGroupControlContainer4.SuspendLayout();
            this.navBarGroupControlContainer6.SuspendLayout();
            this.navBarGroupControlContainer7.SuspendLayout();
            this.SuspendLayout();
            // 
            // navBarControl1
            // 
            this.navBarControl1.ActiveGroup = this.nbgRoofProperties;
            this.navBarControl1.Appearance.Background.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.Background.Options.UseFont = true;
            this.navBarControl1.Appearance.Button.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.Button.Options.UseFont = true;
            this.navBarControl1.Appearance.ButtonDisabled.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.ButtonDisabled.Options.UseFont = true;
            this.navBarControl1.Appearance.ButtonHotTracked.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.ButtonHotTracked.Options.UseFont = true;
            this.navBarControl1.Appearance.ButtonPressed.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.ButtonPressed.Options.UseFont = true;
            this.navBarControl1.Appearance.GroupBackground.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.GroupBackground.Options.UseFont = true;
            this.navBarControl1.Appearance.GroupHeader.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.GroupHeader.Options.UseFont = true;
            this.navBarControl1.Appearance.GroupHeaderActive.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.GroupHeaderActive.Options.UseFont = true;
            this.navBarControl1.Appearance.GroupHeaderHotTracked.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.GroupHeaderHotTracked.Options.UseFont = true;
            this.navBarControl1.Appearance.GroupHeaderPressed.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.GroupHeaderPressed.Options.UseFont = true;
            this.navBarControl1.Appearance.Hint.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.Hint.Options.UseFont = true;
            this.navBarControl1.Appearance.Item.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.Item.Options.UseFont = true;
            this.navBarControl1.Appearance.ItemActive.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.ItemActive.Options.UseFont = true;
            this.navBarControl1.Appearance.ItemDisabled.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.ItemDisabled.Options.UseFont = true;
            this.navBarControl1.Appearance.ItemHotTracked.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.ItemHotTracked.Options.UseFont = true;
            this.navBarControl1.Appearance.ItemPressed.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.ItemPressed.Options.UseFont = true;
            this.navBarControl1.Appearance.LinkDropTarget.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.LinkDropTarget.Options.UseFont = true;
            this.navBarControl1.Appearance.NavigationPaneHeader.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.navBarControl1.Appearance.NavigationPaneHeader.Options.UseFont = true;
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer1);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer2);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer4);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer6);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer7);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer8);
            this.navBarControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navBarControl1.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.nbgRoofProperties,
            this.nbgPlaneOrientation,
            this.nbgShading,
            this.nbgArrayModules,
            this.nbgInverter,
            this.nbgDerate});
            this.navBarControl1.Location = new System.Drawing.Point(0, 0);
            this.navBarControl1.Name = "navBarControl1";
            this.navBarControl1.OptionsNavPane.ExpandedWidth = 389;
            this.navBarControl1.OptionsNavPane.ShowExpandButton = false;
            this.navBarControl1.OptionsNavPane.ShowOverflowPanel = false;
            this.navBarControl1.Size = new System.Drawing.Size(278, 707);
            this.navBarControl1.TabIndex = 0;
            this.navBarControl1.Text = "navBarControl1";
            this.navBarControl1.View = new DevExpress.XtraNavBar.ViewInfo.Office1ViewInfoRegistrator();
            this.navBarControl1.GroupExpanded += new DevExpress.XtraNavBar.NavBarGroupEventHandler(this.navBarControl1_GroupExpanded);
            // 
            // nbgDerate
            // 
            this.nbgDerate.Caption = "Derate";
            this.nbgDerate.ControlContainer = this.navBarGroupControlContainer8;
            this.nbgDerate.GroupClientHeight = 80;
            this.nbgDerate.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nbgDerate.Name = "nbgDerate";
            // 
            // navBarGroupControlContainer8
            // 
            this.navBarGroupControlContainer8.Controls.Add(this.systemLossesControl1);
            this.navBarGroupControlContainer8.Controls.Add(this.derateControl1);
            this.navBarGroupControlContainer8.Name = "navBarGroupControlContainer8";
            this.navBarGroupControlContainer8.Size = new System.Drawing.Size(276, 532);
            this.navBarGroupControlContainer8.TabIndex = 7;
            // 
            // systemLossesControl1
            // 
            this.systemLossesControl1.Location = new System.Drawing.Point(48, 253);
            this.systemLossesControl1.Name = "systemLossesControl1";
            this.systemLossesControl1.Size = new System.Drawing.Size(174, 224);
            this.systemLossesControl1.TabIndex = 1;
            // 
            // derateControl1
            // 
            this.derateControl1.Location = new System.Drawing.Point(27, 21);
            this.derateControl1.Name = "derateControl1";
            this.derateControl1.Size = new System.Drawing.Size(195, 197);
            this.derateControl1.TabIndex = 0;
            // 
            // navBarGroupControlContainer1
            // 
            this.navBarGroupControlContainer1.Controls.Add(this.roofSizeControl1);
            this.navBarGroupControlContainer1.Name = "navBarGroupControlContainer1";
            this.navBarGroupControlContainer1.Size = new System.Drawing.Size(276, 532);
            this.navBarGroupControlContainer1.TabIndex = 0;
            // 
            // roofSizeControl1
            // 
            this.roofSizeControl1.AutoScroll = true;
            this.roofSizeControl1.AutoSize = true;
            this.roofSizeControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.roofSizeControl1.Location = new System.Drawing.Point(0, 0);
            this.roofSizeControl1.MeasurementUnits = BrinoTra.Plugin.Types.MeasurementUnits.Meters;
            this.roofSizeControl1.Name = "roofSizeControl1";
            this.roofSizeControl1.RoofHeight = 20F;
            this.roofSizeControl1.RoofWidth = 40F;
            this.roofSizeControl1.Size = new System.Drawing.Size(276, 532);
            this.roofSizeControl1.TabIndex = 0;
            // 
            // navBarGroupControlContainer2
            // 
            this.navBarGroupControlContainer2.Controls.Add(this.navPanelControl1);
            this.navBarGroupControlContainer2.Name = "navBarGroupControlContainer2";
            this.navBarGroupControlContainer2.Size = new System.Drawing.Size(213, 642);
            this.navBarGroupControlContainer2.TabIndex = 1;
            // 
            // navPanelControl1
            // 
            this.navPanelControl1.AutoScroll = true;
            this.navPanelControl1.AutoSize = true;
            this.navPanelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navPanelControl1.Location = new System.Drawing.Point(0, 0);
            this.navPanelControl1.Name = "navPanelControl1";
            this.navPanelControl1.Size = new System.Drawing.Size(213, 642);
            this.navPanelControl1.TabIndex = 0;
            // 
            // navBarGroupControlContainer4
            // 
            this.navBarGroupControlContainer4.Controls.Add(this.surveyManager1);
            this.navBarGroupControlContainer4.Name = "navBarGroupControlContainer4";
            this.navBarGroupControlContainer4.Size = new System.Drawing.Size(213, 642);
            this.navBarGroupControlContainer4.TabIndex = 3;
            // 
            // surveyManager1
            // 
            this.surveyManager1.AutoScroll = true;
            this.surveyManager1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.surveyManager1.Location = new System.Drawing.Point(0, 0);
            this.surveyManager1.Name = "surveyManager1";
            this.surveyManager1.Size = new System.Drawing.Size(213, 642);
            this.surveyManager1.TabIndex = 0;
            // 
            // navBarGroupControlContainer6
            // 
            this.navBarGroupControlContainer6.Controls.Add(this.orientationInputVertControl1);
            this.navBarGroupControlContainer6.Name = "navBarGroupControlContainer6";
            this.navBarGroupControlContainer6.Size = new System.Drawing.Size(213, 642);
            this.navBarGroupControlContainer6.TabIndex = 5;
            // 
            // orientationInputVertControl1
            // 
            this.orientationInputVertControl1.AutoScroll = true;
            this.orientationInputVertControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.orientationInputVertControl1.Location = new System.Drawing.Point(0, 0);
            this.orientationInputVertControl1.Name = "orientationInputVertControl1";
            this.orientationInputVertControl1.Size = new System.Drawing.Size(213, 642);
            this.orientationInputVertControl1.TabIndex = 0;
            // 
            // navBarGroupControlContainer7
            // 
            this.navBarGroupControlContainer7.Controls.Add(this.inverterButtonControl1);
            this.navBarGroupControlContainer7.Name = "navBarGroupControlContainer7";
            this.navBarGroupControlContainer7.Size = new System.Drawing.Size(213, 642);
            this.navBarGroupControlContainer7.TabIndex = 6;
            // 
            // inverterButtonControl1
            // 
            this.inverterButtonControl1.AutoScroll = true;
            this.inverterButtonControl1.DesignPresenter = null;
            this.inverterButtonControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.inverterButtonControl1.Location = new System.Drawing.Point(0, 0);
            this.inverterButtonControl1.Name = "inverterButtonControl1";
            this.inverterButtonControl1.Size = new System.Drawing.Size(213, 642);
            this.inverterButtonControl1.TabIndex = 0;
            // 
            // nbgRoofProperties
            // 
            this.nbgRoofProperties.Caption = "Roof Properties";
            this.nbgRoofProperties.ControlContainer = this.navBarGroupControlContainer1;
            this.nbgRoofProperties.Expanded = true;
            this.nbgRoofProperties.GroupClientHeight = 80;
            this.nbgRoofProperties.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nbgRoofProperties.Name = "nbgRoofProperties";
            // 
            // nbgPlaneOrientation
            // 
            this.nbgPlaneOrientation.Caption = "Plane Orientation";
            this.nbgPlaneOrientation.ControlContainer = this.navBarGroupControlContainer6;
            this.nbgPlaneOrientation.GroupClientHeight = 80;
            this.nbgPlaneOrientation.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nbgPlaneOrientation.Name = "nbgPlaneOrientation";
            // 
            // nbgShading
            // 
            this.nbgShading.Caption = "Shading";
            this.nbgShading.ControlContainer = this.navBarGroupControlContainer4;
            this.nbgShading.GroupClientHeight = 80;
            this.nbgShading.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nbgShading.Name = "nbgShading";
            // 
            // nbgArrayModules
            // 
            this.nbgArrayModules.Caption = "Modules";
            this.nbgArrayModules.ControlContainer = this.navBarGroupControlContainer2;
            this.nbgArrayModules.GroupClientHeight = 80;
            this.nbgArrayModules.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nbgArrayModules.Name = "nbgArrayModules";
            // 
            // nbgInverter
            // 
            this.nbgInverter.Caption = "Inverters";
            this.nbgInverter.ControlContainer = this.navBarGroupControlContainer7;
            this.nbgInverter.GroupClientHeight = 80;
            this.nbgInverter.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nbgInverter.Name = "nbgInverter";
            // 
            // EditorNavigatorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navBarControl1);
            this.Name = "EditorNavigatorControl";
            this.Size = new System.Drawing.Size(278, 707);
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl1)).EndInit();
            this.navBarControl1.ResumeLayout(false);
            this.navBarGroupControlContainer8.ResumeLayout(false);
            this.navBarGroupControlContainer1.ResumeLayout(false);
            this.navBarGroupControlContainer1.PerformLayout();
            this.navBarGroupControlContainer2.ResumeLayout(false);
            this.navBarGroupControlContainer2.PerformLayout();
            this.navBarGroupControlContainer4.ResumeLayout(false);
            this.navBarGroupControlContainer6.ResumeLayout(false);
            this.navBarGroupControlContainer7.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
