/*
 * Acts as the plugin host: on construction it initializes every tool in SPFAPluginProvider.Tools
 * with itself as host, sets HavePVPlugin when a tool is named "PV", and registers and enables the
 * column calculations that SPFAPlugin tools offer with CalculationManager. Report pages that tools
 * add through IHost.AddReportPage are collected in PluginPageData for the caller to read. The
 * current report comes from the injected provider's RoofReport. Several other IHost members return
 * fixed values or do nothing.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BradaVik.Interfaces;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Types;
using IReport = BrinoTra.Plugin.Interfaces.IReport;

namespace RM.Presentation
{
    public class HostPluginManager : IHost
    {
        private readonly IProvideReport _reportProvider;

        public HostPluginManager(IProvideReport reportProvider)
        {
            // Assigned before InitializePlugins runs, so a plugin reading CurrentReport during its
            // InitializePlugin call reaches the provider rather than a null field.
            _reportProvider = reportProvider;
            InitializePlugins();
        }

        private void InitializePlugins()
        {
            foreach (SPFAPluginBase baseTool in SPFAPluginProvider.Tools)
            {
                // Checked before InitializePlugin is called, so HavePVPlugin is already true while
                // that tool initializes; the name comparison is exact and case-sensitive.
                if (baseTool.GetPluginName == "PV")
                {
                    HavePVPlugin = true;
                }
                // Tell each plugin that we are the plugin host
                baseTool.InitializePlugin(this);
                // Only SPFAPlugin tools can supply column data; other SPFAPluginBase tools are
                // initialized and then skipped here.
                var sTool = baseTool as SPFAPlugin;
                if (sTool == null) continue;
                {
                    // If the plugin offers Column Data information, tell the CalculationManager about it.
                    var pluginColData = sTool.PluginColumnData;
                    // A null column list skips just this tool, and the outer loop moves on to the
                    // next one.
                    if (pluginColData == null) continue;
                    {
                        foreach (var colData in pluginColData)
                        {
                            // One PluginCalculation is built per column entry and enabled at once,
                            // so a tool listing three columns registers three calculations.
                            BrinoTra.Types.ColumnCalculations.CalculationManager.
                                AddCalculationAndEnable(new BrinoTra.Types.ColumnCalculations.PluginCalculation(
                                    colData.ColumnGuid,
                                    colData.ColumnTitle,
                                    colData.ColumnDescription,
                                    colData.ValueFormatStr,
                                    colData.ColumnSummaryType,
                                    colData.SummaryLines,
                                    colData.ReportTypes,
                                    colData.ColumnHeaderDelegate,
                                    colData.ColumnDataDelegate));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set only while the constructor runs, so its value is final once construction returns.
        /// </summary>
        public bool HavePVPlugin { get; private set; }

        #region IHost members
        ToolStripMenuItem IHost.ToolMenu { get { return null; } }

        bool IHost.UseMetricUnits => false;

        void IHost.StartProcessing(string message)
        {
            // Do nothing at the moment.
        }

        void IHost.StopProcessing()
        {
            // Do nothing at the moment.
        }

        /// <summary>
        /// Read from the provider on each access and not cached, so it follows whatever report the
        /// provider holds at that moment.
        /// </summary>
        IReport IHost.CurrentReport => _reportProvider.RoofReport;

        public void LogToWebServer(string message)
        {
            // Do nothing at the moment.
        }

        void IHost.LogException(string message, System.Exception exception, params object[] args)
        {
            // Do nothing at the moment.
        }

        void IHost.LogError(string message, params object[] args)
        {
            // Do nothing at the moment.
        }

        void IHost.LogMessage(string message, params object[] args)
        {
            // Do nothing at the moment.
        }

        public List<PluginPageDescription> PluginPageData => _pluginPageData;

        readonly List<PluginPageDescription> _pluginPageData = new List<PluginPageDescription>();
        void IHost.AddReportPage(string buttonText, string pageTitle, GetPageData getPageData, List<string> invariantReportTypes)
        {
            // Each call appends a new description in call order, with no button attached and no
            // check for duplicate titles.
            var ppd = new PluginPageDescription(pageTitle, getPageData, (Button)null, invariantReportTypes);
            _pluginPageData.Add(ppd);
        }

        void IHost.AddHealthEntry(HealthEntryValidate validate)
        {
            // Do nothing at the moment.
        }

        void IHost.AddReportType(string typeName)
        {
            // Do nothing at the moment.
        }

        string IHost.GetApplicationDataDirectory()
        {
            return GeneralHelpers.GetApplicationDataDirectory();
        }
        #endregion
    }
    
}
