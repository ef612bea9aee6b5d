using System.Windows.Forms;
using System.Xml;
using BrinoTra.Plugin.Types;

namespace BrinoTra.Plugin.Interfaces
{
    /// <summary>
    /// Extends capability of generic interface type IPluginBase.
    /// </summary>
    public interface IPlugin : IPluginBase
    {
        /// <summary>
        /// Retrieves the interface to the plug in itself.
        /// </summary>
        object GetPlugin { get; }

        /// <summary>
        /// Saves the custom data for the plugin in the report.
        /// </summary>
        /// <param name="xmlWriter">
        /// The writer is open and is in the 'StartDocument' and 'WriteStartElement' positions. This
        /// function is expected to:
        ///  1. Write an attribute of the element (pb_report element) contained in the type, which must be a type that inherits "DataType"
        ///          that identifies the element.
        ///  2. Write whatever custom data the plugin wants to save in the report.
        /// </param>
        void SaveReportData(XmlTextWriter xmlWriter);

        /// <summary>
        /// Returns the type of pb_report that we wish to read back in at reload time.
        ///  NOTE: This is not particularly useful unless loading the report.
        /// </summary>
        string GetDataName {  get; }

        /// <summary>
        /// Reloads all of the custom data for the data column plugin.
        /// </summary>
        /// <param name="xmlReader">
        /// The open xml reader that is in the position of the start element of the
        /// pb_report element that was written for this plugin.
        /// </param>
        void LoadReportData(XmlTextReader xmlReader);

        /// <summary>
        /// Notifies the plugin of the dialog box results of the host report editing dialog box.
        /// </summary>
        /// <param name="dialogResult">OK or Cancel.</param>
        void OnReportEditComplete(DialogResult dialogResult);

        /// <summary>
        /// Tells the plug in that the report has been loaded.
        /// </summary>
        /// <param name="report">Additional information about the report.</param>
        void OnReportLoadComplete(IReport report);

        /// <summary>
        /// Called when a report is closing.
        /// </summary>
        void OnCloseReport();

        /// <summary>
        /// Gets plug in data in the PluginColumnData type instance.
        /// </summary>
        PluginColumnData[] PluginColumnData { get; }

        /// <summary>
        /// Gets the plug in data in lines of text that appear on the Report Title Page.
        /// </summary>
        string[] GetTitlePageDataPairs { get; }
    }
}
