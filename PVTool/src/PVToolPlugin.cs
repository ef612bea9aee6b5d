using System;
using System.Collections.Generic;
using System.Linq;

// PLUGIN SPECFIC INCLUDES
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using BrinoTra.Plugin.Attributes;
using System.Xml;
using PVTool.ColumnCalculations;

namespace PVTool
{
    /// <summary>
    /// This class will display PV tool report data for a system.
    /// </summary>
    [SPFAToolPlugIn("This plug-in implements the PV functionality")]
    public class PVToolPlugin : IPlugin
    {
        /// <summary>
        /// This property is set when the plug-in host (SPF) calls this plugin's InitializePlugin( IHost )
        /// method, it is read-only and should be kept in this way to preserve reference to the host for 
        /// the duration of the plug-in's existance.
        /// </summary>
        public static IHost Host { private set; get; }

        /// <summary>
        /// Gets the data name for this plug-in. This tells XmlReports to call LoadReportData when it encounters the
        /// data name in the report file.
        /// </summary>
        public string GetDataName
        {
            // XmlReports matches this name in the report file to route data to LoadReportData, so
            // it must not change once reports have been saved with it.
            get { return "PVToolData"; }
        }

        /// <summary>
        /// Gets the plug-in name which is placed in elements on the edit layout tree, this name will also appear on 
        /// the plug-in page of the report editor
        /// </summary>
        public string GetPluginName
        {
            get { return Resources.TextMessages.PV; }
        }

        /// <summary>
        /// Returns the current version of this plug-in
        /// </summary>
        public string GetPluginVersion
        {
            get { return "1.0"; }
        }

        /// <summary>
        /// Gets a reference to the plug-in object
        /// </summary>
        public object GetPlugin
        {
            get { return this; }
        }

        /// <summary>
        /// Built once in InitializePlugin; PluginColumnData and OnCloseReport read it without a
        /// null check, so they depend on InitializePlugin having run first.
        /// </summary>
        private List<BaseColumnCalculation> _columnList;

        /// <summary>
        /// This method will restore the plugin to its default settings
        /// </summary>
        public void RestoreDefaultSettings()
        {
        }

        /// <summary>
        /// This method will initialize the plugin.  This method is called when the plugin is loaded by SPF.
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        public void InitializePlugin(IHost host)
        {
            // Set before anything else because column callbacks read
            // PVToolPlugin.Host.CurrentReport through this static property.
            Host = host;

            // Initialize the column list.
            _columnList = new List<BaseColumnCalculation>
            {
                new ACEnergyEfficiencyColumn(),
                new ActualACEnergyColumn(),
                new ActualUnshadedACEnergyColumn(),
                new IdealACEnergyColumn(),
                new ActualCostSavingsColumn()
            };

            // Setup the report types
            host.AddReportType( "PV" );
            
            // Starts with empty panel and inverter values, which stay null until
            // OnReportLoadComplete captures a design.
            StaticToolData.ToolData = new ToolData();
        }

        /// <summary>
        /// This method can be used to save plug-in specific data to the report
        /// </summary>
        /// <param name="xmlWriter">An XmlTextWriter object that can be written to.</param>
        public void SaveReportData(XmlTextWriter xmlWriter)
        {
        }

        /// <summary>
        /// This method can be used to load plug-in specific data from the report.
        /// </summary>
        /// <param name="xmlReader">An XmlTextReader object that can be read from.</param>
        public void LoadReportData(XmlTextReader xmlReader)
        {
        }

        /// <summary>
        /// This method is called when a report has been loaded and all plug-in specific data has also been loaded.  This
        /// method is also called natively on all plug-ins when the initial base report data has been loaded, in this
        /// case the plug-ins will not have a chance to load plug-in specific data. This method may be called multiple times
        /// if the report calls for re-loading, such as when a report has been closed. Plug-ins should be written in such a way
        /// that duplicate calls into this method do not occur. By the plug-ins being written on stateless behaviors this will
        /// not be a problem.
        /// </summary>
        /// <param name="report">Public reference to the loaded report.</param>
        /// <remarks>This method is typically used to get information from the report.</remarks>
        public void OnReportLoadComplete(IReport report)
        {
            // Capture the panel and inverter from the current roof design.
            if (!Host.CurrentReport.ReportType.Contains( "PV" ) && !Host.CurrentReport.ReportType.Equals( "CSI" ) ) return;
            // The filter above reads Host.CurrentReport while this reads the report argument, so
            // both are expected to refer to the same loaded report.
            PanelCharacteristics panel = report.CurrentRoofDesign.PanelCharacteristics;
            InverterCharacteristics inverter = report.CurrentRoofDesign.InverterCharacteristics;

            // Store the panel and inverter in the private data.
            var data = StaticToolData.ToolData;
            // Each load overwrites the shared data with the current roof design, so repeated calls
            // leave only the latest panel and inverter stored.
            data.PanelCharacteristics = panel;
            data.InverterCharacteristics = inverter;
        }
        
        /// <summary>
        /// This property will return the report column data to the host for this report type
        /// </summary>
        public PluginColumnData[] PluginColumnData
        {
            // Returns one entry per column, in the order _columnList was built; a new array is
            // produced on every read.
            get 
            {
                List<PluginColumnData> _myData = new List<PluginColumnData>();

                foreach (var column in _columnList)
                {
                    _myData.Add(column.PluginColumnData());
                }

                return _myData.ToArray();
            }
        }

        /// <summary>
        /// This method will be invoked when the report editor dialog has completed and dialogResult is valid.
        /// </summary>
        /// <param name="dialogResult">Result of the report editor dialog.</param>
        public void OnReportEditComplete(System.Windows.Forms.DialogResult dialogResult)
        {
        }

        /// <summary>
        /// This method is called when the host closes a report and could be used to de-allocate memory references.  This
        /// method is also called when the host closes the application.
        /// </summary>
        public void OnCloseReport()
        {
            // Clears each column before resetting the shared data, so nothing from the closed
            // report carries over into the next one.
            foreach (var column in _columnList)
            {
                column.ClearData();
            }
            // The new instance replaces the old one, so any code still holding the previous
            // ToolData will not see later captures.
            StaticToolData.ToolData = new ToolData();
        }

        /// <summary>
        /// This property returns an array of string pairs to be displayed on the title page of the report.
        /// </summary>
        public string[] GetTitlePageDataPairs => null;
    }
}
