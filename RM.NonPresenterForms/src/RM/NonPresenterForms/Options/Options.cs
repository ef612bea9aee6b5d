/*
 * Hosts the settings dialog: a tab control whose pages each hold one options editor, collected at
 * construction and each given the current roof report and a back reference to this form. On load
 * the form restores its saved screen position and opens on the tab whose name matches the
 * requested start page. LastPageName reports the selected tab, so a caller can pass it back as the
 * start page next time. OK asks every collected editor to save, warns once if any needs a restart,
 * then persists the user configuration. Closing by any route stores the window position.
 */
using DevExpress.XtraEditors;
using BrinoTra.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BradaVik;

namespace RM.NonPresenterForms.Options
{
    public class Options : XtraForm
    {
        private PanelControl panel3;
        private SimpleButton btnCancel;
        private SimpleButton btnOk;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraTab.XtraTabPage General;
        private DevExpress.XtraTab.XtraTabPage Company;
        private DevExpress.XtraTab.XtraTabPage ReportColumns;
        private DevExpress.XtraTab.XtraTabPage UserInterface;
        private DevExpress.XtraTab.XtraTabPage IdealSettings;
        private DevExpress.XtraTab.XtraTabPage SunpathDrawing;
        private DevExpress.XtraTab.XtraTabPage PDFSettings;
        private GeneralOptions generalOptions1;
        private CompanyOptions companyOptions1;
        private ColumnOptions columnOptions1;
        private InterfaceOptions interfaceOptions1;
        private IdealOptions idealOptions1;
        private SunpathOptions sunpathOptions1;
        private PDFOptions pdfOptions1;
        private DevExpress.XtraTab.XtraTabPage ExperimentalOptions;
        private ExperimentalOptions advancedOptions1;
        /// <summary>
        /// Filled in tab order by the constructor, so btnOk_Click saves the pages in the same order
        /// the tabs appear.
        /// </summary>
        private readonly List<IOptionsControl> _optionPages = new List<IOptionsControl>();
        private readonly string _startPageName;
        /// <summary>
        /// Set after the first restart warning and never cleared, so the warning appears at most
        /// once per form instance, even if OK is pressed again.
        /// </summary>
        private bool _restartMessage;
        private System.ComponentModel.IContainer components;

        public Options(RoofReport roofReport, string startPageName)
        {
            InitializeComponent();
            Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            FormHelpers.PassF1ToForm(this, OnHelpRequested);
            _startPageName = startPageName;
            foreach (DevExpress.XtraTab.XtraTabPage optionPage in xtraTabControl1.TabPages)
            {
                // Only the first child of each tab is checked. A tab whose first control does not
                // implement IOptionsControl is skipped, and its settings are never saved.
                var option = optionPage.Controls[0] as IOptionsControl;
                if (option == null) continue;
                _optionPages.Add(option);
                option.OptionForm = this;
                option.RoofReport = roofReport;
            }
        }

        /// <summary>
        /// Gets the name of the last page.
        /// </summary>
        /// <value>The name of the last page.</value>
        public string LastPageName
        {
            get
            {
                DevExpress.XtraTab.XtraTabPage selectedPage = xtraTabControl1.SelectedTabPage;
                if (selectedPage != null)
                {
                    return selectedPage.Name;
                }
                // Null when no tab is selected.
                return null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Point location = UserConfiguration.GetSingleton().OptionFormLocation;
            // Point.Empty means no position was stored, so the form keeps its designer placement.
            // A window that was really saved at 0,0 is treated the same way.
            if (!location.Equals(Point.Empty))
            {
                Location = location;
            }
            // select the last page that the user visited
            DevExpress.XtraTab.XtraTabPage startPage = null;
            foreach (DevExpress.XtraTab.XtraTabPage tabPage in xtraTabControl1.TabPages)
            {
                // The name match is exact and case-sensitive. If nothing matches or the start name
                // is null, the designer's default selection of General stays.
                if (tabPage.Name.Equals(_startPageName))
                {
                    startPage = tabPage;
                    break;
                }
            }
            if (startPage != null)
            {
                xtraTabControl1.SelectedTabPage = startPage;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            UserConfiguration config = UserConfiguration.GetSingleton();
            // This runs on every close, Cancel included, so the position is kept even when the
            // changed settings are discarded.
            config.OptionFormLocation = Location;
            config.Save();
        }

        private void btnOk_Click(object sender, EventArgs eventArgs)
        {
            foreach (IOptionsControl page in _optionPages)
            {
                OptionsSaveStatus status = page.Save();
                // All pages are still saved after a restart status is seen; only the message box
                // is limited to one showing.
                if (!_restartMessage && status == OptionsSaveStatus.RestartProgram)
                {
                    XtraMessageBox.Show("Restart the program in order for changes to take effect.",
                    "Restart Message", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    _restartMessage = true;
                }
            }
            // The configuration is persisted once, after every page has run Save. When the form is
            // shown modally, btnOk's DialogResult.OK then closes it.
            UserConfiguration.GetSingleton().Save();
        }

        private void Options_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            FormHelpers.OpenHelpFilePage("Options_Form");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed;
        /// otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // components holds designer-created non-control components, so it may be null when
                // there are none.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Options));
            this.panel3 = new DevExpress.XtraEditors.PanelControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.General = new DevExpress.XtraTab.XtraTabPage();
            this.generalOptions1 = new RM.NonPresenterForms.Options.GeneralOptions();
            this.Company = new DevExpress.XtraTab.XtraTabPage();
            this.companyOptions1 = new RM.NonPresenterForms.Options.CompanyOptions();
            this.ReportColumns = new DevExpress.XtraTab.XtraTabPage();
            this.columnOptions1 = new RM.NonPresenterForms.Options.ColumnOptions();
            this.UserInterface = new DevExpress.XtraTab.XtraTabPage();
            this.interfaceOptions1 = new RM.NonPresenterForms.Options.InterfaceOptions();
            this.IdealSettings = new DevExpress.XtraTab.XtraTabPage();
            this.idealOptions1 = new RM.NonPresenterForms.Options.IdealOptions();
            this.SunpathDrawing = new DevExpress.XtraTab.XtraTabPage();
            this.sunpathOptions1 = new RM.NonPresenterForms.Options.SunpathOptions();
            this.PDFSettings = new DevExpress.XtraTab.XtraTabPage();
            this.pdfOptions1 = new RM.NonPresenterForms.Options.PDFOptions();
            this.ExperimentalOptions = new DevExpress.XtraTab.XtraTabPage();
            this.advancedOptions1 = new RM.NonPresenterForms.Options.ExperimentalOptions();
            ((System.ComponentModel.ISupportInitialize)(this.panel3)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.General.SuspendLayout();
            this.Company.SuspendLayout();
            this.ReportColumns.SuspendLayout();
            this.UserInterface.SuspendLayout();
            this.IdealSettings.SuspendLayout();
            this.SunpathDrawing.SuspendLayout();
            this.PDFSettings.SuspendLayout();
            this.ExperimentalOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.btnCancel);
            this.panel3.Controls.Add(this.btnOk);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // xtraTabControl1
            // 
            resources.ApplyResources(this.xtraTabControl1, "xtraTabControl1");
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.General;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.General,
            this.Company,
            this.ReportColumns,
            this.UserInterface,
            this.IdealSettings,
            this.SunpathDrawing,
            this.PDFSettings,
            this.ExperimentalOptions});
            // 
            // General
            // 
            this.General.Controls.Add(this.generalOptions1);
            this.General.Name = "General";
            resources.ApplyResources(this.General, "General");
            // 
            // generalOptions1
            // 
            resources.ApplyResources(this.generalOptions1, "generalOptions1");
            this.generalOptions1.Name = "generalOptions1";
            this.generalOptions1.OptionForm = null;
            this.generalOptions1.RoofReport = null;
            // 
            // Company
            // 
            this.Company.Controls.Add(this.companyOptions1);
            this.Company.Name = "Company";
            resources.ApplyResources(this.Company, "Company");
            // 
            // companyOptions1
            // 
            resources.ApplyResources(this.companyOptions1, "companyOptions1");
            this.companyOptions1.Name = "companyOptions1";
            this.companyOptions1.OptionForm = null;
            this.companyOptions1.RoofReport = null;
            // 
            // ReportColumns
            // 
            this.ReportColumns.Controls.Add(this.columnOptions1);
            this.ReportColumns.Name = "ReportColumns";
            resources.ApplyResources(this.ReportColumns, "ReportColumns");
            // 
            // columnOptions1
            // 
            resources.ApplyResources(this.columnOptions1, "columnOptions1");
            this.columnOptions1.Name = "columnOptions1";
            this.columnOptions1.OptionForm = null;
            this.columnOptions1.RoofReport = null;
            // 
            // UserInterface
            // 
            this.UserInterface.Controls.Add(this.interfaceOptions1);
            this.UserInterface.Name = "UserInterface";
            resources.ApplyResources(this.UserInterface, "UserInterface");
            // 
            // interfaceOptions1
            // 
            resources.ApplyResources(this.interfaceOptions1, "interfaceOptions1");
            this.interfaceOptions1.Name = "interfaceOptions1";
            this.interfaceOptions1.OptionForm = null;
            this.interfaceOptions1.RoofReport = null;
            // 
            // IdealSettings
            // 
            this.IdealSettings.Controls.Add(this.idealOptions1);
            this.IdealSettings.Name = "IdealSettings";
            resources.ApplyResources(this.IdealSettings, "IdealSettings");
            // 
            // idealOptions1
            // 
            resources.ApplyResources(this.idealOptions1, "idealOptions1");
            this.idealOptions1.Name = "idealOptions1";
            this.idealOptions1.OptionForm = null;
            this.idealOptions1.RoofReport = null;
            // 
            // SunpathDrawing
            // 
            this.SunpathDrawing.Controls.Add(this.sunpathOptions1);
            this.SunpathDrawing.Name = "SunpathDrawing";
            resources.ApplyResources(this.SunpathDrawing, "SunpathDrawing");
            // 
            // sunpathOptions1
            // 
            resources.ApplyResources(this.sunpathOptions1, "sunpathOptions1");
            this.sunpathOptions1.Name = "sunpathOptions1";
            this.sunpathOptions1.OptionForm = null;
            this.sunpathOptions1.RoofReport = null;
            // 
            // PDFSettings
            // 
            this.PDFSettings.Controls.Add(this.pdfOptions1);
            this.PDFSettings.Name = "PDFSettings";
            resources.ApplyResources(this.PDFSettings, "PDFSettings");
            // 
            // pdfOptions1
            // 
            resources.ApplyResources(this.pdfOptions1, "pdfOptions1");
            this.pdfOptions1.Name = "pdfOptions1";
            this.pdfOptions1.OptionForm = null;
            this.pdfOptions1.RoofReport = null;
            // 
            // ExperimentalOptions
            // 
            this.ExperimentalOptions.Controls.Add(this.advancedOptions1);
            this.ExperimentalOptions.Name = "ExperimentalOptions";
            resources.ApplyResources(this.ExperimentalOptions, "ExperimentalOptions");
            // 
            // advancedOptions1
            // 
            resources.ApplyResources(this.advancedOptions1, "advancedOptions1");
            this.advancedOptions1.Name = "advancedOptions1";
            this.advancedOptions1.OptionForm = null;
            this.advancedOptions1.RoofReport = null;
            // 
            // Options
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.xtraTabControl1);
            this.Controls.Add(this.panel3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Options";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.Options_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.panel3)).EndInit();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.General.ResumeLayout(false);
            this.Company.ResumeLayout(false);
            this.ReportColumns.ResumeLayout(false);
            this.UserInterface.ResumeLayout(false);
            this.IdealSettings.ResumeLayout(false);
            this.IdealSettings.PerformLayout();
            this.SunpathDrawing.ResumeLayout(false);
            this.PDFSettings.ResumeLayout(false);
            this.ExperimentalOptions.ResumeLayout(false);
            this.ExperimentalOptions.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
