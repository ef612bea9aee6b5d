/*
 * Checks that the plug-in wrapper stops exceptions thrown by the plug-in inside it from reaching
 * the host. FailingPlugin throws InvalidOperationException from every member except its name and
 * version. The test calls two of the wrapper's methods and reads two of its properties. It expects
 * no exception, and null from each property.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using Xunit;

namespace SiteSurvey.Tests
{
    public class PluginTests
    {
        [Fact]
        public void WrapperKeepsAPluginsExceptionFromTheHost()
        {
            var wrapper = new SPFAPlugin(new FailingPlugin());

            wrapper.OnCloseReport();
            // The null reader only serves to reach the plug-in member that throws.
            wrapper.LoadReportData(null);
            // A property whose plug-in getter throws must read as null through the wrapper.
            Assert.Null(wrapper.PluginColumnData);
            Assert.Null(wrapper.GetDataName);
        }
    }

    /// <summary>
    /// Any member the wrapper passes on without catching the exception fails the test.
    /// </summary>
    internal class FailingPlugin : IPlugin
    {
        public string GetPluginName => "Failing";
        public string GetPluginVersion => "1.0";
        public void InitializePlugin(IHost host) => throw new InvalidOperationException();
        public void RestoreDefaultSettings() => throw new InvalidOperationException();
        public object GetPlugin => throw new InvalidOperationException();
        public void SaveReportData(XmlTextWriter xmlWriter) => throw new InvalidOperationException();
        public string GetDataName => throw new InvalidOperationException();
        public void LoadReportData(XmlTextReader xmlReader) => throw new InvalidOperationException();
        public void OnReportEditComplete(DialogResult dialogResult) => throw new InvalidOperationException();
        public void OnReportLoadComplete(IReport report) => throw new InvalidOperationException();
        public void OnCloseReport() => throw new InvalidOperationException();
        public PluginColumnData[] PluginColumnData => throw new InvalidOperationException();
        public string[] GetTitlePageDataPairs => throw new InvalidOperationException();
    }
}
