/*
 * Wraps a host plugin so that each report call is forwarded through the base class's
 * ProtectedExecute, which catches and logs any exception the plugin throws instead of letting it
 * escape. Getters that fail return their type's default, so callers can receive null names, arrays
 * or objects. Failing void calls just stop. Initialisation, name and version come from
 * SPFAPluginBase, which holds the same instance.
 */
using System.Windows.Forms;
using System.Xml;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;

namespace BrinoTra.Types
{
    // NOTE: changes to public methods in <see cref="IPlugin"/> must be manually reflected below

    public class SPFAPlugin : SPFAPluginBase, IPlugin
    {
        /// <summary>
        /// Only the base class stores the plugin. Because this constructor accepts only an IPlugin,
        /// the Plugin property gives back that same instance. A null argument makes every forwarded
        /// call throw inside its lambda, where the throw is caught and logged.
        /// </summary>
        public SPFAPlugin(IPlugin plugin) : base(plugin)
        {
        }

        // For specific convenience - so we can access the real underlying InternalPlugin without excessive casting.

        public IPlugin Plugin => BasePlugin as IPlugin;

        // Members of <see cref="IPlugin"/>

        public void SaveReportData(XmlTextWriter xmlWriter)
        {
            // The label is used only in the log message. The void overload is chosen because this
            // lambda returns nothing.
            ProtectedExecute(
                "SaveData",
                () => Plugin.SaveReportData(xmlWriter));
        }

        public string GetDataName => ProtectedExecute(
            nameof(GetDataName),
            () => Plugin.GetDataName);

        public object GetPlugin => ProtectedExecute(
            nameof(GetPlugin),
            () => Plugin.GetPlugin);

        public void LoadReportData(XmlTextReader xmlReader)
        {
            ProtectedExecute(
                "ReadData",
                () => Plugin.LoadReportData(xmlReader));
        }

        /// <summary>
        /// On failure this yields null rather than an empty array, so callers must handle null.
        /// </summary>
        public PluginColumnData[] PluginColumnData => ProtectedExecute(
            nameof(PluginColumnData),
            () => Plugin.PluginColumnData);

        public void OnReportEditComplete(DialogResult dialogResult)
        {
            ProtectedExecute(
                "ReportEditComplete",
                () => Plugin.OnReportEditComplete(dialogResult));
        }

        public void OnReportLoadComplete(IReport report)
        {
            ProtectedExecute(
                "ReportLoadComplete",
                () => Plugin.OnReportLoadComplete(report));
        }

        public void OnCloseReport()
        {
            ProtectedExecute(
                "CloseReport",
                () => Plugin.OnCloseReport());
        }

        public string[] GetTitlePageDataPairs => ProtectedExecute(
            nameof(GetTitlePageDataPairs),
            () => Plugin.GetTitlePageDataPairs);

    }
}
